using System;

namespace Synchronization
{
    public class DualLock : IDisposable
    {
        private static readonly object tieLock = new object();
        private object first;
        private object second;
        private bool tied;

        public DualLock(object lockA, object lockB)
        {
            // Ordering by hash code makes every thread take the pair in the same order, avoiding
            // deadlock; with equal hashes the order is not fixed, so the pair is taken under one
            // shared tie lock.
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

            this.tied = lockA.GetHashCode() == lockB.GetHashCode();
            if (this.tied)
            {
                System.Threading.Monitor.Enter(tieLock);
            }
            System.Threading.Monitor.Enter(this.first);
            System.Threading.Monitor.Enter(this.second);
        }

        public void Dispose()
        {
            // Release in reverse order of acquisition.
            System.Threading.Monitor.Exit(this.second);
            System.Threading.Monitor.Exit(this.first);
            if (this.tied)
            {
                System.Threading.Monitor.Exit(tieLock);
            }
        }
    }
}
