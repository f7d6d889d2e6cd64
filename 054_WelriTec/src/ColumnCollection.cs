/*
 * Provides list wrappers and two small storage types. TypedList exposes a WrappedList whose
 * entries are read and written as StoredElement. Inside WrappedList, SynchronizedWrapper and
 * LockedListWrapper pass each call on to a wrapped list while holding a Monitor lock on that
 * list's SyncRoot. ReadOnlyWrapper passes reads through and throws NotSupportedException on
 * writes. EmbeddedStreamStore holds MemoryStreams and nested stores under string names and rewinds
 * streams as it hands them out; its Require methods throw InvalidOperationException when the
 * lookup yields null. DefaultSdtProperties reports SdtType.None.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.License;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A typed view over WrappedList: storage and all list behaviour come from the base class, and only
/// the indexer is narrowed to StoredElement.
/// </summary>
internal class TypedList : WrappedList
{
	/// <summary>
	/// Hides the base object indexer, so code holding a TypedList reference sees StoredElement
	/// while code holding a WrappedList or IList reference still uses the object indexer.
	/// </summary>
	public new StoredElement this[int index]
	{
		get
		{
			// A direct cast, so an entry that is not a StoredElement throws InvalidCastException
			// here; a null entry comes back as null.
			return (StoredElement)base[index];
		}
		set
		{
			base[index] = (object)value;
		}
	}

	internal TypedList()
	{
	}

	internal TypedList(int capacity)
		: base(capacity)
	{
	}

	/// <summary>
	/// The cast to ICollection picks the base constructor that takes a collection, so the new list
	/// starts with the given list's entries rather than wrapping it.
	/// </summary>
	internal TypedList(WrappedList list)
		: base((System.Collections.ICollection)list)
	{
	}

	/// <summary>
	/// Passing a null array throws NullReferenceException at elements.Length before the base
	/// constructor runs; an empty array gives an empty list.
	/// </summary>
	internal TypedList(params StoredElement[] elements)
		: base(elements.Length)
	{
		StoredElement element;
		StoredElement[] array = elements;
		int num = 0;
		while (true)
		{
			if (num >= array.Length)
			{
				break;
			}
			StoredElement item = (element = array[num]);
			// Elements are added in array order, so index i of the list holds elements[i].
			Add((object)item);
			num++;
		}
	}
}

internal partial class WrappedList : System.Collections.IList
{
	private partial class SynchronizedWrapper : WrappedList
	{
		/// <summary>
		/// The wrapper keeps the given list in inner and takes its lock object from that list's
		/// SyncRoot, so this wrapper and any other code locking the same SyncRoot exclude each
		/// other.
		/// </summary>
		internal SynchronizedWrapper(WrappedList list)
			: base(false)
		{
			inner = list;
			syncRoot = list.SyncRoot;
		}

		/// <summary>
		/// Each override follows one pattern: take the lock on syncRoot, call the same operation on
		/// inner, release the lock in finally so an exception from inner cannot leave the lock
		/// held, then return the stored result.
		/// </summary>
		public override int Add2(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.Add(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void AddRange(System.Collections.ICollection c)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.AddRange(c);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Locking covers only the single call; a BinarySearch still needs inner to be sorted
		/// beforehand, and a Sort followed by a BinarySearch are two separate locked steps that
		/// other threads can interleave.
		/// </summary>
		public override int BinarySearch(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.BinarySearch(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int BinarySearch(object value, System.Collections.IComparer comparer)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.BinarySearch(value, comparer);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int BinarySearch(int index, int count, object value, System.Collections.IComparer comparer)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.BinarySearch(index, count, value, comparer);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void Clear2()
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Clear();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// The copy of inner is wrapped in a fresh SynchronizedWrapper, so the clone is
		/// synchronized too and takes its lock object from the cloned list's SyncRoot.
		/// </summary>
		public override object Clone()
		{
			object result = default(object);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = new SynchronizedWrapper((WrappedList)inner.Clone());
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override bool Contains2(object item)
		{
			bool result = default(bool);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.Contains(item);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void CopyTo3(System.Array array)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.CopyTo3(array);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void CopyTo(System.Array array, int index)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.CopyTo(array, index);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void CopyTo2(int index, System.Array array, int arrayIndex, int count)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.CopyTo2(index, array, arrayIndex, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// The lock is held only while the enumerator is obtained; moving through it happens after
		/// the lock has been released.
		/// </summary>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			System.Collections.IEnumerator result = default(System.Collections.IEnumerator);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.GetEnumerator();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// As with GetEnumerator, only creating the range enumerator is done under the lock.
		/// </summary>
		public override System.Collections.IEnumerator GetEnumerator2(int index, int count)
		{
			System.Collections.IEnumerator result = default(System.Collections.IEnumerator);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.GetEnumerator2(index, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// The range that inner returns is handed back as is, without a SynchronizedWrapper around
		/// it.
		/// </summary>
		public override WrappedList GetRange(int index, int count)
		{
			WrappedList result = default(WrappedList);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.GetRange(index, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// IndexOf2 calls inner.IndexOf, while the start-index overloads call inner.IndexOf4 and
		/// inner.IndexOf3 directly.
		/// </summary>
		public override int IndexOf2(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.IndexOf(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int IndexOf4(object value, int startIndex)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.IndexOf4(value, startIndex);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int IndexOf3(object value, int startIndex, int count)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.IndexOf3(value, startIndex, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void Insert2(int index, object value)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Insert(index, value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void InsertRange(int index, System.Collections.ICollection c)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.InsertRange(index, c);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override int LastIndexOf(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.LastIndexOf(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int LastIndexOf(object value, int startIndex)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.LastIndexOf(value, startIndex);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override int LastIndexOf(object value, int startIndex, int count)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.LastIndexOf(value, startIndex, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void Remove2(object value)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Remove(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void RemoveAt2(int index)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.RemoveAt(index);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void RemoveRange(int index, int count)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.RemoveRange(index, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void Reverse(int index, int count)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Reverse(index, count);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// SetRange runs as one locked call, so no other locked caller sees the range partly
		/// overwritten.
		/// </summary>
		public override void SetRange(int index, System.Collections.ICollection c)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.SetRange(index, c);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void Reverse()
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Reverse();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void Sort(System.Collections.IComparer comparer)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Sort(comparer);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override void Sort(int index, int count, System.Collections.IComparer comparer)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.Sort(index, count, comparer);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override object[] ToArray()
		{
			object[] result = default(object[]);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.ToArray();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override System.Array ToArray(System.Type type)
		{
			System.Array result = default(System.Array);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.ToArray(type);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void TrimToSize()
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.TrimToSize();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public override int get_Capacity()
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = inner.get_Capacity();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public override void set_Capacity(int value)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				inner.set_Capacity(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Even reading Count takes the lock, so the value matches a moment at which no other
		/// locked operation is midway.
		/// </summary>
		public override int Count
		{
			get
			{
				int result = default(int);
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					result = inner.Count;
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
				return result;
			}
		}

		/// <summary>
		/// Unlike the other members, IsFixedSize and IsReadOnly read inner without taking the lock.
		/// </summary>
		public override bool get_IsFixedSize()
		{
			return inner.get_IsFixedSize();
		}

		public override bool get_IsReadOnly()
		{
			return inner.get_IsReadOnly();
		}

		/// <summary>
		/// Always reports true for this wrapper, whatever inner reports.
		/// </summary>
		public override bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Both get and set take the lock; an out-of-range index throws from inner, and the finally
		/// block still releases the lock.
		/// </summary>
		public override object this[int index]
		{
			get
			{
				object result = default(object);
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					result = inner[index];
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
				return result;
			}
			set
			{
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					inner[index] = value;
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
		}

		public override object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}
	}

	private partial class LockedListWrapper : System.Collections.IList
	{
		/// <summary>
		/// Same lock-forward-release pattern as SynchronizedWrapper, but over any IList, with
		/// syncRoot taken from that list's SyncRoot in the constructor.
		/// </summary>
		public virtual int Add(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = list.Add(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public virtual void Clear()
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				list.Clear();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public virtual bool Contains(object value)
		{
			bool result = default(bool);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = list.Contains(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// The cast to ICollection is needed because IList inherits CopyTo from ICollection.
		/// </summary>
		public virtual void CopyTo(System.Array array, int index)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				((System.Collections.ICollection)list).CopyTo(array, index);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Only obtaining the enumerator is locked; iterating it happens outside the lock.
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			System.Collections.IEnumerator result = default(System.Collections.IEnumerator);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = ((System.Collections.IEnumerable)list).GetEnumerator();
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public virtual int IndexOf(object value)
		{
			int result = default(int);
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				result = list.IndexOf(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		public virtual void Insert(int index, object value)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				list.Insert(index, value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public virtual void Remove(object value)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				list.Remove(value);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public virtual void RemoveAt(int index)
		{
			object obj;
			System.Threading.Monitor.Enter(obj = syncRoot);
			try
			{
				list.RemoveAt(index);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
		}

		public virtual int Count
		{
			get
			{
				int result = default(int);
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					result = ((System.Collections.ICollection)list).Count;
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
				return result;
			}
		}

		/// <summary>
		/// IsFixedSize and IsReadOnly are read straight from the wrapped list without locking.
		/// </summary>
		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return list.IsFixedSize;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get
			{
				return list.IsReadOnly;
			}
		}

		/// <summary>
		/// Reports true regardless of whether the wrapped list itself is synchronized.
		/// </summary>
		public virtual bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				object result = default(object);
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					result = list[index];
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
				return result;
			}
			set
			{
				object obj;
				System.Threading.Monitor.Enter(obj = syncRoot);
				try
				{
					list[index] = value;
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}

		/// <summary>
		/// syncRoot is read once here, so later calls keep using the lock object the list reported
		/// at construction.
		/// </summary>
		internal LockedListWrapper(System.Collections.IList list)
		{
			this.list = list;
			syncRoot = ((System.Collections.ICollection)list).SyncRoot;
		}
	}

	private partial class ReadOnlyWrapper : System.Collections.IList
	{
		/// <summary>
		/// Read members pass straight to the wrapped list without locking or copying.
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			return ((System.Collections.IEnumerable)list).GetEnumerator();
		}

		public virtual int IndexOf(object value)
		{
			return list.IndexOf(value);
		}

		/// <summary>
		/// Every mutating member throws NotSupportedException, each with a message built by
		/// ColumnCollection.b from its own numeric argument.
		/// </summary>
		public virtual void Insert(int index, object value)
		{
			int num = 5;
			throw new System.NotSupportedException(WelriTec.Collections.ColumnCollection.b("", num));
		}

		public virtual void Remove(object value)
		{
			int num = 12;
			throw new System.NotSupportedException(WelriTec.Collections.ColumnCollection.b("", num));
		}

		public virtual void RemoveAt(int index)
		{
			int num = 6;
			throw new System.NotSupportedException(WelriTec.Collections.ColumnCollection.b("", num));
		}

		public virtual int Count
		{
			get
			{
				return ((System.Collections.ICollection)list).Count;
			}
		}

		/// <summary>
		/// Always reports a fixed size and read-only state, whatever the wrapped list reports.
		/// </summary>
		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Passes through the wrapped list's own answer, unlike the locking wrappers, which always
		/// answer true.
		/// </summary>
		public virtual bool IsSynchronized
		{
			get
			{
				return ((System.Collections.ICollection)list).IsSynchronized;
			}
		}

		/// <summary>
		/// Reading by index passes through; assigning throws NotSupportedException.
		/// </summary>
		object System.Collections.IList.this[int index]
		{
			get
			{
				return list[index];
			}
			set
			{
				int num = 13;
				throw new System.NotSupportedException(WelriTec.Collections.ColumnCollection.b("", num));
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return ((System.Collections.ICollection)list).SyncRoot;
			}
		}
	}
}

internal partial class EmbeddedStreamStore : sprើ
{
	public System.Guid get_Identifier()
	{
		return identifier;
	}

	public void set_Identifier(System.Guid value)
	{
		identifier = value;
	}

	/// <summary>
	/// Chains to the Guid constructor with Guid.Empty.
	/// </summary>
	public EmbeddedStreamStore()
		: this(System.Guid.Empty)
	{
	}

	/// <summary>
	/// Streams and nested stores go into the same base storage keyed by name, so a stream and a
	/// sub-store cannot be told apart by name alone.
	/// </summary>
	public void Add(string name, System.IO.MemoryStream stream)
	{
		base.Add((object)name, (object)stream);
	}

	public void Add(string name, EmbeddedStreamStore store)
	{
		base.Add((object)name, (object)store);
	}

	public System.IO.MemoryStream GetStream(string name)
	{
		// The as cast turns a missing entry, or an entry that is not a MemoryStream such as a
		// nested store, into null.
		System.IO.MemoryStream val = ᜅ((object)name) as System.IO.MemoryStream;
		if (val != null)
		{
			((System.IO.Stream)val).Position = 0L;
		}
		return val;
	}

	/// <summary>
	/// Turns GetStream's null result into an InvalidOperationException whose message is formatted
	/// with the requested name.
	/// </summary>
	public System.IO.MemoryStream RequireStream(string name)
	{
		int num = 5;
		System.IO.MemoryStream val = GetStream(name);
		if (val == null)
		{
			throw new System.InvalidOperationException(string.Format(WelriTec.Collections.ColumnCollection.b("", num), (object)name));
		}
		return val;
	}

	public EmbeddedStreamStore GetSubStore(string name)
	{
		// A direct cast: a null value comes back as null, but a MemoryStream stored under this
		// name throws InvalidCastException.
		return (EmbeddedStreamStore)ᜅ((object)name);
	}

	/// <summary>
	/// Throws InvalidOperationException only when GetSubStore yields null; a name holding a stream
	/// fails earlier with InvalidCastException.
	/// </summary>
	public EmbeddedStreamStore RequireSubStore(string name)
	{
		int num = 11;
		EmbeddedStreamStore val = GetSubStore(name);
		if (val == null)
		{
			throw new System.InvalidOperationException(string.Format(WelriTec.Collections.ColumnCollection.b("", num), (object)name));
		}
		return val;
	}
}

/// <summary>
/// SdtControlProperties that report SdtType.None from GetSdtType.
/// </summary>
internal class DefaultSdtProperties : WelriTec.Documents.SdtControlProperties
{
	internal override WelriTec.Documents.SdtType GetSdtType()
	{
		return WelriTec.Documents.SdtType.None;
	}
}
