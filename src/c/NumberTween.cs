using System;
using App.Settings;

namespace c
{
	/// <summary>
	/// Moves a number from one value to another over a duration in seconds along an easing curve,
	/// passing each value (a float) to its callback.
	/// </summary>
	public class NumberTween : Tween
	{
		private readonly float myDuration;
		private readonly float myFrom;
		private readonly float myTo;
		private readonly EaseFunction myEase;
		private readonly Action<object> myOnValue;
		private float myElapsed;

		/// <summary>A null easing moves the number evenly.</summary>
		public NumberTween(float duration, float from, float to, EaseFunction ease, Action<object> onValue, bool isGameplay) : base(isGameplay)
		{
			myDuration = duration;
			myFrom = from;
			myTo = to;
			myEase = ease ?? EasingFunctions.linear;
			myOnValue = onValue;
		}

		protected internal override void reset()
		{
			myElapsed = 0f;
		}

		public override bool advance(float seconds)
		{
			// Frame times add up with rounding errors; a hair short of the end is the end.
			myElapsed = myElapsed + seconds >= myDuration - 1e-4f ? myDuration : myElapsed + seconds;
			float progress = myDuration <= 0f ? 1f : myElapsed / myDuration;
			if (myIsReversed)
				progress = 1f - progress;
			myOnValue(myFrom + (myTo - myFrom) * myEase(progress));
			return myElapsed >= myDuration;
		}
	}
}
