using System.Collections.Generic;

namespace Synchronization
{
	/// <summary>
	/// Runs callbacks after a delay in milliseconds, from the frame loop's update. Jobs that fall due in
	/// the same update run in the order they were scheduled; a job scheduled by a running job waits for
	/// the next update, even with no delay. Listeners are called at every update.
	/// </summary>
	public class JobScheduler
	{
		private readonly List<ScheduledJob> myJobs = new List<ScheduledJob>();
		private readonly List<TimedListener> myListeners = new List<TimedListener>();

		public void addListener(TimedListener listener)
		{
			myListeners.Add(listener);
		}

		public void removeListener(TimedListener listener)
		{
			myListeners.Remove(listener);
		}

		public ScheduledJob schedule(int delay, JobCallback callback, string name, bool repeat = false, int count = 0)
		{
			ScheduledJob job = new ScheduledJob(delay, callback, name, repeat, count);
			myJobs.Add(job);
			return job;
		}

		/// <summary>The same as schedule.</summary>
		public ScheduledJob doInMainThread(int delay, JobCallback callback, string name, bool repeat = false, int count = 0)
		{
			return schedule(delay, callback, name, repeat, count);
		}

		/// <summary>Holds the job where it is until resume.</summary>
		public void stop(ScheduledJob job)
		{
			if (job != null)
				job.isStopped = true;
		}

		public void resume(ScheduledJob job)
		{
			if (job != null)
				job.isStopped = false;
		}

		public void cancel(ScheduledJob job)
		{
			if (job == null)
				return;
			job.cancelled = true;
			myJobs.Remove(job);
		}

		/// <summary>Drops every waiting job and every listener.</summary>
		public void clear()
		{
			foreach (ScheduledJob job in myJobs)
				job.cancelled = true;
			myJobs.Clear();
			myListeners.Clear();
		}

		public void update(int elapsedMilliseconds)
		{
			ScheduledJob[] jobs = myJobs.ToArray();
			foreach (ScheduledJob job in jobs)
				if (!job.isStopped)
					job.remaining -= elapsedMilliseconds;
			foreach (ScheduledJob job in jobs)
			{
				if (job.cancelled || job.isStopped || job.remaining > 0)
					continue;
				job.runs++;
				if (job.isDone())
					myJobs.Remove(job);
				else
					job.remaining += System.Math.Max(job.delay, 1);
				job.callback();
			}
			foreach (TimedListener listener in myListeners.ToArray())
				if (myListeners.Contains(listener))
					listener.call(elapsedMilliseconds);
		}
	}
}
