/*
 * Wraps an inner IList so that each read and write goes through a lock on one shared syncRoot
 * object, letting threads that lock SyncRoot themselves group several calls into one atomic step.
 */
using System;
using System.Collections;

internal partial class SynchronizedListContainer : System.Collections.IList {
	private partial class SynchronizedList : System.Collections.IList {
		public virtual void CopyTo(Array array, int index)
		{
			lock (this.syncRoot)
			{
				this.list.CopyTo(array, index);
			}
		}

		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			// The lock is held only while the enumerator is obtained; iterating it afterwards
			// happens outside the lock.
			lock (this.syncRoot)
			{
				return this.list.GetEnumerator();
			}
		}

		public virtual int IndexOf(object value)
		{
			lock (this.syncRoot)
			{
				return this.list.IndexOf(value);
			}
		}

		public virtual void Insert(int index, object value)
		{
			lock (this.syncRoot)
			{
				this.list.Insert(index, value);
			}
		}

		public virtual void Remove(object value)
		{
			lock (this.syncRoot)
			{
				this.list.Remove(value);
			}
		}

		public virtual void RemoveAt(int index)
		{
			lock (this.syncRoot)
			{
				this.list.RemoveAt(index);
			}
		}

		public virtual int Count
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.list.Count;
				}
			}
		}

		/// <summary>
		/// These two flags are read from the inner list without taking the lock.
		/// </summary>
		bool System.Collections.IList.IsFixedSize => this.list.IsFixedSize;

		bool System.Collections.IList.IsReadOnly => this.list.IsReadOnly;

		/// <summary>
		/// Reports true because every other access is serialized through SyncRoot.
		/// </summary>
		public virtual bool IsSynchronized => true;

		object System.Collections.IList.this[int index]
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.list[index];
				}
			}
			set
			{
				lock (this.syncRoot)
				{
					this.list[index] = value;
				}
			}
		}

		public virtual object SyncRoot => this.syncRoot;
	}
}
