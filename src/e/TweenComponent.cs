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
		public static readonly int TypeId = global::a.P.A(typeof(TweenComponent)).A();

		private readonly Dictionary<Str, Tween> myTweens = new Dictionary<Str, Tween>();

		public void add(Str name, Tween tween)
		{
			Tween old;
			if (myTweens.TryGetValue(name, out old) && old != tween)
				old.destroy(false);
			myTweens[name] = tween;
		}

		public override void Reset()
		{
			foreach (Tween tween in myTweens.Values)
				tween.destroy(false);
			myTweens.Clear();
		}
	}
}
