using System;

namespace Synchronization
{
    public class DualLock : IDisposable
    {
        private object first;
        private object second;

        public DualLock(object lockA, object lockB)
        {
            // Ordering by hash code makes every thread take the pair in the same order, avoiding
            // deadlock; equal hashes fall to the else branch.
            if (lockA.GetHashCode() < lockB.GetHashCode())
            {
                this.first = lockA;
                this.second = lockB;
            }
            else
            {
                this.second = lockA;
                this.first = lockB;
            }

            System.Threading.Monitor.Enter(this.first);
            System.Threading.Monitor.Enter(this.second);
        }

        public void Dispose()
        {
            // Release in reverse order of acquisition.
            System.Threading.Monitor.Exit(this.second);
            System.Threading.Monitor.Exit(this.first);
        }
    }
}
