using System;
using System.Collections.Generic;
using Synchronization;

namespace App.Settings
{
	/// <summary>
	/// Counts a time in seconds as a gameplay tween, reporting its progress (0 to 1) every frame,
	/// running each checkpoint's callback once the progress passes its value, and calling back at
	/// the end; a repeating timer then starts over.
	/// </summary>
	public class TimerTween : Tween
	{
		private readonly Action<float> myOnProgress;
		private readonly ActionCallback myOnCompleted;
		private readonly SortedDictionary<float, ActionCallback> myCheckpoints;
		private float myDuration;
		private float myElapsed;
		private float myLastProgress;

		public TimerTween(float seconds, Action<float> onProgress, ActionCallback onCompleted, bool isRepeatable, SortedDictionary<float, ActionCallback> checkpoints) : base(true)
		{
			myDuration = seconds;
			myOnProgress = onProgress;
			myOnCompleted = onCompleted;
			myCheckpoints = checkpoints ?? new SortedDictionary<float, ActionCallback>();
			this.onCompleted(isRepeatable);
		}

		protected internal override void reset()
		{
			myElapsed = 0f;
			myLastProgress = 0f;
		}

		/// <summary>Scales the time left by the coefficient, keeping the time already counted.</summary>
		public void setCoeffForRemainingTime(float coeff)
		{
			myDuration = myElapsed + (myDuration - myElapsed) * coeff;
		}

		public override bool advance(float seconds)
		{
			myElapsed = myElapsed + seconds >= myDuration - 1e-4f ? myDuration : myElapsed + seconds;
			float progress = myDuration <= 0f ? 1f : myElapsed / myDuration;
			foreach (KeyValuePair<float, ActionCallback> checkpoint in myCheckpoints)
				if (checkpoint.Key > myLastProgress && checkpoint.Key <= progress)
					checkpoint.Value();
			myLastProgress = progress;
			myOnProgress(progress);
			if (myElapsed < myDuration)
				return false;
			myOnCompleted();
			return true;
		}
	}
}
