using System;
using System.Collections;
using System.Collections.Generic;

internal partial class SortedArrayDictionary<T0, T1> : IDictionary<T0, T1>, ICloneable
{
  public virtual int GetCapacity()
  {
    return sortedKeys.Length;
  }

  /// <summary>
  /// Despite its name, this sets the length of the sortedKeys array and keeps the first count keys
  /// in order. valueMap is left alone because it grows on its own. EnsureCapacity, TrimExcess and
  /// the comparer-and-capacity constructor all resize through here.
  /// </summary>
  public virtual void RemoveKey(int capacity)
  {
    // An equal length means there is nothing to reallocate.
    if (capacity == sortedKeys.Length)
    {
      return;
    }
    // Shrinking below count would drop live keys, so such a capacity is rejected.
    if (capacity < count)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }
    if (capacity > 0)
    {
      T0[] newKeys = new T0[capacity];
      if (count > 0)
      {
        Array.Copy(sortedKeys, 0, newKeys, 0, count);
      }
      sortedKeys = newKeys;
    }
    else
    {
      // A requested capacity of zero gives a 16-slot array, not an empty one. So TrimExcess on an
      // empty dictionary whose array is non-empty ends with 16 slots.
      sortedKeys = new T0[16];
    }
  }

  /// <summary>
  /// This is the number of live entries, held in count, and not the array length returned by
  /// GetCapacity.
  /// </summary>
  public virtual int Count
  {
    get
    {
      return count;
    }
  }

  public virtual IList<T0> GetKeyList()
  {
    return GetKeysView();
  }

  ICollection<T0> IDictionary<T0, T1>.Keys
  {
    get
    {
      return GetKeysView();
    }
  }

  /// <summary>
  /// Unlike the keys view, the values view is a snapshot that GetValuesView rebuilds on each call
  /// after the first.
  /// </summary>
  public virtual IList<T1> GetValueList()
  {
    return GetValuesView();
  }

  ICollection<T1> IDictionary<T0, T1>.Values
  {
    get
    {
      return GetValuesView();
    }
  }

  public virtual bool IsReadOnly
  {
    get
    {
      return false;
    }
  }

  public virtual bool GetIsFixedSize()
  {
    return false;
  }

  public virtual bool GetIsSynchronized()
  {
    return false;
  }

  public virtual object GetSyncRoot()
  {
    return this;
  }

  /// <summary>
  /// The getter goes straight to the hashed valueMap, so sorted order plays no part in lookups, and
  /// a missing key surfaces the Dictionary indexer's exception.
  /// </summary>
  T1 IDictionary<T0, T1>.this[T0 key]
  {
    get
    {
      return valueMap[key];
    }
    set
    {
      if ((object)key == null)
      {
        throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
      }
      // For a key that already exists, only its value changes; sortedKeys already holds the key at
      // its sorted slot, so nothing moves.
      if (valueMap.ContainsKey(key))
      {
        valueMap[key] = value;
      }
      else
      {
        // For a new key, Add binary-searches for the slot and inserts, and that path already bumps
        // version once.
        Add(key, value);
      }
      // Version rises after both branches, so adding through the indexer bumps it twice;
      // enumerators only test for equality, so any change invalidates them.
      version++;
    }
  }

  public SortedArrayDictionary()
  {
    sortedKeys = new T0[16];
    valueMap = new Dictionary<T0, T1>(16);
    comparer = Comparer<T0>.Default;
  }

  /// <summary>
  /// The exact capacity is used, and zero is allowed: the empty array is grown to 16 by
  /// EnsureCapacity on the first insert.
  /// </summary>
  public SortedArrayDictionary(int capacity)
  {
    if (capacity < 0)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
    sortedKeys = new T0[capacity];
    valueMap = new Dictionary<T0, T1>(capacity);
    comparer = Comparer<T0>.Default;
  }

  public SortedArrayDictionary(IComparer<T0> keyComparer) : this()
  {
    // A null comparer keeps the Comparer<T0>.Default already set by this().
    if (keyComparer != null)
    {
      comparer = keyComparer;
    }
  }

  public SortedArrayDictionary(IComparer<T0> keyComparer, int capacity) : this(keyComparer)
  {
    // this(keyComparer) has already allocated 16 slots; this resizes them to the requested
    // capacity. Since count is still zero, a negative capacity throws, and zero falls back to 16.
    RemoveKey(capacity);
  }

  public SortedArrayDictionary(IDictionary<T0, T1> dictionary) : this(dictionary, (IComparer<T0>)null)
  {
  }

  public static SortedArrayDictionary<T0, T1> HasKey222(SortedArrayDictionary<T0, T1> dictionary)
  {
    if (dictionary == null)
    {
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }
    // The wrapper locks on the given dictionary's GetSyncRoot(), which for a plain instance is the
    // dictionary itself.
    return new SynchronizedDictionary(dictionary);
  }

  public virtual void Add(T0 key, T1 value)
  {
    if ((object)key == null)
    {
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }
    // Duplicates are caught by the hashed valueMap before any search of the sorted array.
    if (valueMap.ContainsKey(key))
    {
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }
    // The search covers only the first count slots, so unused tail slots are never compared. For
    // an absent key it returns the bitwise complement of the insertion point. For example, with
    // keys [2,5,9], adding 7 returns ~2 (-3), so ~index places 7 at slot 2, between 5 and 9.
    int index = Array.BinarySearch<T0>(sortedKeys, 0, count, key, comparer);
    Insert(~index, key, value);
  }

  public virtual void Add(KeyValuePair<T0, T1> pair)
  {
    Add(pair.Key, pair.Value);
  }

  public virtual void Clear()
  {
    // Version rises first so any live enumerator fails on its next check; both stores are replaced
    // rather than emptied, which also resets capacity to 16.
    version++;
    count = 0;
    sortedKeys = new T0[16];
    valueMap = new Dictionary<T0, T1>(16);
  }

  /// <summary>
  /// This is a shallow copy: it gets its own keys array sized to count and its own valueMap, but
  /// the key and value objects are shared. Version and comparer are carried over.
  /// </summary>
  public virtual object Clone()
  {
    SortedArrayDictionary<T0, T1> copy = new SortedArrayDictionary<T0, T1>(count);
    Array.Copy(sortedKeys, 0, copy.sortedKeys, 0, count);
    copy.valueMap = new Dictionary<T0, T1>((IDictionary<T0, T1>)valueMap);
    copy.count = count;
    copy.version = version;
    copy.comparer = comparer;
    return copy;
  }

  public SortedArrayDictionary<T0, T1> DeepCopy()
  {
    int total = Count;
    // One spare slot means no Add here triggers growth. Keys arrive in sorted order, so each
    // insert lands at the end and shifts nothing.
    SortedArrayDictionary<T0, T1> copy = new SortedArrayDictionary<T0, T1>(total + 1);
    for (int i = 0; i < total; i++)
    {
      T1 value = GetValueAt(i);
      // Each value must implement ICloneable or the cast throws; keys are not cloned.
      value = (T1)((ICloneable)(object)value).Clone();
      copy.Add(IndexOfValue2(i), value);
    }
    return copy;
  }

  public virtual bool HasKey222(T0 key)
  {
    return valueMap.ContainsKey(key);
  }

  public virtual bool ContainsKey(T0 key)
  {
    return valueMap.ContainsKey(key);
  }

  /// <summary>
  /// Unlike the key checks, this value check is a linear scan inside ContainsValue.
  /// </summary>
  public virtual bool HasKey222(T1 value)
  {
    return valueMap.ContainsValue(value);
  }

  public virtual void CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
  {
    if (array == null)
    {
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
    if (array.Rank != 1)
    {
      throw new ArgumentException();
    }
    if (arrayIndex < 0)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
    // The space after arrayIndex must hold every entry. For example, with Count 3, array length 5
    // and arrayIndex 3, only 2 slots remain, so this throws.
    if (array.Length - arrayIndex < Count)
    {
      throw new ArgumentException();
    }
    // Pairs are written in sorted key order, each value looked up by its key in valueMap.
    for (int i = 0; i < Count; i++)
    {
      T0 key = sortedKeys[i];
      KeyValuePair<T0, T1> pair = new KeyValuePair<T0, T1>(key, valueMap[key]);
      array.SetValue((object)pair, i + arrayIndex);
    }
  }

  public virtual T1 GetValueAt(int index)
  {
    if (index < 0 || index >= count)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
    // Access by position takes the key from sortedKeys, then does a hashed lookup in valueMap.
    return valueMap[sortedKeys[index]];
  }

  public virtual T0 IndexOfValue2(int index)
  {
    if (index < 0 || index >= count)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
    return sortedKeys[index];
  }

  public virtual IList<T0> GetKeysView()
  {
    // The keys view is created once and cached; it reads the owner's fields live, so it never
    // needs rebuilding.
    if (keyListView == null)
    {
      keyListView = new KeyListView(this);
    }
    return keyListView;
  }

  public virtual IList<T1> GetValuesView()
  {
    if (valueListView == null)
    {
      valueListView = new ValueListView(this);
    }
    else
    {
      // Rebuilding refreshes the snapshot that the values view's CopyTo and IndexOf read. A view
      // obtained earlier keeps stale data until this runs again.
      valueListView.BuildSortedValues();
    }
    return valueListView;
  }

  public virtual int IndexOfKey(T0 key)
  {
    if ((object)key == null)
    {
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }
    int index = Array.BinarySearch<T0>(sortedKeys, 0, count, key, comparer);
    if (index >= 0)
    {
      return index;
    }
    // Any negative search result collapses to -1, so callers cannot recover the insertion point.
    return -1;
  }

  public virtual int IndexOfValue2(T1 value)
  {
    // The scan walks valueMap in hash order, not key order. If several keys hold the value, which
    // one is found depends on that order, and its position is then found by a linear IndexOf over
    // sortedKeys.
    IEnumerator<KeyValuePair<T0, T1>> enumerator = valueMap.GetEnumerator();
    enumerator.Reset();
    while (enumerator.MoveNext())
    {
      T1 current = enumerator.Current.Value;
      if (object.Equals(current, value))
      {
        T0 key = enumerator.Current.Key;
        return Array.IndexOf<T0>(sortedKeys, key, 0, count);
      }
    }
    return -1;
  }

  /// <summary>
  /// This overload removes the entry at a position in sorted order.
  /// </summary>
  public virtual void HasKey222(int index)
  {
    if (index < 0 || index >= count)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }
    // count is decremented first so that count - index is exactly the number of trailing keys to
    // shift. For example, with count 4 and index 1, count becomes 3 and 2 keys move from slots
    // 2..3 to 1..2.
    count--;
    T0 key = sortedKeys[index];
    if (index < count)
    {
      Array.Copy(sortedKeys, index + 1, sortedKeys, index, count - index);
    }
    // The vacated last slot is reset so the array no longer references the removed key.
    sortedKeys[count] = default(T0);
    valueMap.Remove(key);
    version++;
  }

  public virtual bool RemoveKey(T0 key)
  {
    // Passing a null key throws from IndexOfKey instead of returning false.
    int index = IndexOfKey(key);
    bool removed = false;
    if (index >= 0)
    {
      HasKey222(index);
      removed = true;
    }
    return removed;
  }

  bool IDictionary<T0, T1>.Remove(T0 key)
  {
    return RemoveKey(key);
  }

  public virtual void SetValueAt(int index, T1 value)
  {
    if (index < 0 || index >= count)
    {
      throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }
    // Only the value changes; the key keeps its slot, so sorted order is unaffected.
    valueMap[sortedKeys[index]] = value;
    version++;
  }

  public virtual void TrimExcess()
  {
    // The array shrinks to count, with the zero-capacity case in RemoveKey applying when the
    // dictionary is empty.
    RemoveKey(count);
  }

  public virtual IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
  {
    // The enumerator covers slots 0 to count-1 and records the current version.
    return new KeyValueEnumerator(this, 0, count);
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  public virtual bool TryGetValue(T0 key, out T1 value)
  {
    if (!ContainsKey(key))
    {
      value = default(T1);
      return false;
    }
    value = IndexOfValue2(key);
    return true;
  }

  private void Insert(int index, T0 key, T1 value)
  {
    // The array is grown only when every slot is used, so there is always room for the shift
    // below.
    if (count == sortedKeys.Length)
    {
      EnsureCapacity(count + 1);
    }
    if (index < count)
    {
      // The tail moves up one slot to open a gap. For example, inserting 7 at index 2 into [2,5,9]
      // copies 9 to slot 3, then slot 2 receives 7.
      Array.Copy(sortedKeys, index, sortedKeys, index + 1, count - index);
    }
    sortedKeys[index] = key;
    valueMap[key] = value;
    count++;
    version++;
  }

  private void EnsureCapacity(int minimum)
  {
    // Capacity doubles on each growth, and a zero-length array jumps to 16; the minimum only wins
    // if doubling falls short.
    int newCapacity = sortedKeys.Length == 0 ? 16 : sortedKeys.Length * 2;
    if (newCapacity < minimum)
    {
      newCapacity = minimum;
    }
    RemoveKey(newCapacity);
  }

  private partial class SynchronizedDictionary : SortedArrayDictionary<T0, T1>, ICloneable
  {
    internal SynchronizedDictionary(SortedArrayDictionary<T0, T1> dictionary)
    {
      inner = dictionary;
      // Storing the inner dictionary's sync root means every wrapper of the same dictionary locks
      // on one shared monitor.
      syncRoot = dictionary.GetSyncRoot();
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

    public override object GetSyncRoot()
    {
      return syncRoot;
    }

    public override bool IsReadOnly
    {
      get
      {
        return inner.IsReadOnly;
      }
    }

    public override bool GetIsFixedSize()
    {
      return inner.GetIsFixedSize();
    }

    public override bool GetIsSynchronized()
    {
      return true;
    }

    public override T1 IndexOfValue2(T0 key)
    {
      lock (syncRoot)
      {
        return inner.IndexOfValue2(key);
      }
    }

    public override void SetValueAt(T0 key, T1 value)
    {
      lock (syncRoot)
      {
        inner.SetValueAt(key, value);
      }
    }

    public override void Add2(T0 key, T1 value)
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

    public override object Clone2()
    {
      lock (syncRoot)
      {
        return inner.Clone();
      }
    }

    public override bool HasKey222(T0 key)
    {
      lock (syncRoot)
      {
        return inner.HasKey222(key);
      }
    }

    public override bool GetValueAt(T0 key)
    {
      lock (syncRoot)
      {
        return inner.ContainsKey(key);
      }
    }

    public override bool HasKey222(T1 value)
    {
      lock (syncRoot)
      {
        return inner.HasKey222(value);
      }
    }

    public override void CopyTo(KeyValuePair<T0, T1>[] array, int index)
    {
      lock (syncRoot)
      {
        inner.CopyTo(array, index);
      }
    }

    public override T1 GetValueAt(int index)
    {
      lock (syncRoot)
      {
        return inner.GetValueAt(index);
      }
    }

    public override IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
    {
      // The lock covers only creating the enumerator; the MoveNext calls that follow run without
      // it.
      lock (syncRoot)
      {
        return inner.GetEnumerator();
      }
    }

    public override T0 IndexOfValue2(int index)
    {
      lock (syncRoot)
      {
        return inner.IndexOfValue2(index);
      }
    }

    public override IList<T0> GetKeysView()
    {
      lock (syncRoot)
      {
        return inner.GetKeysView();
      }
    }

    public override IList<T1> GetValuesView()
    {
      lock (syncRoot)
      {
        return inner.GetValuesView();
      }
    }

    public override int IndexOfKey(T0 key)
    {
      lock (syncRoot)
      {
        return inner.IndexOfKey(key);
      }
    }

    public override int IndexOfValue2(T1 value)
    {
      lock (syncRoot)
      {
        return inner.IndexOfValue2(value);
      }
    }

    public override void HasKey222(int index)
    {
      lock (syncRoot)
      {
        inner.HasKey222(index);
      }
    }

    public override bool RemoveKey(T0 key)
    {
      lock (syncRoot)
      {
        return inner.RemoveKey(key);
      }
    }

    public override void SetValueAt(int index, T1 value)
    {
      lock (syncRoot)
      {
        inner.SetValueAt(index, value);
      }
    }

    public override void TrimExcess()
    {
      lock (syncRoot)
      {
        inner.TrimExcess();
      }
    }
  }

  private partial class KeyValueEnumerator : IEnumerator<KeyValuePair<T0, T1>>, ICloneable
  {
    internal KeyValueEnumerator(SortedArrayDictionary<T0, T1> dictionary, int start, int length)
    {
      // The enumerator walks slots from start up to start + length; index is the next slot to
      // read, and the version is captured so later mutations can be detected.
      owner = dictionary;
      index = start;
      startIndex = start;
      endIndex = start + length;
      expectedVersion = dictionary.version;
      hasCurrent = false;
    }

    public object Clone()
    {
      return MemberwiseClone();
    }

    public virtual T0 CurrentKey()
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

    public virtual bool MoveNext()
    {
      // The version is checked before the end test, so a mutation after creation throws even once
      // enumeration has finished.
      if (expectedVersion != owner.version)
      {
        throw new InvalidOperationException();
      }
      // Past the end, the current entry is cleared and index stays put, so repeated calls keep
      // returning false.
      if (index >= endIndex)
      {
        currentKey = default(T0);
        currentValue = default(T1);
        hasCurrent = false;
        return false;
      }
      currentKey = owner.sortedKeys[index];
      // Each step reads the key from sortedKeys, then its value from valueMap, and caches both for
      // the Current accessors.
      currentValue = owner.valueMap[currentKey];
      index++;
      hasCurrent = true;
      return true;
    }

    KeyValuePair<T0, T1> IEnumerator<KeyValuePair<T0, T1>>.Current
    {
      get
      {
        // The generic Current skips the version check and returns the cached pair.
        if (!hasCurrent)
        {
          throw new InvalidOperationException();
        }
        return new KeyValuePair<T0, T1>(currentKey, currentValue);
      }
    }

    public virtual T1 CurrentValue()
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

    public virtual void Reset()
    {
      if (expectedVersion != owner.version)
      {
        throw new InvalidOperationException();
      }
      // Reset returns to the starting slot given at construction, which need not be zero.
      index = startIndex;
      hasCurrent = false;
      currentKey = default(T0);
      currentValue = default(T1);
    }

    public void Dispose()
    {
      // The disposed flag makes repeated Dispose calls do nothing.
      if (disposed)
      {
        return;
      }
      disposed = true;
      owner = null;
      hasCurrent = false;
    }

    object IEnumerator.Current
    {
      get
      {
        return (object)CurrentEntry();
      }
    }
  }

  private partial class KeyListView : IList<T0>
  {
    /// <summary>
    /// This read-only view wraps the owner directly, so its Count, indexer and enumeration always
    /// reflect current contents.
    /// </summary>
    internal KeyListView(SortedArrayDictionary<T0, T1> dictionary)
    {
      owner = dictionary;
    }

    public virtual int Count
    {
      get
      {
        return owner.count;
      }
    }

    public virtual bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public virtual bool GetIsFixedSize()
    {
      return true;
    }

    public virtual bool GetIsSynchronized()
    {
      return owner.GetIsSynchronized();
    }

    public virtual object GetSyncRoot()
    {
      return owner.GetSyncRoot();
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
      // The owner's live keys are copied; a null array reaches Array.Copy, which rejects it.
      Array.Copy(owner.sortedKeys, 0, array, arrayIndex, owner.Count);
    }

    public virtual void Insert(int index, T0 key)
    {
      throw new NotSupportedException();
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

    public virtual IEnumerator<T0> GetEnumerator()
    {
      // Each step reads the owner's count and sortedKeys afresh and checks no version, so changes
      // made during iteration are seen rather than rejected.
      for (int position = 0; position < owner.count; position++)
      {
        T0 nextKey = owner.sortedKeys[position];
        yield return nextKey;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public virtual int IndexOf(T0 key)
    {
      if ((object)key == null)
      {
        throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
      }
      // The search uses the owner's comparer over the live range, and any miss maps to -1.
      int index = Array.BinarySearch<T0>(owner.sortedKeys, 0, owner.Count, key, owner.comparer);
      if (index < 0)
      {
        return -1;
      }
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

  private partial class ValueListView : IList<T1>
  {
    internal ValueListView(SortedArrayDictionary<T0, T1> dictionary)
    {
      owner = dictionary;
      // The snapshot is filled immediately so CopyTo and IndexOf work before any rebuild.
      BuildSortedValues();
    }

    public virtual void BuildSortedValues()
    {
      // valueMap's values and keys are copied into two arrays in the same enumeration order, so
      // slot i pairs up in both. Sorting the keys with the owner's comparer then moves the values
      // with them. For example, {9:c, 2:a, 5:b} yields values [a,b,c].
      int total = owner.Count;
      sortedValues = new T1[total];
      owner.valueMap.Values.CopyTo(sortedValues, 0);
      T0[] keys = new T0[total];
      owner.valueMap.Keys.CopyTo(keys, 0);
      Array.Sort<T0, T1>(keys, sortedValues, owner.comparer);
    }

    public virtual int Count
    {
      get
      {
        return owner.count;
      }
    }

    public virtual bool IsReadOnly
    {
      get
      {
        return true;
      }
    }

    public virtual bool GetIsFixedSize()
    {
      return true;
    }

    public virtual bool GetIsSynchronized()
    {
      return owner.GetIsSynchronized();
    }

    public virtual object GetSyncRoot()
    {
      return owner.GetSyncRoot();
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
      // This check runs live against valueMap rather than the snapshot.
      return owner.HasKey222(value);
    }

    public virtual void CopyTo(T1[] array, int arrayIndex)
    {
      if (array != null && array.Rank != 1)
      {
        throw new ArgumentException();
      }
      // Values come from the snapshot built by BuildSortedValues, not from valueMap.
      Array.Copy(sortedValues, 0, array, arrayIndex, owner.Count);
    }

    public virtual void Insert(int index, T1 value)
    {
      throw new NotSupportedException();
    }

    T1 IList<T1>.this[int index]
    {
      get
      {
        // Indexing is live and positional through the owner, and the setter writes through even
        // though IsReadOnly reports true.
        return owner.GetValueAt(index);
      }
      set
      {
        owner.SetValueAt(index, value);
      }
    }

    public virtual IEnumerator<T1> GetEnumerator()
    {
      // The keys array is captured once, while each value is looked up live in valueMap.
      T0[] keys = owner.sortedKeys;
      for (int position = 0; position < owner.count; position++)
      {
        T1 nextValue = owner.valueMap[keys[position]];
        yield return nextValue;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public virtual int IndexOf(T1 value)
    {
      // The linear search runs over the snapshot, so a result matches the owner's positions only
      // while nothing has changed since the last rebuild.
      return Array.IndexOf<T1>(sortedValues, value, 0, owner.Count);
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
