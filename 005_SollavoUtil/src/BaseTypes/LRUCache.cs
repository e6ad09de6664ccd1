/*
 * Caps a dictionary by recency: the map finds an entry's list node, and the list keeps the order
 * with the most recently used entry first. Reads, sets and TryGetValue move an entry to the front
 * through touch. Add puts new entries at the front and evicts from the tail.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Dictionary of at most Capacity entries. Reading or writing an entry makes it the most
    /// recently used; adding past the capacity drops the least recently used one. Keys returns a
    /// copy, so entries can be read while it is enumerated. Not thread-safe.
    /// </summary>
    public class LRUCache<K, V>
    {
        private int m_capacity;
        /// <summary>
        /// Each key maps to its own node in m_order, so a hit can move the entry without searching
        /// the list. The map and the list must always hold the same keys.
        /// </summary>
        private Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> m_map = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
        // Most recently used first.
        private LinkedList<KeyValuePair<K, V>> m_order = new LinkedList<KeyValuePair<K, V>>();

        public LRUCache(int capacity)
        {
            m_capacity = capacity;
        }

        public int Count
        {
            get { return m_map.Count; }
        }

        public ICollection<K> Keys
        {
            get { return new List<K>(m_map.Keys); }
        }

        public V this[K key]
        {
            get
            {
                // A missing key throws KeyNotFoundException from the dictionary; TryGetValue is
                // the non-throwing path.
                LinkedListNode<KeyValuePair<K, V>> node = m_map[key];
                touch(node);
                return node.Value.Value;
            }
            set
            {
                LinkedListNode<KeyValuePair<K, V>> node;
                if (m_map.TryGetValue(key, out node))
                {
                    // KeyValuePair is immutable, so the node gets a new pair, and the map still
                    // points to the same node.
                    node.Value = new KeyValuePair<K, V>(key, value);
                    touch(node);
                }
                else
                {
                    // An unknown key goes through Add, so setting a value can evict the least
                    // recently used entry.
                    Add(key, value);
                }
            }
        }

        public void Add(K key, V value)
        {
            if (m_map.ContainsKey(key))
            {
                throw new ArgumentException("An entry with the same key already exists.");
            }
            m_map.Add(key, m_order.AddFirst(new KeyValuePair<K, V>(key, value)));

            // Example with capacity 2: add a, then b; read a; add c, and b is dropped. With a
            // capacity of zero or less, the new entry is removed at once, so the cache stays
            // empty.
            while (m_map.Count > m_capacity && m_order.Last != null)
            {
                m_map.Remove(m_order.Last.Value.Key);
                m_order.RemoveLast();
            }
        }

        public bool TryGetValue(K key, out V value)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (m_map.TryGetValue(key, out node))
            {
                touch(node);
                value = node.Value.Value;
                return true;
            }
            value = default(V);
            return false;
        }

        public bool ContainsKey(K key)
        {
            // This does not call touch, so checking a key leaves the eviction order unchanged.
            return m_map.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (m_map.TryGetValue(key, out node))
            {
                m_order.Remove(node);
                m_map.Remove(key);
                return true;
            }
            return false;
        }

        public void Clear()
        {
            m_map.Clear();
            m_order.Clear();
        }

        private void touch(LinkedListNode<KeyValuePair<K, V>> node)
        {
            // Removing and re-adding the same node relinks it without allocating a new one.
            m_order.Remove(node);
            m_order.AddFirst(node);
        }
    }
}
