/*
 * Static wrappers that take and release a given object's monitor; each EnterLock must be matched
 * by ExitLock on the same thread.
 */
using System.Threading;

namespace Synchronization
{
    public static class MonitorHelper
    {
        public static void EnterLock(object obj)
        {
            System.Threading.Monitor.Enter(obj);
        }

        public static void ExitLock(object obj)
        {
            System.Threading.Monitor.Exit(obj);
        }
    }
}
