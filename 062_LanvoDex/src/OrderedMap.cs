/*
 * Implements a non-generic IDictionary that keeps its keys sorted by an IComparer in a growable
 * array (items, with itemCount slots in use), while a Dictionary maps each key to its value. Add
 * binary-searches items for the insertion point and Insert moves later keys up, so position-based
 * reads follow comparer order, not insertion order. Each Add, removal, value write and Clear
 * raises version, which the enumerators check. The array and dictionary must hold the same keys;
 * single-key removal keeps them matched through RemoveAt2.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Reflection.DefaultMember("Item")]
internal partial class OrderedMap : IDictionary, ICloneable {
    /// <summary>
    /// Starts with 16 slots; growth doubles from there.
    /// </summary>
    public OrderedMap() {
        items = new object[16];
        dictionary = new Dictionary<object, object>(16);
    }

    /// <summary>
    /// A capacity of 0 is allowed: the first Add finds the array full, and IncreaseCapacity goes to
    /// 16 slots.
    /// </summary>
    public OrderedMap(int init_capacity) {
        if (init_capacity < 0)
            throw new ArgumentOutOfRangeException("init_capacity");

        items = new object[init_capacity];
        dictionary = new Dictionary<object, object>(init_capacity);
    }

    /// <summary>
    /// A null comparer is ignored, and the field keeps its current value.
    /// </summary>
    public OrderedMap(IComparer comparer) : this() {
        if (comparer != null)
            this.comparer = comparer;
    }

    /// <summary>
    /// Builds the default 16-slot map first and then resizes; a negative capacity throws from
    /// SetCapacity and 0 resets to 16 slots.
    /// </summary>
    public OrderedMap(IComparer comparer, int capacity) : this(comparer) {
        SetCapacity(capacity);
    }

    public OrderedMap(IDictionary dictionary) : this(dictionary, null) { }

    /// <summary>
    /// Returns the backing array's length, which is its capacity and not the number of entries.
    /// </summary>
    public virtual int GetCount() {
        return items.Length;
    }

    /// <summary>
    /// Resizes only the key array; the dictionary is not touched.
    /// </summary>
    public virtual void SetCapacity(int value) {
        if (value == items.Length) {
            return;
        }

        // Shrinking below the entry count would lose keys, so it throws; because itemCount is
        // never negative, a negative value also ends here.
        if (value < itemCount) {
            throw new ArgumentOutOfRangeException("value");
        }

        // A request for 0, which only reaches here when the map is empty, gives a new 16-slot
        // array, so TrimToSize on an empty map leaves 16 slots.
        if (value > 0) {
            object[] tmp_array = new object[value];

            if (itemCount > 0) {
                Array.Copy(items, 0, tmp_array, 0, itemCount);
            }

            items = tmp_array;
        } else {
            items = new object[16];
        }
    }

    public virtual int Count {
        get { return itemCount; }
    }

    ICollection IDictionary.Keys {
        get { return GetKeyList(); }
    }

    ICollection IDictionary.Values {
        get { return GetValueList(); }
    }

    bool IDictionary.IsReadOnly {
        get { return false; }
    }

    bool IDictionary.IsFixedSize {
        get { return false; }
    }

    public virtual bool IsSynchronized {
        get { return false; }
    }

    public virtual object SyncRoot {
        get { return this; }
    }

    object IDictionary.this[object key] {
        // Reads go straight to the dictionary, so a missing key throws KeyNotFoundException and a
        // null key throws ArgumentNullException.
        get { return dictionary[key]; }
        set {
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            // A new key goes through Add so it lands at its sorted position; an existing key keeps
            // its position and only its value changes.
            if (!dictionary.ContainsKey(key)) {
                Add(key, value);
            } else {
                dictionary[key] = value;
            }

            version++;
        }
    }

    public static OrderedMap Synchronized(OrderedMap table) {
        if (table == null)
            throw new ArgumentNullException("table");

        return new SynchronizedOrderedMap(table);
    }

    public virtual void Add(object key, object value) {
        if (key == null) {
            throw new ArgumentNullException("key");
        }

        if (dictionary.ContainsKey(key)) {
            throw new ArgumentException("An element with the same key already exists.");
        }

        // On a miss BinarySearch returns the bitwise complement of the insertion point, and ~i
        // turns it back. Example: keys [a, c] and key b give -2, and ~(-2) = 1 puts b between
        // them.
        int i = Array.BinarySearch(items, 0, itemCount, key, comparer);

        Insert(~i, key, value);
    }

    /// <summary>
    /// Puts in new 16-slot stores instead of emptying the old ones, and raises version so open
    /// enumerators throw.
    /// </summary>
    public virtual void Clear() {
        version++;
        itemCount = 0;
        items = new object[16];
        dictionary = new Dictionary<object, object>(16);
    }

    /// <summary>
    /// Shallow copy: keys and value references are shared, the capacity equals the current count,
    /// and version and comparer are carried over.
    /// </summary>
    public virtual object Clone() {
        OrderedMap new_table = new OrderedMap(itemCount);

        Array.Copy(items, 0, new_table.items, 0, itemCount);

        new_table.dictionary = new Dictionary<object, object>(dictionary);
        new_table.itemCount = itemCount;
        new_table.version = version;
        new_table.comparer = comparer;

        return new_table;
    }

    /// <summary>
    /// Each value is cloned through ICloneable, so each value must be non-null and implement it, or
    /// the cast or call throws. Keys are shared and added again with Add; a capacity of count + 1
    /// keeps the array from growing during the loop.
    /// </summary>
    public OrderedMap CloneDeep() {
        int count = Count;

        OrderedMap new_table = new OrderedMap(count + 1);

        for (int i = 0; i < count; i++) {
            var key = GetKeyAt(i);
            var value = GetValueAt(i);

            value = ((ICloneable)value).Clone();

            new_table.Add(key, value);
        }

        return new_table;
    }

    public virtual bool Contains(object key) {
        return dictionary.ContainsKey(key);
    }

    public virtual bool ContainsKey(object key) {
        return dictionary.ContainsKey(key);
    }

    public virtual bool ContainsValue(object value) {
        return dictionary.ContainsValue(value);
    }

    public virtual void CopyTo(Array array, int arrayIndex) {
        int i;

        if (array == null) {
            throw new ArgumentNullException("array");
        }

        if (array.Rank != 1) {
            throw new ArgumentException();
        }

        if (arrayIndex < 0) {
            throw new ArgumentOutOfRangeException("arrayIndex");
        }

        // Example: with 3 entries and arrayIndex 2 the array needs a length of at least 5.
        if ((array.Length - arrayIndex) < Count) {
            throw new ArgumentException();
        }

        // Writes DictionaryEntry pairs in sorted key order, looking up each value by its key.
        for (i = 0; i < Count; i++) {
            var entry = new DictionaryEntry(items[i], dictionary[items[i]]);

            array.SetValue(entry, (i + arrayIndex));
        }
    }

    public virtual object GetValueAt(int index) {
        if (index < 0 || index >= itemCount)
            throw new ArgumentOutOfRangeException("index");

        return dictionary[items[index]];
    }

    public virtual object GetKeyAt(int index) {
        if (index < 0 || index >= itemCount)
            throw new ArgumentOutOfRangeException("index");

        return items[index];
    }

    /// <summary>
    /// The key view is created once and reused; it reads the map live.
    /// </summary>
    public virtual IList GetKeyList() {
        if (keysView == null) {
            keysView = new KeyList(this);
        }

        return keysView;
    }

    /// <summary>
    /// The value view is reused, but Initialize runs again on each request.
    /// </summary>
    public virtual IList GetValueList() {
        if (valuesView == null) {
            valuesView = new ValueList(this);
        } else {
            valuesView.Initialize();
        }

        return valuesView;
    }

    public virtual int IndexOfKey(object key) {
        if (key == null)
            throw new ArgumentNullException("key");

        int index = Array.BinarySearch(
            items,
            0,
            itemCount,
            key,
            comparer);

        if (index < 0) {
            return -1;
        }

        return index;
    }

    /// <summary>
    /// Finds the first key whose value Equals the argument in the dictionary's own enumeration
    /// order, then looks that key up in the sorted array. If several keys share the value, the
    /// dictionary's order decides which one is found; no match gives -1.
    /// </summary>
    public virtual int IndexOfValue(object value) {
        object key = null;
        IDictionaryEnumerator enu = dictionary.GetEnumerator();
        enu.Reset();

        while (enu.MoveNext()) {
            if (enu.Value.Equals(value)) {
                key = enu.Key;
                break;
            }
        }

        if (key == null) {
            return -1;
        }

        return Array.IndexOf(items, key, 0, itemCount);
    }

    public virtual void RemoveAt2(int index) {
        if (index < 0 || index >= itemCount)
            throw new ArgumentOutOfRangeException("index");

        // The count drops first, so itemCount - index is exactly the number of keys after the
        // removed one. Example: with 4 keys and index 1, itemCount becomes 3 and items[2..3] move
        // to [1..2].
        itemCount--;

        object s = items[index];

        if (index < itemCount) {
            Array.Copy(items, index + 1, items, index, itemCount - index);
        }

        // The freed last slot is cleared so the array holds no stale reference, and the saved key
        // s removes the matching dictionary entry.
        items[itemCount] = null;
        dictionary.Remove(s);
        version++;
    }

    /// <summary>
    /// A null key throws from IndexOfKey; a key that is not present is ignored.
    /// </summary>
    public virtual void Remove(object key) {
        int i = IndexOfKey(key);

        if (i >= 0) {
            RemoveAt2(i);
        }
    }

    public virtual void SetValueAt(int index, object value) {
        if (index < 0 || index >= itemCount)
            throw new ArgumentOutOfRangeException("index");

        // Only the value changes; the key's sorted position stays the same.
        dictionary[items[index]] = value;

        version++;
    }

    /// <summary>
    /// Shrinks the array to the entry count; an empty map gets 16 slots, as SetCapacity does.
    /// </summary>
    public virtual void TrimToSize() {
        SetCapacity(itemCount);
    }

    public virtual IDictionaryEnumerator GetEnumerator() {
        return new OrderedMapEnumerator(this, 0, itemCount, 3);
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return new OrderedMapEnumerator(this, 0, itemCount, 3);
    }

    /// <summary>
    /// Expects index to be the sorted position found by Add and key to be absent.
    /// </summary>
    private void Insert(int index, object key, object value) {
        if (itemCount == items.Length) {
            IncreaseCapacity(itemCount + 1);
        }

        if (index < itemCount) {
            // Moves the key at index and all keys after it up by one to free the slot. Example:
            // inserting b at 1 into [a, c] moves c to 2.
            Array.Copy(items, index, items, index + 1, itemCount - index);
        }

        items[index] = key;
        dictionary[key] = value;

        itemCount++;
        version++;
    }

    /// <summary>
    /// Doubles the array, or goes to 16 from 0, but never below minimum. Example: a full 16-slot
    /// array grows to 32.
    /// </summary>
    private void IncreaseCapacity(int minimum) {
        int new_capacity;

        if (items.Length == 0) {
            new_capacity = 16;
        } else {
            new_capacity = items.Length * 2;
        }

        if (new_capacity < minimum) {
            new_capacity = minimum;
        }

        SetCapacity(new_capacity);
    }
}
