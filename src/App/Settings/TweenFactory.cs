using Behaviours;
using c;
using LevelEditing;
using ni.animation.mesh;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace App.Settings
{
	/// <summary>
	/// The game's ready-made tweens.
	/// </summary>
	public static class TweenFactory
	{
		/// <summary>The name a blocker's highlight pulse is kept under in its tween component.</summary>
		public static readonly Str highlightKey = Str.create("highlight");

		/// <summary>Fades the animator's alpha from one value to another over the seconds.</summary>
		public static Tween createInstance(MeshAnimator target, bool isGameplay, float from, float to, float duration)
		{
			return new NumberTween(duration, from, to, EasingFunctions.linear, value => target.setAlpha((float)value), isGameplay);
		}

		/// <summary>Fades the entity's animator to the alpha over the seconds (from transparent when asked).</summary>
		public static Tween alpha(GameEntity entity, float duration, float alpha, bool isGameplay, bool fromTransparent)
		{
			MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			if (animator == null)
				return null;
			return createInstance(animator.getMeshAnimator(), isGameplay, fromTransparent ? 0f : 1f, alpha, duration);
		}

		/// <summary>Shows a window: it grows from 0.8 of its size to its size in 0.2 s.</summary>
		public static Tween aniShow(BaseObject window)
		{
			Transform view = window.transform;
			Vector3 size = view.localScale;
			view.localScale = size * 0.8f;
			return new NumberTween(0.2f, 0.8f, 1f, EasingFunctions.linear, value => view.localScale = size * (float)value, false);
		}

		/// <summary>Fades the window in (its alpha from 0 to 1) over 0.3 s.</summary>
		public static Tween fadeIn(BaseObject window)
		{
			return alphaTween(window.rendererHolder, false, 0f, 1f, 0.3f, null);
		}

		/// <summary>Shows a window of the main menu: it fades in over 0.5 s.</summary>
		public static Tween createShadeShowingTweenForMainMenu(BaseObject window)
		{
			return alphaTween(window.rendererHolder, false, 0f, 1f, 0.5f, EasingFunctions.easeOut);
		}

		/// <summary>Shows a popup: it grows from half its size to its size in 0.25 s.</summary>
		public static Tween createPopupShowingTween(BaseObject window)
		{
			Transform view = window.transform;
			Vector3 size = view.localScale;
			view.localScale = size * 0.5f;
			return new NumberTween(0.25f, 0.5f, 1f, EasingFunctions.easeOut, value => view.localScale = size * (float)value, false);
		}

		/// <summary>Moves the object from one offset to another of the place it stands on, over the seconds.</summary>
		public static Tween createMoveTween(Transform target, Transform standsOn, Vector2 from, Vector2 to, bool isGameplay, float duration, TweenEasing easing)
		{
			return new NumberTween(duration, 0f, 1f, easing, value =>
			{
				Vector2 offset = Vector2.Lerp(from, to, (float)value);
				target.position = new Vector3(standsOn.position.x + offset.x, standsOn.position.y + offset.y, target.position.z);
			}, isGameplay);
		}

		/// <summary>Fades the renderer's alpha from one value to another over the seconds, with the easing kind.</summary>
		public static Tween aniAlpha(RendererHolder target, bool isGameplay, float from, float to, float duration, EaseKind ease)
		{
			return alphaTween(target, isGameplay, from, to, duration, new TweenEasing(ease));
		}

		/// <summary>Pulses the object: its scale goes from the from to the to multiple of its size and back over the seconds, for as long as it plays.</summary>
		public static Tween aniAlpha(Transform target, bool isGameplay, float from, float to, float duration)
		{
			Vector3 size = target.localScale;
			return new NumberTween(duration, 0f, 1f, EasingFunctions.linear, value =>
			{
				float t = (float)value;
				target.localScale = size * (from + (to - from) * (1f - System.Math.Abs(2f * t - 1f)));
			}, isGameplay).onCompleted(true);
		}

		/// <summary>Draws the eye to the object: it grows by a fifth and back, twice, in 0.8 s.</summary>
		public static Tween attention(BaseObject target)
		{
			Transform view = target.transform;
			Vector3 size = view.localScale;
			return new NumberTween(0.8f, 0f, 1f, EasingFunctions.linear, value =>
			{
				float t = (float)value;
				view.localScale = size * (1f + 0.2f * Mathf.Abs(Mathf.Sin(t * 2f * Mathf.PI)));
			}, false);
		}

		/// <summary>Scales the object from the from to the to multiple of the scale it has now, over the seconds.</summary>
		public static Tween scaleTween(Transform target, float from, float to, bool isGameplay, float duration)
		{
			Vector3 size = target.localScale;
			return new NumberTween(duration, from, to, EasingFunctions.linear, value => target.localScale = size * (float)value, isGameplay);
		}

		/// <summary>Fades the renderer's alpha from one value to another over the seconds along the easing (evenly when null).</summary>
		public static Tween alphaTween(RendererHolder target, bool isGameplay, float from, float to, float duration, EaseFunction ease)
		{
			return new NumberTween(duration, from, to, ease, value => target.setAlpha((float)value), isGameplay);
		}

		/// <summary>Scales the entity's picture up and back, once.</summary>
		private static Tween scaleUpAndBack(GameEntity entity, float scale, float seconds, bool isGameplay)
		{
			Transform view = entity.getComponent<e.TransformDataComponent2>(e.TransformDataComponent2.TypeId).getBaseObject().transform;
			Vector3 size = view.localScale;
			return new NumberTween(seconds, 0f, 1f, EasingFunctions.linear, value =>
			{
				float t = (float)value;
				float factor = 1f + (scale - 1f) * (1f - System.Math.Abs(2f * t - 1f));
				view.localScale = new Vector3(size.x * factor, size.y * factor, size.z);
			}, isGameplay);
		}

		/// <summary>A looping pulse that draws the eye to a blocker.</summary>
		public static Tween pulse(GameEntity entity, bool isGameplay)
		{
			return scaleUpAndBack(entity, 1.15f, 0.6f, isGameplay).onCompleted(true);
		}

		/// <summary>The bounce of a boosted entity.</summary>
		public static Tween createBounceTween(GameEntity entity, bool isGameplay)
		{
			return scaleUpAndBack(entity, 1.1f, 0.4f, isGameplay);
		}

		/// <summary>The bounce of a clicked entity.</summary>
		public static Tween createClickTween(GameEntity entity, bool isGameplay)
		{
			return scaleUpAndBack(entity, 1.05f, 0.2f, isGameplay);
		}
	}
}
