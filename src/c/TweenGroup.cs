/*
 * Plays tweens in list order as one tween: advance drives the current tween until it reports done,
 * then completes it and moves on; reset rewinds the index and every child.
 */
using System.Collections.Generic;
using App.Settings;

namespace c
{
	/// <summary>
	/// Tweens played one after another as one tween.
	/// </summary>
	public class TweenGroup : Tween
	{
		private readonly List<Tween> myTweens = new List<Tween>();
		private int myCurrent;

		public TweenGroup(bool isGameplay) : base(isGameplay)
		{
		}

		public TweenGroup(Tween[] tweens, bool isGameplay) : base(isGameplay)
		{
			myTweens.AddRange(tweens);
		}

		protected internal override void reset()
		{
			myCurrent = 0;
			foreach (Tween tween in myTweens)
				tween.reset();
		}

		public void addTween(Tween tween)
		{
			myTweens.Add(tween);
		}

		public override bool advance(float seconds)
		{
			while (myCurrent < myTweens.Count)
			{
				Tween current = myTweens[myCurrent];
				if (!current.advance(seconds))
					return false;
				current.complete();
				myCurrent++;
				// The next tween starts with zero seconds, so time left over from the finished
				// tween is dropped.
				seconds = 0f;
			}
			return true;
		}
	}
}
