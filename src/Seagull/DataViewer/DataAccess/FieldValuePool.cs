using System;
using System.Collections.Generic;
using System.Threading;

namespace Seagull.DataViewer.DataAccess
{
	/// <summary>
	/// Pool of object instances used to reduce object count and memory
    /// consumption in cases where a small number of objects could be 
    /// shared by many records.
	/// </summary>
	/// <remarks>
    /// This class is thread save.
	/// </remarks>
	public class FieldValuePool<T>
    {
        #region Fields
        Timer _timer;
        Dictionary<Int32, List<WeakReference>> _pool = new Dictionary<Int32, List<WeakReference>>();

        object _lock = new Object();
        #endregion // Fields

        #region Constructor
        /// <summary>
		/// Initializes new FieldValuePool instance.
		/// </summary>
		/// <param name="cleanupInterval">Cleanup intrval in milliseconds</param>
        public FieldValuePool(Int32 cleanupInterval)
        {
            // The cleanup callback runs on a thread-pool thread every cleanupInterval
            // milliseconds, starting one interval after construction, so it takes the same lock as
            // GetPooledValue.
            _timer = new Timer(OnTimer, null, cleanupInterval, cleanupInterval);
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Returns cached instance for the specified value. Adds the specified value to the pool if it was not added earlier.
        /// </summary>
        /// <param name="value">Cached value</param>
        /// <returns>Cached instance</returns>
        public T GetPooledValue(T value)
        {
            lock (_lock)
            {
                // Entries are grouped by hash code and then matched with Equals, so T must keep
                // GetHashCode consistent with Equals; a null value throws here.
                Int32 hashCode = value.GetHashCode();

                List<WeakReference> objlist;
                if (_pool.TryGetValue(hashCode, out objlist))
                {
                    foreach (WeakReference r in objlist)
                    {
                        Object target = r.Target;
                        if (target != null)
                        {
                            T pooledValue = (T)target;
                            // Only entries still alive are compared, and the first equal one is
                            // returned so that equal values share a single instance.
                            if (pooledValue.Equals(value))
                            {
                                return pooledValue;
                            }
                        }
                    }
                }

                if (objlist == null)
                {
                    objlist = new List<WeakReference>();
                    _pool.Add(hashCode, objlist);
                }

                // The pool holds the value only weakly, so it is freed once no record refers to
                // it, and the timer then drops the dead reference.
                objlist.Add(new WeakReference(value));

                return value;
            }
        }

        #endregion //Methods

        #region Private methods

        void OnTimer(Object state)
        {
            lock (_lock)
            {
                List<Int32> removeHashCodeList = new List<Int32>();
                foreach (KeyValuePair<Int32, List<WeakReference>> kv in _pool)
                {
                    List<WeakReference> refList = kv.Value;
                    Int32 i = 0;
                    while (i < refList.Count)
                    {
                        WeakReference r = refList[i];
                        if (!r.IsAlive)
                        {
                            // A dead reference is removed without advancing i, because the next
                            // entry shifts into the same position.
                            refList.Remove(r);
                        }
                        else
                        {
                            i++;
                        }
                    }

                    if (refList.Count == 0)
                    {
                        removeHashCodeList.Add(kv.Key);
                    }
                }
                // Empty buckets are removed after the loop, because a Dictionary cannot be changed
                // while it is being enumerated.
                foreach (Int32 hashCode in removeHashCodeList)
                {
                    _pool.Remove(hashCode);
                }
            }
        }

        #endregion //Private methods

    }
}
