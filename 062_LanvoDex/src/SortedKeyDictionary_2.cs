/*
 * Keeps key/value pairs in key order by pairing a sorted key array with a hash dictionary. The
 * array is ordered by the comparer and searched with Array.BinarySearch, which gives positional
 * and ordered access. The dictionary holds each key's value and answers membership and key
 * lookups. Inserts go through Add, which finds the slot and hands it to Insert, and removals shift
 * the array and drop the dictionary entry. A version counter bumped on mutation lets
 * PairEnumerator detect changes, nested classes expose keys and values as read-only lists, and a
 * wrapper subclass forwards calls under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class SortedKeyDictionary<T0, T1> : IDictionary<T0, T1>, ICloneable
{
  /// <summary>
  /// Orders the key array for binary search and for value sorting; Comparer&lt;T0&gt;.Default
  /// unless a non-null comparer is supplied.
  /// </summary>
  private IComparer<T0> comparer;
  /// <summary>
  /// Only slots 0 to size-1 are live and sorted; the rest is spare capacity, and slots vacated by
  /// removal are reset to default.
  /// </summary>
  private T0[] keys;
  /// <summary>
  /// Holds the value for every live key; positional reads look up keys[index] here, so its key set
  /// must match the live part of the array.
  /// </summary>
  private Dictionary<T0, T1> values;
  private int size;
  /// <summary>
  /// Bumped by mutating methods; PairEnumerator compares it with the value captured at creation.
  /// </summary>
  private int version;
  /// <summary>
  /// Created on first request and then reused; reads the owner's live state.
  /// </summary>
  private IList<T0> keyList;
  private ValueListView valueList;

  public virtual int Capacity()
  {
    return this.keys.Length;
  }

  /// <summary>
  /// Reallocates the key array to exactly value slots, copying the live prefix; the dictionary is
  /// not resized. A value equal to the current length does nothing, and anything below size throws,
  /// which includes every negative value. With size 0, a value of 0 yields a fresh 16-slot array
  /// rather than an empty one.
  /// </summary>
  public virtual void Remove3(int value)
  {
    if (value == this.keys.Length)
      return;
    if (value < this.size)
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    if (value > 0)
    {
      T0[] newKeys = new T0[value];
      if (this.size > 0)
        Array.Copy((Array) this.keys, 0, (Array) newKeys, 0, this.size);
      this.keys = newKeys;
    }
    else
      this.keys = new T0[16];
  }

  public virtual int Count
  {
    get
    {
      return this.size;
    }
  }

  public virtual IList<T0> GetKeys()
  {
    return this.GetKeyList();
  }

  ICollection<T0> IDictionary<T0, T1>.Keys
  {
    get
    {
      return this.GetKeyList();
    }
  }

  public virtual IList<T1> GetValues()
  {
    return this.GetValueList();
  }

  ICollection<T1> IDictionary<T0, T1>.Values
  {
    get
    {
      return this.GetValueList();
    }
  }

  public virtual bool IsReadOnly
  {
    get
    {
      return false;
    }
  }

  public virtual bool IsFixedSize()
  {
    return false;
  }

  public virtual bool IsSynchronized()
  {
    return false;
  }

  public virtual object SyncRoot()
  {
    return (object) this;
  }

  /// <summary>
  /// Reads straight from the dictionary, so a missing key surfaces as the dictionary's
  /// KeyNotFoundException.
  /// </summary>
  public virtual T1 IndexOfValue2(T0 key)
  {
    return this.values[key];
  }

  /// <summary>
  /// An absent key goes through Add to get its sorted slot, so version rises twice counting Insert;
  /// an existing key keeps its position and only its value changes.
  /// </summary>
  public virtual void SetValueAt(T0 key, T1 value)
  {
    if (key == null)
      throw new ArgumentNullException("key");
    if (!this.values.ContainsKey(key))
      this.Add(key, value);
    else
      this.values[key] = value;
    ++this.version;
  }

  T1 IDictionary<T0, T1>.this[T0 key]
  {
    get
    {
      return this.IndexOfValue2(key);
    }
    set
    {
      this.SetValueAt(key, value);
    }
  }

  public SortedKeyDictionary()
  {
    this.keys = new T0[16];
    this.values = new Dictionary<T0, T1>(16);
    this.comparer = (IComparer<T0>) Comparer<T0>.Default;
  }

  /// <summary>
  /// Capacity 0 gives an empty key array, which EnsureCapacity grows to 16 on the first insert.
  /// </summary>
  public SortedKeyDictionary(int capacity)
  {
    if (capacity < 0)
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
    this.keys = new T0[capacity];
    this.values = new Dictionary<T0, T1>(capacity);
    this.comparer = (IComparer<T0>) Comparer<T0>.Default;
  }

  public SortedKeyDictionary(IComparer<T0> comparer)
    : this()
  {
    // A null comparer keeps the default that this() installed.
    if (comparer == null)
      return;
    this.comparer = comparer;
  }

  public SortedKeyDictionary(IComparer<T0> comparer, int capacity)
    : this(comparer)
  {
    // The key array starts at 16 slots and is then resized; with size 0, a capacity of 0 becomes
    // 16 again and a negative one throws.
    this.Remove3(capacity);
  }

  public SortedKeyDictionary(IDictionary<T0, T1> dictionary)
    : this(dictionary, (IComparer<T0>) null)
  {
  }

  /// <summary>
  /// Each override in the returned wrapper locks the list's SyncRoot, which is the list itself,
  /// before forwarding the call.
  /// </summary>
  public static SortedKeyDictionary<T0, T1> HasKey222(SortedKeyDictionary<T0, T1> list)
  {
    if (list == null)
      throw new ArgumentNullException(nameof (list));
    return new SortedKeyDictionary<T0, T1>.SynchronizedDictionary(list);
  }

  public virtual void Add(T0 key, T1 value)
  {
    if (key == null)
      throw new ArgumentNullException("key");
    // The duplicate check runs before the search, so BinarySearch always misses and returns a
    // negative value.
    if (this.values.ContainsKey(key))
      throw new ArgumentException("An element with the same key already exists in the " + nameof (SortedKeyDictionary<T0, T1>));
    // The complement of a miss is the insertion point: for keys [2,5,9], searching 7 returns -3,
    // and ~(-3) = 2 places 7 between 5 and 9.
    int index = Array.BinarySearch<T0>(this.keys, 0, this.size, key, this.comparer);
    this.Insert(~index, key, value);
  }

  public virtual void Add(KeyValuePair<T0, T1> pair)
  {
    this.Add(pair.Key, pair.Value);
  }

  public virtual void Clear()
  {
    ++this.version;
    this.size = 0;
    // Both stores are replaced rather than cleared, returning to the default 16-slot size.
    this.keys = new T0[16];
    this.values = new Dictionary<T0, T1>(16);
  }

  /// <summary>
  /// The copy gets exactly size key slots and a new dictionary holding the same entries, so the
  /// stored values are shared, not cloned; comparer and version carry over.
  /// </summary>
  public virtual object Clone()
  {
    SortedKeyDictionary<T0, T1> copy = new SortedKeyDictionary<T0, T1>(this.size);
    Array.Copy((Array) this.keys, 0, (Array) copy.keys, 0, this.size);
    copy.values = new Dictionary<T0, T1>((IDictionary<T0, T1>) this.values);
    copy.size = this.size;
    copy.version = this.version;
    copy.comparer = this.comparer;
    return (object) copy;
  }

  /// <summary>
  /// Rebuilds entry by entry in key order, cloning each value through ICloneable; a value type that
  /// does not implement it fails the cast. Because keys arrive already sorted, each Add lands at
  /// the end of the copy.
  /// </summary>
  public SortedKeyDictionary<T0, T1> DeepClone()
  {
    int count = this.Count;
    SortedKeyDictionary<T0, T1> sortedList = new SortedKeyDictionary<T0, T1>(count + 1);
    for (int index = 0; index < count; ++index)
    {
      T1 value = this.GetValueAt(index);
      value = (T1) ((ICloneable) (object) value).Clone();
      sortedList.Add(this.IndexOfValue2(index), value);
    }
    return sortedList;
  }

  public virtual bool HasKey222(T0 key)
  {
    return this.values.ContainsKey(key);
  }

  public virtual bool ContainsKey(T0 key)
  {
    return this.values.ContainsKey(key);
  }

  /// <summary>
  /// Checks values with Dictionary.ContainsValue, a linear scan over all entries.
  /// </summary>
  public virtual bool HasKey222(T1 value)
  {
    return this.values.ContainsValue(value);
  }

  public virtual void CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
  {
    if (array == null)
      throw new ArgumentNullException("array");
    if (array.Rank != 1)
      throw new ArgumentException();
    if (arrayIndex < 0)
      throw new ArgumentOutOfRangeException("arrayIndex");
    // All checks run before any write, so a short array is rejected unchanged; 3 entries at
    // arrayIndex 2 need a length of at least 5.
    if (array.Length - arrayIndex < this.Count)
      throw new ArgumentException();
    // Pairs are written in key order, with each value looked up by its key.
    for (int index = 0; index < this.Count; ++index)
    {
      T0 key = this.keys[index];
      KeyValuePair<T0, T1> keyValuePair = new KeyValuePair<T0, T1>(key, this.values[key]);
      array.SetValue((object) keyValuePair, index + arrayIndex);
    }
  }

  public virtual T1 GetValueAt(int index)
  {
    if (index < 0 || index >= this.size)
      throw new ArgumentOutOfRangeException("index");
    // Position selects the key, and the dictionary then supplies its value.
    return this.values[this.keys[index]];
  }

  public virtual T0 IndexOfValue2(int index)
  {
    if (index < 0 || index >= this.size)
      throw new ArgumentOutOfRangeException("index");
    return this.keys[index];
  }

  public virtual IList<T0> GetKeyList()
  {
    if (this.keyList == null)
      this.keyList = (IList<T0>) new SortedKeyDictionary<T0, T1>.KeyListView(this);
    return this.keyList;
  }

  /// <summary>
  /// A cached view is re-sorted on each later call so that its snapshot matches the current
  /// contents.
  /// </summary>
  public virtual IList<T1> GetValueList()
  {
    if (this.valueList == null)
      this.valueList = new SortedKeyDictionary<T0, T1>.ValueListView(this);
    else
      this.valueList.Sort();
    return this.valueList;
  }

  public virtual int IndexOfKey(T0 key)
  {
    if (key == null)
      throw new ArgumentNullException("key");
    // Uses the comparer, not dictionary equality; any negative miss result collapses to -1.
    int index = Array.BinarySearch<T0>(this.keys, 0, this.size, key, this.comparer);
    if (index >= 0)
      return index;
    return -1;
  }

  /// <summary>
  /// Walks the dictionary in its own order, not key order, so when several keys hold equal values
  /// the one found depends on hash order. The matching key is then located by a linear scan of the
  /// live keys.
  /// </summary>
  public virtual int IndexOfValue2(T1 value)
  {
    IEnumerator<KeyValuePair<T0, T1>> enumerator = (IEnumerator<KeyValuePair<T0, T1>>) this.values.GetEnumerator();
    enumerator.Reset();
    while (enumerator.MoveNext())
    {
      T1 current = enumerator.Current.Value;
      if (current.Equals((object) value))
        return Array.IndexOf<T0>(this.keys, enumerator.Current.Key, 0, this.size);
    }
    return -1;
  }

  public virtual void HasKey222(int index)
  {
    if (index < 0 || index >= this.size)
      throw new ArgumentOutOfRangeException("index");
    // Decrementing first makes size - index the number of keys after the removed slot: with size 5
    // and index 1, size becomes 4 and keys 2 to 4 shift down into 1 to 3.
    --this.size;
    T0 key = this.keys[index];
    if (index < this.size)
      Array.Copy((Array) this.keys, index + 1, (Array) this.keys, index, this.size - index);
    // Clears the now-unused last slot so it does not keep the old key alive.
    this.keys[this.size] = default (T0);
    this.values.Remove(key);
    ++this.version;
  }

  public virtual bool Remove3(T0 key)
  {
    // Uses the binary search, so a null key throws rather than returning false.
    int index = this.IndexOfKey(key);
    bool flag = false;
    if (index >= 0)
    {
      this.HasKey222(index);
      flag = true;
    }
    return flag;
  }

  bool IDictionary<T0, T1>.Remove(T0 key)
  {
    return this.Remove3(key);
  }

  public virtual void SetValueAt(int index, T1 value)
  {
    if (index < 0 || index >= this.size)
      throw new ArgumentOutOfRangeException("index");
    // Only the value changes; the key and its position stay the same.
    this.values[this.keys[index]] = value;
    ++this.version;
  }

  public virtual void TrimExcess()
  {
    // Shrinks the key array to the entry count; an empty instance ends up with 16 slots, following
    // the rule for a value of 0.
    this.Remove3(this.size);
  }

  public virtual IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
  {
    // Covers the live range and captures the current version, so any later mutation invalidates
    // the enumerator.
    return (IEnumerator<KeyValuePair<T0, T1>>) new SortedKeyDictionary<T0, T1>.PairEnumerator(this, 0, this.size);
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return this.GetEnumerator();
  }

  /// <summary>
  /// Performs two dictionary lookups: a membership test, then the read.
  /// </summary>
  public virtual bool TryGetValue(T0 key, out T1 value)
  {
    if (!this.ContainsKey(key))
    {
      value = default (T1);
      return false;
    }
    value = this.IndexOfValue2(key);
    return true;
  }

  /// <summary>
  /// Expects an insertion point from BinarySearch and a key not already present. It grows the array
  /// when full, then shifts the tail right by one: size 3 with index 1 moves two keys up before
  /// writing the new one.
  /// </summary>
  private void Insert(int index, T0 key, T1 value)
  {
    if (this.size == this.keys.Length)
      this.EnsureCapacity(this.size + 1);
    if (index < this.size)
      Array.Copy((Array) this.keys, index, (Array) this.keys, index + 1, this.size - index);
    this.keys[index] = key;
    this.values[key] = value;
    ++this.size;
    ++this.version;
  }

  private void EnsureCapacity(int min)
  {
    // Doubles the length, or starts at 16 from an empty array, using min if that is larger: 16
    // grows to 32, and 0 grows to 16.
    int newCapacity = this.keys.Length == 0 ? 16 : this.keys.Length * 2;
    if (newCapacity < min)
      newCapacity = min;
    this.Remove3(newCapacity);
  }

  /// <summary>
  /// Derives from the dictionary type so that it can be returned in its place; each locked override
  /// delegates to inner, while IsReadOnly and IsFixedSize forward without locking.
  /// </summary>
  private class SynchronizedDictionary : SortedKeyDictionary<T0, T1>, ICloneable
  {
    private SortedKeyDictionary<T0, T1> inner;
    private object syncRoot;

    internal SynchronizedDictionary(SortedKeyDictionary<T0, T1> list)
    {
      this.inner = list;
      // The inner list's SyncRoot is the inner instance itself, so code that locks that instance
      // directly shares this monitor.
      this.syncRoot = list.SyncRoot();
    }

    public override int Capacity()
    {
      lock (this.syncRoot)
        return this.inner.Capacity();
    }

    public override int Count
    {
      get
      {
        lock (this.syncRoot)
          return this.inner.Count;
      }
    }

    public override object SyncRoot()
    {
      return this.syncRoot;
    }

    public override bool IsReadOnly
    {
      get
      {
        return this.inner.IsReadOnly;
      }
    }

    public override bool IsFixedSize()
    {
      return this.inner.IsFixedSize();
    }

    public override bool IsSynchronized()
    {
      return true;
    }

    public override T1 IndexOfValue2(T0 key)
    {
      lock (this.syncRoot)
        return this.inner.IndexOfValue2(key);
    }

    public override void SetValueAt(T0 key, T1 value)
    {
      lock (this.syncRoot)
        this.inner.SetValueAt(key, value);
    }

    public override void Add(T0 key, T1 value)
    {
      lock (this.syncRoot)
        this.inner.Add(key, value);
    }

    public override void Clear()
    {
      lock (this.syncRoot)
        this.inner.Clear();
    }

    public override object Clone()
    {
      lock (this.syncRoot)
        return this.inner.Clone();
    }

    public override bool HasKey222(T0 key)
    {
      lock (this.syncRoot)
        return this.inner.HasKey222(key);
    }

    public override bool ContainsKey(T0 key)
    {
      lock (this.syncRoot)
        return this.inner.ContainsKey(key);
    }

    public override bool HasKey222(T1 value)
    {
      lock (this.syncRoot)
        return this.inner.HasKey222(value);
    }

    public override void CopyTo(KeyValuePair<T0, T1>[] array, int index)
    {
      lock (this.syncRoot)
        this.inner.CopyTo(array, index);
    }

    public override T1 GetValueAt(int index)
    {
      lock (this.syncRoot)
        return this.inner.GetValueAt(index);
    }

    public override IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
    {
      // Only creating the enumerator is locked; the MoveNext calls that follow run without the
      // lock.
      lock (this.syncRoot)
        return this.inner.GetEnumerator();
    }

    public override T0 IndexOfValue2(int index)
    {
      lock (this.syncRoot)
        return this.inner.IndexOfValue2(index);
    }

    public override IList<T0> GetKeyList()
    {
      lock (this.syncRoot)
        return this.inner.GetKeyList();
    }

    public override IList<T1> GetValueList()
    {
      lock (this.syncRoot)
        return this.inner.GetValueList();
    }

    public override int IndexOfKey(T0 key)
    {
      lock (this.syncRoot)
        return this.inner.IndexOfKey(key);
    }

    public override int IndexOfValue2(T1 value)
    {
      lock (this.syncRoot)
        return this.inner.IndexOfValue2(value);
    }

    public override void HasKey222(int index)
    {
      lock (this.syncRoot)
        this.inner.HasKey222(index);
    }

    public override bool Remove3(T0 key)
    {
      lock (this.syncRoot)
        return this.inner.Remove3(key);
    }

    public override void SetValueAt(int index, T1 value)
    {
      lock (this.syncRoot)
        this.inner.SetValueAt(index, value);
    }

    public override void TrimExcess()
    {
      lock (this.syncRoot)
        this.inner.TrimExcess();
    }
  }

  private partial class PairEnumerator : IEnumerator<KeyValuePair<T0, T1>>, ICloneable
  {
    private SortedKeyDictionary<T0, T1> owner;
    private T0 currentKey;
    private T1 currentValue;
    private int index;
    private int startIndex;
    private int endIndex;
    private int version;
    private bool valid;
    private bool disposed;

    /// <summary>
    /// Walks positions index to index+count-1; valid stays false until the first MoveNext, so the
    /// current-value accessors throw before then.
    /// </summary>
    internal PairEnumerator(SortedKeyDictionary<T0, T1> list, int index, int count)
    {
      this.owner = list;
      this.index = index;
      this.startIndex = index;
      this.endIndex = index + count;
      this.version = list.version;
      this.valid = false;
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }

    public virtual T0 CurrentKey()
    {
      if (this.version != this.owner.version)
        throw new InvalidOperationException();
      if (!this.valid)
        throw new InvalidOperationException();
      return this.currentKey;
    }

    public virtual bool MoveNext()
    {
      // Any mutation since creation, even SetValueAt changing a single value, makes this throw
      // InvalidOperationException.
      if (this.version != this.owner.version)
        throw new InvalidOperationException();
      // Once past the end, the current data is cleared and every further call keeps returning
      // false.
      if (this.index >= this.endIndex)
      {
        this.currentKey = default (T0);
        this.currentValue = default (T1);
        this.valid = false;
        return false;
      }
      this.currentKey = this.owner.keys[this.index];
      this.currentValue = this.owner.values[this.currentKey];
      ++this.index;
      this.valid = true;
      return true;
    }

    KeyValuePair<T0, T1> IEnumerator<KeyValuePair<T0, T1>>.Current
    {
      // Unlike CurrentKey and CurrentValue, this accessor checks validity but not the version.
      get
      {
        if (!this.valid)
          throw new InvalidOperationException();
        return new KeyValuePair<T0, T1>(this.currentKey, this.currentValue);
      }
    }

    public virtual T1 CurrentValue()
    {
      if (this.version != this.owner.version)
        throw new InvalidOperationException();
      if (!this.valid)
        throw new InvalidOperationException();
      return this.currentValue;
    }

    public virtual void Reset()
    {
      // Rewinds to the starting position captured at construction, not to zero.
      if (this.version != this.owner.version)
        throw new InvalidOperationException();
      this.index = this.startIndex;
      this.valid = false;
      this.currentKey = default (T0);
      this.currentValue = default (T1);
    }

    public void Dispose()
    {
      // The flag makes repeated Dispose calls harmless; the first call releases the owner
      // reference.
      if (this.disposed)
        return;
      this.disposed = true;
      this.owner = (SortedKeyDictionary<T0, T1>) null;
      this.valid = false;
    }

    object IEnumerator.Current
    {
      get
      {
        return (object) this.Entry();
      }
    }
  }

  /// <summary>
  /// Read-only live view of the owner's sorted keys; every mutator throws NotSupportedException.
  /// </summary>
  private class KeyListView : IList<T0>
  {
    private SortedKeyDictionary<T0, T1> owner;

    internal KeyListView(SortedKeyDictionary<T0, T1> list)
    {
      this.owner = list;
    }

    public virtual int Count
    {
      get
      {
        return this.owner.size;
      }
    }

    public virtual bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsFixedSize()
    {
      return true;
    }

    public virtual bool IsSynchronized()
    {
      return this.owner.IsSynchronized();
    }

    public virtual object SyncRoot()
    {
      return this.owner.SyncRoot();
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
      return this.owner.HasKey222(key);
    }

    public virtual void CopyTo(T0[] array, int arrayIndex)
    {
      // A null array passes this check, and Array.Copy then throws ArgumentNullException for it.
      if (array != null && array.Rank != 1)
        throw new ArgumentException();
      Array.Copy((Array) this.owner.keys, 0, (Array) array, arrayIndex, this.owner.Count);
    }

    public virtual void Insert(int index, T0 key)
    {
      throw new NotSupportedException();
    }

    T0 IList<T0>.this[int index]
    {
      get
      {
        return this.owner.IndexOfValue2(index);
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual IEnumerator<T0> GetEnumerator()
    {
      // Reads owner.size on each step and has no version check, so it reflects changes made during
      // iteration.
      for (int index = 0; index < this.owner.size; ++index)
        yield return this.owner.keys[index];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    public virtual int IndexOf(T0 key)
    {
      if (key == null)
        throw new ArgumentNullException("key");
      // Searches only the live range with the owner's comparer and returns -1 on a miss.
      int index = Array.BinarySearch<T0>(this.owner.keys, 0, this.owner.Count, key, this.owner.comparer);
      if (index < 0)
        return -1;
      return index;
    }

    public virtual bool Remove(T0 key)
    {
      throw new NotSupportedException();
    }

    public virtual void RemoveAt(int index)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>
  /// Count, the indexer and the enumerator read the owner live, while CopyTo and IndexOf use
  /// sortedValues, a snapshot refreshed by Sort.
  /// </summary>
  private class ValueListView : IList<T1>
  {
    private SortedKeyDictionary<T0, T1> owner;
    private T1[] sortedValues;

    internal ValueListView(SortedKeyDictionary<T0, T1> list)
    {
      this.owner = list;
      this.Sort();
    }

    public virtual void Sort()
    {
      int count = this.owner.Count;
      this.sortedValues = new T1[count];
      // Dictionary Keys and Values enumerate in the same order, so these two copies form matching
      // parallel arrays.
      this.owner.values.Values.CopyTo(this.sortedValues, 0);
      T0[] keys = new T0[count];
      this.owner.values.Keys.CopyTo(keys, 0);
      // Sorting keys carries the values along: {9:a, 2:b} gives keys [9,2] and values [a,b], which
      // become [2,9] and [b,a].
      Array.Sort<T0, T1>(keys, this.sortedValues, this.owner.comparer);
    }

    public virtual int Count
    {
      get
      {
        return this.owner.size;
      }
    }

    public virtual bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsFixedSize()
    {
      return true;
    }

    public virtual bool IsSynchronized()
    {
      return this.owner.IsSynchronized();
    }

    public virtual object SyncRoot()
    {
      return this.owner.SyncRoot();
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
      return this.owner.HasKey222(value);
    }

    public virtual void CopyTo(T1[] array, int arrayIndex)
    {
      if (array != null && array.Rank != 1)
        throw new ArgumentException();
      // Copies from the snapshot, so the result reflects the contents as of the last Sort.
      Array.Copy((Array) this.sortedValues, 0, (Array) array, arrayIndex, this.owner.Count);
    }

    public virtual void Insert(int index, T1 value)
    {
      throw new NotSupportedException();
    }

    T1 IList<T1>.this[int index]
    {
      get
      {
        return this.owner.GetValueAt(index);
      }
      set
      {
        // Writes through to the owner by position, replacing that key's value and bumping the
        // owner's version.
        this.owner.SetValueAt(index, value);
      }
    }

    public virtual IEnumerator<T1> GetEnumerator()
    {
      // The key array reference is captured once, while size is re-read on each step.
      T0[] keys = this.owner.keys;
      for (int index = 0; index < this.owner.size; ++index)
        yield return this.owner.values[keys[index]];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    public virtual int IndexOf(T1 value)
    {
      // The index found is a position in key order as of the last Sort; -1 if the value is absent.
      return Array.IndexOf<T1>(this.sortedValues, value, 0, this.owner.Count);
    }

    public virtual bool Remove(T1 value)
    {
      throw new NotSupportedException();
    }

    public virtual void RemoveAt(int index)
    {
      throw new NotSupportedException();
    }
  }
}
