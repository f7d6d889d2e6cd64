/*
 * Keeps key/value pairs ordered by key, using two stores that always stay in step: a key array
 * whose first count slots are sorted and searched with Array.BinarySearch, and a
 * Dictionary<object,object> that maps each key to its value. Add finds the binary-search insertion
 * point and Insert shifts later keys right, while RemoveAt2 shifts them left. Positional reads
 * index the key array and then look the value up in the map. Mutations bump version, and the
 * enumerators snapshot it so they throw after a change. KeyList and ValueList are cached list
 * views over the same instance, and SynchronizedDictionary wraps an instance so its locked members
 * run under the inner SyncRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class OrderedDictionary : IDictionary, ICloneable
{
	/// <summary>
	/// Sorted keys occupy slots 0 to count-1, and slots at or beyond count are null or stale;
	/// Length is the capacity reported by GetCapacity.
	/// </summary>
	private object[] keys;
	/// <summary>
	/// Holds the value for each key in keys; key lookups and duplicate checks use its hashing, not
	/// comparer.
	/// </summary>
	private Dictionary<object, object> values;
	private int count;
	/// <summary>
	/// Incremented by Insert, RemoveAt2, SetValueAt, Clear and the indexer setter; SetCapacity
	/// leaves it alone.
	/// </summary>
	private int version;
	/// <summary>
	/// Stays null unless a non-null comparer is passed; Array.BinarySearch then orders keys by
	/// their own IComparable.
	/// </summary>
	private IComparer comparer;
	/// <summary>
	/// Created on first request and reused afterwards, together with valueList.
	/// </summary>
	private KeyList keyList;
	private ValueList valueList;

	/// <summary>
	/// Forwards to the wrapped instance while holding that instance's SyncRoot; IsReadOnly and
	/// IsFixedSize forward without taking the lock.
	/// </summary>
	private class SynchronizedDictionary : OrderedDictionary, ICloneable
	{
		private OrderedDictionary inner;
		private object syncRoot;

		internal SynchronizedDictionary(OrderedDictionary dictionary)
		{
			inner = dictionary;
			syncRoot = dictionary.SyncRoot;
		}

		public override int GetCapacity()
		{
			lock (syncRoot)
			{
				return inner.GetCapacity();
			}
		}

		public override int Count
		{
			get
			{
				lock (syncRoot)
				{
					return inner.Count;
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

		public override bool IsReadOnly
		{
			get
			{
				return inner.IsReadOnly;
			}
		}

		public override bool IsFixedSize
		{
			get
			{
				return inner.IsFixedSize;
			}
		}

		public override bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		public override object this[object key]
		{
			get
			{
				lock (syncRoot)
				{
					return inner[key];
				}
			}
			set
			{
				lock (syncRoot)
				{
					inner[key] = value;
				}
			}
		}

		public override void Add(object key, object value)
		{
			lock (syncRoot)
			{
				inner.Add(key, value);
			}
		}

		public override void Clear()
		{
			lock (syncRoot)
			{
				inner.Clear();
			}
		}

		public override object Clone()
		{
			lock (syncRoot)
			{
				return inner.Clone();
			}
		}

		public override bool Contains(object key)
		{
			lock (syncRoot)
			{
				return inner.Contains(key);
			}
		}

		public override bool ContainsKey(object key)
		{
			lock (syncRoot)
			{
				return inner.ContainsKey(key);
			}
		}

		public override bool ContainsValue(object value)
		{
			lock (syncRoot)
			{
				return inner.ContainsValue(value);
			}
		}

		public override void CopyTo(Array array, int index)
		{
			lock (syncRoot)
			{
				inner.CopyTo(array, index);
			}
		}

		public override object GetValueAt(int index)
		{
			lock (syncRoot)
			{
				return inner.GetValueAt(index);
			}
		}

		/// <summary>
		/// The lock covers only creating the enumerator; its later MoveNext calls run without it.
		/// </summary>
		public override IDictionaryEnumerator GetEnumerator()
		{
			lock (syncRoot)
			{
				return inner.GetEnumerator();
			}
		}

		public override object GetKeyAt(int index)
		{
			lock (syncRoot)
			{
				return inner.GetKeyAt(index);
			}
		}

		public override IList GetKeyList()
		{
			lock (syncRoot)
			{
				return inner.GetKeyList();
			}
		}

		public override IList GetValueList()
		{
			lock (syncRoot)
			{
				return inner.GetValueList();
			}
		}

		public override int IndexOfKey(object key)
		{
			lock (syncRoot)
			{
				return inner.IndexOfKey(key);
			}
		}

		public override int IndexOfValue(object value)
		{
			lock (syncRoot)
			{
				return inner.IndexOfValue(value);
			}
		}

		public override void RemoveAt2(int index)
		{
			lock (syncRoot)
			{
				inner.RemoveAt2(index);
			}
		}

		public override void Remove(object key)
		{
			lock (syncRoot)
			{
				inner.Remove(key);
			}
		}

		public override void SetValueAt(int index, object value)
		{
			lock (syncRoot)
			{
				inner.SetValueAt(index, value);
			}
		}

		public override void TrimToSize()
		{
			lock (syncRoot)
			{
				inner.TrimToSize();
			}
		}
	}

	/// <summary>
	/// Walks keys from startIndex up to, but not including, endIndex and fetches each value from
	/// the hash map at that moment.
	/// </summary>
	private class OrderedDictionaryEnumerator : IDictionaryEnumerator, ICloneable
	{
		private OrderedDictionary dictionary;
		private int index;
		private int startIndex;
		private int endIndex;
		private int version;
		/// <summary>
		/// Selects what Current returns: 1 gives the key, 2 gives the value, and any other number
		/// gives a DictionaryEntry.
		/// </summary>
		private int returnType;
		private bool isCurrent;
		private object key;
		private object value;

		internal OrderedDictionaryEnumerator(OrderedDictionary dictionary, int index, int count, int returnType)
		{
			this.dictionary = dictionary;
			this.index = index;
			startIndex = index;
			endIndex = index + count;
			version = dictionary.version;
			this.returnType = returnType;
			isCurrent = false;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		object IDictionaryEnumerator.Key
		{
			get
			{
				if (version != dictionary.version)
				{
					throw new InvalidOperationException();
				}
				if (!isCurrent)
				{
					throw new InvalidOperationException();
				}
				return key;
			}
		}

		/// <summary>
		/// Throws once the dictionary's version differs from the snapshot; past the end it clears
		/// the cached pair, so Key, Value and Entry then throw.
		/// </summary>
		public virtual bool MoveNext()
		{
			if (version != dictionary.version)
			{
				throw new InvalidOperationException();
			}
			if (index < endIndex)
			{
				key = dictionary.keys[index];
				value = dictionary.values[key];
				index++;
				isCurrent = true;
				return true;
			}
			key = null;
			value = null;
			isCurrent = false;
			return false;
		}

		DictionaryEntry IDictionaryEnumerator.Entry
		{
			get
			{
				if (version != dictionary.version)
				{
					throw new InvalidOperationException();
				}
				if (!isCurrent)
				{
					throw new InvalidOperationException();
				}
				return new DictionaryEntry(key, value);
			}
		}

		/// <summary>
		/// Checks only isCurrent, not version, so it keeps returning the cached pair after the
		/// dictionary changes.
		/// </summary>
		public virtual object Current
		{
			get
			{
				if (!isCurrent)
				{
					throw new InvalidOperationException();
				}
				if (returnType == 1)
				{
					return key;
				}
				if (returnType == 2)
				{
					return value;
				}
				return new DictionaryEntry(key, value);
			}
		}

		object IDictionaryEnumerator.Value
		{
			get
			{
				if (version != dictionary.version)
				{
					throw new InvalidOperationException();
				}
				if (!isCurrent)
				{
					throw new InvalidOperationException();
				}
				return value;
			}
		}

		/// <summary>
		/// Rewinds to startIndex, so MoveNext must run again before the current item can be read.
		/// </summary>
		public virtual void Reset()
		{
			if (version != dictionary.version)
			{
				throw new InvalidOperationException();
			}
			index = startIndex;
			isCurrent = false;
			key = null;
			value = null;
		}
	}

	/// <summary>
	/// Read-only view of the live key array, and every edit throws NotSupportedException.
	/// </summary>
	private class KeyList : IList
	{
		private OrderedDictionary dictionary;

		internal KeyList(OrderedDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		public virtual int Count
		{
			get
			{
				return dictionary.count;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsSynchronized
		{
			get
			{
				return dictionary.IsSynchronized;
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return dictionary.SyncRoot;
			}
		}

		public virtual int Add(object key)
		{
			throw new NotSupportedException();
		}

		public virtual void Clear()
		{
			throw new NotSupportedException();
		}

		public virtual bool Contains(object key)
		{
			return dictionary.Contains(key);
		}

		public virtual void CopyTo(Array array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			Array.Copy(dictionary.keys, 0, array, arrayIndex, dictionary.Count);
		}

		public virtual void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		object IList.this[int index]
		{
			get
			{
				return dictionary.GetKeyAt(index);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new OrderedDictionaryEnumerator(dictionary, 0, dictionary.Count, 1);
		}

		/// <summary>
		/// Uses the same comparer as Add, so the answer is the key's sorted position; a miss, which
		/// BinarySearch reports as a negative complement, becomes -1.
		/// </summary>
		public virtual int IndexOf(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 3));
			}
			int index = Array.BinarySearch(dictionary.keys, 0, dictionary.Count, key, dictionary.comparer);
			if (index < 0)
			{
				return -1;
			}
			return index;
		}

		public virtual void Remove(object key)
		{
			throw new NotSupportedException();
		}

		public virtual void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}
	}

	private partial class ValueList : IList
	{
		private OrderedDictionary dictionary;
		/// <summary>
		/// CopyTo and IndexOf read this array rather than the dictionary's map.
		/// </summary>
		private object[] values;

		internal ValueList(OrderedDictionary dictionary)
		{
			this.dictionary = dictionary;
			InitializeValues();
		}

		public virtual int Count
		{
			get
			{
				return dictionary.count;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsSynchronized
		{
			get
			{
				return dictionary.IsSynchronized;
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return dictionary.SyncRoot;
			}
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
			return dictionary.ContainsValue(value);
		}

		public virtual void CopyTo(Array array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			Array.Copy(values, 0, array, arrayIndex, dictionary.Count);
		}

		public virtual void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Although IsReadOnly reports true, the setter writes through to SetValueAt and bumps the
		/// dictionary's version.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return dictionary.GetValueAt(index);
			}
			set
			{
				dictionary.SetValueAt(index, value);
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new OrderedDictionaryEnumerator(dictionary, 0, dictionary.Count, 2);
		}

		public virtual int IndexOf(object value)
		{
			return Array.IndexOf(values, value, 0, dictionary.Count);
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

	/// <summary>
	/// Starts with 16 key slots and a map sized for 16 entries.
	/// </summary>
	public OrderedDictionary()
	{
		keys = new object[16];
		values = new Dictionary<object, object>(16);
	}

	/// <summary>
	/// A capacity of 0 gives an empty key array; EnsureCapacity later grows it to 16 slots.
	/// </summary>
	public OrderedDictionary(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
		}
		keys = new object[capacity];
		values = new Dictionary<object, object>(capacity);
	}

	/// <summary>
	/// this() has already allocated the default 16 slots, and a null comparer keeps the natural
	/// ordering.
	/// </summary>
	public OrderedDictionary(IComparer comparer)
		: this()
	{
		if (comparer != null)
		{
			this.comparer = comparer;
		}
	}

	/// <summary>
	/// SetCapacity resizes the 16 slots created by the chained constructors; the map keeps its
	/// initial size.
	/// </summary>
	public OrderedDictionary(IComparer comparer, int capacity)
		: this(comparer)
	{
		SetCapacity(capacity);
	}

	public OrderedDictionary(IDictionary dictionary)
		: this(dictionary, (IComparer)null)
	{
	}

	public virtual int GetCapacity()
	{
		return keys.Length;
	}

	/// <summary>
	/// Only the key array is resized, and the map and version are untouched. A capacity below count
	/// throws, which also covers negative values.
	/// </summary>
	public virtual void SetCapacity(int capacity)
	{
		if (capacity == keys.Length)
		{
			return;
		}
		if (capacity < count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		if (capacity > 0)
		{
			object[] newKeys = new object[capacity];
			if (count > 0)
			{
				Array.Copy(keys, 0, newKeys, 0, count);
			}
			keys = newKeys;
		}
		else
		{
			// A capacity of 0 does not give an empty array: for example TrimToSize on an empty
			// dictionary with 16 slots asks for 0 and gets a fresh 16-slot array.
			keys = new object[16];
		}
	}

	public virtual int Count
	{
		get
		{
			return count;
		}
	}

	ICollection IDictionary.Keys
	{
		get
		{
			return GetKeyList();
		}
	}

	ICollection IDictionary.Values
	{
		get
		{
			return GetValueList();
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual object this[object key]
	{
		get
		{
			// Reads the map directly, so a missing key raises the map's own KeyNotFoundException
			// instead of returning null.
			return values[key];
		}
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}
			// An existing key keeps its position and only its value changes; a new key goes
			// through Add, which sorts it into place.
			if (values.ContainsKey(key))
			{
				values[key] = value;
			}
			else
			{
				Add(key, value);
			}
			// For a new key this is a second increment after Insert's; enumerators only test
			// whether version changed, so both increments have the same effect.
			version++;
		}
	}

	public static OrderedDictionary Synchronized(OrderedDictionary dictionary)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		return new SynchronizedDictionary(dictionary);
	}

	/// <summary>
	/// Rejects null and duplicate keys before any shifting, so a failed call leaves both stores
	/// unchanged.
	/// </summary>
	public virtual void Add(object key, object value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// Duplicates are detected by the map's equality, while position comes from comparer.
		if (values.ContainsKey(key))
		{
			throw new ArgumentException(PdfNamedAction.b("", 13));
		}
		int index = Array.BinarySearch(keys, 0, count, key, comparer);
		// A miss returns the complement of the insertion point. For example, with keys [1,3,5],
		// adding 4 gives -3, and ~(-3) is 2, so 4 lands between 3 and 5.
		Insert(~index, key, value);
	}

	public virtual void Clear()
	{
		version++;
		count = 0;
		keys = new object[16];
		values = new Dictionary<object, object>(16);
	}

	/// <summary>
	/// The clone's key array is exactly count long and its map is a new Dictionary holding the same
	/// key and value references. keyList and valueList start null and are rebuilt on demand.
	/// </summary>
	public virtual object Clone()
	{
		OrderedDictionary clone = new OrderedDictionary(count);
		Array.Copy(keys, 0, clone.keys, 0, count);
		clone.values = new Dictionary<object, object>(values);
		clone.count = count;
		clone.version = version;
		clone.comparer = comparer;
		return clone;
	}

	/// <summary>
	/// Builds a dictionary with the default comparer, so keys are re-sorted by their natural
	/// ordering even when this instance uses a custom comparer.
	/// </summary>
	public OrderedDictionary CloneValues()
	{
		int itemCount = Count;
		OrderedDictionary result = new OrderedDictionary(itemCount + 1);
		for (int i = 0; i < itemCount; i++)
		{
			object item = GetValueAt(i);
			// Every value must implement ICloneable, so a value that does not throws
			// InvalidCastException, and a null value throws NullReferenceException.
			item = ((ICloneable)item).Clone();
			result.Add(GetKeyAt(i), item);
		}
		return result;
	}

	public virtual bool Contains(object key)
	{
		return values.ContainsKey(key);
	}

	public virtual bool ContainsKey(object key)
	{
		return values.ContainsKey(key);
	}

	/// <summary>
	/// Scans the map's values linearly.
	/// </summary>
	public virtual bool ContainsValue(object value)
	{
		return values.ContainsValue(value);
	}

	public virtual void CopyTo(Array array, int arrayIndex)
	{
		if (array == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		if (array.Rank != 1)
		{
			throw new ArgumentException();
		}
		if (arrayIndex < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
		}
		if (array.Length - arrayIndex < Count)
		{
			throw new ArgumentException();
		}
		// Writes DictionaryEntry items in sorted key order starting at arrayIndex, after the
		// checks above ensure they fit.
		for (int i = 0; i < Count; i++)
		{
			DictionaryEntry entry = new DictionaryEntry(keys[i], values[keys[i]]);
			array.SetValue(entry, i + arrayIndex);
		}
	}

	public virtual object GetValueAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		return values[keys[index]];
	}

	public virtual object GetKeyAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		return keys[index];
	}

	public virtual IList GetKeyList()
	{
		if (keyList == null)
		{
			keyList = new KeyList(this);
		}
		return keyList;
	}

	/// <summary>
	/// The first call creates the list, and later calls run InitializeValues again on the cached
	/// instance before returning it.
	/// </summary>
	public virtual IList GetValueList()
	{
		if (valueList == null)
		{
			valueList = new ValueList(this);
		}
		else
		{
			valueList.InitializeValues();
		}
		return valueList;
	}

	public virtual int IndexOfKey(object key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int index = Array.BinarySearch(keys, 0, count, key, comparer);
		if (index >= 0)
		{
			return index;
		}
		return -1;
	}

	/// <summary>
	/// Finds a matching key by scanning the map, then converts it to a position by a linear search
	/// of keys. If the value is stored under several keys, the map's enumeration order decides
	/// which position is returned, not the lowest index.
	/// </summary>
	public virtual int IndexOfValue(object value)
	{
		object foundKey = null;
		IDictionaryEnumerator enumerator = (IDictionaryEnumerator)values.GetEnumerator();
		enumerator.Reset();
		while (enumerator.MoveNext())
		{
			if (Equals(enumerator.Value, value))
			{
				foundKey = enumerator.Key;
				break;
			}
		}
		// Keys are never null, so a null foundKey means no entry matched.
		if (foundKey != null)
		{
			return Array.IndexOf<object>(keys, foundKey, 0, count);
		}
		return -1;
	}

	/// <summary>
	/// count is decremented first so it marks the new end. For example, with count 4 and index 1,
	/// count becomes 3, keys[2..3] move to [1..2], and keys[3] is cleared.
	/// </summary>
	public virtual void RemoveAt2(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
		count--;
		object key = keys[index];
		if (index < count)
		{
			Array.Copy(keys, index + 1, keys, index, count - index);
		}
		keys[count] = null;
		values.Remove(key);
		version++;
	}

	/// <summary>
	/// A key that is not found is ignored, but a null key throws from IndexOfKey.
	/// </summary>
	public virtual void Remove(object key)
	{
		int index = IndexOfKey(key);
		if (index >= 0)
		{
			RemoveAt2(index);
		}
	}

	/// <summary>
	/// Replaces the value at a sorted position; the key and its order stay the same.
	/// </summary>
	public virtual void SetValueAt(int index, object value)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		values[keys[index]] = value;
		version++;
	}

	/// <summary>
	/// Shrinks the key array to count, and an empty dictionary ends up with 16 slots.
	/// </summary>
	public virtual void TrimToSize()
	{
		SetCapacity(count);
	}

	public virtual IDictionaryEnumerator GetEnumerator()
	{
		return new OrderedDictionaryEnumerator(this, 0, count, 3);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new OrderedDictionaryEnumerator(this, 0, count, 3);
	}

	/// <summary>
	/// The caller must pass a valid insertion point for sorted order and a key that is not already
	/// present, as Add ensures.
	/// </summary>
	private void Insert(int index, object key, object value)
	{
		if (count == keys.Length)
		{
			EnsureCapacity(count + 1);
		}
		// Moves keys from index onward one slot right. For example, inserting at 1 into [a,c,d]
		// copies c and d up to give [a,_,c,d].
		if (index < count)
		{
			Array.Copy(keys, index, keys, index + 1, count - index);
		}
		keys[index] = key;
		values[key] = value;
		count++;
		version++;
	}

	/// <summary>
	/// Doubles the capacity, or uses 16 when it is zero, and takes min if the doubled size is still
	/// too small; a full 16-slot array grows to 32.
	/// </summary>
	private void EnsureCapacity(int min)
	{
		int newCapacity = keys.Length == 0 ? 16 : keys.Length * 2;
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		SetCapacity(newCapacity);
	}
}
