using System;

namespace Synchronization
{
	/// <summary>
	/// A callback a JobScheduler calls at every update, with the milliseconds elapsed.
	/// </summary>
	public class TimedListener
	{
		private readonly Action<int> myCallback;

		public TimedListener(Action<int> callback)
		{
			myCallback = callback;
		}

		public void call(int elapsedMilliseconds)
		{
			myCallback(elapsedMilliseconds);
		}
	}
}
