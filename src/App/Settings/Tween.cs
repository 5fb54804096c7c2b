using System.Collections.Generic;

namespace App.Settings
{
	/// <summary>
	/// A change over time that the TweenManager advances every frame. When it ends its completed
	/// handlers run (and a looping tween starts over); a gameplay tween belongs to the level and
	/// goes with it.
	/// </summary>
	public abstract class Tween
	{
		private readonly List<TweenFinishedCallback> myCompletedHandlers = new List<TweenFinishedCallback>();
		private readonly bool myIsGameplay;
		private bool myIsDestroyed;
		private bool myIsLooping;
		private bool myIsFinished;
		protected bool myIsReversed;

		protected Tween(bool isGameplay)
		{
			myIsGameplay = isGameplay;
		}

		public bool isGameplay()
		{
			return myIsGameplay;
		}

		public bool isLooping()
		{
			return myIsLooping;
		}

		public void addCompletedHandler(TweenFinishedCallback handler)
		{
			myCompletedHandlers.Add(handler);
		}

		/// <summary>With loop set, the tween starts over each time it ends.</summary>
		public Tween onCompleted(bool loop)
		{
			myIsLooping = loop;
			return this;
		}

		/// <summary>Moves the tween on by the seconds; true once it has ended.</summary>
		public abstract bool advance(float seconds);

		/// <summary>Goes back to the start.</summary>
		protected internal abstract void reset();

		/// <summary>Runs backwards (from the end to the start) when set.</summary>
		public void reverse(bool isReversed)
		{
			myIsReversed = isReversed;
		}

		/// <summary>Plays on from where it is, or from the start when it has ended.</summary>
		public void play()
		{
			if (myIsFinished)
				restart();
			else
				TweenManager.play(this);
		}

		public void start()
		{
			restart();
		}

		public void restart()
		{
			myIsFinished = false;
			reset();
			TweenManager.play(this);
		}

		/// <summary>Stops the tween where it is, running its completed handlers when asked.</summary>
		public void stop(bool callCompleted = false)
		{
			TweenManager.stop(this);
			if (callCompleted)
				complete();
		}

		/// <summary>Runs the completed handlers once.</summary>
		public void complete()
		{
			myIsFinished = true;
			TweenFinishedCallback[] handlers = myCompletedHandlers.ToArray();
			myCompletedHandlers.Clear();
			foreach (TweenFinishedCallback handler in handlers)
				handler();
		}

		/// <summary>Stops the tween for good, running its completed handlers when asked.</summary>
		public void destroy(bool callCompleted)
		{
			if (myIsDestroyed)
				return;
			myIsDestroyed = true;
			TweenManager.stop(this);
			if (callCompleted)
				complete();
		}
	}
}
