using System;
using System.Threading;

namespace Sollavo.Util.Locking
{
    /// <summary>
    /// Explicit enter and exit of an object's monitor, for callers that release in a finally block.
    /// </summary>
    public class Lock
    {
        private Lock()
        {
        }

        public static void getLock(object lockObject)
        {
            Monitor.Enter(lockObject);
        }

        public static void releaseLock(object lockObject)
        {
            Monitor.Exit(lockObject);
        }
    }
}
