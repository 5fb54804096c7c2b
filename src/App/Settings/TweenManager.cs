using System.Collections.Generic;
using UnityEngine;

namespace App.Settings
{
	/// <summary>
	/// Advances the playing tweens every frame, from the boot manager's update.
	/// </summary>
	public static class TweenManager
	{
		private static readonly List<Tween> myTweens = new List<Tween>();

		public static void play(Tween tween)
		{
			if (!myTweens.Contains(tween))
				myTweens.Add(tween);
		}

		public static void stop(Tween tween)
		{
			myTweens.Remove(tween);
		}

		/// <summary>Destroys the level's tweens, without their completed handlers.</summary>
		public static void destroyGameplayTweens()
		{
			foreach (Tween tween in myTweens.ToArray())
				if (tween.isGameplay())
					tween.destroy(false);
		}

		public static void update()
		{
			foreach (Tween tween in myTweens.ToArray())
			{
				if (!myTweens.Contains(tween) || !tween.advance(Time.deltaTime))
					continue;
				myTweens.Remove(tween);
				tween.complete();
			}
		}
	}
}
