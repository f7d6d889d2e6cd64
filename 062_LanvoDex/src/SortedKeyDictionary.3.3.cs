using System;
using System.Collections;
using System.Collections.Generic;

internal partial class SortedKeyDictionary<T0, T1> : System.Collections.Generic.IDictionary<T0, T1>, System.ICloneable
{
	#region Fields

	private T0[] tableKeys;
	private System.Collections.Generic.Dictionary<T0,T1> tableElements;
	private int size;
	private int version;
	private System.Collections.Generic.IComparer<T0> comparer;
	private KeyCollection keyList;
	private ValueCollection valueList;

	#endregion

	#region Constructors

	public SortedKeyDictionary()
	{
		// initialize memory
		this.tableKeys = new T0[16];
		this.tableElements = new System.Collections.Generic.Dictionary<T0,T1>(16);
		this.comparer = System.Collections.Generic.Comparer<T0>.Default;
	}

	public SortedKeyDictionary(int capacity)
	{
		// determine capacity
		if(capacity < 0) throw new System.ArgumentOutOfRangeException("capacity");

		// initialize memory
		this.tableKeys = new T0[capacity];
		this.tableElements  = new System.Collections.Generic.Dictionary<T0,T1>(capacity);
		this.comparer = System.Collections.Generic.Comparer<T0>.Default;
	}

	public SortedKeyDictionary(System.Collections.Generic.IComparer<T0> comparer) : this()
	{
		// determine the comparer to use
		if(comparer != null) this.comparer = comparer;
	}

	public SortedKeyDictionary(System.Collections.Generic.IComparer<T0> comparer, int capacity) : this(comparer)
	{
		// increase the capacity
		this.Remove2(capacity);
	}

	public SortedKeyDictionary(System.Collections.Generic.IDictionary<T0,T1> dictionary) : this(dictionary, null)
	{
	}

	public static SortedKeyDictionary<T0,T1> HasKey222(SortedKeyDictionary<T0,T1> table)
	{
		if (table == null)
			throw new System.ArgumentNullException("table");
		else
			return new SortedKeyDictionary<T0,T1>.SynchronizedDictionary(table);
	}
	#endregion

	#region Properties

	/// <summary>
	/// gets the capacity of the key table.
	/// </summary>
	public virtual int ElementCount()
	{
		return this.tableKeys.Length;
	}

	/// <summary>
	/// sets the capacity of the key table.
	/// </summary>
	/// <param name="capacity">The new capacity.</param>
	/// <exception cref="System.ArgumentOutOfRangeException">if capacity was less than the number of elements.</exception>
	public virtual void Remove2(int capacity)
	{
		if(capacity != this.tableKeys.Length)
		{
			// check capacity
			if(capacity < this.size)
				throw new System.ArgumentOutOfRangeException("capacity");

			if(capacity > 0)
			{
				// create new array to copy into
				T0[] keys = new T0[capacity];

				// copy the keys
				if(this.size > 0)
					System.Array.Copy(this.tableKeys, 0, keys, 0, this.size);

				this.tableKeys = keys;
			}
			else
				this.tableKeys = new T0[16];
		}
	}

	/// <summary>
	/// gets an IList of keys within the hashtable.
	/// </summary>
	public virtual System.Collections.Generic.IList<T0> GetKeys()
	{
		return this.CachedKeys();
	}

	/// <summary>
	/// gets an IList of elements within the hashtable.
	/// </summary>
	public virtual System.Collections.Generic.IList<T1> GetValues()
	{
		return this.CachedValues();
	}

	/// <summary>
	/// gets a value indicating whether the table has a fixed size.
	/// </summary>
	public virtual bool IsFixedSize()
	{
		return false;
	}

	/// <summary>
	/// gets a value indicating whether access to the table is synchronized.
	/// </summary>
	public virtual bool IsSynchronized()
	{
		return false;
	}

	/// <summary>
	/// gets an object that can be used to synchronize the table.
	/// </summary>
	public virtual object SyncRoot()
	{
		return this;
	}
	#endregion

	#region Methods

	/// <summary>
	/// adds a key-value pair to the hashtable.
	/// </summary>
	/// <param name="key">The key of the pair to add.</param>
	/// <param name="element">The value of the pair to add</param>
	public virtual void Add(T0 key, T1 element)
	{
		// check the key
		if(key == null) throw new System.ArgumentNullException("key");

		// check for duplicate keys
		if(this.tableElements.ContainsKey(key))
			throw new System.ArgumentException("An element with the same key already exists in the PropertyHashtable.");

		// put a new element into the tables
		int index = System.Array.BinarySearch<T0>(this.tableKeys, 0, this.size, key, this.comparer);
		this.InsertElement(~index, key, element);
	}

	public virtual void Add(System.Collections.Generic.KeyValuePair<T0,T1> pair)
	{
		this.Add(pair.Key, pair.Value);
	}

	/// <summary>
	/// clears the hashtable
	/// </summary>
	public virtual void Clear()
	{
		// empty the table
		this.version+=1;
		this.size = 0;
		this.tableKeys = new T0[16];
		this.tableElements = new System.Collections.Generic.Dictionary<T0,T1>(16);
	}

	/// <summary>
	/// creates a copy of the hashtable with shallow references.
	/// </summary>
	/// <returns></returns>
	public virtual object Clone()
	{
		// create the array to clone into
		SortedKeyDictionary<T0,T1> clone = new SortedKeyDictionary<T0,T1>(this.size);

		// copy the keys
		System.Array.Copy(this.tableKeys, 0, clone.tableKeys, 0, this.size);

		// copied the disctionary
		clone.tableElements = new System.Collections.Generic.Dictionary<T0,T1>(this.tableElements);
		clone.size = this.size;
		clone.version = this.version;
		clone.comparer = this.comparer;

		return clone;
	}

	/// <summary>
	/// creates a copy of the hashtable with cloned values.
	/// </summary>
	public SortedKeyDictionary<T0,T1> DeepCopy()
	{
		int l_count   = this.Count;
		SortedKeyDictionary<T0,T1> clone = new SortedKeyDictionary<T0,T1>(l_count + 1 );
		for(int i=0;i<l_count;i++)
		{
			T1 value = this.ValueAt(i);
			value    = (T1)((System.ICloneable) value).Clone();
			clone.Add(this.IndexOfValue2( i ), value);
		}
		return clone;
	}

	/// <summary>
	/// checks to see if a key exists within the hashtable
	/// </summary>
	/// <param name="key">The key to search for.</param>
	/// <returns>True if key is in the table; otherwise, false.</returns>
	public virtual bool HasKey222(T0 key)
	{
		return this.tableElements.ContainsKey(key);
	}

	/// <summary>
	/// checks to see if a key exists within the hashtable
	/// </summary>
	/// <param name="key">The key to search for.</param>
	/// <returns>True if key is in the table; otherwise, false.</returns>
	public virtual bool ContainsKey(T0 key)
	{
		return this.tableElements.ContainsKey(key);
	}

	/// <summary>
	/// checks to see if a value is in the hashtable
	/// </summary>
	/// <param name="element">The element to check.</param>
	/// <returns>True if element is in the table; otherwise, false.</returns>
	public virtual bool HasKey222(T1 element)
	{
		return this.tableElements.ContainsValue(element);
	}

	/// <summary>
	/// copys the elements of the Hashtable to the array.
	/// </summary>
	/// <param name="array"></param>
	/// <param name="arrayIndex"></param>
	public virtual void CopyTo(System.Collections.Generic.KeyValuePair<T0,T1>[] array, int arrayIndex)
	{
		// check for null
		if(array == null) throw new System.ArgumentNullException("array");

		if(array.Rank != 1) throw new System.ArgumentException();

		if(arrayIndex < 0) throw new System.ArgumentOutOfRangeException("arrayIndex");

		// is there enough capacity in destination array
		if((array.Length - arrayIndex) < this.Count)
			throw new System.ArgumentException();

		// put the elements into the array
		for(int i = 0; i < this.Count; i++)
		{
			T0 key = this.tableKeys[i];
			System.Collections.Generic.KeyValuePair<T0,T1> element = new System.Collections.Generic.KeyValuePair<T0,T1>(key, this.tableElements[key]);
			array.SetValue(element, i + arrayIndex);
		}
	}

	/// <summary>
	/// gets the value at the specified index. 
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public virtual T1 ValueAt(int index)
	{
		// check the index
		if((index < 0) || (index >= this.size))
			throw new System.ArgumentOutOfRangeException("index");

		return this.tableElements[this.tableKeys[index]];
	}

	/// <summary>
	/// gets a key from a given index.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public virtual T0 IndexOfValue2(int index)
	{
		// check the index
		if((index < 0) || (index >= this.size))
			throw new System.ArgumentOutOfRangeException("index");

		return this.tableKeys[index];
	}

	/// <summary>
	/// returns an IList of keys within the hashtable.
	/// </summary>
	/// <returns></returns>
	public virtual System.Collections.Generic.IList<T0> CachedKeys()
	{
		// keys list not built, yet
		if(this.keyList == null)
			this.keyList = new KeyCollection(this);

		return this.keyList;
	}

	/// <summary>
	/// returns an IList of elements within the hashtable.
	/// </summary>
	/// <returns></returns>
	public virtual System.Collections.Generic.IList<T1> CachedValues()
	{
		// value list not built, yet
		if(this.valueList == null)
			this.valueList = new ValueCollection(this);
		else
			this.valueList.SortValues();

		return this.valueList;
	}

	/// <summary>
	/// returns the index the given key is at.
	/// </summary>
	/// <param name="key">The key to return the index of.</param>
	/// <returns>The index of the key (-1 if not found).</returns>
	public virtual int IndexOfKey(T0 key)
	{
		// check for null
		if(key == null) throw new System.ArgumentNullException("key");

		// search the keys list for the index
		int index = System.Array.BinarySearch<T0>(this.tableKeys, 0, this.size, key, this.comparer);
		return (index >= 0) ? index : -1;
	}

	/// <summary>
	/// returns the index the given element is at.
	/// </summary>
	/// <param name="element">The element to return the index of.</param>
	/// <returns>The index of the element (-1 if not found).</returns>
	public virtual int IndexOfValue2(T1 element)
	{
		// search for the element
		System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<T0,T1>> enumerator = this.tableElements.GetEnumerator();
		enumerator.Reset();
		while(enumerator.MoveNext())
		{
			T1 value = (T1)enumerator.Current.Value;
			if (value.Equals(element))
			{
				T0 key = enumerator.Current.Key;
				return System.Array.IndexOf<T0>(this.tableKeys, key, 0, this.size);
			}
		}

		// element not found
		return -1;
	}

	/// <summary>
	/// Removes an element from the dictionary.
	/// </summary>
	/// <param name="index">The index of the item to remove.</param>
	public virtual void HasKey222(int index)
	{
		// check bounds
		if((index < 0) || (index >= this.size))
			throw new System.ArgumentOutOfRangeException("index");

		// decrease the count
		this.size--;

		// store the key
		T0 key = this.tableKeys[index];

		if(index < this.size)
			System.Array.Copy(this.tableKeys, (index + 1), this.tableKeys, index, (this.size - index));
		this.tableKeys[this.size] = default(T0);

		// remove the key/pair
		this.tableElements.Remove(key);
		this.version+=1;
	}

	/// <summary>
	/// removes a key from the map.
	/// </summary>
	/// <param name="key">The key to be removed.</param>
	public virtual bool Remove2(T0 key)
	{
		// check for -1
		int index = this.IndexOfKey(key);
		if(index >= 0)
		{
			this.HasKey222(index);
			return true;
		}
		else
			return false;
	}

	bool System.Collections.Generic.IDictionary<T0, T1>.Remove(T0 key)
	{
		return this.Remove2(key);
	}

	/// <summary>
	/// replaces the element at the given index.
	/// </summary>
	/// <param name="index"></param>
	/// <param name="element"></param>
	public virtual void SetValueAt(int index, T1 element)
	{
		if((index < 0) || (index >= this.size))
			throw new System.ArgumentOutOfRangeException("index");
		else
		{
			// map the new element
			this.tableElements[this.tableKeys[index]] = element;
			this.version+=1;
		}
	}

	/// <summary>
	/// sets the capacity to the number of elements in the hashtable.
	/// </summary>
	public virtual void TrimExcess()
	{
		this.Remove2(this.size);
	}

	public virtual bool TryGetValue(T0 key, out T1 value)
	{
		if(this.ContainsKey(key))
		{
			value = this.IndexOfValue2(key);
			return true;
		}

		value = default(T1);
		return false;
	}

	/// <summary>
	/// resizes the tables to increase capacity.
	/// </summary>
	/// <param name="value">The minimum value of the capacity.</param>
	private void ResizeTables(int value)
	{
		// determine capacity
		int capacity = (this.tableKeys.Length > 0) ? (this.tableKeys.Length * 2) : 16;
		if(capacity < value) capacity = value;

		// copy into new arrays
		this.Remove2(capacity);
	}

	/// <summary>
	/// Inserts an element into the dictionary.
	/// </summary>
	/// <param name="index">The index to insert into.</param>
	/// <param name="key">The key used to access the value.</param>
	/// <param name="element">The element to insert.</param>
	private void InsertElement(int index, T0 key, T1 element)
	{
		// resize tables if needed
		if(this.size == this.tableKeys.Length)
			this.ResizeTables(this.size + 1);

		// if the element is in the array, move up one to make room for new, insertion element
		if(index < this.size)
			System.Array.Copy(this.tableKeys, index, this.tableKeys,
							   (index + 1), (this.size - index));

		// insert the new element
		this.tableKeys[index] = key;
		this.tableElements[key] = element;
		this.size+=1;
		this.version+=1;
	}
	#endregion

	#region IDictionary interface

	/// <summary>
	/// gets/sets an element in the map based on key.
	/// </summary>
	T1 System.Collections.Generic.IDictionary<T0, T1>.this[T0 key]
	{
		get { return this.tableElements[key]; }
		set
		{
			// check for null
			if(key == null) throw new System.ArgumentNullException("key");

			// map the key
			if(this.tableElements.ContainsKey(key))
				// replace the with the new element
				this.tableElements[key] = value;
			else
				// add the value as the element
				this.Add(key, value);
			this.version+=1;
		}
	}

	/// <summary>
	/// gets a collection of the keys in the map.
	/// </summary>
	System.Collections.Generic.ICollection<T0> System.Collections.Generic.IDictionary<T0, T1>.Keys
	{ get { return this.CachedKeys(); } }

	/// <summary>
	/// gets a collection of the values in the map.
	/// </summary>
	System.Collections.Generic.ICollection<T1> System.Collections.Generic.IDictionary<T0, T1>.Values
	{ get { return this.CachedValues(); } }

	/// <summary>
	/// gets a value indicating whether the map is read-only.
	/// </summary>
	public virtual bool IsReadOnly
	{ get { return false; } }

	#endregion

	#region ICollection interface

	/// <summary>
	/// gets the number of elements contained in the table.
	/// </summary>
	public virtual int Count
	{ get { return this.size; } }

	#endregion
	#region IEnumerable interface

	/// <summary>
	/// returns an enumerator that can iterate through the table.
	/// </summary>
	/// <returns>An IEnumerator for the table.</returns>
	public virtual System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<T0,T1>> GetEnumerator()
	{
		return new SortedKeyDictionary<T0,T1>.PairEnumerator(this, 0, this.size);
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
	#endregion

	#region local classes

	/// <summary>
	/// provides synchornized collection access to the element collections.
	/// </summary>
	private class SynchronizedDictionary : SortedKeyDictionary<T0,T1>, ICloneable
	{
		private SortedKeyDictionary<T0,T1> parent;
		private object syncRoot;

		#region Constructors

		internal SynchronizedDictionary(SortedKeyDictionary<T0,T1> table) : base()
		{
			this.parent = table;
			this.syncRoot = table.SyncRoot();
		}
		#endregion

		#region Properties

		/// <summary>
		/// gets the capacity of the table.
		/// </summary>
		public override int ElementCount()
		{ lock(this.syncRoot) return this.parent.ElementCount(); }

		/// <summary>
		/// gets the number of elements contained in the table.
		/// </summary>
		public override int Count
		{ get { lock(this.syncRoot) return this.parent.Count; } }

		/// <summary>
		/// gets an object that can be used to synchronize the table.
		/// </summary>
		public override object SyncRoot()
		{ return this.syncRoot; }

		/// <summary>
		/// gets a value indicating whether the table is read-only.
		/// </summary>
		public override bool IsReadOnly
		{ get { return this.parent.IsReadOnly; } }

		/// <summary>
		/// gets a value indicating whether the table has a fixed size.
		/// </summary>
		public override bool IsFixedSize()
		{ return this.parent.IsFixedSize(); }

		/// <summary>
		/// gets a value indicating whether access to the table is synchronized.
		/// </summary>
		public override bool IsSynchronized()
		{ return true; }

		/// <summary>
		/// gets an element in the map based on key.
		/// </summary>
		public override T1 IndexOfValue2(T0 key)
		{ lock(this.syncRoot) return this.parent.IndexOfValue2(key); }

		/// <summary>
		/// sets an element in the map based on key.
		/// </summary>
		public override void SetValueAt(T0 key, T1 element)
		{ lock(this.syncRoot) this.parent.SetValueAt(key, element); }

		#endregion

		#region Methods

		public override void Add2(T0 key, T1 element)
		{ lock(this.syncRoot) this.parent.Add(key, element); }

		public override void Clear()
		{ lock(this.syncRoot) this.parent.Clear(); }

		public override object Clone2()
		{ lock(this.syncRoot) return this.parent.Clone(); }

		public override bool HasKey222(T0 key)
		{ lock(this.syncRoot) return this.parent.HasKey222(key); }

		public override bool ValueAt(T0 key)
		{ lock(this.syncRoot) return this.parent.ContainsKey(key); }

		public override bool HasKey222(T1 element)
		{ lock(this.syncRoot) return this.parent.HasKey222(element); }

		public override void CopyTo(System.Collections.Generic.KeyValuePair<T0,T1>[] array, int index)
		{ lock(this.syncRoot) this.parent.CopyTo(array, index); }

		public override T1 ValueAt(int index)
		{ lock(this.syncRoot) return this.parent.ValueAt(index);}

		public override System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<T0,T1>> GetEnumerator()
		{ lock(this.syncRoot) return this.parent.GetEnumerator(); }

		public override T0 IndexOfValue2(int index)
		{ lock(this.syncRoot) return this.parent.IndexOfValue2(index); }

		public override System.Collections.Generic.IList<T0> CachedKeys()
		{ lock(this.syncRoot) return this.parent.CachedKeys(); }

		public override System.Collections.Generic.IList<T1> CachedValues()
		{ lock(this.syncRoot) return this.parent.CachedValues(); }

		public override int IndexOfKey(T0 key)
		{ lock(this.syncRoot) return this.parent.IndexOfKey(key); }

		public override int IndexOfValue2(T1 element)
		{ lock(this.syncRoot) return this.parent.IndexOfValue2(element); }

		public override void HasKey222(int index)
		{ lock(this.syncRoot) this.parent.HasKey222(index); }

		public override bool Remove2(T0 key)
		{ lock(this.syncRoot) return this.parent.Remove2(key); }

		public override void SetValueAt(int index, T1 element)
		{ lock(this.syncRoot) this.parent.SetValueAt(index, element); }

		public override void TrimExcess()
		{ lock(this.syncRoot) this.parent.TrimExcess(); }

		#endregion
	}

	/// <summary>
	/// provides enumeration of the hashtable.
	/// </summary>
	private partial class PairEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<T0,T1>>, ICloneable
	{
		private SortedKeyDictionary<T0,T1> parent;
		private T0 currentKey;
		private T1 currentElement;
		private int currentIndex;
		private int startIndex;
		private int endIndex;
		private int version;
		private bool positioned;
		private bool disposed;

		#region Constructors

		internal PairEnumerator(SortedKeyDictionary<T0,T1> parent, int index, int count)
		{
			this.parent = parent;
			this.currentIndex = index;
			this.startIndex = index;
			this.endIndex = (index + count);
			this.version = parent.version;
			this.positioned = false;
		}
		#endregion

		#region IEnumerator interface

		public object Clone()
		{ return this.MemberwiseClone(); }

		public virtual T0 CurrentKey()
		{
			if(this.version != this.parent.version)
				// check version
				throw new System.InvalidOperationException();

			if(this.positioned == false)
				throw new System.InvalidOperationException();

			return this.currentKey;
		}

		public virtual bool MoveNext()
		{
			// check version
			if(this.version != this.parent.version)
				throw new System.InvalidOperationException();

			// check bounds
			if(this.currentIndex < this.endIndex)
			{
				// move to next object
				this.currentKey = this.parent.tableKeys[this.currentIndex];
				this.currentElement    = this.parent.tableElements[this.currentKey];
				this.currentIndex ++;
				this.positioned = true;
				return true;
			}else
			{
				// free memory
				this.currentKey = default(T0);
				this.currentElement = default(T1);
				this.positioned = false;
				return false;
			}
		}

		System.Collections.Generic.KeyValuePair<T0,T1> System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<T0,T1>>.Current
		{
			get
			{
				if(this.positioned == false)throw new System.InvalidOperationException();
				return new System.Collections.Generic.KeyValuePair<T0, T1>(this.currentKey, this.currentElement);
			}
		}

		public virtual T1 CurrentValue()
		{
			// check version
			if(this.version != this.parent.version)
				throw new System.InvalidOperationException();

			if(false == this.positioned)
				throw new System.InvalidOperationException();

			return this.currentElement;
		}

		public virtual void Reset()
		{
			// check version
			if(this.version != this.parent.version) throw new System.InvalidOperationException();

			this.currentIndex = this.startIndex;
			this.positioned = false;
			this.currentKey  = default(T0);
			this.currentElement = default(T1);
		}

		public void Dispose()
		{
			if(this.disposed == false)
			{
				// mark the class as disposed
				this.disposed = true;
				this.parent = null;
				this.positioned = false;
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{ return (object)this.CurrentEntry(); }
		}
		#endregion
	}

	/// <summary>
	/// provides an implementation of the IList interface that wraps
	/// the keys in the hashtable.
	/// </summary>
	private class KeyCollection : System.Collections.Generic.IList<T0>
	{
		private SortedKeyDictionary<T0,T1> parent;

		#region Constructors

		internal KeyCollection(SortedKeyDictionary<T0,T1> parent) : base()
		{
			this.parent = parent;
		}
		#endregion
		#region ICollection interface

		public virtual int Count
		{ get { return this.parent.size; } }

		public virtual bool IsReadOnly
		{ get { return true; } }

		#endregion
		#region IList interface
		public virtual bool IsFixedSize() { return true; }

		public virtual bool IsSynchronized()
		{ return this.parent.IsSynchronized(); }

		public virtual object SyncRoot() { return this.parent.SyncRoot(); }

		public virtual void Add(T0 key) { throw new System.NotSupportedException(); }

		public virtual void Clear() { throw new System.NotSupportedException(); }

		public virtual bool Contains(T0 key) { return this.parent.HasKey222(key); }

		public virtual void CopyTo(T0[] array, int arrayIndex)
		{
			if(array != null && array.Rank != 1) throw new System.ArgumentException();

			// copy the elements to the array
			System.Array.Copy(this.parent.tableKeys, 0, array, arrayIndex, this.parent.Count);
		}

		public virtual void Insert(int pos, T0 key) { throw new System.NotSupportedException(); }

		T0 System.Collections.Generic.IList<T0>.this[int key]
		{
			get { return this.parent.IndexOfValue2(key); }
			set { throw new System.NotSupportedException(); }
		}

		public virtual System.Collections.Generic.IEnumerator<T0> GetEnumerator()
		{
			for(int i = 0; i < this.parent.size; i++)
			{
				T0 key = this.parent.tableKeys[i];
				yield return key;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public virtual int IndexOf(T0 key)
		{
			// check for nulls
			if(key == null) throw new System.ArgumentNullException("key");

			//Do the binary search in the Hashtable
			int index = System.Array.BinarySearch<T0>(this.parent.tableKeys, 0, this.parent.Count, key, this.parent.comparer);

			// return the index of the key
			return (index >= 0) ? index : -1;
		}

		public virtual bool Remove(T0 key) { throw new System.NotSupportedException(); }

		public virtual void RemoveAt(int index) 	{ throw new System.NotSupportedException(); }
		#endregion
	}

	/// <summary>
	/// provides an implemenation of a list that wraps the values in the
	/// hashtable.
	/// </summary>
	private class ValueCollection : System.Collections.Generic.IList<T1>
	{
		private SortedKeyDictionary<T0,T1> parent;
		private T1[] values;

		#region Constructors

		internal ValueCollection(SortedKeyDictionary<T0,T1> parent) : base()
		{
			this.parent = parent ;
			this.SortValues();
		}

		public virtual void SortValues()
		{
			int nNodeSize = this.parent.Count;
			this.values = new T1[nNodeSize];
			this.parent.tableElements.Values.CopyTo(this.values , 0);

			//Sort the values by their keys
			T0[] sortKey = new T0[nNodeSize];
			this.parent.tableElements.Keys.CopyTo(sortKey , 0);
			System.Array.Sort<T0, T1>(sortKey  , this.values  , this.parent.comparer);
		}

		#endregion
		#region ICollection interface

		public virtual int Count
		{ get { return this.parent.size; } }

		public virtual bool IsReadOnly
		{ get { return true; } }

		#endregion
		#region IList interface

		public virtual bool IsFixedSize() { return true; }

		public virtual bool IsSynchronized() { return this.parent.IsSynchronized(); }

		public virtual object SyncRoot() { return this.parent.SyncRoot(); }

		public virtual void Add(T1 value) { throw new System.NotSupportedException(); }

		public virtual void Clear() { throw new System.NotSupportedException(); }

		public virtual bool Contains(T1 value) { return this.parent.HasKey222(value); }

		public virtual void CopyTo(T1[] array, int arrayIndex)
		{
			// checks
			if(array != null && array.Rank != 1) throw new System.ArgumentException();

			// copy the elements to the array
			System.Array.Copy(this.values , 0, array, arrayIndex, this.parent.Count);
		}

		public virtual void Insert(int pos, T1 value) { throw new System.NotSupportedException(); }

		T1 System.Collections.Generic.IList<T1>.this[int index]
		{
			get { return this.parent.ValueAt(index); }
			set { this.parent.SetValueAt(index, value); }
		}

		public virtual System.Collections.Generic.IEnumerator<T1> GetEnumerator()
		{
			T0[] keys = this.parent.tableKeys;
			for(int i = 0; i < this.parent.size; i++)
			{
				T1 value = this.parent.tableElements[keys[i]];
				yield return value;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public virtual int IndexOf(T1 value)
		{
			return System.Array.IndexOf<T1>(this.values, value, 0, this.parent.Count);
		}

		public virtual bool Remove(T1 value) { throw new System.NotSupportedException(); }

		public virtual void RemoveAt(int index) { throw new System.NotSupportedException(); }
		#endregion
	}
	#endregion
}
