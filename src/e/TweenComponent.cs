using System.Collections.Generic;
using App.Settings;
using Behaviours;
using ni.utils.str;

namespace e
{
	/// <summary>
	/// The named tweens running on an entity; a tween added under a name in use replaces the old one,
	/// which is destroyed.
	/// </summary>
	public class TweenComponent : ComponentKey
	{
		public static readonly int TypeId = global::a.ComponentTypeKey.forType(typeof(TweenComponent)).getId();

		private readonly Dictionary<Str, Tween> myTweens = new Dictionary<Str, Tween>();
		private readonly Dictionary<Str, Tween> myTimeScaleTweens = new Dictionary<Str, Tween>();

		private static void put(Dictionary<Str, Tween> tweens, Str name, Tween tween)
		{
			Tween old;
			if (tweens.TryGetValue(name, out old) && old != tween)
				old.destroy(false);
			tweens[name] = tween;
		}

		public void addTween(Str name, Tween tween)
		{
			put(myTweens, name, tween);
		}

		/// <summary>The tween under the name, or null.</summary>
		public Tween getTween(Str name)
		{
			Tween tween;
			myTweens.TryGetValue(name, out tween);
			return tween;
		}

		/// <summary>Keeps a tween that scales the entity's time (such as a boost's bounce) under the name.</summary>
		public void addTimeScaleTween(Str name, Tween tween)
		{
			put(myTimeScaleTweens, name, tween);
		}

		public Tween timeScaleTween(Str name)
		{
			Tween tween;
			myTimeScaleTweens.TryGetValue(name, out tween);
			return tween;
		}

		/// <summary>Destroys the tween under the name, of either kind.</summary>
		public void destroyTween(Str name)
		{
			foreach (Dictionary<Str, Tween> tweens in new[] { myTweens, myTimeScaleTweens })
			{
				Tween tween;
				if (tweens.TryGetValue(name, out tween))
				{
					tween.destroy(false);
					tweens.Remove(name);
				}
			}
		}

		public override void Reset()
		{
			foreach (Tween tween in myTweens.Values)
				tween.destroy(false);
			foreach (Tween tween in myTimeScaleTweens.Values)
				tween.destroy(false);
			myTweens.Clear();
			myTimeScaleTweens.Clear();
		}
	}
}
