using System;
using System.Collections.Generic;

namespace Seagull.BtSystem.Support
{
    /// <summary>
    /// A dictionary that holds at most maxSize entries, kept in most-recently-used order: reading
    /// or writing an entry moves it to the head, and adding past the limit drops the least
    /// recently used entry. Thread safe.
    /// </summary>
    public class CacheDictionary<TKey, TValue>
    {
        private readonly int m_maxSize;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> m_map = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> m_order = new LinkedList<KeyValuePair<TKey, TValue>>();

        public CacheDictionary(int maxSize)
        {
            if (maxSize < 1) throw new ArgumentOutOfRangeException("maxSize");
            m_maxSize = maxSize;
        }

        /// <summary>
        /// When true, values that leave the cache (dropped, removed, replaced or cleared) and are
        /// IDisposable are disposed.
        /// </summary>
        public bool DisposeReleasedItems { get; set; }

        public bool ContainsKey(TKey key)
        {
            lock (m_map) return m_map.ContainsKey(key);
        }

        /// <summary>Gets (moving the entry to the head) or sets an entry.</summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (m_map)
                {
                    LinkedListNode<KeyValuePair<TKey, TValue>> node = m_map[key];
                    m_order.Remove(node);
                    m_order.AddFirst(node);
                    return node.Value.Value;
                }
            }
            set
            {
                lock (m_map)
                {
                    LinkedListNode<KeyValuePair<TKey, TValue>> node;
                    if (m_map.TryGetValue(key, out node))
                    {
                        m_order.Remove(node);
                        if (!ReferenceEquals(node.Value.Value, value))
                            Release(node.Value.Value);
                    }
                    node = m_order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
                    m_map[key] = node;
                    while (m_map.Count > m_maxSize)
                    {
                        LinkedListNode<KeyValuePair<TKey, TValue>> last = m_order.Last;
                        m_order.RemoveLast();
                        m_map.Remove(last.Value.Key);
                        Release(last.Value.Value);
                    }
                }
            }
        }

        public bool Remove(TKey key)
        {
            lock (m_map)
            {
                LinkedListNode<KeyValuePair<TKey, TValue>> node;
                if (!m_map.TryGetValue(key, out node))
                    return false;
                m_map.Remove(key);
                m_order.Remove(node);
                Release(node.Value.Value);
                return true;
            }
        }

        public void Clear()
        {
            lock (m_map)
            {
                foreach (KeyValuePair<TKey, TValue> pair in m_order)
                    Release(pair.Value);
                m_order.Clear();
                m_map.Clear();
            }
        }

        private void Release(TValue value)
        {
            IDisposable disposable = value as IDisposable;
            if (DisposeReleasedItems && disposable != null)
                disposable.Dispose();
        }
    }
}
