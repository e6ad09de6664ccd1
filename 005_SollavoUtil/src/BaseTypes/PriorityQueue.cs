using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Queue ordered by the items' own CompareTo: the smallest comes out first. A new item goes
    /// behind every item it does not compare below, so equal items keep their order. Items that are
    /// not comparable keep plain FIFO order. Not thread-safe.
    /// </summary>
    public class PriorityQueue<T> : IEnumerable<T>
    {
        private List<T> m_items = new List<T>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Enqueue(T item)
        {
            int index = m_items.Count;
            for (int i = 0; i < m_items.Count; i++)
            {
                if (compare(item, m_items[i]) < 0)
                {
                    index = i;
                    break;
                }
            }
            m_items.Insert(index, item);
        }

        public T Dequeue()
        {
            if (m_items.Count == 0)
            {
                throw new InvalidOperationException("The queue is empty.");
            }
            T item = m_items[0];
            m_items.RemoveAt(0);
            return item;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static int compare(T item, T other)
        {
            IComparable<T> comparable = item as IComparable<T>;
            if (comparable != null)
            {
                return comparable.CompareTo(other);
            }
            IComparable plain = item as IComparable;
            if (plain != null)
            {
                return plain.CompareTo(other);
            }
            return 0;
        }
    }
}
