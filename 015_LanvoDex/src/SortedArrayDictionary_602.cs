/*
 * Keeps key/value pairs ordered by a comparer: a sorted key array carries the order, and a hash
 * dictionary holds the value for each key. Lookups by key go through the dictionary, while
 * positional access and enumeration walk the array. Each mutation bumps a version counter, which
 * PairEnumerator's MoveNext and Reset check. KeyList and ValueList are lazily created read-only
 * views over the same owner; ValueList also holds a sorted value snapshot that is rebuilt each
 * time it is requested. SynchronizedDictionary wraps another instance and forwards most calls
 * under a lock on that instance's SyncRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class SortedArrayDictionary<T0, T1> : IDictionary<T0, T1>, ICloneable
{
	/// <summary>
	/// Sorted by comparer; only the first count slots are valid, and the rest hold default values
	/// so removed keys are not kept reachable.
	/// </summary>
	private T0[] keys;

	/// <summary>
	/// Holds the value for every key in keys; the key order comes from the array, never from this
	/// dictionary's own enumeration order.
	/// </summary>
	private Dictionary<T0, T1> valueByKey;

	private int count;

	/// <summary>
	/// Incremented by inserts, removals, value changes and Clear, so an enumerator created earlier
	/// can detect that the collection changed.
	/// </summary>
	private int version;

	private IComparer<T0> comparer;

	/// <summary>
	/// Created on first request by EnsureKeyList and reused afterwards, since it reads the owner's
	/// live array.
	/// </summary>
	private KeyList keyList;

	private ValueList valueList;

	private partial class PairEnumerator : IEnumerator<KeyValuePair<T0, T1>>, ICloneable
	{
		/// <summary>
		/// Set to null on Dispose, so a disposed enumerator can no longer reach the dictionary.
		/// </summary>
		private SortedArrayDictionary<T0, T1> owner;

		private T0 currentKey;

		private T1 currentValue;

		private int position;

		/// <summary>
		/// Kept so Reset can rewind to the same slice of the key array that the constructor was
		/// given.
		/// </summary>
		private int startPosition;

		private int endPosition;

		private int expectedVersion;

		private bool hasCurrent;

		private bool disposed;

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				owner = null;
				hasCurrent = false;
			}
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public virtual void Reset()
		{
			// Any mutation since construction makes the enumerator unusable, including for
			// rewinding.
			if (expectedVersion != owner.version)
			{
				throw new InvalidOperationException();
			}
			position = startPosition;
			hasCurrent = false;
			currentKey = default(T0);
			currentValue = default(T1);
		}

		public virtual bool MoveNext()
		{
			if (expectedVersion != owner.version)
			{
				throw new InvalidOperationException();
			}
			if (position < endPosition)
			{
				// Values are looked up by key at each step rather than cached, so the pair
				// reflects the dictionary at the moment of the move.
				currentKey = owner.keys[position];
				currentValue = owner.valueByKey[currentKey];
				position++;
				hasCurrent = true;
				return true;
			}
			// Clearing the current pair after the end means Current throws until Reset is called.
			currentKey = default(T0);
			currentValue = default(T1);
			hasCurrent = false;
			return false;
		}

		/// <summary>
		/// Checks only that a move succeeded, not the version, so a pair read after a mutation is
		/// the one captured at the last move.
		/// </summary>
		KeyValuePair<T0, T1> IEnumerator<KeyValuePair<T0, T1>>.Current
		{
			get
			{
				if (!hasCurrent)
				{
					throw new InvalidOperationException();
				}
				return new KeyValuePair<T0, T1>(currentKey, currentValue);
			}
		}

		object IEnumerator.Current => GetEntry();

		[SpecialName]
		public virtual T0 GetCurrentKey()
		{
			if (expectedVersion != owner.version)
			{
				throw new InvalidOperationException();
			}
			if (!hasCurrent)
			{
				throw new InvalidOperationException();
			}
			return currentKey;
		}

		[SpecialName]
		public virtual T1 GetCurrentValue()
		{
			if (expectedVersion != owner.version)
			{
				throw new InvalidOperationException();
			}
			if (!hasCurrent)
			{
				throw new InvalidOperationException();
			}
			return currentValue;
		}

		/// <summary>
		/// The enumerator walks indices start through start + length - 1; for example, start 0 and
		/// length 3 visit keys[0], keys[1] and keys[2].
		/// </summary>
		internal PairEnumerator(SortedArrayDictionary<T0, T1> dictionary, int start, int length)
		{
			owner = dictionary;
			position = start;
			startPosition = start;
			endPosition = start + length;
			expectedVersion = dictionary.version;
			hasCurrent = false;
		}
	}

	/// <summary>
	/// Derives from the dictionary type so it can stand in wherever one is expected, but it keeps
	/// its state in inner and uses its own base fields only through members it does not override.
	/// </summary>
	private class SynchronizedDictionary : SortedArrayDictionary<T0, T1>, ICloneable
	{
		private SortedArrayDictionary<T0, T1> inner;

		/// <summary>
		/// Taken from the wrapped dictionary's SyncRoot, so several wrappers over one instance
		/// share a single lock.
		/// </summary>
		private object syncLock;

		[SpecialName]
		public override int GetCapacity()
		{
			lock (syncLock)
			{
				return inner.GetCapacity();
			}
		}

		[SpecialName]
		public override object SyncRoot()
		{
			return syncLock;
		}

		[SpecialName]
		public override bool IsFixedSize()
		{
			// Read without the lock, because the wrapped instance returns a constant.
			return inner.IsFixedSize();
		}

		[SpecialName]
		public override bool IsSynchronized()
		{
			return true;
		}

		[SpecialName]
		public override T1 IndexOfValue2(T0 key)
		{
			lock (syncLock)
			{
				return inner.IndexOfValue2(key);
			}
		}

		[SpecialName]
		public override void SetValueAt(T0 key, T1 value)
		{
			lock (syncLock)
			{
				inner.SetValueAt(key, value);
			}
		}

		public override int Count
		{
			get
			{
				lock (syncLock)
				{
					return inner.Count;
				}
			}
		}

		public override bool IsReadOnly => inner.IsReadOnly;

		public override void Add(T0 key, T1 value)
		{
			lock (syncLock)
			{
				inner.Add(key, value);
			}
		}

		public override void Clear()
		{
			lock (syncLock)
			{
				inner.Clear();
			}
		}

		public override object Clone3()
		{
			lock (syncLock)
			{
				return inner.Clone();
			}
		}

		public override bool HasKey222(T0 key)
		{
			lock (syncLock)
			{
				return inner.HasKey222(key);
			}
		}

		/// <summary>
		/// Forwards to inner.ContainsKey, so this overload reports key presence as a bool.
		/// </summary>
		public override bool GetValueAt(T0 key)
		{
			lock (syncLock)
			{
				return inner.ContainsKey(key);
			}
		}

		public override bool HasKey222(T1 value)
		{
			lock (syncLock)
			{
				return inner.HasKey222(value);
			}
		}

		public override void CopyTo(KeyValuePair<T0, T1>[] array, int index)
		{
			lock (syncLock)
			{
				inner.CopyTo(array, index);
			}
		}

		/// <summary>
		/// The lock covers only creating the enumerator; iterating it afterwards runs unlocked and
		/// relies on the version check to detect concurrent changes.
		/// </summary>
		public override IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
		{
			lock (syncLock)
			{
				return inner.GetEnumerator();
			}
		}

		public override T1 GetValueAt(int index)
		{
			lock (syncLock)
			{
				return inner.GetValueAt(index);
			}
		}

		public override T0 IndexOfValue2(int index)
		{
			lock (syncLock)
			{
				return inner.IndexOfValue2(index);
			}
		}

		public override IList<T0> EnsureKeyList()
		{
			lock (syncLock)
			{
				return inner.EnsureKeyList();
			}
		}

		public override IList<T1> EnsureValueList()
		{
			lock (syncLock)
			{
				return inner.EnsureValueList();
			}
		}

		public override int IndexOfKey(T0 key)
		{
			lock (syncLock)
			{
				return inner.IndexOfKey(key);
			}
		}

		public override int IndexOfValue2(T1 value)
		{
			lock (syncLock)
			{
				return inner.IndexOfValue2(value);
			}
		}

		public override void HasKey222(int index)
		{
			lock (syncLock)
			{
				inner.HasKey222(index);
			}
		}

		public override bool RemoveKey(T0 key)
		{
			lock (syncLock)
			{
				return inner.RemoveKey(key);
			}
		}

		public override void SetValueAt(int index, T1 value)
		{
			lock (syncLock)
			{
				inner.SetValueAt(index, value);
			}
		}

		public override void TrimToSize()
		{
			lock (syncLock)
			{
				inner.TrimToSize();
			}
		}

		internal SynchronizedDictionary(SortedArrayDictionary<T0, T1> dictionary)
		{
			inner = dictionary;
			syncLock = dictionary.SyncRoot();
		}
	}

	/// <summary>
	/// Live read-only view of the sorted keys: Count, enumeration and indexing read the owner's
	/// array directly, so they always match the current state.
	/// </summary>
	private class KeyList : IList<T0>
	{
		private SortedArrayDictionary<T0, T1> owner;

		public virtual int Count => owner.count;

		public virtual bool IsReadOnly => true;

		[SpecialName]
		public virtual bool IsFixedSize()
		{
			return true;
		}

		[SpecialName]
		public virtual bool IsSynchronized()
		{
			return owner.IsSynchronized();
		}

		[SpecialName]
		public virtual object SyncRoot()
		{
			return owner.SyncRoot();
		}

		public virtual void Add(T0 key)
		{
			throw new NotSupportedException();
		}

		public virtual void Clear()
		{
			throw new NotSupportedException();
		}

		public virtual bool Contains(T0 key)
		{
			return owner.HasKey222(key);
		}

		public virtual void CopyTo(T0[] array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			// Copies only the first Count slots, which leaves the unused capacity at the end of
			// the key array out of the result.
			Array.Copy(owner.keys, 0, array, arrayIndex, owner.Count);
		}

		public virtual void Insert(int index, T0 item)
		{
			throw new NotSupportedException();
		}

		public virtual IEnumerator<T0> GetEnumerator()
		{
			for (int i = 0; i < owner.count; i++)
			{
				T0 val = owner.keys[i];
				yield return val;
			}
		}

		public virtual int IndexOf(T0 key)
		{
			if ((object)key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("鿯龱쵣ⷭ塱决穵混烹痻፽ᑿ╁ᕃ㙅䡇精㡉坊炏", 9));
			}
			// Binary search is valid because keys[0..Count) stays sorted by the same comparer that
			// was used on insertion.
			int index = Array.BinarySearch(owner.keys, 0, owner.Count, key, owner.comparer);
			if (index >= 0)
			{
				return index;
			}
			return -1;
		}

		public virtual bool Remove(T0 key)
		{
			throw new NotSupportedException();
		}

		public virtual void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		T0 IList<T0>.this[int index]
		{
			get
			{
				return owner.IndexOfValue2(index);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		internal KeyList(SortedArrayDictionary<T0, T1> dictionary)
		{
			owner = dictionary;
		}
	}

	/// <summary>
	/// Unlike KeyList, IndexOf and CopyTo use a snapshot array, while enumeration and indexing read
	/// the owner's current values.
	/// </summary>
	private class ValueList : IList<T1>
	{
		private SortedArrayDictionary<T0, T1> owner;

		private T1[] valueArray;

		public virtual int Count => owner.count;

		public virtual bool IsReadOnly => true;

		/// <summary>
		/// Copies keys and values from the hash dictionary in its own matching order, then sorts
		/// both arrays together by key. For example, with pairs b→2 and a→1 enumerated in that
		/// order, the arrays start as [b,a] and [2,1] and end as [a,b] and [1,2], matching the
		/// owner's key array.
		/// </summary>
		public virtual void Refresh()
		{
			int count = owner.Count;
			valueArray = new T1[count];
			owner.valueByKey.Values.CopyTo(valueArray, 0);
			T0[] array = new T0[count];
			owner.valueByKey.Keys.CopyTo(array, 0);
			Array.Sort(array, valueArray, owner.comparer);
		}

		[SpecialName]
		public virtual bool IsFixedSize()
		{
			return true;
		}

		[SpecialName]
		public virtual bool IsSynchronized()
		{
			return owner.IsSynchronized();
		}

		[SpecialName]
		public virtual object SyncRoot()
		{
			return owner.SyncRoot();
		}

		public virtual void Add(T1 value)
		{
			throw new NotSupportedException();
		}

		public virtual void Clear()
		{
			throw new NotSupportedException();
		}

		public virtual bool Contains(T1 value)
		{
			return owner.HasKey222(value);
		}

		public virtual void CopyTo(T1[] array, int arrayIndex)
		{
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			// Reads the snapshot taken by the last Refresh, so values written after
			// EnsureValueList returned are not reflected here.
			Array.Copy(valueArray, 0, array, arrayIndex, owner.Count);
		}

		public virtual void Insert(int index, T1 item)
		{
			throw new NotSupportedException();
		}

		public virtual IEnumerator<T1> GetEnumerator()
		{
			T0[] keyArray = owner.keys;
			for (int i = 0; i < owner.count; i++)
			{
				T1 val = owner.valueByKey[keyArray[i]];
				yield return val;
			}
		}

		public virtual int IndexOf(T1 value)
		{
			// Returns the sorted position of the first equal value in the snapshot, or -1 if none
			// is found.
			return Array.IndexOf(valueArray, value, 0, owner.Count);
		}

		public virtual bool Remove(T1 value)
		{
			throw new NotSupportedException();
		}

		public virtual void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		T1 IList<T1>.this[int index]
		{
			get
			{
				return owner.GetValueAt(index);
			}
			set
			{
				// Writes through to the owner by position, which bumps the owner's version; the
				// snapshot itself is not refreshed.
				owner.SetValueAt(index, value);
			}
		}

		internal ValueList(SortedArrayDictionary<T0, T1> dictionary)
		{
			owner = dictionary;
			Refresh();
		}
	}

	[SpecialName]
	public virtual int GetCapacity()
	{
		// Reports the allocated length of the key array, which can exceed Count.
		return keys.Length;
	}

	public virtual int Count => count;

	[SpecialName]
	public virtual IList<T0> GetKeys()
	{
		return EnsureKeyList();
	}

	[SpecialName]
	public virtual IList<T1> GetValues()
	{
		return EnsureValueList();
	}

	ICollection<T0> IDictionary<T0, T1>.Keys => EnsureKeyList();

	ICollection<T1> IDictionary<T0, T1>.Values => EnsureValueList();

	public virtual bool IsReadOnly => false;

	[SpecialName]
	public virtual bool IsFixedSize()
	{
		return false;
	}

	[SpecialName]
	public virtual bool IsSynchronized()
	{
		return false;
	}

	[SpecialName]
	public virtual object SyncRoot()
	{
		return this;
	}

	T1 IDictionary<T0, T1>.this[T0 key]
	{
		get
		{
			return valueByKey[key];
		}
		set
		{
			// Checked here because Dictionary would also reject a null key, but only after this
			// method tries ContainsKey.
			if ((object)key == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜䉞嘠⩢挤瑦獨烪睬ᩮ簰㑲坴䩶䭸浺烼眾ᥠ絢啄畆㕈䅊甈牎嘠", 7));
			}
			if (valueByKey.ContainsKey(key))
			{
				valueByKey[key] = value;
			}
			else
			{
				Add(key, value);
			}
			// For a new key, Add has already bumped the version, so the counter rises by two; an
			// existing key only rises by one.
			version++;
		}
	}

	public SortedArrayDictionary()
	{
		// The hash dictionary is only given an initial size, so its capacity is managed separately
		// from the key array.
		keys = new T0[16];
		valueByKey = new Dictionary<T0, T1>(16);
		comparer = Comparer<T0>.Default;
	}

	public SortedArrayDictionary(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("鿯龱쵣ⷭ塱决穵混烹痻፽ᑿ╁ᕃ㙅䡇精㡉坊炏", 13));
		}
		// A capacity of 0 gives an empty key array; the first insert then grows it to 16 through
		// EnsureCapacity.
		keys = new T0[capacity];
		valueByKey = new Dictionary<T0, T1>(capacity);
		comparer = Comparer<T0>.Default;
	}

	public SortedArrayDictionary(IComparer<T0> keyComparer)
		: this()
	{
		if (keyComparer != null)
		{
			comparer = keyComparer;
		}
	}

	public SortedArrayDictionary(IComparer<T0> keyComparer, int capacity)
		: this(keyComparer)
	{
		// The integer overload resizes only the key array to the requested capacity; the hash
		// dictionary keeps its initial size of 16.
		RemoveKey(capacity);
	}

	public SortedArrayDictionary(IDictionary<T0, T1> dictionary)
		: this(dictionary, (IComparer<T0>)null)
	{
	}

	public static SortedArrayDictionary<T0, T1> HasKey222(SortedArrayDictionary<T0, T1> dictionary)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("鿯龱쵣ⷭ塱决穵混烹痻፽ᑿ╁", 2));
		}
		// The wrapper and the wrapped instance share one lock object; for a plain instance,
		// SyncRoot is the instance itself.
		return new SynchronizedDictionary(dictionary);
	}

	public virtual void Add(T0 key, T1 value)
	{
		if ((object)key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜䉞", 8));
		}
		// Duplicates are rejected through the hash dictionary, which uses key equality rather than
		// the comparer.
		if (valueByKey.ContainsKey(key))
		{
			throw new ArgumentException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜", 8));
		}
		// For a key that is absent, BinarySearch returns the bitwise complement of its insertion
		// point. For example, inserting c into [a,b,d] returns ~2, and InsertAt receives 2. This
		// depends on the comparer ranking as equal only keys that the dictionary also treats as
		// equal.
		int index = Array.BinarySearch(keys, 0, count, key, comparer);
		InsertAt(~index, key, value);
	}

	public virtual void Add(KeyValuePair<T0, T1> pair)
	{
		Add(pair.Key, pair.Value);
	}

	public virtual void Clear()
	{
		version++;
		count = 0;
		// Allocates fresh storage instead of clearing the old arrays, so capacity falls back to
		// 16.
		keys = new T0[16];
		valueByKey = new Dictionary<T0, T1>(16);
	}

	public virtual object Clone()
	{
		// Shallow copy: the new hash dictionary holds the same value references, and the key array
		// is copied slot by slot. The lazy views are not carried over, so the clone builds its own
		// views.
		SortedArrayDictionary<T0, T1> obj = new SortedArrayDictionary<T0, T1>(count)
		{
			valueByKey = new Dictionary<T0, T1>(valueByKey),
			count = count,
			version = version,
			comparer = comparer
		};
		Array.Copy(keys, 0, obj.keys, 0, count);
		return obj;
	}

	public SortedArrayDictionary<T0, T1> DeepClone()
	{
		int size = Count;
		// The copy uses the default comparer and is filled in ascending index order, so each Add
		// lands at the end of the key array.
		SortedArrayDictionary<T0, T1> obj = new SortedArrayDictionary<T0, T1>(size + 1);
		for (int i = 0; i < size; i++)
		{
			T1 value = GetValueAt(i);
			// Every value must implement ICloneable; any other value throws InvalidCastException,
			// and a null value throws on the Clone call.
			value = (T1)((ICloneable)value).Clone();
			obj.Add(IndexOfValue2(i), value);
		}
		return obj;
	}

	public virtual bool HasKey222(T0 key)
	{
		return valueByKey.ContainsKey(key);
	}

	public virtual bool ContainsKey(T0 key)
	{
		return valueByKey.ContainsKey(key);
	}

	public virtual bool HasKey222(T1 value)
	{
		return valueByKey.ContainsValue(value);
	}

	public virtual void CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
	{
		if (array == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜", 0));
		}
		if (array.Rank != 1)
		{
			throw new ArgumentException();
		}
		if (arrayIndex < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜䉞嘠⥢椤畦", 0));
		}
		// Rejects the copy when fewer than Count slots remain after arrayIndex; for example, a
		// length of 5, an index of 3 and a Count of 3 fails.
		if (array.Length - arrayIndex < Count)
		{
			throw new ArgumentException();
		}
		for (int i = 0; i < Count; i++)
		{
			T0 val = keys[i];
			KeyValuePair<T0, T1> value = new KeyValuePair<T0, T1>(val, valueByKey[val]);
			array.SetValue(value, i + arrayIndex);
		}
	}

	public virtual T1 GetValueAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ换䍖峘㕚盜䉞嘠䡢眤瑦獨", 3));
		}
		// Maps the position to a key through the sorted array, then fetches the value from the
		// hash dictionary.
		return valueByKey[keys[index]];
	}

	public virtual T0 IndexOfValue2(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("鿯龱쵣ⷭ塱决穵混烹痻፽ᑿ╁ᕃ㙅䡇精", 8));
		}
		return keys[index];
	}

	public virtual IList<T0> EnsureKeyList()
	{
		return keyList ?? (keyList = new KeyList(this));
	}

	public virtual IList<T1> EnsureValueList()
	{
		if (valueList != null)
		{
			valueList.Refresh();
		}
		else
		{
			valueList = new ValueList(this);
		}
		return valueList;
	}

	public virtual int IndexOfKey(T0 key)
	{
		if ((object)key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ換䍖峘㕚盜䉞嘠⽢磤瑦", 9));
		}
		int num = Array.BinarySearch(keys, 0, count, key, comparer);
		if (num >= 0)
		{
			return num;
		}
		return -1;
	}

	public virtual int IndexOfValue2(T1 value)
	{
		// Scans in hash-dictionary order, so with duplicate values the returned index belongs to
		// whichever matching key the dictionary yields first, which need not be the lowest index.
		// The key's position is then found by a linear search.
		foreach (KeyValuePair<T0, T1> item in valueByKey)
		{
			T1 itemValue = item.Value;
			if (Equals(itemValue, value))
			{
				return Array.IndexOf(keys, item.Key, 0, count);
			}
		}
		return -1;
	}

	public virtual void HasKey222(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("鿯龱쵣ⷭ塱决穵混烹痻፽ᑿ╁ᕃ㙅䡇精㑉", 14));
		}
		// Decrementing first makes count the index of the last occupied slot. For example, with
		// count 5 and index 2, count becomes 4, keys[3..4] shift to [2..3], and keys[4] is
		// cleared.
		count--;
		T0 key = keys[index];
		if (index < count)
		{
			Array.Copy(keys, index + 1, keys, index, count - index);
		}
		keys[count] = default(T0);
		valueByKey.Remove(key);
		version++;
	}

	public virtual bool RemoveKey(T0 key)
	{
		bool result = false;
		// IndexOfKey throws for a null key, so null is not treated as simply absent.
		int index = IndexOfKey(key);
		if (index >= 0)
		{
			HasKey222(index);
			return true;
		}
		return result;
	}

	bool IDictionary<T0, T1>.Remove(T0 key)
	{
		return RemoveKey(key);
	}

	public virtual void SetValueAt(int index, T1 value)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("쿽纾‾ⷀ皂ॐ换䍖峘㕚盜䉞嘠惢眤瑦獨", 16));
		}
		valueByKey[keys[index]] = value;
		version++;
	}

	public virtual void TrimToSize()
	{
		// Resizes the key array to exactly count slots; when count is 0, the resize allocates 16
		// slots instead.
		RemoveKey(count);
	}

	public virtual IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
	{
		return new PairEnumerator(this, 0, count);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public virtual bool TryGetValue(T0 key, out T1 value)
	{
		if (ContainsKey(key))
		{
			value = IndexOfValue2(key);
			return true;
		}
		value = default(T1);
		return false;
	}

	private void InsertAt(int index, T0 key, T1 value)
	{
		// Growth happens only when the array is full, before the shift, so the Array.Copy below
		// always has room for one more slot.
		if (count == keys.Length)
		{
			EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			// Shifts the tail right by one to open the slot at index; appending at index == count
			// needs no shift.
			Array.Copy(keys, index, keys, index + 1, count - index);
		}
		keys[index] = key;
		valueByKey[key] = value;
		count++;
		version++;
	}

	/// <summary>
	/// Doubles the current length, starts at 16 from an empty array, and uses minimum when that is
	/// larger; for example, a length of 16 grows to 32.
	/// </summary>
	private void EnsureCapacity(int minimum)
	{
		int num;
		if (keys.Length == 0)
		{
			num = 16;
		}
		else
		{
			num = keys.Length * 2;
		}
		if (num < minimum)
		{
			num = minimum;
		}
		RemoveKey(num);
	}

	[SpecialName]
	public virtual void RemoveKey(int capacity)
	{
		T0[] array = null;
		// Asking for the current length is a no-op, and asking for fewer slots than count throws
		// rather than dropping keys.
		if (capacity != keys.Length)
		{
			if (capacity < count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
			}
			if (capacity > 0)
			{
				array = new T0[capacity];
				if (count > 0)
				{
					Array.Copy(keys, 0, array, 0, count);
				}
				keys = array;
			}
			else
			{
				// Any capacity of 0 or below that is not rejected above ends up as a fresh 16-slot
				// array, so the array is never left empty here.
				keys = new T0[16];
			}
		}
	}
}
