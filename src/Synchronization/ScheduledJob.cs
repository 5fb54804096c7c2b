namespace Synchronization
{
	/// <summary>
	/// A callback waiting in a JobScheduler: it runs after its delay, once, or again after each delay
	/// while it repeats (count runs in all, or for ever when count is 0).
	/// </summary>
	public class ScheduledJob
	{
		public readonly string name;
		public readonly int delay;
		public readonly bool repeat;
		public readonly int count;
		internal readonly JobCallback callback;
		internal int remaining;
		internal int runs;
		internal bool cancelled;
		/// <summary>Held by its scheduler: its time does not run.</summary>
		public bool isStopped;

		internal ScheduledJob(int delay, JobCallback callback, string name, bool repeat, int count)
		{
			this.delay = delay;
			this.callback = callback;
			this.name = name;
			this.repeat = repeat;
			this.count = count;
			remaining = delay;
		}

		public bool isDone()
		{
			return cancelled || (runs > 0 && (!repeat || (count > 0 && runs >= count)));
		}
	}
}
