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
			while (!ready)
				monitor.Wait();
			Assert.False(seen);
			monitor.PulseAll();
			monitor.Exit();
			Assert.True(waiter.Join(5000));
			Assert.True(seen);

			monitor.Enter();
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			monitor.WaitWithTimeout(50);
			monitor.Exit();
			Assert.True(watch.ElapsedMilliseconds >= 40);
		}
	}
}
