using System.Collections.Generic;

namespace App.Settings
{
	/// <summary>
	/// A change over time that the TweenManager advances every frame. When it ends its completed
	/// handlers run; a gameplay tween belongs to the level and goes with it.
	/// </summary>
	public abstract class Tween
	{
		private readonly List<TweenFinishedCallback> myCompletedHandlers = new List<TweenFinishedCallback>();
		private readonly bool myIsGameplay;
		private bool myIsDestroyed;

		protected Tween(bool isGameplay)
		{
			myIsGameplay = isGameplay;
		}

		public bool isGameplay()
		{
			return myIsGameplay;
		}

		public bool isDestroyed()
		{
			return myIsDestroyed;
		}

		public void addCompletedHandler(TweenFinishedCallback handler)
		{
			myCompletedHandlers.Add(handler);
		}

		/// <summary>Moves the tween on by the seconds; true once it has ended.</summary>
		public abstract bool advance(float seconds);

		/// <summary>Runs the completed handlers once.</summary>
		public void complete()
		{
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
