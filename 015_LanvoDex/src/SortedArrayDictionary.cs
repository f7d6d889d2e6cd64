/*
 * Keeps a dictionary whose keys stay sorted in an array, with each value stored in a hash map
 * under its key. Lookups by key go through the map, while order, positions and binary searches use
 * the first `count` slots of `keys` under `comparer`. Every mutation bumps `version`, and
 * `SortedArrayEnumerator` checks that counter to reject use after a change.
 * `SynchronizedDictionary` forwards calls to a wrapped instance under a lock. `KeyCollection2` and
 * `ValueCollection2` are read-only list views over the owner; the value view also holds a sorted
 * snapshot of the values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class SortedArrayDictionary<T0, T1> : IDictionary<T0, T1>, ICloneable
{
    /// <summary>
    /// Reports the length of the backing key array, not the number of entries; slots from `count`
    /// onward are unused.
    /// </summary>
    public virtual int Capacity
    {
        get
        {
            return keys.Length;
        }
    }

    /// <summary>
    /// Reallocates the key array to `value` slots and copies the first `count` keys across; the
    /// hash map is left alone. Asking for the current length does nothing.
    /// </summary>
    public virtual void SetCapacity(int value)
    {
        if (value == keys.Length)
            return;

        // Shrinking below the live entry count would drop keys, so it is rejected; this also
        // rejects any negative value.
        if (value < count)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        // Only a value of 0 with an empty dictionary reaches the else branch, since every negative
        // value already failed above.
        if (value > 0)
        {
            T0[] newKeys = new T0[value];
            if (count > 0)
            {
                System.Array.Copy(keys, 0, newKeys, 0, count);
            }
            keys = newKeys;
        }
        else
        {
            // A request for zero slots still yields 16, so calling `TrimExcess` on an empty
            // dictionary holding 16 slots leaves it at 16.
            keys = new T0[16];
        }
    }

    public virtual int Count
    {
        get
        {
            return count;
        }
    }

    public virtual IList<T0> GetKeys()
    {
        return GetKeyCollection();
    }

    /// <summary>
    /// The explicit interface members hand out the same cached views as `GetKeys` and `GetValues`.
    /// </summary>
    ICollection<T0> IDictionary<T0, T1>.Keys
    {
        get
        {
            return GetKeyCollection();
        }
    }

    public virtual IList<T1> GetValues()
    {
        return GetValueCollection();
    }

    ICollection<T1> IDictionary<T0, T1>.Values
    {
        get
        {
            return GetValueCollection();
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

    /// <summary>
    /// The getter relies on the map's indexer, so reading a missing key throws rather than
    /// returning a default.
    /// </summary>
    public virtual T1 this[T0 key]
    {
        get
        {
            return valueMap[key];
        }
        set
        {
            if ((object)key == null)
                throw new System.ArgumentNullException(System.String.Empty);

            // A new key has to go through `Add` so it also gets a sorted slot in `keys`; an
            // existing key only needs its map entry replaced.
            if (!valueMap.ContainsKey(key))
            {
                Add(key, value);
            }
            else
            {
                valueMap[key] = value;
            }
            // This bump runs on both branches, so any live enumerator is invalidated even though
            // `Add` has already bumped the counter once.
            version++;
        }
    }

    /// <summary>
    /// Starts with 16 key slots and a map of matching initial size, ordering keys with the default
    /// comparer for the key type.
    /// </summary>
    public SortedArrayDictionary()
    {
        keys = new T0[16];
        valueMap = new Dictionary<T0, T1>(16);
        comparer = Comparer<T0>.Default;
    }

    /// <summary>
    /// A capacity of 0 is allowed and gives an empty key array; `EnsureCapacity` raises it to 16 on
    /// the first insert.
    /// </summary>
    public SortedArrayDictionary(int capacity)
    {
        if (capacity < 0)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        keys = new T0[capacity];
        valueMap = new Dictionary<T0, T1>(capacity);
        comparer = Comparer<T0>.Default;
    }

    /// <summary>
    /// A null comparer keeps the default comparer set by the parameterless constructor.
    /// </summary>
    public SortedArrayDictionary(IComparer<T0> comparer)
        : this()
    {
        if (comparer != null)
        {
            this.comparer = comparer;
        }
    }

    public SortedArrayDictionary(IComparer<T0> comparer, int capacity)
        : this(comparer)
    {
        // Runs after the 16-slot array exists, so capacity 0 gives 16 again and a negative
        // capacity throws from `SetCapacity`.
        SetCapacity(capacity);
    }

    /// <summary>
    /// Chains with a null comparer, which selects the default ordering.
    /// </summary>
    public SortedArrayDictionary(IDictionary<T0, T1> dictionary)
        : this(dictionary, (IComparer<T0>)null)
    {
    }

    /// <summary>
    /// Returns a wrapper that routes calls to `dictionary` under a lock on that dictionary's
    /// `SyncRoot`.
    /// </summary>
    public static SortedArrayDictionary<T0, T1> HasKey222(SortedArrayDictionary<T0, T1> dictionary)
    {
        if (dictionary == null)
            throw new System.ArgumentNullException(System.String.Empty);

        return new SynchronizedDictionary(dictionary);
    }

    /// <summary>
    /// Presence is tested through the map, but the slot is found by binary search under `comparer`.
    /// </summary>
    public virtual void Add(T0 key, T1 value)
    {
        if ((object)key == null)
            throw new System.ArgumentNullException(System.String.Empty);

        if (valueMap.ContainsKey(key))
            throw new System.ArgumentException(System.String.Empty);

        // The key is known to be absent here, so `BinarySearch` returns the bitwise complement of
        // the insertion point. For keys [2,5,9], adding 7 gives -3, and ~(-3) is 2.
        int position = System.Array.BinarySearch(keys, 0, count, key, comparer);
        InsertAt(~position, key, value);
    }

    public virtual void Add(KeyValuePair<T0, T1> pair)
    {
        Add(pair.Key, pair.Value);
    }

    /// <summary>
    /// Replaces both stores with fresh 16-slot instances instead of clearing them, so views and
    /// enumerators holding the old key array keep seeing stale data.
    /// </summary>
    public virtual void Clear()
    {
        version++;
        count = 0;
        keys = new T0[16];
        valueMap = new Dictionary<T0, T1>(16);
    }

    /// <summary>
    /// Makes a shallow copy: keys and map entries are copied, but values that are references are
    /// shared with the original.
    /// </summary>
    public virtual object Clone()
    {
        SortedArrayDictionary<T0, T1> clone = new SortedArrayDictionary<T0, T1>(count);
        System.Array.Copy(keys, 0, clone.keys, 0, count);
        clone.valueMap = new Dictionary<T0, T1>(valueMap);
        clone.count = count;
        clone.version = version;
        clone.comparer = comparer;
        return clone;
    }

    /// <summary>
    /// Clones each value through `ICloneable`, so every value must implement it or the cast throws.
    /// </summary>
    public SortedArrayDictionary<T0, T1> DeepClone()
    {
        int total = Count;
        // Sizing to one more than the entry count means no add in the loop needs to grow the
        // array.
        SortedArrayDictionary<T0, T1> result = new SortedArrayDictionary<T0, T1>(total + 1);

        for (int index = 0; index < total; index++)
        {
            T1 value = GetValueAt(index);
            value = (T1)((ICloneable)value).Clone();
            // Keys arrive in ascending order, so each binary search lands at the end and the
            // insert shifts nothing.
            result.Add(GetKeyAt(index), value);
        }

        return result;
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
    /// Tests values with a linear scan of the map.
    /// </summary>
    public virtual bool HasKey222(T1 value)
    {
        return valueMap.ContainsValue(value);
    }

    /// <summary>
    /// Writes pairs in sorted key order, starting at `arrayIndex`.
    /// </summary>
    public virtual void CopyTo(KeyValuePair<T0, T1>[] array, int arrayIndex)
    {
        if (array == null)
            throw new System.ArgumentNullException(System.String.Empty);

        if (array.Rank != 1)
            throw new System.ArgumentException();

        if (arrayIndex < 0)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        // The target must have room for every entry after `arrayIndex`. For example, a 5-slot
        // array with index 3 cannot take 3 entries.
        if (array.Length - arrayIndex < Count)
            throw new System.ArgumentException();

        for (int index = 0; index < Count; index++)
        {
            T0 key = keys[index];
            KeyValuePair<T0, T1> item = new KeyValuePair<T0, T1>(key, valueMap[key]);
            array.SetValue(item, index + arrayIndex);
        }
    }

    /// <summary>
    /// Maps a sorted position to its key, then reads the value from the map.
    /// </summary>
    public virtual T1 GetValueAt(int index)
    {
        if (index < 0 || index >= count)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        return valueMap[keys[index]];
    }

    public virtual T0 GetKeyAt(int index)
    {
        if (index < 0 || index >= count)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        return keys[index];
    }

    /// <summary>
    /// Builds the key view once and returns the same instance afterwards; it reads live from the
    /// owner.
    /// </summary>
    public virtual IList<T0> GetKeyCollection()
    {
        if (keysView == null)
        {
            keysView = new KeyCollection2(this);
        }

        return keysView;
    }

    /// <summary>
    /// A value view that already exists gets its sorted snapshot rebuilt on every call, so its
    /// `CopyTo` and `IndexOf` reflect the state at the time of this call.
    /// </summary>
    public virtual IList<T1> GetValueCollection()
    {
        if (valuesView != null)
        {
            valuesView.SortValues();
        }
        else
        {
            valuesView = new ValueCollection2(this);
        }

        return valuesView;
    }

    /// <summary>
    /// Collapses every negative search result to -1, so the insertion point is not exposed to
    /// callers.
    /// </summary>
    public virtual int IndexOfKey(T0 key)
    {
        if ((object)key == null)
            throw new System.ArgumentNullException(System.String.Empty);

        int index = System.Array.BinarySearch(keys, 0, count, key, comparer);
        if (index < 0)
        {
            return -1;
        }
        return index;
    }

    public virtual int IndexOfValue(T1 value)
    {
        // Walks the map in hash order and stops at the first matching value. With duplicate
        // values, the index returned is therefore not guaranteed to be the lowest one.
        IEnumerator<KeyValuePair<T0, T1>> enumerator = valueMap.GetEnumerator();
        enumerator.Reset();

        while (enumerator.MoveNext())
        {
            KeyValuePair<T0, T1> entry = enumerator.Current;
            if (EqualityComparer<T1>.Default.Equals(entry.Value, value))
            {
                // Converts the matched key to its sorted position with a linear scan of the live
                // slots.
                return System.Array.IndexOf(keys, entry.Key, 0, count);
            }
        }

        return -1;
    }

    /// <summary>
    /// Removes the entry at a sorted position, closing the gap in `keys` and deleting the key's map
    /// entry.
    /// </summary>
    public virtual void HasKey222(int index)
    {
        if (index < 0 || index >= count)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        // Decrementing first makes `count - index` the number of keys after the removed one. With
        // [2,5,9] and index 0, count becomes 2 and two keys shift left.
        count--;
        T0 removedKey = keys[index];
        if (index < count)
        {
            System.Array.Copy(keys, index + 1, keys, index, count - index);
        }
        // Clears the now-unused last slot so the array does not keep a reference to a key that is
        // no longer stored.
        keys[count] = default(T0);
        valueMap.Remove(removedKey);
        version++;
    }

    /// <summary>
    /// Looks the key up by binary search, so a null key throws from `IndexOfKey` instead of
    /// returning false.
    /// </summary>
    public virtual bool Remove(T0 key)
    {
        int index = IndexOfKey(key);
        if (index < 0)
        {
            return false;
        }

        this.HasKey222(index);
        return true;
    }

    /// <summary>
    /// Replaces the value for an existing position; the key order is unchanged, but enumerators are
    /// still invalidated.
    /// </summary>
    public virtual void SetValueAt(int index, T1 value)
    {
        if (index < 0 || index >= count)
            throw new System.ArgumentOutOfRangeException(System.String.Empty);

        valueMap[keys[index]] = value;
        version++;
    }

    /// <summary>
    /// Shrinks the array to the entry count, subject to the zero-to-16 rule in `SetCapacity`.
    /// </summary>
    public virtual void TrimExcess()
    {
        SetCapacity(count);
    }

    /// <summary>
    /// Enumerates the whole sorted range, from position 0 through `count`.
    /// </summary>
    public virtual IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
    {
        return new SortedArrayEnumerator(this, 0, count);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Uses two map lookups, one to test the key and one to fetch its value.
    /// </summary>
    public virtual bool TryGetValue(T0 key, out T1 value)
    {
        if (!ContainsKey(key))
        {
            value = default(T1);
            return false;
        }

        value = this[key];
        return true;
    }

    /// <summary>
    /// Expects `index` to be the sorted insertion point and `key` to be absent from the map.
    /// </summary>
    private void InsertAt(int index, T0 key, T1 value)
    {
        // The array grows only when it is full, and `EnsureCapacity` at least doubles it.
        if (count == keys.Length)
        {
            EnsureCapacity(count + 1);
        }

        // Shifts the tail up one slot to open `index`; appending at the end needs no copy.
        if (index < count)
        {
            System.Array.Copy(keys, index, keys, index + 1, count - index);
        }

        keys[index] = key;
        valueMap[key] = value;
        count++;
        version++;
    }

    /// <summary>
    /// Doubles the current length, or starts at 16 from an empty array, and never goes below
    /// `minimum`. For example, a full array of 16 grows to 32.
    /// </summary>
    private void EnsureCapacity(int minimum)
    {
        int newCapacity;
        if (keys.Length == 0)
        {
            newCapacity = 16;
        }
        else
        {
            newCapacity = keys.Length * 2;
        }

        if (newCapacity < minimum)
        {
            newCapacity = minimum;
        }

        SetCapacity(newCapacity);
    }

    private partial class SynchronizedDictionary : SortedArrayDictionary<T0, T1>, ICloneable
    {
        /// <summary>
        /// The base constructor also runs and allocates storage of its own, but every overridden
        /// member below works on `inner` instead.
        /// </summary>
        internal SynchronizedDictionary(SortedArrayDictionary<T0, T1> dictionary)
        {
            inner = dictionary;
            // Locking on the wrapped dictionary's sync root serializes this wrapper with any other
            // code locking that same object.
            syncRoot = dictionary.SyncRoot;
        }

        public override int Capacity
        {
            get
            {
                lock (syncRoot)
                {
                    return inner.Capacity;
                }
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

        /// <summary>
        /// Needs no lock, because the wrapped value is a constant.
        /// </summary>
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

        public override T1 this[T0 key]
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

        public override void Add(T0 key, T1 value)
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

        public override bool HasKey222(T0 key)
        {
            lock (syncRoot)
            {
                return inner.HasKey222(key);
            }
        }

        public override bool ContainsKey(T0 key)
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
            // The lock covers only creating the enumerator; iteration afterwards runs outside the
            // lock, and the version check is what detects changes.
            lock (syncRoot)
            {
                return inner.GetEnumerator();
            }
        }

        public override T0 GetKeyAt(int index)
        {
            lock (syncRoot)
            {
                return inner.GetKeyAt(index);
            }
        }

        public override IList<T0> GetKeyCollection()
        {
            lock (syncRoot)
            {
                return inner.GetKeyCollection();
            }
        }

        public override IList<T1> GetValueCollection()
        {
            lock (syncRoot)
            {
                return inner.GetValueCollection();
            }
        }

        public override int IndexOfKey(T0 key)
        {
            lock (syncRoot)
            {
                return inner.IndexOfKey(key);
            }
        }

        public override int IndexOfValue(T1 value)
        {
            lock (syncRoot)
            {
                return inner.IndexOfValue(value);
            }
        }

        public override void HasKey222(int index)
        {
            lock (syncRoot)
            {
                inner.HasKey222(index);
            }
        }

        public override bool Remove(T0 key)
        {
            lock (syncRoot)
            {
                return inner.Remove(key);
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

    private partial class SortedArrayEnumerator : IEnumerator<KeyValuePair<T0, T1>>, ICloneable
    {
        /// <summary>
        /// Enumerates positions `start` up to `start + length`, capturing the owner's version at
        /// creation time.
        /// </summary>
        internal SortedArrayEnumerator(SortedArrayDictionary<T0, T1> owner, int start, int length)
        {
            this.owner = owner;
            index = start;
            startIndex = start;
            endIndex = start + length;
            version = owner.version;
            hasCurrent = false;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public virtual T0 CurrentKey
        {
            get
            {
                // A change to the owner after creation, or a read before a successful `MoveNext`,
                // throws.
                if (version != owner.version)
                    throw new InvalidOperationException();

                if (!hasCurrent)
                    throw new InvalidOperationException();

                return currentKey;
            }
        }

        public virtual bool MoveNext()
        {
            if (version != owner.version)
                throw new InvalidOperationException();

            if (index >= endIndex)
            {
                currentKey = default(T0);
                currentValue = default(T1);
                hasCurrent = false;
                return false;
            }

            // Reads the key at the current sorted slot, then fetches its value from the map, so
            // pairs come out in key order.
            currentKey = owner.keys[index];
            currentValue = owner.valueMap[currentKey];
            index++;
            hasCurrent = true;
            return true;
        }

        /// <summary>
        /// This accessor checks only `hasCurrent`, not the version, and returns the pair cached by
        /// the last `MoveNext`.
        /// </summary>
        KeyValuePair<T0, T1> IEnumerator<KeyValuePair<T0, T1>>.Current
        {
            get
            {
                if (!hasCurrent)
                    throw new InvalidOperationException();

                return new KeyValuePair<T0, T1>(currentKey, currentValue);
            }
        }

        public virtual T1 CurrentValue
        {
            get
            {
                if (version != owner.version)
                    throw new InvalidOperationException();

                if (!hasCurrent)
                    throw new InvalidOperationException();

                return currentValue;
            }
        }

        /// <summary>
        /// Returns to the starting position; a change since creation still makes it throw.
        /// </summary>
        public virtual void Reset()
        {
            if (version != owner.version)
                throw new InvalidOperationException();

            index = startIndex;
            hasCurrent = false;
            currentKey = default(T0);
            currentValue = default(T1);
        }

        /// <summary>
        /// Drops the owner reference; repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                owner = null;
                hasCurrent = false;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return ((IEnumerator<KeyValuePair<T0, T1>>)this).Current;
            }
        }
    }

    private partial class KeyCollection2 : IList<T0>
    {
        /// <summary>
        /// Holds only a reference to the owner, so `Count`, indexing and enumeration always reflect
        /// the current keys.
        /// </summary>
        internal KeyCollection2(SortedArrayDictionary<T0, T1> owner)
        {
            this.owner = owner;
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

        public virtual bool IsFixedSize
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
                return owner.IsSynchronized;
            }
        }

        public virtual object SyncRoot
        {
            get
            {
                return owner.SyncRoot;
            }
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
                throw new ArgumentException();

            // Copies the live sorted keys straight from the owner's array.
            System.Array.Copy(owner.keys, 0, array, arrayIndex, owner.Count);
        }

        public virtual void Insert(int index, T0 key)
        {
            throw new NotSupportedException();
        }

        T0 IList<T0>.this[int index]
        {
            get
            {
                return owner.GetKeyAt(index);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public virtual IEnumerator<T0> GetEnumerator()
        {
            // State 0 marks an enumerator that has not started; the view it reads from is set
            // right after creation.
            KeyEnumerator enumerator = new KeyEnumerator(0);
            enumerator.collection = this;
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Uses the same binary search and -1 convention as the owner's `IndexOfKey`, including
        /// throwing on a null key.
        /// </summary>
        public virtual int IndexOf(T0 key)
        {
            if ((object)key == null)
                throw new ArgumentNullException(System.String.Empty);

            int index = System.Array.BinarySearch(owner.keys, 0, owner.Count, key, owner.comparer);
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

        internal sealed partial class KeyEnumerator : IEnumerator<T0>
        {
            /// <summary>
            /// A small state machine: state 0 starts at position 0, state 1 advances past the last
            /// yielded key, and -1 is the transient or finished state, which returns false.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                switch (state)
                {
                    case 0:
                        state = -1;
                        position = 0;
                        break;
                    case 1:
                        state = -1;
                        position++;
                        break;
                    default:
                        return false;
                }

                // Bounds are taken from the owner's live count on every step, and there is no
                // version check.
                if (position < collection.owner.count)
                {
                    key = collection.owner.keys[position];
                    current = key;
                    state = 1;
                    return true;
                }

                return false;
            }

            T0 IEnumerator<T0>.Current
            {
                [System.Diagnostics.DebuggerHidden()]
                get
                {
                    return current;
                }
            }

            [System.Diagnostics.DebuggerHidden()]
            void IEnumerator.Reset()
            {
                // Resetting is not supported, so a new enumerator is needed to restart.
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }

            object IEnumerator.Current
            {
                [System.Diagnostics.DebuggerHidden()]
                get
                {
                    return current;
                }
            }

            [System.Diagnostics.DebuggerHidden()]
            public KeyEnumerator(int state)
            {
                this.state = state;
            }
        }
    }

    private partial class ValueCollection2 : IList<T1>
    {
        /// <summary>
        /// Builds the sorted value snapshot immediately, so `CopyTo` and `IndexOf` work from the
        /// first call.
        /// </summary>
        internal ValueCollection2(SortedArrayDictionary<T0, T1> owner)
        {
            this.owner = owner;
            SortValues();
        }

        public virtual void SortValues()
        {
            int total = owner.Count;
            sortedValues = new T1[total];
            // A dictionary's key and value collections enumerate in the same order, so index i of
            // both copies belongs to the same entry.
            owner.valueMap.Values.CopyTo(sortedValues, 0);
            T0[] sortKeys = new T0[total];
            owner.valueMap.Keys.CopyTo(sortKeys, 0);
            // Sorts the keys with the owner's comparer and moves each value along with its key,
            // leaving `sortedValues` in key order.
            System.Array.Sort(sortKeys, sortedValues, owner.comparer);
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

        public virtual bool IsFixedSize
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
                return owner.IsSynchronized;
            }
        }

        public virtual object SyncRoot
        {
            get
            {
                return owner.SyncRoot;
            }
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

        /// <summary>
        /// Copies from the snapshot, so the result matches the state at the last `SortValues` call.
        /// </summary>
        public virtual void CopyTo(T1[] array, int arrayIndex)
        {
            if (array != null && array.Rank != 1)
                throw new ArgumentException();

            System.Array.Copy(sortedValues, 0, array, arrayIndex, owner.Count);
        }

        public virtual void Insert(int index, T1 value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads and writes go to the owner by position, so they are live, and setting a value is
        /// allowed even though the view reports itself read-only.
        /// </summary>
        T1 IList<T1>.this[int index]
        {
            get
            {
                return owner.GetValueAt(index);
            }
            set
            {
                owner.SetValueAt(index, value);
            }
        }

        public virtual IEnumerator<T1> GetEnumerator()
        {
            ValueEnumerator enumerator = new ValueEnumerator(0);
            enumerator.owner = this;
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Searches the snapshot, bounded by the owner's current count.
        /// </summary>
        public virtual int IndexOf(T1 value)
        {
            return System.Array.IndexOf(sortedValues, value, 0, owner.Count);
        }

        public virtual bool Remove(T1 value)
        {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        internal sealed partial class ValueEnumerator : IEnumerator<T1>
        {
            /// <summary>
            /// Uses the same state machine as `KeyEnumerator`, yielding values in key order by
            /// looking each key up in the map.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                switch (state)
                {
                    case 0:
                        state = -1;
                        position = 0;
                        // Takes the owner's key array once, when the first step runs; later steps
                        // read from that reference.
                        keys = owner.owner.keys;
                        break;
                    case 1:
                        state = -1;
                        position++;
                        break;
                    default:
                        return false;
                }

                // The bound is taken from the owner's live count on every step.
                if (position < owner.owner.count)
                {
                    currentValue = owner.owner.valueMap[keys[position]];
                    current = currentValue;
                    state = 1;
                    return true;
                }

                return false;
            }

            T1 IEnumerator<T1>.Current
            {
                [System.Diagnostics.DebuggerHidden()]
                get
                {
                    return current;
                }
            }

            [System.Diagnostics.DebuggerHidden()]
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }

            object IEnumerator.Current
            {
                [System.Diagnostics.DebuggerHidden()]
                get
                {
                    return current;
                }
            }

            [System.Diagnostics.DebuggerHidden()]
            public ValueEnumerator(int state)
            {
                this.state = state;
            }
        }
    }
}
