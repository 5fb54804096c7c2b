/*
 * Component that drives the end of an entity's animation through its finalizable animator and
 * tracks that state in flags. Finish passes OnFinalized to the animator and keeps the caller's
 * callback, which OnFinalized runs after clearing the finalizing flag. UnitWorkNode uses this to
 * restore a worker's sequence once its work animation ends. The enable-at-runtime and
 * stop-animation flags are saved only when they differ from their defaults. Loading a set
 * stop-animation flag calls Finish at once, so the animator must be assigned before unSerialize.
 */
using Behaviours;
using Synchronization;
using ni.animation.mesh;
using ni.game.based;
using ni.serialization;

namespace LevelEditing
{
	public class AnimationFinalizer : ComponentKey
	{
		public static readonly int TypeId = global::a.ComponentTypeKey.forType(typeof(AnimationFinalizer)).getId();

		private bool blocked;

		public global::a.IFinalizableAnimator animator;

		public bool isRunnable = true;

		/// <summary>
		/// Starts true. Finish may set it true while finalizing, and OnFinalized sets it false.
		/// </summary>
		private bool complete = true;

		private bool finalizing;

		public bool isPersistent;

		private bool enabledAtRuntime = true;

		private bool stopAnimation;

		private ActionCallback finishCallback;

		public bool IsEnabledAtRuntime()
		{
			return this.enabledAtRuntime;
		}

		public void SetEnabledAtRuntime(bool value)
		{
			this.enabledAtRuntime = value;
		}

		public bool IsStopAnimation()
		{
			return this.stopAnimation;
		}

		public void SetStopAnimation(bool value)
		{
			this.stopAnimation = value;
		}

		/// <summary>
		/// Requires the animator to be set. Ready means not blocked, complete, and the animator
		/// active.
		/// </summary>
		public bool IsActiveAndReady()
		{
			return !this.IsBlocked() && this.IsComplete() && this.animator.isActive();
		}

		public bool IsComplete()
		{
			return this.complete;
		}

		public bool IsFinalizing()
		{
			return this.finalizing;
		}

		public void Complete()
		{
			this.SetComplete(true);
		}

		/// <summary>
		/// Calls made while finalizing are ignored and keep the first callback.
		/// </summary>
		public void Finish(ActionCallback callback = null, SequenceSwitchType switchType = SequenceSwitchType.Normal)
		{
			if (this.finalizing)
			{
				return;
			}
			this.finishCallback = callback;
			// When the animator returns false, the component is marked finalizing and complete
			// until OnFinalized runs.
			if (!this.animator._sys_stopFinalization(new ActionCallback(this.OnFinalized), switchType))
			{
				this.finalizing = true;
				this.complete = true;
			}
		}

		/// <summary>
		/// Invoked through the animator. It clears finalizing and complete before the stored
		/// callback runs, so the callback can call Complete to set the flag back, as
		/// RestoreSequence does.
		/// </summary>
		private void OnFinalized()
		{
			this.finalizing = false;
			this.complete = false;
			if (this.finishCallback != null)
			{
				this.finishCallback();
			}
		}

		public void SetComplete(bool value)
		{
			this.complete = value;
		}

		public bool IsBlocked()
		{
			return this.blocked;
		}

		public void SetBlocked(bool value)
		{
			this.blocked = value;
		}

		public void ClearFinalizing()
		{
			this.finalizing = false;
		}

		public override void Reset()
		{
			this.animator = null;
			this.isRunnable = true;
			this.blocked = false;
			this.complete = true;
			this.finalizing = false;
			this.isPersistent = false;
			this.enabledAtRuntime = true;
			this.stopAnimation = false;
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (!this.IsEnabledAtRuntime())
			{
				serializer.@add("enableAtRuntime", false);
			}
			if (this.IsStopAnimation())
			{
				serializer.@add("stopAnimation", true);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			// Missing keys fall back to the same defaults that serialize leaves out.
			this.SetEnabledAtRuntime(serializer.getBool("enableAtRuntime", true));
			this.SetStopAnimation(serializer.getBool("stopAnimation", false));
			if (this.IsStopAnimation())
			{
				this.Finish(null, SequenceSwitchType.Normal);
			}
		}
	}
}
