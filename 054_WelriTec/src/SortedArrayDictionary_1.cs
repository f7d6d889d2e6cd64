/*
 * Stores a generic dictionary whose keys stay sorted by an IComparer<TKey>, with two stores that
 * must always agree: a key array kept in ascending order and a hash Dictionary that maps each of
 * those keys to its value. Key lookups, containment tests and value reads go through the hash map.
 * Positional access, binary search and ordered enumeration use the key array. Every insert or
 * removal updates both stores, and changes bump a version counter that the nested enumerators
 * compare against to detect changes. The key and value list views are created once, when first
 * requested, and cached; the value view holds a snapshot of the values in sorted order that is
 * rebuilt on each later GetValueList call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Reflection.DefaultMemberAttribute("Item")]
internal partial class SortedArrayDictionary<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>
, System.Collections.IDictionary where TKey : System.IComparable
{
    /// <summary>
    /// Live keys sit in slots 0..count-1 in ascending comparer order; slots from count up to
    /// keys.Length are spare capacity. RemoveAt2 clears the slot it vacates to default.
    /// </summary>
    private TKey[] keys;
    /// <summary>
    /// Holds the value for every key in keys[0..count-1] and no others, so its Count should always
    /// equal count.
    /// </summary>
    private System.Collections.Generic.Dictionary<TKey, TValue> lookup;
    private int count;
    /// <summary>
    /// Incremented by mutating calls; enumerators record it at creation and throw
    /// InvalidOperationException once it no longer matches.
    /// </summary>
    private int version;
    /// <summary>
    /// Sort order used by every BinarySearch and by ValueCollection's sort. The hash map still uses
    /// default equality, so the two must agree on which keys are equal.
    /// </summary>
    private System.Collections.Generic.IComparer<TKey> comparer;
    /// <summary>
    /// Both views are created on first request and then reused; Clear and Clone2 do not reset them,
    /// and DeepClone nulls them in the copy.
    /// </summary>
    private KeyCollection keyList;
    private ValueCollection valueList;

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual int get_Capacity()
    {
        return keys.Length;
    }
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void SetCapacity(int capacity)
    {
        TKey[] newKeys;
        if (capacity != keys.Length)
        {
            if (capacity < count)
            {
                throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 2));
            }
            if (capacity <= 0)
            {
                keys = new TKey[16];
            }
            else
            {
                newKeys = new TKey[capacity];
                // Only the live prefix is copied; spare slots in the old array are left behind.
                if (count > 0)
                {
                    System.Array.Copy(keys, 0, newKeys, 0, count);
                }
                keys = newKeys;
            }
        }
    }
    public virtual int Count
    {
        get
        {
            return count;
        }
    }
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual System.Collections.Generic.IList<TKey> get_Keys()
    {
        return GetKeyList();
    }
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual System.Collections.Generic.IList<TValue> get_Values()
    {
        return GetValueList();
    }
    public virtual bool IsReadOnly
    {
        get
        {
            return false;
        }
    }
    bool System.Collections.IDictionary.IsFixedSize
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
    TValue System.Collections.Generic.IDictionary<TKey, TValue>.this[TKey key]
    {
        get
        {
            // TryGetValue sets value to default(TValue) when the key is missing, so this getter
            // returns default instead of throwing KeyNotFoundException.
            TValue value;
            lookup.TryGetValue(key, out value);
            return value;
        }
        set
        {
            if (object.ReferenceEquals(key, null))
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 0));
            }
            // An existing key only has its value replaced. The key array is untouched because the
            // key, and so its sorted position, does not change.
            if (lookup.ContainsKey(key))
            {
                lookup[key] = value;
            }
            else
            {
                Add(key, value);
            }
            // Runs for both branches, so adding a new key here bumps version once in InsertAt and
            // once more here.
            ++version;
        }
    }
    public SortedArrayDictionary()
    {
        keys = new TKey[16];
        lookup = new System.Collections.Generic.Dictionary<TKey, TValue>(16);
        comparer = System.Collections.Generic.Comparer<TKey>.Default;
    }
    /// <summary>
    /// A capacity of 0 is allowed and gives an empty key array; the first insert then grows it to
    /// 16 through EnsureCapacity.
    /// </summary>
    public SortedArrayDictionary(int capacity)
    {
        if (capacity < 0)
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 6));
        }
        keys = new TKey[capacity];
        lookup = new System.Collections.Generic.Dictionary<TKey, TValue>(capacity);
        comparer = System.Collections.Generic.Comparer<TKey>.Default;
    }
    public SortedArrayDictionary(System.Collections.Generic.IComparer<TKey> keyComparer)
  : this()
    {
        // A null comparer keeps Comparer<TKey>.Default set by the chained constructor.
        if (keyComparer != null)
        {
            comparer = keyComparer;
        }
    }
    public SortedArrayDictionary(System.Collections.Generic.IComparer<TKey> keyComparer, int capacity)
  : this(keyComparer)
    {
        // Resizes the 16-slot array made by this(). Passing 0 still leaves 16 slots (see
        // SetCapacity), and a negative value throws because it is below count 0.
        SetCapacity(capacity);
    }
    /// <summary>
    /// Delegates to the two-argument constructor that takes the source dictionary and a comparer,
    /// passing null for the comparer.
    /// </summary>
    public SortedArrayDictionary(System.Collections.Generic.IDictionary<TKey, TValue> dictionary) : this(dictionary, null)
    {
    }
    public virtual void Add(TKey key, TValue value)
    {
        int index;
        if (object.ReferenceEquals(key, null))
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 1));
        }
        // The duplicate check uses the hash map, so the binary search below is expected to miss
        // and return the bitwise complement of the insertion point.
        if (lookup.ContainsKey(key))
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 1));
        }
        // Example: keys [2,5,9], adding 7. BinarySearch returns ~2 (-3), and ~(-3) = 2, so
        // InsertAt places 7 at index 2, giving [2,5,7,9]. This relies on the comparer never
        // calling a key equal that the hash map treats as distinct.
        index = System.Array.BinarySearch<TKey>(keys, 0, count, key, comparer);
        this.InsertAt(~index, key, value);
    }
    public virtual void Clear()
    {
        // Fresh arrays replace the old ones instead of being cleared, so capacity returns to 16
        // and references held by the old arrays are dropped with them.
        ++version;
        count = 0;
        keys = new TKey[16];
        lookup = new System.Collections.Generic.Dictionary<TKey, TValue>(16);
    }
    /// <summary>
    /// Shallow copy: keys and values are shared by reference with this instance. The copy gets
    /// exactly count key slots, the same comparer and the same version, and builds its own views on
    /// demand.
    /// </summary>
    public virtual object Clone2()
    {
        SortedArrayDictionary<TKey, TValue> copy;
        copy = new SortedArrayDictionary<TKey, TValue>(count);
        System.Array.Copy(keys, 0, copy.keys, 0, count);
        // The new hash map is a separate object, so later adds or removals on either dictionary do
        // not affect the other.
        copy.lookup = new System.Collections.Generic.Dictionary<TKey, TValue>(lookup);
        copy.count = count;
        copy.version = version;
        copy.comparer = comparer;
        return copy;
    }
    /// <summary>
    /// MemberwiseClone carries over the comparer and version, and the storage is then replaced so
    /// nothing is shared. Entries are re-added in ascending order, so each Add's binary search
    /// lands at the end and nothing shifts. Values that implement Spire.CompoundFile.Doc.ICloneable
    /// are cloned; other values and all keys are shared. Each Add bumps version, so the copy ends
    /// at the original version plus Count. An empty source gives a zero-length key array that grows
    /// to 16 on first insert.
    /// </summary>
    public SortedArrayDictionary<TKey, TValue> DeepClone()
    {
        SortedArrayDictionary<TKey, TValue> copy;
        int total;
        int i;
        TKey key;
        TValue value;
        Spire.CompoundFile.Doc.ICloneable cloneable;
        total = this.Count;
        copy = (SortedArrayDictionary<TKey, TValue>)base.MemberwiseClone();
        copy.keys = new TKey[total];
        copy.lookup = new System.Collections.Generic.Dictionary<TKey, TValue>(total);
        // Without this, the copy's cached views would still point at the source dictionary.
        copy.keyList = null;
        copy.valueList = null;
        copy.count = 0;
        i = 0;
        while (i < total)
        {
            key = this.GetKeyAt(i);
            value = this.lookup[key];
            cloneable = value as Spire.CompoundFile.Doc.ICloneable;
            if (cloneable != null)
            {
                value = (TValue)cloneable.Clone();
            }
            copy.Add(key, value);
            ++i;
        }
        return copy;
    }
    /// <summary>
    /// Same check as ContainsKey; both go through the hash map in constant expected time.
    /// </summary>
    public virtual bool HasKey(TKey key)
    {
        return lookup.ContainsKey(key);
    }
    public virtual bool ContainsKey(TKey key)
    {
        return lookup.ContainsKey(key);
    }
    /// <summary>
    /// Linear scan of the hash map's values using default equality for TValue.
    /// </summary>
    public virtual bool ContainsValue(TValue value)
    {
        return lookup.ContainsValue(value);
    }
    /// <summary>
    /// Writes KeyValuePair entries in sorted key order, starting at arrayIndex. Example: array
    /// length 10, arrayIndex 7, Count 4 leaves 3 free slots, so it throws. SetValue fails if the
    /// array's element type cannot hold KeyValuePair&lt;TKey,TValue&gt;.
    /// </summary>
    public virtual void CopyTo(System.Array array, int arrayIndex)
    {
        int i;
        System.Collections.Generic.KeyValuePair<TKey, TValue> pair;
        if (array == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 13));
        }
        if (array.Rank != 1)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 13));
        }
        if (arrayIndex < 0)
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 13));
        }
        if ((array.Length - arrayIndex) < this.Count)
        {
            throw new System.ArgumentException();
        }
        for (i = 0; i < this.Count; ++i)
        {
            pair = new System.Collections.Generic.KeyValuePair<TKey, TValue>(this.keys[i], this.lookup[this.keys[i]]);
            array.SetValue(pair, (i + arrayIndex));
        }
    }
    /// <summary>
    /// The index is a position in sorted key order; the key found there is then looked up in the
    /// hash map.
    /// </summary>
    public virtual TValue GetValueAt(int index)
    {
        if ((index < 0) || (index >= count))
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("\\kqvl6gnvekxm{v", 12));
        }
        return lookup[keys[index]];
    }
    public virtual TKey GetKeyAt(int index)
    {
        if ((index < 0) || (index >= count))
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("\\kqvl6gnvekxm{v", 16));
        }
        return keys[index];
    }
    /// <summary>
    /// The view reads the owner's fields on every call, so it stays current after later adds and
    /// removals.
    /// </summary>
    public virtual System.Collections.Generic.IList<TKey> GetKeyList()
    {
        if (this.keyList == null)
        {
            this.keyList = new KeyCollection(this);
        }
        return this.keyList;
    }
    /// <summary>
    /// The first call builds the view, whose constructor takes a snapshot. Each later call re-sorts
    /// the snapshot, so the list shows the values as they were at the latest call, not at later
    /// changes.
    /// </summary>
    public virtual System.Collections.Generic.IList<TValue> GetValueList()
    {
        if (this.valueList == null)
        {
            this.valueList = new ValueCollection(this);
        }
        else
        {
            this.valueList.SortEntries();
        }
        return this.valueList;
    }
    public virtual int IndexOfKey(TKey key)
    {
        int index;
        if (object.ReferenceEquals(key, null))
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 9));
        }
        index = System.Array.BinarySearch<TKey>(keys, 0, count, key, comparer);
        // A missing key gives -1 rather than the complement of the insertion point that
        // BinarySearch returns.
        return ((index >= 0) ? index : -1);
    }
    /// <summary>
    /// Finds the first matching value in the hash map's enumeration order, then finds that key's
    /// position in the sorted array by linear search. When several keys hold equal values, the one
    /// picked follows hash order, not the lowest sorted index.
    /// </summary>
    public virtual int IndexOfValue(TValue value)
    {
        object foundKey;
        System.Collections.IDictionaryEnumerator enumerator;
        foundKey = null;
        enumerator = lookup.GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext())
        {
            if (enumerator.Value.Equals(value))
            {
                foundKey = enumerator.Key;
                break;
            }
        }
        // Keys are never null (Add rejects null), so a null foundKey means no value matched.
        if (foundKey == null)
        {
            return -1;
        }
        return System.Array.IndexOf(keys, foundKey, 0, count);
    }
    public virtual void RemoveAt2(int index)
    {
        TKey key;
        if ((index < 0) || (index >= count))
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 12));
        }
        // Decrementing first makes count the new size, so count - index is exactly the number of
        // slots to the right of the removed one. Example: count 4, index 1 gives count 3, shifts
        // keys[2..3] into [1..2], then clears keys[3].
        --count;
        key = keys[index];
        System.Array.Copy(keys, (index + 1), keys, index, (count - index));
        // Clears the duplicated last slot so the array no longer holds a reference to that key.
        keys[count] = default(TKey);
        lookup.Remove(key);
        ++version;
    }
    public virtual bool RemoveKey(TKey key)
    {
        bool removed;
        int index;
        // IndexOfKey throws for a null key, so a null key never reaches the false return.
        index = IndexOfKey(key);
        if (index >= 0)
        {
            RemoveAt2(index);
            removed = true;
            return removed;
        }
        removed = false;
        return removed;
    }
    bool System.Collections.Generic.IDictionary<TKey, TValue>.Remove(TKey key)
    {
        return this.RemoveKey(key);
    }
    public virtual void SetValueAt(int index, TValue value)
    {
        if ((index < 0) || (index >= count))
        {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("\\kqvl6gnvekxm{v", 3));
        }
        // Replaces the value at a sorted position. Keys and order are unchanged, but version still
        // bumps, so open enumerators throw afterward.
        lookup[keys[index]] = value;
        ++version;
    }
    public virtual void TrimExcess()
    {
        // On an empty dictionary this gives 16 slots, not zero, unless the array already has no
        // slots (see SetCapacity).
        SetCapacity(count);
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
    public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey,
      TValue>> GetEnumerator()
    {
        // The range is fixed at the current count; the enumerator relies on its version check, not
        // on the range, to notice later changes.
        return new PairEnumerator(this, 0, count);
    }
    /// <summary>
    /// Precondition: index is in 0..count and is the sorted insertion point for key. Example: keys
    /// [2,5,9] filling a 3-slot array, inserting 7 at 2. The array first grows to 6 slots, then
    /// keys[2] shifts to keys[3] and 7 goes into keys[2].
    /// </summary>
    private void InsertAt(int index, TKey key, TValue value)
    {
        if (count == keys.Length)
        {
            EnsureCapacity((count + 1));
        }
        if (index < count)
        {
            System.Array.Copy(keys, index, keys, (index + 1), (count - index));
        }
        keys[index] = key;
        lookup[key] = value;
        ++count;
        ++version;
    }
    /// <summary>
    /// Doubles the current length, or uses 16 when it is zero, and raises the result to minimum if
    /// that is still too small. Example: 16 slots grow to 32.
    /// </summary>
    private void EnsureCapacity(int minimum)
    {
        int newCapacity;
        newCapacity = ((keys.Length == 0) ? 16 : (keys.Length * 2));
        if (newCapacity < minimum)
        {
            newCapacity = minimum;
        }
        SetCapacity(newCapacity);
    }
    /// <summary>
    /// The casts throw InvalidCastException when key or value is not of the stored types; after
    /// casting, the usual null and duplicate checks in Add apply.
    /// </summary>
    public void AddObject(object key, object value)
    {
        TKey typedKey;
        TValue typedValue;
        typedKey = (TKey)key;
        typedValue = (TValue)value;
        this.Add(typedKey, typedValue);
    }
    void System.Collections.IDictionary.Add(object key, object value)
    {
        this.AddObject(key, value);
    }
    public bool ContainsObject(object key)
    {
        bool result;
        TKey typedKey;
        // Returns false for a null key or a key of another type, instead of throwing as the
        // generic ContainsKey does for null.
        if (!(key is TKey))
        {
            result = false;
            return result;
        }
        typedKey = (TKey)key;
        return this.ContainsKey(typedKey);
    }
    bool System.Collections.IDictionary.Contains(object key)
    {
        return this.ContainsObject(key);
    }
    /// <summary>
    /// Comes straight from the hash map, so entries follow hash order rather than sorted order and
    /// this dictionary's version is not checked.
    /// </summary>
    System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
    {
        return ((System.Collections.IDictionary)lookup).GetEnumerator();
    }
    System.Collections.ICollection System.Collections.IDictionary.Keys
    {
        get
        {
            // Non-generic Keys and Values come from the hash map in its own order, unlike the
            // sorted generic Keys view.
            return lookup.Keys;
        }
    }
    public void RemoveObject(object key)
    {
        // Keys of any other type, including null, are ignored without an exception.
        if (key is TKey)
        {
            RemoveKey((TKey)key);
        }
    }
    void System.Collections.IDictionary.Remove(object key)
    {
        this.RemoveObject(key);
    }
    System.Collections.ICollection System.Collections.IDictionary.Values
    {
        get
        {
            return lookup.Values;
        }
    }
    object System.Collections.IDictionary.this[object key]
    {
        get
        {
            // A wrong-typed key yields default(TValue), boxed; a missing key of the right type
            // also yields default through the generic getter.
            return ((key is TKey) ? ((System.Collections.Generic.IDictionary<TKey, TValue>)this)[(TKey)key] : default(TValue));
        }
        set
        {
            ((System.Collections.Generic.IDictionary<TKey, TValue>)this)[(TKey)key] = (TValue)value;
        }
    }
    /// <summary>
    /// Returns the sorted KeyCollection view, so keys enumerate in comparer order.
    /// </summary>
    System.Collections.Generic.ICollection<TKey> System.Collections.Generic.IDictionary<TKey,
      TValue>.Keys
    {
        get
        {
            return this.get_Keys();
        }
    }
    public bool TryGetValue(TKey key, out TValue value)
    {
        return lookup.TryGetValue(key, out value);
    }
    /// <summary>
    /// Returns the hash map's own value collection, in hash order, not the sorted ValueCollection
    /// snapshot.
    /// </summary>
    System.Collections.Generic.ICollection<TValue> System.Collections.Generic.IDictionary<TKey,
      TValue>.Values
    {
        get
        {
            return lookup.Values;
        }
    }
    public void Add(System.Collections.Generic.KeyValuePair<TKey,
      TValue> item)
    {
        this.Add(item.Key, item.Value);
    }
    bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,
      TValue>>.Contains(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        // Matches only when the key is present and its stored value is equal to item.Value under
        // default equality.
        return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,
          TValue>>)lookup).Contains(item);
    }
    /// <summary>
    /// Copies from the hash map, so pairs come out in hash order, unlike CopyTo(Array), which
    /// writes them in sorted order.
    /// </summary>
    public void CopyTo(System.Collections.Generic.KeyValuePair<TKey,
      TValue>[] array, int arrayIndex)
    {
        ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey,
          TValue>>)lookup).CopyTo(array, arrayIndex);
    }
    public bool Remove(System.Collections.Generic.KeyValuePair<TKey,
      TValue> item)
    {
        // Removes by key alone; item.Value is not compared with the stored value.
        return this.RemoveKey(item.Key);
    }
    /// <summary>
    /// Walks positions startIndex..endIndex-1 of the owner's key array and reads each value from
    /// the hash map at the moment it advances. The current key and value are stored in the
    /// enumerator, so Current returns the pair read by the last MoveNext. Clone copies the position
    /// and keeps the same owner, so the clone can advance on its own.
    /// </summary>
    private class PairEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey,
      TValue>>, Spire.CompoundFile.Doc.ICloneable
    {
        private SortedArrayDictionary<TKey, TValue> owner;
        private TKey currentKey;
        private TValue currentValue;
        private int index;
        private int startIndex;
        private int endIndex;
        private int version;
        private bool hasCurrent;

        internal PairEnumerator(SortedArrayDictionary<TKey, TValue> dictionary, int start, int length)
        {
            owner = dictionary;
            index = start;
            startIndex = start;
            // The end is fixed when the enumerator is created; entries added later are never
            // reached, but the version check then throws first.
            endIndex = (start + length);
            version = owner.version;
            hasCurrent = false;
        }
        public void Dispose()
        {
        }
        public object Clone()
        {
            return base.MemberwiseClone();
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual TKey get_CurrentKey()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException();
            }
            if (!hasCurrent)
            {
                throw new System.InvalidOperationException();
            }
            return currentKey;
        }
        public virtual bool MoveNext()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException();
            }
            // Once past the end, every further call clears the current pair and returns false
            // again.
            if (index >= endIndex)
            {
                currentKey = default(TKey);
                currentValue = default(TValue);
                hasCurrent = false;
                return false;
            }
            currentKey = owner.keys[index];
            currentValue = owner.lookup[currentKey];
            ++index;
            hasCurrent = true;
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual System.Collections.Generic.KeyValuePair<TKey,
          TValue> get_CurrentPair()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException();
            }
            if (!hasCurrent)
            {
                throw new System.InvalidOperationException();
            }
            return new System.Collections.Generic.KeyValuePair<TKey,
              TValue>(currentKey, currentValue);
        }
        System.Collections.Generic.KeyValuePair<TKey, TValue> System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<
          TKey, TValue>>.Current
        {
            get
            {
                // The two Current properties check only that a pair has been read, not the
                // version, so after a change they still return the stored pair.
                if (!hasCurrent)
                {
                    throw new System.InvalidOperationException();
                }
                return new System.Collections.Generic.KeyValuePair<TKey,
                  TValue>(currentKey, currentValue);
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (!hasCurrent)
                {
                    throw new System.InvalidOperationException();
                }
                return new System.Collections.Generic.KeyValuePair<TKey,
                  TValue>(currentKey, currentValue);
            }
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual object get_CurrentValue()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException();
            }
            if (!hasCurrent)
            {
                throw new System.InvalidOperationException();
            }
            return currentValue;
        }
        /// <summary>
        /// Rewinds to startIndex rather than 0, so a clone or a ranged enumerator restarts at its
        /// own start.
        /// </summary>
        public virtual void Reset()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException();
            }
            index = startIndex;
            hasCurrent = false;
            currentKey = default(TKey);
            currentValue = default(TValue);
        }
    }
    /// <summary>
    /// Uses -1 as the position both before the first MoveNext and after the last. Each read of
    /// Current takes the key from the owner's array at that moment and checks it against the live
    /// count.
    /// </summary>
    private class KeyEnumerator : System.Collections.Generic.IEnumerator<TKey>
    {
        private SortedArrayDictionary<TKey, TValue> owner;
        private int index;
        private int version;

        public KeyEnumerator(SortedArrayDictionary<TKey, TValue> dictionary)
        {
            index = -1;
            if (dictionary == null)
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 7));
            }
            owner = dictionary;
            version = owner.version;
        }
        TKey System.Collections.Generic.IEnumerator<TKey>.Current
        {
            get
            {
                if (version != owner.version)
                {
                    throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 1));
                }
                if (index < 0)
                {
                    throw new System.InvalidOperationException();
                }
                if (index >= owner.count)
                {
                    throw new System.InvalidOperationException();
                }
                return owner.keys[index];
            }
        }
        public void Dispose()
        {
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException();
                }
                if (index >= owner.count)
                {
                    throw new System.InvalidOperationException();
                }
                if (version != owner.version)
                {
                    throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 11));
                }
                return owner.keys[index];
            }
        }
        public bool MoveNext()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 17));
            }
            // After the end, index is -1 again, so a further MoveNext starts over at 0 and returns
            // true if any keys exist.
            if (index >= 0)
            {
                ++index;
            }
            else
            {
                index = 0;
            }
            if (index >= owner.count)
            {
                index = -1;
            }
            return (index >= 0);
        }
        public void Reset()
        {
            if (version != owner.version)
            {
                throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 6));
            }
            index = -1;
        }
    }
    /// <summary>
    /// Read-only, live view of the sorted keys: Count, the indexer and IndexOf read the owner's
    /// current fields, and every mutating member throws NotSupportedException.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    private class KeyCollection : System.Collections.Generic.IList<TKey>
    {
        private SortedArrayDictionary<TKey, TValue> owner;

        internal KeyCollection(SortedArrayDictionary<TKey, TValue> dictionary)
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
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual bool get_IsFixedSize()
        {
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual bool get_IsSynchronized()
        {
            return owner.IsSynchronized;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual object get_SyncRoot()
        {
            return owner.SyncRoot;
        }

        public void Add(TKey key)
        {
            throw new System.NotSupportedException();
        }
        public virtual void Clear()
        {
            throw new System.NotSupportedException();
        }
        public virtual bool Contains(TKey key)
        {
            return owner.ContainsKey(key);
        }
        public virtual void CopyTo(TKey[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new System.ArgumentException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 5));
            }
            // Copies the sorted live keys. Array.Copy throws when the target has fewer than Count
            // slots after arrayIndex.
            System.Array.Copy(owner.keys, 0, array, arrayIndex, owner.Count);
        }
        public virtual void CopyToArray(System.Array array, int arrayIndex)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 5));
            }
            if (array.Rank != 1)
            {
                throw new System.ArgumentException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 5));
            }
            System.Array.Copy(owner.keys, 0, array, arrayIndex, owner.Count);
        }
        public virtual void Insert(int index, TKey key)
        {
            throw new System.NotSupportedException();
        }
        TKey System.Collections.Generic.IList<TKey>.this[int index]
        {
            get
            {
                return owner.GetKeyAt(index);
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new KeyEnumerator(owner);
        }
        public System.Collections.Generic.IEnumerator<TKey> GetEnumerator()
        {
            return new KeyEnumerator(owner);
        }
        /// <summary>
        /// For a value-type TKey the null test is always false, so only a null reference reaches
        /// the throw.
        /// </summary>
        public virtual int IndexOf(TKey key)
        {
            int index;
            if (key == null)
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 0));
            }
            // Uses the owner's comparer, so the result is the same sorted position that IndexOfKey
            // returns.
            index = System.Array.BinarySearch<TKey>(owner.keys, 0, owner.Count, key, owner.comparer);
            return ((index >= 0) ? index : -1);
        }
        public bool Remove(TKey key)
        {
            throw new System.NotSupportedException();
        }
        public virtual void RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }
    }
    /// <summary>
    /// Holds a snapshot of the values arranged in sorted key order. Enumeration, IndexOf and CopyTo
    /// read that snapshot, while the indexer reads and writes the owner directly. GetValueList
    /// refreshes the snapshot.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    private class ValueCollection : System.Collections.Generic.IList<TValue>
    {
        private SortedArrayDictionary<TKey, TValue> owner;
        private TValue[] sortedValues;

        internal ValueCollection(SortedArrayDictionary<TKey, TValue> dictionary)
        {
            owner = dictionary;
            this.SortEntries();
        }
        /// <summary>
        /// The hash map's Keys and Values enumerate in matching order, so both copies line up entry
        /// by entry. Array.Sort then orders the keys by the owner's comparer and moves each value
        /// with its key, leaving sortedValues in the order of the sorted key array.
        /// </summary>
        public virtual void SortEntries()
        {
            int total;
            TKey[] keyArray;
            total = this.Count;
            sortedValues = new TValue[total];
            owner.lookup.Values.CopyTo(sortedValues, 0);
            keyArray = new TKey[total];
            owner.lookup.Keys.CopyTo(keyArray, 0);
            System.Array.Sort<TKey,
              TValue>(keyArray, sortedValues, owner.comparer);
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
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual bool get_IsFixedSize()
        {
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual bool get_IsSynchronized()
        {
            return owner.IsSynchronized;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual object get_SyncRoot()
        {
            return owner.SyncRoot;
        }
        public virtual void Add(TValue value)
        {
            throw new System.NotSupportedException();
        }
        public virtual void Clear()
        {
            throw new System.NotSupportedException();
        }
        public virtual bool Contains(TValue value)
        {
            return owner.ContainsValue(value);
        }
        public virtual void CopyTo(TValue[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 0));
            }
            if (array.Rank != 1)
            {
                throw new System.ArgumentException(WelriTec.BookmarkStart.b("epq]glaw.vekmvwgl,", 0));
            }
            // Copies owner.Count values from the snapshot, so the snapshot must be current for the
            // count and contents to match.
            System.Array.Copy(sortedValues, 0, array, arrayIndex, owner.Count);
        }
        public virtual void CopyToArray(System.Array array, int arrayIndex)
        {
            if (array != null && array.Rank != 1)
            {
                throw new System.ArgumentException();
            }
            System.Array.Copy(sortedValues, 0, array, arrayIndex, owner.Count);
        }
        public virtual void Insert(int index, TValue value)
        {
            throw new System.NotSupportedException();
        }
        TValue System.Collections.Generic.IList<TValue>.this[int index]
        {
            // The indexer goes to the owner, so it sees current values, and a write does not
            // update sortedValues.
            get
            {
                return owner.GetValueAt(index);
            }
            set
            {
                owner.SetValueAt(index, value);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        public virtual System.Collections.Generic.IEnumerator<TValue> GetEnumerator()
        {
            // Enumerates the snapshot array, so there is no version check and changes to the owner
            // after the last refresh are not seen.
            return ((System.Collections.Generic.IEnumerable<TValue>)sortedValues
              ).GetEnumerator();
        }
        public virtual int IndexOf(TValue value)
        {
            // Linear search of the snapshot using default equality; the index matches sorted key
            // order only while the snapshot is current.
            return System.Array.IndexOf<TValue>(sortedValues, value, 0, owner.Count);
        }
        public virtual bool Remove(TValue value)
        {
            throw new System.NotSupportedException();
        }
        public virtual void RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }
    }
}
