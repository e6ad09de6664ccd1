/*
 * Adds blocking to a queue base class. Add enqueues under the shared monitor and wakes all
 * waiters, while Peek and Remove both go through Take, which blocks until an item arrives, the
 * wait times out or the queue is closed. The base count field is updated after each change, so
 * Count matches the inner queue.
 */
using System.Threading;

namespace Examples
{
    /// <summary>
    /// A first-in first-out NSpring.Collections.Queue: Remove and Peek wait for an item until the
    /// timeout passes, the queue is closed or ReleaseWaitingThreads wakes them (null in those cases).
    /// </summary>
    public class BlockingQueue : NSpring.Collections.Queue
    {
        private readonly System.Collections.Generic.Queue<object> m_items = new System.Collections.Generic.Queue<object>();
        /// <summary>
        /// Counts Close calls; Take compares it with the value it saw on entry, to notice a wake-up
        /// that should end its wait.
        /// </summary>
        private int m_wakeUps;

        public override void Add(object item)
        {
            lock (monitor)
            {
                if (!isOpen)
                    throw new System.InvalidOperationException("The queue is closed");
                if (item == null && !isNullAllowed)
                    throw new System.ArgumentNullException("item");
                m_items.Enqueue(item);
                // Kept in step with m_items so that the base Count reads correctly.
                count = m_items.Count;
                Monitor.PulseAll(monitor);
            }
        }

        public override object Peek()
        {
            return Take(Timeout.Infinite, false);
        }

        public override object Peek(int millisecondsTimeout)
        {
            return Take(millisecondsTimeout, false);
        }

        public override object Remove()
        {
            return Take(Timeout.Infinite, true);
        }

        public override object Remove(int millisecondsTimeout)
        {
            return Take(millisecondsTimeout, true);
        }

        public override void Close()
        {
            lock (monitor)
            {
                isOpen = false;
                m_wakeUps++;
                Monitor.PulseAll(monitor);
            }
        }

        public override void Clear()
        {
            lock (monitor)
            {
                // Clear does not pulse, so threads already waiting keep waiting.
                m_items.Clear();
                count = 0;
            }
        }

        private object Take(int millisecondsTimeout, bool remove)
        {
            lock (monitor)
            {
                int wakeUps = m_wakeUps;
                // The condition is rechecked after every wake, so a pulse from Add whose item
                // another waiter already took sends this thread back to waiting.
                while (m_items.Count == 0 && isOpen && wakeUps == m_wakeUps)
                {
                    if (!Monitor.Wait(monitor, millisecondsTimeout))
                        return null;
                }
                // A closed or woken queue with no items gives null; closing does not stop items
                // still queued from being taken.
                if (m_items.Count == 0)
                    return null;
                object item = remove ? m_items.Dequeue() : m_items.Peek();
                count = m_items.Count;
                return item;
            }
        }
    }
}
