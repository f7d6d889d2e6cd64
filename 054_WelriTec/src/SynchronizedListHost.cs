/*
 * Wraps an inner IList, bto, so that indexed reads and writes, Count, IndexOf, Insert, Remove,
 * RemoveAt, CopyTo and obtaining an enumerator each run while holding the monitor on btp, the
 * object SyncRoot exposes. Every locking member uses the Monitor.Enter overload with a lockTaken
 * flag and calls Exit in finally only when the flag is set, so an exception raised inside Enter
 * never releases a lock that was not taken. IsFixedSize and IsReadOnly read the inner list without
 * locking.
 */
using System;
using System.Collections;
using System.Threading;

internal partial class SynchronizedListHost : IList
{
    private partial class SynchronizedList : IList
    {
        public virtual void CopyTo(Array array, int index)
        {
            // The whole copy runs under the lock, so no other locked member can change the list
            // partway through; the target array needs room for every element from index onward.
            object obj = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                bto.CopyTo(array, index);
            }
            finally { if (lockTaken) Monitor.Exit(obj); }
            return;
        }

        /// <summary>
        /// Only obtaining the enumerator is locked; the monitor is released on return, before the
        /// first MoveNext. A caller that needs the whole walk under one lock can lock SyncRoot
        /// itself, since Monitor locks are reentrant and the same object is used here.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            object obj = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                return bto.GetEnumerator();
            }
            finally { if (lockTaken) Monitor.Exit(obj); }
        }

        public virtual int IndexOf(object value)
        {
            object obj = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                return bto.IndexOf(value);
            }
            finally { if (lockTaken) Monitor.Exit(obj); }
        }

        public virtual void Insert(int index, object value)
        {
            object obj = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                bto.Insert(index, value);
            }
            finally { if (lockTaken) Monitor.Exit(obj); }
        }

        /// <summary>
        /// If the inner call throws, finally still releases the monitor, so later callers are not
        /// left blocked.
        /// </summary>
        public virtual void Remove(object value)
        {
            object obj = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj, ref lockTaken);
                bto.Remove(value);
            }
            finally { if (lockTaken) Monitor.Exit(obj); }
        }

        public virtual void RemoveAt(int index)
        {
            object obj2 = btp;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj2, ref lockTaken);
                bto.RemoveAt(index);
            }
            finally { if (lockTaken) Monitor.Exit(obj2); }
        }

        /// <summary>
        /// The count can change as soon as the lock is released, so reading Count and then indexing
        /// are two separate locked calls, not one atomic step.
        /// </summary>
        public virtual int Count
        {
            get
            {
                object obj = btp;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(obj, ref lockTaken);
                    return bto.Count;
                }
                finally { if (lockTaken) Monitor.Exit(obj); }
            }
        }

        /// <summary>
        /// These two properties read the inner list directly without taking the monitor.
        /// </summary>
        bool IList.IsFixedSize
        {
            get
            {
                return bto.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return bto.IsReadOnly;
            }
        }

        /// <summary>
        /// Returns true unconditionally, since each locking member takes the monitor itself.
        /// </summary>
        public virtual bool IsSynchronized
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads and writes each take the monitor separately, so a read followed by a write can
        /// interleave with other threads' calls.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                object obj = btp;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(obj, ref lockTaken);
                    return bto[index];
                }
                finally { if (lockTaken) Monitor.Exit(obj); }
            }

            set
            {
                object obj = btp;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(obj, ref lockTaken);
                    bto[index] = value;
                }
                finally { if (lockTaken) Monitor.Exit(obj); }
                return;
            }
        }

        /// <summary>
        /// Returns the same object every locking member enters, so outside code can hold it across
        /// several calls to make them one unit.
        /// </summary>
        public virtual object SyncRoot
        {
            get
            {
                return btp;
            }
        }
    }
}
