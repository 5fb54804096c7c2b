using System.Collections.Generic;
using UnityEngine;

namespace App.Settings
{
	/// <summary>
	/// Advances the playing tweens every frame, from the boot manager's update; the level's
	/// (gameplay) tweens stand still while the game is paused, the windows' own go on.
	/// </summary>
	public static class TweenManager
	{
		private static readonly List<Tween> myTweens = new List<Tween>();
		private static float myLastScaleSound = float.NegativeInfinity;

		public static void play(Tween tween)
		{
			if (!myTweens.Contains(tween))
				myTweens.Add(tween);
		}

		/// <summary>The same as play.</summary>
		public static void add(Tween tween)
		{
			play(tween);
		}

		/// <summary>Whether the tween is playing.</summary>
		public static bool isActive(Tween tween)
		{
			return myTweens.Contains(tween);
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

		/// <summary>Plays the springy sound of a scale tween, unless one has just started.</summary>
		public static void playRandomScaleSoundIfCan(Tween tween)
		{
			if (Time.time - myLastScaleSound < 0.3f)
				return;
			myLastScaleSound = Time.time;
			GameContext.soundManager.playSound("scale" + ni.utils.math.NIMathUtils.randomNormal(1, 3), false);
		}

		public static void update()
		{
			foreach (Tween tween in myTweens.ToArray())
			{
				if (!myTweens.Contains(tween) || tween.isGameplay() && a.AppBootstrap.isGamePaused() || !tween.advance(Time.deltaTime))
					continue;
				if (tween.isLooping())
				{
					tween.restart();
					continue;
				}
				myTweens.Remove(tween);
				tween.complete();
			}
		}
	}
}
