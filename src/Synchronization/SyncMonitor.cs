/*
 * Uses the instance's own monitor as a lock with signaling: a thread calls Enter, may Wait until
 * another lock holder calls PulseAll, then calls Exit.
 */
using System.Threading;

namespace Synchronization
{
    public class SyncMonitor
    {
        public void Enter()
        {
            System.Threading.Monitor.Enter(this);
        }

        public void Exit()
        {
            System.Threading.Monitor.Exit(this);
        }

        public void PulseAll()
        {
            System.Threading.Monitor.PulseAll(this);
        }

        /// <summary>
        /// Releases the lock while blocked and retakes it before returning, so it must be called
        /// between Enter and Exit.
        /// </summary>
        public void Wait()
        {
            System.Threading.Monitor.Wait(this);
        }

        public void WaitWithTimeout(int millisecondsTimeout)
        {
            System.Threading.Monitor.Wait(this, millisecondsTimeout);
        }
    }
}
