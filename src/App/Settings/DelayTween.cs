using Synchronization;

namespace App.Settings
{
	/// <summary>
	/// A tween that only takes its time: it waits the delay, then the duration, calling its start
	/// callback as the duration begins and its end callback as it ends.
	/// </summary>
	public class DelayTween : Tween
	{
		private readonly float myDuration;
		private readonly float myDelay;
		private readonly ActionCallback myOnStart;
		private readonly ActionCallback myOnEnd;
		private float myElapsed;
		private bool myIsStarted;

		public DelayTween(float duration, float delay, ActionCallback onStart, ActionCallback onEnd, bool isGameplay) : base(isGameplay)
		{
			myDuration = duration;
			myDelay = delay;
			myOnStart = onStart;
			myOnEnd = onEnd;
		}

		protected internal override void reset()
		{
			myElapsed = 0f;
			myIsStarted = false;
		}

		public override bool advance(float seconds)
		{
			myElapsed += seconds;
			if (!myIsStarted && myElapsed >= myDelay)
			{
				myIsStarted = true;
				if (myOnStart != null)
					myOnStart();
			}
			if (myElapsed < myDelay + myDuration - 1e-4f)
				return false;
			if (myOnEnd != null)
				myOnEnd();
			return true;
		}
	}
}
