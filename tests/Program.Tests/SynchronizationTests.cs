/*
 * Tests DualLock and SyncMonitor with real threads. heldByAnotherThread probes a lock from a
 * second thread, because Monitor is reentrant and the owning test thread would always get in.
 */
using System.Linq;
using System.Threading;
using Synchronization;
using Xunit;

namespace Program.Tests
{
	public class SynchronizationTests
	{
		private static bool heldByAnotherThread(object obj)
		{
			bool taken = false;
			Thread thread = new Thread(() =>
			{
				// TryEnter without a timeout returns at once; the exit right after leaves the lock
				// as it was found.
				taken = Monitor.TryEnter(obj);
				if (taken)
					Monitor.Exit(obj);
			});
			thread.Start();
			thread.Join();
			return !taken;
		}

		[Fact]
		public void DualLockHoldsBothLocksUntilDisposedInEitherOrder()
		{
			object first = new object();
			object second = new object();
			foreach (object[] pair in new[] { new[] { first, second }, new[] { second, first } })
			{
				using (new DualLock(pair[0], pair[1]))
				{
					Assert.True(heldByAnotherThread(first));
					Assert.True(heldByAnotherThread(second));
				}
				Assert.False(heldByAnotherThread(first));
				Assert.False(heldByAnotherThread(second));
			}

			// Two locks with equal hash codes, taken by two threads in opposite orders, never deadlock.
			object one = new SameHash();
			object other = new SameHash();
			Barrier together = new Barrier(2);
			// The barrier starts both threads together; background threads keep a deadlock from
			// holding the process, and a join over 10 s counts as one.
			Thread[] threads = new[] { new[] { one, other }, new[] { other, one } }.Select(pair => new Thread(() =>
			{
				together.SignalAndWait();
				for (int i = 0; i < 1000000; i++)
				{
					using (new DualLock(pair[0], pair[1])) { }
				}
			}) { IsBackground = true }).ToArray();
			foreach (Thread thread in threads)
				thread.Start();
			Assert.All(threads, thread => Assert.True(thread.Join(10000)));
		}

		private class SameHash
		{
			public override int GetHashCode()
			{
				return 1;
			}
		}

		[Fact]
		public void SyncMonitorHandsOverBetweenThreads()
		{
			SyncMonitor monitor = new SyncMonitor();
			bool ready = false;
			bool seen = false;
			monitor.Enter();
			Thread waiter = new Thread(() =>
			{
				monitor.Enter();
				ready = true;
				monitor.PulseAll();
				monitor.Wait();
				seen = true;
				monitor.Exit();
			});
			waiter.Start();
			// Wait releases the monitor so the waiter can enter; the loop repeats until it has
			// really set ready.
			while (!ready)
				monitor.Wait();
			// The waiter is blocked in Wait until this thread pulses and exits.
			Assert.False(seen);
			monitor.PulseAll();
			monitor.Exit();
			Assert.True(waiter.Join(5000));
			Assert.True(seen);

			monitor.Enter();
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			// Nobody pulses, so only the 50 ms timeout ends the wait; the check allows 10 ms of
			// timer slack.
			monitor.WaitWithTimeout(50);
			monitor.Exit();
			Assert.True(watch.ElapsedMilliseconds >= 40);
		}
	}
}
