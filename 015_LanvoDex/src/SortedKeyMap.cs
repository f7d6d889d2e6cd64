/*
 * Keeps key/value pairs ordered by an IComparer: keys sit in a sorted array searched with
 * Array.BinarySearch, and each key's value is held in a hash Dictionary keyed by that same key.
 * Positional operations (GetKeyAt, GetValueAt, RemoveAt2) index the array and then look up the
 * value, while key lookups go straight to the dictionary. Every mutation bumps a version counter
 * that enumerators capture and check, so a change to the map makes an open enumerator throw. Key
 * and value list views are created lazily, cached, and read through to the map. A nested wrapper
 * serialises each delegated call by locking on the wrapped map's SyncRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class SortedKeyMap : IDictionary, ICloneable
{
	/// <summary>
	/// Sorted by comparer; only slots 0 to size-1 are meaningful, and any later slots are spare
	/// capacity.
	/// </summary>
	private object[] keys;

	/// <summary>
	/// Maps each key in the sorted array to its value; array and dictionary must always hold the
	/// same key set.
	/// </summary>
	private Dictionary<object, object> entries;

	private int size;

	/// <summary>
	/// Incremented by every mutation so enumerators can detect changes made after they were
	/// created.
	/// </summary>
	private int version;

	/// <summary>
	/// Orders the key array; the default comparer is kept when a null comparer is passed to the
	/// constructor.
	/// </summary>
	private IComparer comparer = Comparer.Default;

	/// <summary>
	/// Lazily created views, cached so repeated GetKeyList and GetValueList calls return the same
	/// object.
	/// </summary>
	private System.Collections.IList keyList;

	private System.Collections.IList valueList;

	/// <summary>
	/// Delegates each member to the wrapped map inside a lock on that map's SyncRoot, so calls
	/// through the wrapper are serialised against each other.
	/// </summary>
	private class SynchronizedMap : SortedKeyMap, ICloneable
	{
		private SortedKeyMap map;

		private object syncRoot;

		internal SynchronizedMap(SortedKeyMap map)
		{
			this.map = map;
			// Captured once, so every wrapper over the same map locks the same object.
			this.syncRoot = map.SyncRoot;
		}

		public override int GetCapacity()
		{
			object obj = this.syncRoot;
			int result;
			lock (obj)
			{
				result = this.map.GetCapacity();
			}
			return result;
		}

		public override int Count
		{
			get
			{
				object obj = this.syncRoot;
				int count;
				lock (obj)
				{
					count = this.map.Count;
				}
				return count;
			}
		}

		public override object SyncRoot
		{
			get { return this.syncRoot; }
		}

		/// <summary>
		/// Not locked: the call is simply forwarded to the wrapped map.
		/// </summary>
		public override bool IsReadOnlyFlag()
		{
			return this.map.IsReadOnlyFlag();
		}

		public override bool IsFixedSizeFlag()
		{
			return this.map.IsFixedSizeFlag();
		}

		public override bool IsSynchronized
		{
			get { return true; }
		}

		public override object GetItem(object key)
		{
			object obj = this.syncRoot;
			object result;
			lock (obj)
			{
				result = this.map.GetItem(key);
			}
			return result;
		}

		public override void SetItem(object key, object value)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.SetItem(key, value);
			}
		}

		public override void Add3(object key, object value)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.Add(key, value);
			}
		}

		public override void Clear2()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.Clear();
			}
		}

		public override object Clone2()
		{
			object obj = this.syncRoot;
			object result;
			lock (obj)
			{
				result = this.map.Clone();
			}
			return result;
		}

		public override bool Contains2(object key)
		{
			object obj = this.syncRoot;
			bool result;
			lock (obj)
			{
				result = this.map.Contains(key);
			}
			return result;
		}

		public override bool ContainsKey(object key)
		{
			object obj = this.syncRoot;
			bool result;
			lock (obj)
			{
				result = this.map.ContainsKey(key);
			}
			return result;
		}

		public override bool ContainsValue(object value)
		{
			object obj = this.syncRoot;
			bool result;
			lock (obj)
			{
				result = this.map.ContainsValue(value);
			}
			return result;
		}

		public override void CopyTo(Array array, int index)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.CopyTo(array, index);
			}
		}

		public override object GetValueAt(int index)
		{
			object obj = this.syncRoot;
			object result;
			lock (obj)
			{
				result = this.map.GetValueAt(index);
			}
			return result;
		}

		/// <summary>
		/// Only the creation of the enumerator is locked; enumerating afterwards runs unlocked and
		/// still throws if the wrapped map's version changes.
		/// </summary>
		public override IDictionaryEnumerator GetEnumerator2()
		{
			object obj = this.syncRoot;
			IDictionaryEnumerator enumerator;
			lock (obj)
			{
				enumerator = this.map.GetEnumerator();
			}
			return enumerator;
		}

		public override object GetKeyAt(int index)
		{
			object obj = this.syncRoot;
			object result;
			lock (obj)
			{
				result = this.map.GetKeyAt(index);
			}
			return result;
		}

		public override IList GetKeyList()
		{
			object obj = this.syncRoot;
			IList result;
			lock (obj)
			{
				result = this.map.GetKeyList();
			}
			return result;
		}

		public override IList GetValueList()
		{
			object obj = this.syncRoot;
			IList result;
			lock (obj)
			{
				result = this.map.GetValueList();
			}
			return result;
		}

		public override int IndexOfKey(object key)
		{
			object obj = this.syncRoot;
			int result;
			lock (obj)
			{
				result = this.map.IndexOfKey(key);
			}
			return result;
		}

		public override int IndexOfValue(object value)
		{
			object obj = this.syncRoot;
			int result;
			lock (obj)
			{
				result = this.map.IndexOfValue(value);
			}
			return result;
		}

		public override void RemoveAt2(int index)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.RemoveAt2(index);
			}
		}

		public override void Remove2(object key)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.Remove(key);
			}
		}

		public override void SetValueAt(int index, object value)
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.SetValueAt(index, value);
			}
		}

		public override void TrimToSize()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.map.TrimToSize();
			}
		}
	}

	/// <summary>
	/// Walks positions startIndex to startIndex+count-1 of the key array; kind picks what Current
	/// yields: 1 the key, 2 the value, any other value a DictionaryEntry.
	/// </summary>
	private class MapEnumerator : IDictionaryEnumerator, ICloneable
	{
		private SortedKeyMap map;

		private int index;

		private int startIndex;

		private int endIndex;

		private object key;

		private object value;

		private int version;

		private int kind;

		private bool isCurrent;

		internal MapEnumerator(SortedKeyMap map, int startIndex, int count, int kind)
		{
			this.map = map;
			this.index = startIndex;
			this.startIndex = startIndex;
			this.endIndex = startIndex + count;
			// Snapshot of the map's version; Key, Value, Entry, MoveNext and Reset throw once the
			// map has changed.
			this.version = map.version;
			this.kind = kind;
			this.isCurrent = false;
		}

		public object Clone()
		{
			// The copy shares the same map but keeps its own position, so both can advance
			// independently.
			return base.MemberwiseClone();
		}

		object IDictionaryEnumerator.Key
		{
			get
			{
				if (this.version != this.map.version)
				{
					throw new InvalidOperationException();
				}
				if (!this.isCurrent)
				{
					throw new InvalidOperationException();
				}
				return this.key;
			}
		}

		public virtual bool MoveNext()
		{
			if (this.version != this.map.version)
			{
				throw new InvalidOperationException();
			}
			if (this.index < this.endIndex)
			{
				// The index advances only after the read, so the first MoveNext yields position
				// startIndex, and the value is fetched from the dictionary by key.
				this.key = this.map.keys[this.index];
				this.value = this.map.entries[this.key];
				this.index++;
				this.isCurrent = true;
				return true;
			}
			// Past the end the cached pair is cleared and Current throws until Reset.
			this.key = null;
			this.value = null;
			this.isCurrent = false;
			return false;
		}

		DictionaryEntry IDictionaryEnumerator.Entry
		{
			get
			{
				if (this.version != this.map.version)
				{
					throw new InvalidOperationException();
				}
				if (!this.isCurrent)
				{
					throw new InvalidOperationException();
				}
				return new DictionaryEntry(this.key, this.value);
			}
		}

		public virtual object Current
		{
			get
			{
				// Unlike Key, Value and Entry, this getter does not compare versions.
				if (!this.isCurrent)
				{
					throw new InvalidOperationException();
				}
				if (this.kind == 1)
				{
					return this.key;
				}
				if (this.kind == 2)
				{
					return this.value;
				}
				return new DictionaryEntry(this.key, this.value);
			}
		}

		object IDictionaryEnumerator.Value
		{
			get
			{
				if (this.version != this.map.version)
				{
					throw new InvalidOperationException();
				}
				if (!this.isCurrent)
				{
					throw new InvalidOperationException();
				}
				return this.value;
			}
		}

		public virtual void Reset()
		{
			if (this.version != this.map.version)
			{
				throw new InvalidOperationException();
			}
			this.index = this.startIndex;
			this.isCurrent = false;
			this.key = null;
			this.value = null;
		}
	}

	/// <summary>
	/// Read-only IList over the map's sorted keys; every mutator throws NotSupportedException and
	/// reads go through the map.
	/// </summary>
	private class KeyListView : IList
	{
		private SortedKeyMap map;

		internal KeyListView(SortedKeyMap map)
		{
			this.map = map;
		}

		public virtual int Count
		{
			get { return this.map.size; }
		}

		bool IList.IsReadOnly
		{
			get { return true; }
		}

		bool IList.IsFixedSize
		{
			get { return true; }
		}

		public virtual bool IsSynchronized
		{
			get { return this.map.IsSynchronized; }
		}

		public virtual object SyncRoot
		{
			get { return this.map.SyncRoot; }
		}

		public virtual int Add(object value)
		{
			throw new NotSupportedException();
		}

		public virtual void Clear()
		{
			throw new NotSupportedException();
		}

		public virtual bool Contains(object key)
		{
			return this.map.Contains(key);
		}

		public virtual void CopyTo(Array array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			// Copies directly from the map's key array in sorted order; a null array passes the
			// rank check and is then rejected by Array.Copy.
			Array.Copy(this.map.keys, 0, array, arrayIndex, this.map.Count);
		}

		public virtual void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		object IList.this[int index]
		{
			get { return this.map.GetKeyAt(index); }
			set { throw new NotSupportedException(); }
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new SortedKeyMap.MapEnumerator(this.map, 0, this.map.Count, 1);
		}

		public virtual int IndexOf(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 17));
			}
			// Same binary search as IndexOfKey, so a missing key's negative insertion hint is
			// turned into -1.
			int index = Array.BinarySearch(this.map.keys, 0, this.map.Count, key, this.map.comparer);
			if (index < 0)
			{
				return -1;
			}
			return index;
		}

		public virtual void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public virtual void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}
	}

	private partial class ValueListView : IList
	{
		private SortedKeyMap map;

		/// <summary>
		/// Filled by InitializeValues; CopyTo and IndexOf read this array rather than the map.
		/// </summary>
		private object[] values;

		internal ValueListView(SortedKeyMap map)
		{
			this.map = map;
			InitializeValues();
		}

		public virtual int Count
		{
			get { return this.map.size; }
		}

		bool IList.IsReadOnly
		{
			get { return true; }
		}

		bool IList.IsFixedSize
		{
			get { return true; }
		}

		public virtual bool IsSynchronized
		{
			get { return this.map.IsSynchronized; }
		}

		public virtual object SyncRoot
		{
			get { return this.map.SyncRoot; }
		}

		public virtual int Add(object value)
		{
			throw new NotSupportedException();
		}

		public virtual void Clear()
		{
			throw new NotSupportedException();
		}

		public virtual bool Contains(object value)
		{
			return this.map.ContainsValue(value);
		}

		public virtual void CopyTo(Array array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			Array.Copy(this.values, 0, array, arrayIndex, this.map.Count);
		}

		public virtual void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		object IList.this[int index]
		{
			get { return this.map.GetValueAt(index); }
			// Writable even though the list reports read-only: the setter writes through
			// SetValueAt and bumps the map's version.
			set { this.map.SetValueAt(index, value); }
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new SortedKeyMap.MapEnumerator(this.map, 0, this.map.Count, 2);
		}

		public virtual int IndexOf(object value)
		{
			return Array.IndexOf(this.values, value, 0, this.map.Count);
		}

		public virtual void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public virtual void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}
	}

	public SortedKeyMap()
	{
		// Dictionary and array start at 16 slots; the dictionary grows by itself, while the array
		// grows through EnsureCapacity.
		this.keys = new object[16];
		this.entries = new Dictionary<object, object>(16);
	}

	public SortedKeyMap(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
		// A zero capacity gives an empty array; the first insert then makes it 16 slots through
		// EnsureCapacity.
		this.keys = new object[capacity];
		this.entries = new Dictionary<object, object>(capacity);
	}

	public SortedKeyMap(IComparer comparer) : this()
	{
		if (comparer != null)
		{
			this.comparer = comparer;
		}
	}

	public SortedKeyMap(IComparer comparer, int capacity) : this(comparer)
	{
		// Only the key array is resized; the dictionary keeps the initial size set by the default
		// constructor.
		this.SetCapacity(capacity);
	}

	public SortedKeyMap(IDictionary dictionary) :
		this(dictionary, (IComparer)null)
	{
	}

	public virtual int GetCapacity()
	{
		return this.keys.Length;
	}

	/// <summary>
	/// Resizes only the key array, copying the live keys; it throws if the live keys would not fit.
	/// </summary>
	public virtual void SetCapacity(int capacity)
	{
		if (capacity == this.keys.Length)
		{
			return;
		}
		if (capacity < this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		if (capacity > 0)
		{
			object[] array = new object[capacity];
			if (this.size > 0)
			{
				Array.Copy(this.keys, 0, array, 0, this.size);
			}
			this.keys = array;
		}
		else
		{
			// Asking for zero capacity, allowed only on an empty map, leaves 16 slots instead, so
			// TrimToSize on an empty map gives capacity 16.
			this.keys = new object[16];
		}
	}

	public virtual int Count
	{
		get { return this.size; }
	}

	ICollection IDictionary.Keys
	{
		get { return this.GetKeyList(); }
	}

	ICollection IDictionary.Values
	{
		get { return this.GetValueList(); }
	}

	bool IDictionary.IsReadOnly
	{
		get { return false; }
	}

	bool IDictionary.IsFixedSize
	{
		get { return false; }
	}

	public virtual bool IsSynchronized
	{
		get { return false; }
	}

	public virtual object SyncRoot
	{
		get { return this; }
	}

	object IDictionary.this[object key]
	{
		// Uses the Dictionary indexer, so a missing key throws KeyNotFoundException rather than
		// returning null.
		get { return this.entries[key]; }
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}
			// Existing keys are overwritten in the dictionary only, since their position in the
			// sorted array does not change.
			if (this.entries.ContainsKey(key))
			{
				this.entries[key] = value;
			}
			else
			{
				this.Add(key, value);
			}
			this.version++;
		}
	}

	public static SortedKeyMap Synchronized(SortedKeyMap map)
	{
		if (map == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		return new SortedKeyMap.SynchronizedMap(map);
	}

	/// <summary>
	/// Adds a new key at its sorted position; a null key or a key already present throws.
	/// </summary>
	public virtual void Add(object key, object value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		if (this.entries.ContainsKey(key))
		{
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
		// When the key is absent, BinarySearch returns the complement of its insertion point, e.g.
		// keys [1,3,5] and key 4 give ~2, and ~(~2) = 2 puts 4 before 5; this assumes the comparer
		// agrees with the key's equality, as the dictionary check uses equality.
		int index = Array.BinarySearch(this.keys, 0, this.size, key, this.comparer);
		this.InsertAt(~index, key, value);
	}

	public virtual void Clear()
	{
		// Fresh storage replaces the old; cached list views stay usable because they hold the map,
		// not its arrays.
		this.version++;
		this.size = 0;
		this.keys = new object[16];
		this.entries = new Dictionary<object, object>(16);
	}

	/// <summary>
	/// Shallow copy: the key array and dictionary are copied, but the value objects are shared; the
	/// version and comparer carry over, and list views are not copied.
	/// </summary>
	public virtual object Clone()
	{
		SortedKeyMap sortedKeyMap = new SortedKeyMap(this.size);
		Array.Copy(this.keys, 0, sortedKeyMap.keys, 0, this.size);
		sortedKeyMap.entries = new Dictionary<object, object>(this.entries);
		sortedKeyMap.size = this.size;
		sortedKeyMap.version = this.version;
		sortedKeyMap.comparer = this.comparer;
		return sortedKeyMap;
	}

	/// <summary>
	/// Rebuilds the map by cloning each value through ICloneable, so a value that is not ICloneable
	/// throws InvalidCastException; the new map uses the default comparer rather than this map's.
	/// </summary>
	public SortedKeyMap DeepClone()
	{
		int count = this.Count;
		SortedKeyMap sortedKeyMap = new SortedKeyMap(count + 1);
		for (int i = 0; i < count; i++)
		{
			object obj = this.GetValueAt(i);
			obj = ((ICloneable)obj).Clone();
			sortedKeyMap.Add(this.GetKeyAt(i), obj);
		}
		return sortedKeyMap;
	}

	public virtual bool Contains(object key)
	{
		return this.entries.ContainsKey(key);
	}

	public virtual bool ContainsKey(object key)
	{
		return this.entries.ContainsKey(key);
	}

	public virtual bool ContainsValue(object value)
	{
		return this.entries.ContainsValue(value);
	}

	public virtual void CopyTo(Array array, int arrayIndex)
	{
		if (array == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (array.Rank != 1)
		{
			throw new ArgumentException();
		}
		if (arrayIndex < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
		}
		if (array.Length - arrayIndex < this.Count)
		{
			throw new ArgumentException();
		}
		// Entries are written in sorted key order starting at arrayIndex.
		for (int i = 0; i < this.Count; i++)
		{
			DictionaryEntry value = new DictionaryEntry(
				this.keys[i], this.entries[this.keys[i]]);
			array.SetValue(value, i + arrayIndex);
		}
	}

	public virtual object GetValueAt(int index)
	{
		if (index >= 0 && index < this.size)
		{
			return this.entries[this.keys[index]];
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
	}

	public virtual object GetKeyAt(int index)
	{
		if (index < 0 || index >= this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
		}
		return this.keys[index];
	}

	public virtual IList GetKeyList()
	{
		if (this.keyList == null)
		{
			this.keyList = new SortedKeyMap.KeyListView(this);
		}
		return this.keyList;
	}

	public virtual IList GetValueList()
	{
		if (this.valueList == null)
		{
			this.valueList = new SortedKeyMap.ValueListView(this);
		}
		else
		{
			(this.valueList as SortedKeyMap.ValueListView).InitializeValues();
		}
		return this.valueList;
	}

	public virtual int IndexOfKey(object key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int num = Array.BinarySearch(this.keys, 0, this.size, key, this.comparer);
		if (num < 0)
		{
			return -1;
		}
		return num;
	}

	/// <summary>
	/// Finds the first dictionary entry whose value equals the argument, then locates its key in
	/// the array. With duplicate values the match follows the dictionary's enumeration order, not
	/// sorted order, so the index returned need not be the lowest.
	/// </summary>
	public virtual int IndexOfValue(object value)
	{
		object key = null;
		IDictionaryEnumerator dictionaryEnumerator = this.entries.GetEnumerator();
		dictionaryEnumerator.Reset();
		while (dictionaryEnumerator.MoveNext())
		{
			if (object.Equals(dictionaryEnumerator.Value, value))
			{
				key = dictionaryEnumerator.Key;
				break;
			}
		}
		// A null key means no value matched, since keys are never null.
		if (key != null)
		{
			return Array.IndexOf(this.keys, key, 0, this.size);
		}
		return -1;
	}

	public virtual void RemoveAt2(int index)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		if (index >= this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		// Size drops first so size-index is the count of keys after the removed one; e.g. size 4,
		// index 1: size becomes 3, keys[2..3] shift to [1..2], and keys[3] is cleared to drop the
		// stale reference.
		this.size--;
		object key = this.keys[index];
		Array.Copy(this.keys, index + 1, this.keys, index, this.size - index);
		this.keys[this.size] = null;
		this.entries.Remove(key);
		this.version++;
	}

	public virtual void Remove(object key)
	{
		// IndexOfKey throws on a null key; a missing key makes the call a no-op.
		int index = this.IndexOfKey(key);
		if (index >= 0)
		{
			this.RemoveAt2(index);
		}
	}

	public virtual void SetValueAt(int index, object value)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		if (index >= this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		// The key stays put, so the sort order is unaffected; only the dictionary changes.
		this.entries[this.keys[index]] = value;
		this.version++;
	}

	public virtual void TrimToSize()
	{
		this.SetCapacity(this.size);
	}

	public virtual IDictionaryEnumerator GetEnumerator()
	{
		return new SortedKeyMap.MapEnumerator(this, 0, this.size, 3);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new SortedKeyMap.MapEnumerator(this, 0, this.size, 3);
	}

	/// <summary>
	/// Callers must pass the sorted insertion point; the keys from index onward shift one slot
	/// right to make room.
	/// </summary>
	private void InsertAt(int index, object key, object value)
	{
		if (this.size == this.keys.Length)
		{
			this.EnsureCapacity(this.size + 1);
		}
		if (index < this.size)
		{
			Array.Copy(
				this.keys, index, this.keys, index + 1, this.size - index);
		}
		this.keys[index] = key;
		this.entries[key] = value;
		this.size++;
		this.version++;
	}

	private void EnsureCapacity(int min)
	{
		// Capacity doubles, or becomes 16 from an empty array, e.g. a full 16-slot array grows to
		// 32; min is used if it is larger.
		int capacity = (this.keys.Length == 0) ? 16 : this.keys.Length * 2;
		if (capacity < min)
		{
			capacity = min;
		}
		this.SetCapacity(capacity);
	}

}
