/*
 * Keeps key/value pairs in two stores: a hash dictionary for lookup by key, and a key array kept
 * in sorted order for positional and ordered access by binary search with the stored comparer.
 * Every change keeps both stores holding the same set of keys, and most changes bump a version
 * counter (bxs) that the nested enumerators compare against to detect changes made while they
 * iterate. KeyList is a live read-only view over the sorted key array. ValueList holds a copy of
 * the values ordered by key, rebuilt each time it is fetched again. PairEnumerator walks a range
 * of the sorted array and yields pairs. The non-generic IDictionary members wrap the typed ones,
 * but Keys, Values, the enumerator and the pair CopyTo partly come straight from the hash
 * dictionary and so follow its order, not the sorted order.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class SortedArrayDictionary<T0, T1> : global::System.Collections.Generic.IDictionary<T0, T1>, global::System.Collections.IDictionary
where T0 : global::System.IComparable {

    [SpecialName]
    public virtual int Capacity() {
        // This is the length of the key array, which can exceed the number of entries held in bxr.
        return bxp.Length;
    }

    [SpecialName]
    public virtual void Resize(int newSize) {
        T0[] newKeys = default;
        // Asking for the current size returns early without allocating.
        if (newSize != bxp.Length) {
            // Shrinking below the entry count would drop keys, so it is rejected.
            if (newSize < bxr) {
                throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 10));
            }
            // A size of zero or less gets past the check above only when no entries are held, and
            // it yields a fresh 16-slot array rather than an empty one.
            if (newSize > 0) {
                newKeys = new T0[newSize];
                if (bxr > 0) {
                    // Only the first bxr slots hold keys, so only they are copied.
                    Array.Copy(bxp, 0, newKeys, 0, bxr);
                }
            } else {
                bxp = new T0[16];
                return;
            }
        } else {
            return;
        }
        bxp = newKeys;
    }

    public virtual int Count {
        get {
            return bxr;
        }
    }

    [SpecialName]
    public virtual global::System.Collections.Generic.IList<T0> GetKeyView() {
        return GetKeyList();
    }

    [SpecialName]
    public virtual global::System.Collections.Generic.IList<T1> GetValueView() {
        return GetValueList();
    }

    public virtual bool IsReadOnly {
        get {
            return false;
        }
    }

    bool global::System.Collections.IDictionary.IsFixedSize {
        get {
            return false;
        }
    }

    public virtual bool IsSynchronized {
        get {
            return false;
        }
    }

    public virtual object SyncRoot {
        get {
            return this;
        }
    }

    T1 global::System.Collections.Generic.IDictionary<T0, T1>.this[T0 key] {
        get {
            // A missing key yields default(T1) here instead of throwing, because TryGetValue
            // leaves the out value at its default.
            T1 result; bxq.TryGetValue(key, out result);
            return result;
        }
        set {
            if (key != null) {
                // An existing key only needs its value replaced, because its position in the
                // sorted array does not change.
                if (bxq.ContainsKey(key)) {
                    bxq[key] = value;
                } else {
                    Add(key, value);
                }
            } else {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 5));
            }
            // Every set bumps the version, on top of the bump that InsertAt makes on the Add path,
            // so any open enumerator is invalidated.
            bxs++;
        }
    }

    public SortedArrayDictionary() {
        bxp = new T0[16];
        bxq = new global::System.Collections.Generic.Dictionary<T0, T1>(16);
        // For T0 constrained to IComparable, the default comparer orders keys through CompareTo.
        bxt = global::System.Collections.Generic.Comparer<T0>.Default;
    }

    public SortedArrayDictionary(int capacity) {
        if (capacity >= 0) {
            // A capacity of 0 is allowed, and the first insert then grows the array to 16 through
            // EnsureCapacity.
            bxp = new T0[capacity];
            bxq = new global::System.Collections.Generic.Dictionary<T0, T1>(capacity);
            bxt = global::System.Collections.Generic.Comparer<T0>.Default;
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 2));
        }
    }

    public SortedArrayDictionary(global::System.Collections.Generic.IComparer<T0> comparer) : this() {
        // A null comparer keeps the default set by this().
        if (comparer != null) {
            bxt = comparer;
        }
    }

    public SortedArrayDictionary(
    global::System.Collections.Generic.IComparer<T0> comparer,
    int capacity)
    : this(comparer) {
        // Resize runs on the 16-slot array made by this(), so a capacity of 16 changes nothing and
        // a capacity of 0 still ends with 16 slots.
        this.Resize(capacity);
    }

    public SortedArrayDictionary(global::System.Collections.Generic.IDictionary<T0, T1> dictionary)
    : this(dictionary, (global::System.Collections.Generic.IComparer<T0>)null) {
    }

    public virtual void Add(
    T0 key,
    T1 value) {
        int index;

        if (key != null) {
        } else {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 11));
        }

        // Duplicates are found through the hash dictionary, and this check also guarantees that
        // the binary search below misses.
        if (!bxq.ContainsKey(key)) {
        } else {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 11));
        }

        // When the key is absent, BinarySearch returns the complement of the insertion point. For
        // keys [2,5,9], adding 7 returns ~2, so InsertAt gets 2 and the array becomes [2,5,7,9].
        index = Array.BinarySearch(bxp, 0, bxr, key, bxt);
        this.InsertAt(~index, key, value);
    }

    public virtual void Clear() {
        // Clear bumps the version so open enumerators fail, and it returns to 16 slots rather than
        // keeping the current capacity.
        bxs++;
        bxr = 0;
        bxp = new T0[16];
        bxq = new global::System.Collections.Generic.Dictionary<T0, T1>(16);
    }

    public virtual object Clone2() {
        SortedArrayDictionary<T0, T1> copy;
        // The copy's array is sized to the entry count, so its first insert will grow it.
        copy = new SortedArrayDictionary<T0, T1>(bxr);
        Array.Copy(bxp, 0, copy.bxp, 0, bxr);
        // The copy gets its own hash dictionary filled from this one, so adding or removing
        // entries in either leaves the other unchanged, while the value objects themselves are
        // shared.
        copy.bxq = new global::System.Collections.Generic.Dictionary<T0, T1>(bxq);
        copy.bxr = bxr;
        copy.bxs = bxs;
        copy.bxt = bxt;
        return copy;
    }

    public SortedArrayDictionary<T0, T1> DeepCopy() {
        int count = this.Count;

        // MemberwiseClone copies every field, including the comparer and the version. The storage
        // fields are then replaced so the copy shares no arrays or dictionaries with this
        // instance.
        SortedArrayDictionary<T0, T1> copy = ((SortedArrayDictionary<T0, T1>)this.MemberwiseClone());
        T0 key;
        T1 value;

        copy.bxp = new T0[count];
        copy.bxq = new global::System.Collections.Generic.Dictionary<T0, T1>(count);
        // The cached views hold a reference to the original owner, so they are cleared and the
        // copy creates its own on demand.
        copy.bxu = null;
        copy.bxv = null;
        copy.bxr = 0;

        // Keys come out in sorted order, so each Add on the copy lands at the end of its array
        // without shifting.
        for (int i = 0; i < count; i++) {
            key = this.GetKeyAt(i);
            value = bxq[key];

            Spire.CompoundFile.Doc.ICloneable cloneable =
                     value as global::Spire.CompoundFile.Doc.ICloneable;

            // Values that implement this ICloneable are cloned, and all other values are shared
            // with the original.
            if (cloneable != null) {
                value = ((T1)cloneable.Clone());
            }

            copy.Add(key, value);
        }

        return copy;
    }

    public virtual bool HasKey(T0 key) {
        return bxq.ContainsKey(key);
    }

    public virtual bool ContainsKey(T0 key) {
        return bxq.ContainsKey(key);
    }

    public virtual bool ContainsValue(T1 value) {
        // This scans all values in the hash dictionary, so its cost grows with the entry count.
        return bxq.ContainsValue(value);
    }

    public virtual void CopyTo(Array array, int arrayIndex) {
        if (array != null) {
        } else {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 2));
        }

        if (array.Rank == 1) {
        } else {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 2));
        }

        if (arrayIndex >= 0) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 2));
        }

        // Example: an array of length 10 with arrayIndex 8 leaves 2 slots, so Count 3 throws.
        if (array.Length - arrayIndex >= Count) {
        } else {
            throw new ArgumentException();
        }

        global::System.Collections.Generic.KeyValuePair<T0, T1> pair;

        // Pairs are written in sorted key order, with each value looked up through its key.
        for (int i = 0; i < Count; i++) {
            pair = new global::System.Collections.Generic.KeyValuePair<T0, T1>(bxp[i], bxq[bxp[i]]);
            array.SetValue(pair, i + arrayIndex);
        }
    }

    public virtual T1 GetValueAt(int index) {
        if (index >= 0) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 15));
        }

        // Valid positions run from 0 to bxr-1, and slots past bxr up to the capacity are never
        // read.
        if (index < bxr) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 15));
        }

        // The value is found through the key stored at that sorted position.
        return bxq[bxp[index]];
    }

    public virtual T0 GetKeyAt(int index) {
        if (index >= 0) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18));
        }

        if (index < bxr) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18));
        }

        return bxp[index];
    }

    public virtual global::System.Collections.Generic.IList<T0> GetKeyList() {
        // The KeyList is created once and cached, and it reads the owner's live fields, so it
        // needs no refresh.
        if (bxu == null) {
            bxu = new SortedArrayDictionary<T0, T1>.KeyList(this);
        }
        return bxu;
    }

    public virtual global::System.Collections.Generic.IList<T1> GetValueList() {
        // The cached ValueList holds a copy of the values, so it is rebuilt every time it is
        // fetched.
        if (bxv != null) {
            bxv.RebuildSorted();
        } else {
            bxv = new SortedArrayDictionary<T0, T1>.ValueList(this);
        }

        return bxv;
    }

    public virtual int IndexOfKey(T0 key) {
        int index;

        if (key != null) {
        } else {
            throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 15));
        }

        // A negative result, meaning not found, is turned into -1 below rather than returned as
        // the complemented insertion point.
        index = Array.BinarySearch(bxp, 0, bxr, key, bxt);

        if (index >= 0) {
            return index;
        }

        return -1;
    }

    public virtual int IndexOfValue(T1 value) {
        object foundKey = null;
        // The generic dictionary enumerator is boxed and used through the non-generic
        // IDictionaryEnumerator interface.
        global::System.Collections.IDictionaryEnumerator enumerator =
                                 (global::System.Collections.IDictionaryEnumerator)bxq.GetEnumerator();
        enumerator.Reset();

        // The first match is taken in hash dictionary order, so with duplicate values the result
        // is the position of that key, which need not be the lowest sorted position holding the
        // value.
        while (enumerator.MoveNext()) {
            if (enumerator.Value.Equals(value)) {
                foundKey = enumerator.Key;
                break;
            }
        }

        // Add rejects null keys, so a null here means no value matched.
        if (foundKey == null) {
            return -1;
        }

        // Array.IndexOf finds the key's slot with a linear search using Equals.
        return Array.IndexOf((Array)bxp, foundKey, 0, bxr);
    }

    public virtual void RemoveAtIndex(int index) {
        if (index >= 0) {
            if (index < bxr) {
                // The count drops first so that bxr - index is the number of keys after the
                // removed slot. Example: with 4 keys, removing index 1 makes bxr 3 and moves the 2
                // keys at slots 2 and 3 down to slots 1 and 2.
                bxr--;
                T0 key = bxp[index];
                if (index < bxr)
                    Array.Copy(bxp, index + 1, bxp, index, bxr - index);
                // The vacated last slot is cleared so the array no longer references the removed
                // key.
                bxp[bxr] = default(T0);

                bxq.Remove(key);
                bxs++;
            } else {
                throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 12));
            }
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 12));
        }
    }

    public virtual bool RemoveKey(T0 key) {
        // IndexOfKey throws for a null key, so RemoveKey and both Remove overloads do too.
        int index = this.IndexOfKey(key);

        if (index >= 0) {
            this.RemoveAtIndex(index);
            return true;
        }
        return false;
    }

    bool global::System.Collections.Generic.IDictionary<T0, T1>.Remove(T0 key) {
        return this.RemoveKey(key);
    }

    public virtual void SetValueAt(int index, T1 value) {
        if (index >= 0) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 4));
        }

        if (index < bxr) {
        } else {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 4));
        }

        // Only the value changes, so the sorted array is untouched, yet the version bump still
        // invalidates open enumerators.
        bxq[bxp[index]] = value;
        bxs++;
    }

    public virtual void TrimExcess() {
        // The capacity becomes the entry count, and with no entries the rule in Resize leaves 16
        // slots.
        Resize(bxr);
    }

    public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<T0, T1>> GetEnumerator() {
        return new SortedArrayDictionary<T0, T1>.PairEnumerator(this, 0, bxr);
    }

    private void InsertAt(
    int index,
    T0 key,
    T1 value) {
        // The array grows only when every slot is used.
        if (bxr == bxp.Length) {
            this.EnsureCapacity(bxr + 1);
        }

        // Later keys shift one slot right to open the insertion point, and appending at the end
        // skips the copy.
        if (index < bxr)
            Array.Copy(bxp, index, bxp, index + 1, bxr - index);

        bxp[index] = key;
        bxq[key] = value;
        bxr++;
        bxs++;
    }

    private void EnsureCapacity(int minimum) {
        int newCapacity;
        if (bxp.Length != 0) {
            // The capacity doubles, for example from 16 to 32, and an empty array starts at 16. If
            // that is still below minimum, minimum is used.
            newCapacity = bxp.Length * 2;
        } else {
            newCapacity = 16;
        }

        if (newCapacity < minimum) {
            newCapacity = minimum;
        }

        this.Resize(newCapacity);
    }

    public void AddObject(
    object key,
    object value) {
        // Direct casts mean an argument of the wrong type throws InvalidCastException before Add
        // runs its checks.
        T0 typedKey = (T0)key;
        T1 typedValue = (T1)value;

        this.Add(typedKey, typedValue);
    }

    void global::System.Collections.IDictionary.Add(object key, object value) {
        this.AddObject(key, value);
    }

    public bool ContainsKeyObject(object key) {
        bool result;
        // A key of another type, including null, reports false rather than throwing.
        if (key is T0) {
            T0 typedKey = (T0)key;
            result = ContainsKey(typedKey);
        } else {
            result = false;
        }
        return result;
    }

    bool global::System.Collections.IDictionary.Contains(object key) {
        return this.ContainsKeyObject(key);
    }

    global::System.Collections.IDictionaryEnumerator global::System.Collections.IDictionary.GetEnumerator() {
        // Non-generic enumeration comes from the hash dictionary, so it follows the dictionary's
        // order, not the sorted order.
        return ((global::System.Collections.IDictionary)bxq).GetEnumerator();
    }

    global::System.Collections.ICollection global::System.Collections.IDictionary.Keys {
        get {
            // Like the enumerator above, these keys follow the hash dictionary's order.
            return bxq.Keys;
        }
    }

    public void RemoveObject(object key) {
        // A key of another type is ignored without an error.
        if (key is T0) {
            this.RemoveKey((T0)key);
        }
    }

    void global::System.Collections.IDictionary.Remove(object key) {
        this.RemoveObject(key);
    }

    global::System.Collections.ICollection global::System.Collections.IDictionary.Values {
        get {
            return bxq.Values;
        }
    }

    object global::System.Collections.IDictionary.this[object key] {
        get {
            T1 missing; object result;
            if (key is T0) {
                // This goes through the generic indexer, so a missing key yields a boxed
                // default(T1).
                T1 found = ((global::System.Collections.Generic.IDictionary<T0, T1>)this)[(T0)key];

                result = ((object)found);
            } else {
                // A key of another type, including null, yields a boxed default rather than an
                // exception.
                missing = default(T1);
                result = ((object)missing);
            }
            return result;
        }
        // The casts throw InvalidCastException for wrong types, and a null reference-type key
        // reaches the generic setter's ArgumentNullException.
        set {
            ((global::System.Collections.Generic.IDictionary<T0, T1>)this)[(T0)key] = (T1)value;
        }
    }

    global::System.Collections.Generic.ICollection<T0> global::System.Collections.Generic.IDictionary<T0, T1>.Keys {
        get {
            // Generic Keys returns the sorted KeyList, while generic Values below returns the hash
            // dictionary's values in its own order.
            return this.GetKeyView();
        }
    }

    public bool TryGetValue(T0 key, out T1 value) {
        return bxq.TryGetValue(key, out value);
    }

    global::System.Collections.Generic.ICollection<T1> global::System.Collections.Generic.IDictionary<T0, T1>.Values {
        get {
            return bxq.Values;
        }
    }

    public void Add(global::System.Collections.Generic.KeyValuePair<T0, T1> item) {
        // Going through the typed Add applies the null and duplicate checks.
        this.Add(item.Key, item.Value);
    }

    /// <summary>
    /// This copies from the hash dictionary, so pairs are in its order and its own bounds checks
    /// apply.
    /// </summary>
    public void CopyTo(
    global::System.Collections.Generic.KeyValuePair<T0, T1>[] array,
    int arrayIndex) {
        ((global::System.Collections.Generic.ICollection<
            global::System.Collections.Generic.KeyValuePair<T0, T1>
        >)bxq).CopyTo(array, arrayIndex);
    }

    public bool Remove(global::System.Collections.Generic.KeyValuePair<T0, T1> item) {
        // The entry is removed by key alone, and the value in item is not compared.
        return this.RemoveKey(item.Key);
    }

    private partial class PairEnumerator : global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<T0, T1>>,
   global::Spire.CompoundFile.Doc.ICloneable {

        /// <summary>
        /// The enumerator stores the owner's version at creation. It covers the window from start
        /// up to start+length, and start is also kept so Reset can return to it.
        /// </summary>
        internal PairEnumerator(
        SortedArrayDictionary<T0, T1> owner,
        int start,
        int length) {
            bxw = owner;
            bxz = start;
            bya = start;
            // The end is exclusive: start 0 with length 3 visits indexes 0, 1 and 2.
            byb = start + length;
            ᜆ = bxw.bxs;
            ᜇ = false;
        }

        public void Dispose() {
            return;
        }

        public object Clone() {
            // The clone is a shallow copy that shares the owner but advances on its own from the
            // same position.
            return (object)this.MemberwiseClone();
        }

        [SpecialName]
        public virtual T0 CurrentKey() {
            // The version is checked before the position, so a changed owner throws even when the
            // enumerator is positioned.
            if (ᜆ == bxw.bxs) {
            } else {
                throw new global::System.InvalidOperationException();
            }
            if (ᜇ) {
                return bxx;
            }
            throw new global::System.InvalidOperationException();
        }

        public virtual bool MoveNext() {
            if (ᜆ == bxw.bxs) {
                if (bxz < byb) {
                    // The key is read from the sorted array and its value from the hash dictionary
                    // before the index advances.
                    bxx = bxw.bxp[bxz];
                    bxy = bxw.bxq[bxx];
                    bxz++;
                    ᜇ = true;
                    return true;
                } else {
                    // Past the end, the current pair is cleared and the enumerator is left
                    // unpositioned. The index stays at the end, so later calls keep returning
                    // false.
                    bxx = default(T0);
                    bxy = default(T1);
                    ᜇ = false;
                    return false;
                }
            } else {
                throw new global::System.InvalidOperationException();
            }
        }

        [SpecialName]
        public virtual global::System.Collections.Generic.KeyValuePair<T0, T1> CurrentPair() {
            if (ᜆ == bxw.bxs) {
                if (ᜇ) {
                } else {
                    throw new global::System.InvalidOperationException();
                }
                return new global::System.Collections.Generic.KeyValuePair<T0, T1>(bxx, bxy);
            } else {
                throw new global::System.InvalidOperationException();
            }
        }

        global::System.Collections.Generic.KeyValuePair<T0, T1>
        global::System.Collections.Generic.IEnumerator<
        global::System.Collections.Generic.KeyValuePair<T0, T1>
        >.Current {
            get {
                // Unlike CurrentPair, this checks only the position and not the version, so it
                // returns the pair read by the last MoveNext.
                if (!ᜇ) {
                    throw new global::System.InvalidOperationException();
                }
                return new global::System.Collections.Generic.KeyValuePair<T0, T1>(
                           bxx,
                           bxy
                       );
            }
        }

        object global::System.Collections.IEnumerator.Current {
            get {
                if (!ᜇ) {
                    throw new global::System.InvalidOperationException();
                }
                return (object)(new global::System.Collections.Generic.KeyValuePair<T0, T1>(
                                    bxx,
                                    bxy
                                ));
            }
        }

        [SpecialName]
        public virtual object CurrentValue() {
            if (ᜆ == bxw.bxs) {
                if (ᜇ) {
                } else {
                    throw new global::System.InvalidOperationException();
                }
                // The value is returned boxed.
                return (object)bxy;
            } else {
                throw new global::System.InvalidOperationException();
            }
        }

        public virtual void Reset() {
            // Reset needs an unchanged version and goes back to the start of the window, which
            // need not be 0.
            if (ᜆ == bxw.bxs) {
            } else {
                throw new global::System.InvalidOperationException();
            }
            bxz = bya;
            ᜇ = false;
            bxx = default(T0);
            bxy = default(T1);
        }
    }

    private partial class KeyEnumerator : global::System.Collections.Generic.IEnumerator<T0> {

        public KeyEnumerator(SortedArrayDictionary<T0, T1> owner) {
            // An index of -1 means the enumerator is before the first key.
            byd = -1;
            if (owner != null) {
            } else {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 9));
            }
            byc = owner;
            ᜂ = byc.bxs;
        }

        T0 global::System.Collections.Generic.IEnumerator<T0>.Current {
            get {
                if (ᜂ == byc.bxs) {
                    if (byd < 0) {
                        throw new InvalidOperationException();
                    }
                } else {
                    throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 6));
                }

                // The index is also checked against the owner's current count.
                if (byd < byc.bxr) {
                } else {
                    throw new InvalidOperationException();
                }

                return byc.bxp[byd];
            }
        }

        public void Dispose() {
            return;
        }

        object global::System.Collections.IEnumerator.Current {
            get {
                if (byd >= 0) {
                } else {
                    throw new InvalidOperationException();
                }

                if (byd >= byc.bxr) {
                    throw new InvalidOperationException();
                }

                if (ᜂ == byc.bxs) {
                } else {
                    throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 12));
                }

                return (object)byc.bxp[byd];
            }
        }

        public bool MoveNext() {
            // From -1 the index starts at 0, and stepping past the count puts it back at -1. After
            // MoveNext returns false, a further call therefore starts again at 0.
            if (ᜂ == byc.bxs) {
                if (byd >= 0) {
                    byd++;
                } else {
                    byd = 0;
                }
                if (byd >= byc.bxr) {
                    byd = -1;
                }
                return byd >= 0;
            }
            throw new global::System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 10));
        }

        public void Reset() {
            if (ᜂ == byc.bxs) {
            } else {
                throw new global::System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 12));
            }
            // Like MoveNext, Reset requires the owner's version to be unchanged.
            byd = -1;
        }
    }

    [DefaultMember("Item")]
    private partial class KeyList : global::System.Collections.Generic.IList<T0> {

        internal KeyList(SortedArrayDictionary<T0, T1> owner) {
            // The list copies nothing, so Count and the items reflect changes to the owner made
            // after it was created.
            this.bye = owner;
        }

        public virtual int Count {
            get {
                return bye.bxr;
            }
        }

        public virtual bool IsReadOnly {
            get {
                // Every member that would change the list throws NotSupportedException, including
                // the indexer setter.
                return true;
            }
        }

        [SpecialName]
        public virtual bool IsFixedSize() {
            return true;
        }

        [SpecialName]
        public virtual bool IsSynchronized2() {
            return bye.IsSynchronized;
        }

        [SpecialName]
        public virtual object SyncRoot2() {
            return bye.SyncRoot;
        }

        public void Add(T0 key) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        public virtual bool Contains(T0 key) {
            return bye.ContainsKey(key);
        }

        public virtual void CopyTo(T0[] array, int arrayIndex) {
            if (array == null) {
                // A null array throws ArgumentException here, and Array.Copy performs the
                // remaining bounds and index checks.
                throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 14));
            }
            // Keys are copied in sorted order.
            Array.Copy(bye.bxp, 0, array, arrayIndex, bye.Count);
        }

        public virtual void
        CopyToArray(Array array, int arrayIndex) {
            if (array != null) {
                if (array.Rank != 1) {
                    throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 5));
                }
            } else {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 5));
            }

            Array.Copy(bye.bxp, 0, array, arrayIndex, bye.Count);
        }

        public virtual void Insert(int index, T0 key) {
            throw new global::System.NotSupportedException();
        }

        T0 global::System.Collections.Generic.IList<T0>.this[int index] {
            get {
                return bye.GetKeyAt(index);
            }
            set {
                throw new NotSupportedException();
            }
        }

        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
            return (
                       new SortedArrayDictionary<T0, T1>.KeyEnumerator(bye)
                   );
        }

        public global::System.Collections.Generic.IEnumerator<T0> GetEnumerator() {
            return (
                       new SortedArrayDictionary<T0, T1>.KeyEnumerator(bye)
                   );
        }

        public virtual int IndexOf(T0 key) {
            int index;

            if (key != null) {
            } else {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 14));
            }

            // This is the same binary search as the owner's IndexOfKey, and a miss gives -1.
            index = Array.BinarySearch(
                      bye.bxp,
                      0,
                      bye.Count,
                      key,
                      bye.bxt);

            if (index >= 0) {
                return index;
            }

            return -1;
        }

        public bool Remove(T0 key) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }

    [DefaultMember("Item")]
    private partial class ValueList : global::System.Collections.Generic.IList<T1> {

        internal ValueList(SortedArrayDictionary<T0, T1> owner) {
            this.byf = owner;
            // The values are copied as soon as the view is created.
            this.RebuildSorted();
        }

        /// <summary>
        /// RebuildSorted copies keys and values out of the hash dictionary, then sorts the keys and
        /// carries the values along. Example: if the dictionary holds b:2 then a:1, the copies are
        /// [b,a] and [2,1], and after sorting byg is [1,2].
        /// </summary>
        public virtual void RebuildSorted() {
            int count = byf.Count;
            byg = new T1[count];

            // A Dictionary enumerates Keys and Values in the same order, so the two copies line up
            // position by position before the sort.
            byf.bxq.Values.CopyTo(byg, 0);
            T0[] keys = new T0[count];

            byf.bxq.Keys.CopyTo(keys, 0);

            // Array.Sort with an items array moves each value together with its key, using the
            // owner's comparer.
            Array.Sort(keys, byg, byf.bxt);
        }

        public virtual int Count {
            get {
                // Count is read live, while byg holds the values from the last rebuild.
                return byf.bxr;
            }
        }

        public virtual bool IsReadOnly {
            get {
                return true;
            }
        }

        [SpecialName]
        public virtual bool IsFixedSize() {
            return true;
        }

        [SpecialName]
        public virtual bool IsSynchronized3() {
            return byf.IsSynchronized;
        }

        [SpecialName]
        public virtual object SyncRoot3() {
            return byf.SyncRoot;
        }

        public virtual void Add(T1 value) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        public virtual bool Contains(T1 value) {
            return byf.ContainsValue(value);
        }

        public virtual void CopyTo(T1[] array, int arrayIndex) {
            if (array != null) {
                if (array.Rank == 1) {
                } else {
                    throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 4));
                }
            } else {
                throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 4));
            }

            Array.Copy(byg, 0, array, arrayIndex, byf.Count);
        }

        public virtual void CopyToArray(Array array, int arrayIndex) {
            if (array != null) {
                if (array.Rank == 1) {
                } else {
                    throw new ArgumentException();
                }
            }

            Array.Copy(byg, 0, array, arrayIndex, byf.Count);
        }

        public virtual void Insert(int index, T1 value) {
            throw new global::System.NotSupportedException();
        }

        T1 global::System.Collections.Generic.IList<T1>.this[int index] {
            get {
                // The indexer reads live values from the owner, while enumeration, IndexOf and
                // CopyTo read the copy in byg.
                return byf.GetValueAt(index);
            }
            set {
                // Writes go through to the owner and bump its version, but byg keeps the old value
                // until the next GetValueList.
                byf.SetValueAt(index, value);
            }
        }

        public virtual global::System.Collections.Generic.IEnumerator<T1> GetEnumerator() {
            // Enumeration runs over the copied array and does not check the owner's version.
            return ((global::System.Collections.Generic.IEnumerable<T1>)byg).GetEnumerator();
        }

        public virtual int IndexOf(T1 value) {
            // This is a linear search using default equality over the copy, and it returns the
            // first match in key order.
            return Array.IndexOf(byg, value, 0, byf.Count);
        }

        public virtual bool Remove(T1 value) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }
}
