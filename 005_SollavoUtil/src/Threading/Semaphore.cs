using System;
using System.Threading;

namespace Sollavo.Util.Threading
{
    /// <summary>
    /// Counting semaphore over a monitor: AddOne releases one waiter, WaitOne blocks until the
    /// count is above zero and takes one.
    /// </summary>
    public class Semaphore
    {
        private int m_count;
        private object m_lock = new object();

        public Semaphore(int initialCount)
        {
            m_count = initialCount;
        }

        public void AddOne()
        {
            lock (m_lock)
            {
                m_count++;
                Monitor.Pulse(m_lock);
            }
        }

        public void WaitOne()
        {
            lock (m_lock)
            {
                while (m_count <= 0)
                {
                    Monitor.Wait(m_lock);
                }
                m_count--;
            }
        }
    }
}
