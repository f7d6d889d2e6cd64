/*
 * Keeps key/value pairs ordered by key. A sorted keys array, searched with Array.BinarySearch
 * under comparer, decides each key's position, while the Dictionary in map holds each key's value
 * and answers membership tests. Every insert, removal, clear and value change bumps version, and
 * TableEnumerator compares that against its captured copy to refuse use after the table has
 * changed. KeyList and ValueList are index-addressable views over the same table, and
 * SynchronizedTable forwards calls to an inner table while holding that table's SyncRoot lock. The
 * first count slots of keys and the entries of map must stay in step, one map entry per key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class SortedTable : IDictionary, ICloneable {
    public SortedTable() {
        keys = new object[16];
        map = new Dictionary<object, object>(16);
    }

    /// <summary>
    /// A capacity of 0 is accepted and gives an empty slot array; the first insert then grows it to
    /// 16 through Grow.
    /// </summary>
    public SortedTable(int initialCapacity) {
        if (initialCapacity < 0) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
        }
        keys = new object[initialCapacity];
        map = new Dictionary<object, object>(initialCapacity);
    }

    public SortedTable(IComparer keyComparer) : this() {
        // A null comparer leaves comparer as the parameterless constructor set it, so ordering
        // falls back to that default.
        if (keyComparer != null) {
            comparer = keyComparer;
        }
    }

    /// <summary>
    /// The chained constructors first allocate 16 slots, then EnsureCapacity resizes them; a
    /// negative value fails its count check (for example -1 &lt; 0), and 0 maps back to 16 slots.
    /// </summary>
    public SortedTable(IComparer keyComparer, int initialCapacity) : this(keyComparer) {
        EnsureCapacity(initialCapacity);
    }

    /// <summary>
    /// Passes a null comparer to the two-argument overload.
    /// </summary>
    public SortedTable(IDictionary source) : this(source, null) {
    }

    /// <summary>
    /// 获取当前集合的槽位数量
    /// </summary>
    public virtual int Capacity {
        get {
            return keys.Length;
        }
    }

    /// <summary>
    /// 设置当前集合槽位约束
    /// </summary>
    public virtual void EnsureCapacity(int newCapacity) {
        // Resizes only the keys array, since map grows on its own. Shrinking below count throws,
        // so no live key is dropped. A request of 0, which only passes when count is 0, yields a
        // fresh 16-slot array, so trimming an empty table leaves 16 slots, not 0.
        if (newCapacity == keys.Length) {
            return;
        }
        if (newCapacity < count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        if (newCapacity > 0) {
            object[] newKeys = new object[newCapacity];
            if (count > 0) {
                // Only the first count slots hold keys; the rest are null and are not copied.
                Array.Copy(keys, 0, newKeys, 0, count);
            }
            keys = newKeys;
        } else {
            keys = new object[16];
        }
    }

    /// <summary>
    /// 获取当前集合缓存数量
    /// </summary>
    public virtual int Count {
        get {
            return count;
        }
    }

    /// <summary>
    /// 获取缓存列表
    /// </summary>
    ICollection IDictionary.Keys {
        get {
            return GetKeyList();
        }
    }

    /// <summary>
    /// 获取缓存值
    /// </summary>
    ICollection IDictionary.Values {
        get {
            return GetValueList();
        }
    }

    /// <summary>
    /// 返回false 永远表示缓存没有只读
    /// </summary>
    bool IDictionary.IsReadOnly {
        get {
            return false;
        }
    }

    /// <summary>
    /// 返回false  永远表示缓存没有固定大小
    /// </summary>
    bool IDictionary.IsFixedSize {
        get {
            return false;
        }
    }

    /// <summary>
    /// 返回false 永远表示当前缓存不是线程安全修改的
    /// </summary>
    public virtual bool IsSynchronized {
        get {
            return false;
        }
    }

    /// <summary>
    /// 永远返回当前实例this对象，作为syncontroll 同步对象
    /// </summary>
    public virtual object SyncRoot {
        get {
            return this;
        }
    }

    /// <summary>
    /// 根据key获取对对应缓存的值，或者是设置对应key的缓存值
    /// </summary>
    object IDictionary.this[object key] {
        get {
            // The Dictionary indexer throws KeyNotFoundException for a missing key rather than
            // returning null.
            return map[key];
        }
        set {
            if (key == null) {
                throw new ArgumentNullException(PdfNamedAction.b("", 19));
            }
            // An existing key only has its value replaced, so its position in keys is untouched; a
            // new key goes through Add for sorted insertion, which already bumps version once
            // before the bump below.
            if (map.ContainsKey(key)) {
                map[key] = value;
            } else {
                Add(key, value);
            }
            version++;
        }
    }

    public static SortedTable Synchronized(SortedTable table) {
        if (table == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        // The wrapper locks on the inner table's SyncRoot, which for a plain SortedTable is the
        // table itself, so code that locks the original table serialises with calls made through
        // the wrapper.
        return new SynchronizedTable(table);
    }

    public virtual void Add(object key, object value) {
        if (key == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        // Duplicates are detected through map, that is by Equals and GetHashCode, while position
        // comes from comparer; the two must agree on which keys are equal.
        if (map.ContainsKey(key)) {
            throw new ArgumentException(PdfNamedAction.b("", 1));
        }
        // Example: with keys [2,5,9], adding 6 makes BinarySearch return -3, the complement of
        // insertion point 2, so ~num is 2 and 9 shifts to index 3.
        int num = Array.BinarySearch(keys, 0, count, key, comparer);
        InsertAt(~num, key, value);
    }

    public virtual void Clear() {
        // Bumping version first makes any open enumerator fail on its next check. Both storages
        // are replaced rather than emptied, which drops their references.
        version++;
        count = 0;
        keys = new object[16];
        map = new Dictionary<object, object>(16);
    }

    public virtual object Clone() {
        // Sizing the copy to count leaves no spare slots; with count 0 its array is empty, and the
        // first Add grows it to 16.
        SortedTable copy = new SortedTable(count);
        Array.Copy(keys, 0, copy.keys, 0, count);
        // Keys and values are shared with this table, not cloned; only the containers are new.
        copy.map = new Dictionary<object, object>(map);
        copy.count = count;
        copy.version = version;
        copy.comparer = comparer;
        return copy;
    }

    /// <summary>
    /// 复制一个当前集合
    /// </summary>
    public SortedTable DeepClone() {
        // Each value is cast to ICloneable and cloned, so a value not implementing it throws
        // InvalidCastException and a null value throws NullReferenceException. Keys are shared,
        // not cloned.
        int size = Count;
        SortedTable copy = new SortedTable(size + 1);
        for (int i = 0; i < size; i++) {
            object value = GetValueByIndex(i);
            value = ((ICloneable)value).Clone();
            copy.Add(GetKeyByIndex(i), value);
        }
        return copy;
    }

    public virtual bool Contains(object key) {
        // A hash lookup in map, not a binary search under comparer; Contains and ContainsKey
        // answer alike.
        return map.ContainsKey(key);
    }

    public virtual bool ContainsKey(object key) {
        return map.ContainsKey(key);
    }

    public virtual bool ContainsValue(object value) {
        // A linear scan over every value in map.
        return map.ContainsValue(value);
    }

    /// <summary>
    /// 从一个集合复制到要将元素复制到的目标 System.Array 中的数组中的指定索引位置，在这个数组中需要开始复制的位置.
    /// </summary>
    public virtual void CopyTo(Array array, int arrayIndex) {
        // Each target slot gets a DictionaryEntry, in sorted key order. Example: a 10-element
        // array with arrayIndex 7 and Count 4 has room for only 3, so the size check throws before
        // anything is written.
        if (array == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (array.Rank != 1) {
            throw new ArgumentException();
        }
        if (arrayIndex < 0) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
        }
        if (array.Length - arrayIndex < Count) {
            throw new ArgumentException();
        }
        for (int num = 0; num < Count; num++) {
            DictionaryEntry entry = new DictionaryEntry(keys[num], map[keys[num]]);
            array.SetValue((object)entry, num + arrayIndex);
        }
    }

    public virtual object GetValueByIndex(int index) {
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
        }
        // The position maps to a key through keys, and the value then comes from map.
        return map[keys[index]];
    }

    public virtual object GetKeyByIndex(int index) {
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
        }
        return keys[index];
    }

    public virtual IList GetKeyList() {
        // Created once and reused; it reads the table live, so it needs no refresh.
        if (keyList == null) {
            keyList = new KeyList(this);
        }
        return keyList;
    }

    public virtual IList GetValueList() {
        // The first call builds the list, and later calls return the same instance after calling
        // its RebuildSnapshot again, the same call its constructor makes. That list's CopyTo and
        // IndexOf read its snapshot rather than the table.
        if (valueList == null) {
            valueList = new ValueList(this);
        } else {
            valueList.RebuildSnapshot();
        }
        return valueList;
    }

    public virtual int IndexOfKey(object key) {
        if (key == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        // Example: with keys [2,5,9], searching for 6 returns -3, which is reported as -1; any
        // negative search result becomes -1.
        int index = Array.BinarySearch(keys, 0, count, key, comparer);
        if (index >= 0) {
            return index;
        }
        return -1;
    }

    public virtual int IndexOfValue(object value) {
        // Finds the first matching value in map's own enumeration order, which is not the sorted
        // key order, then looks that key up linearly in keys. With duplicate values, the index
        // returned need not be the lowest.
        object foundKey = null;
        IDictionaryEnumerator enumerator = (IDictionaryEnumerator)map.GetEnumerator();
        enumerator.Reset();
        while (enumerator.MoveNext()) {
            // The static Equals treats two nulls as equal, so a null value can be found.
            if (Equals(enumerator.Value, value)) {
                foundKey = enumerator.Key;
                break;
            }
        }
        // Keys are never null, because Add and the indexer reject null keys, so null here means no
        // value matched.
        if (foundKey != null) {
            return Array.IndexOf<object>(keys, foundKey, 0, count);
        }
        return -1;
    }

    public virtual void RemoveAt2(int index) {
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
        }
        // Decrementing first makes count the index of the last live key. Example: with count 4,
        // removing index 1 gives count 3, copies keys[2..3] down to keys[1..2], and clears
        // keys[3].
        count--;
        object key = keys[index];
        if (index < count) {
            Array.Copy(keys, index + 1, keys, index, count - index);
        }
        // Clearing the vacated slot stops the array from keeping a second reference to the key
        // that shifted down.
        keys[count] = null;
        map.Remove(key);
        version++;
    }

    public virtual void Remove(object key) {
        // A missing key is ignored silently, and a null key throws from IndexOfKey.
        int index = IndexOfKey(key);
        if (index >= 0) {
            RemoveAt2(index);
        }
    }

    public virtual void SetByIndex(int index, object value) {
        if (index < 0 || index >= count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
        }
        // Only the value changes, and the key keeps its position; the version bump still
        // invalidates open enumerators.
        map[keys[index]] = value;
        version++;
    }

    public virtual void TrimToSize() {
        // Shrinks keys to count slots; for an empty table, EnsureCapacity substitutes 16.
        EnsureCapacity(count);
    }

    public virtual IDictionaryEnumerator GetEnumerator() {
        // Mode 3 makes Current yield a DictionaryEntry. The range 0..count is fixed now, and it
        // stays valid because any later change of count also changes version.
        return new TableEnumerator(this, 0, count, 3);
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return new TableEnumerator(this, 0, count, 3);
    }

    private void InsertAt(int index, object key, object value) {
        // A full array is grown before shifting, so the copy below always has room for one more
        // key.
        if (count == keys.Length) {
            Grow(count + 1);
        }
        if (index < count) {
            // Shifts the tail right by one to open the slot at index.
            Array.Copy(keys, index, keys, index + 1, count - index);
        }
        keys[index] = key;
        map[key] = value;
        count++;
        version++;
    }

    private void Grow(int minimum) {
        // Doubles the slot count, starting at 16 from an empty array; for example, 16 full slots
        // become 32. minimum wins only when doubling gives less.
        int newCapacity = keys.Length == 0 ? 16 : keys.Length * 2;
        if (newCapacity < minimum) {
            newCapacity = minimum;
        }
        EnsureCapacity(newCapacity);
    }

    private partial class SynchronizedTable : SortedTable, ICloneable {
        /// <summary>
        /// Each locked override below forwards to table while holding syncRoot.
        /// </summary>
        internal SynchronizedTable(SortedTable inner) {
            table = inner;
            // Taking the inner table's SyncRoot means nested wrappers all share one lock object.
            syncRoot = inner.SyncRoot;
        }

        public override int Capacity {
            get {
                lock (syncRoot) {
                    return table.Capacity;
                }
            }
        }

        public override int Count {
            get {
                lock (syncRoot) {
                    return table.Count;
                }
            }
        }

        public override object SyncRoot {
            get {
                return syncRoot;
            }
        }

        public override bool IsFixedSize {
            get {
                return table.IsFixedSize;
            }
        }

        public override bool IsReadOnly {
            get {
                return table.IsReadOnly;
            }
        }

        public override bool IsSynchronized {
            get {
                // Reports true, while the plain table reports false.
                return true;
            }
        }

        public override object this[object key] {
            get {
                lock (syncRoot) {
                    return table[key];
                }
            }
            set {
                lock (syncRoot) {
                    table[key] = value;
                }
            }
        }

        public override void Add2(object key, object value) {
            lock (syncRoot) {
                table.Add(key, value);
            }
        }

        public override void Clear2() {
            lock (syncRoot) {
                table.Clear();
            }
        }

        public override object Clone2() {
            lock (syncRoot) {
                return table.Clone();
            }
        }

        public override bool Contains2(object key) {
            lock (syncRoot) {
                return table.Contains(key);
            }
        }

        public override bool ContainsKey(object key) {
            lock (syncRoot) {
                return table.ContainsKey(key);
            }
        }

        public override bool ContainsValue(object value) {
            lock (syncRoot) {
                return table.ContainsValue(value);
            }
        }

        public override void CopyTo(Array array, int index) {
            lock (syncRoot) {
                table.CopyTo(array, index);
            }
        }

        public override object GetValueByIndex(int index) {
            lock (syncRoot) {
                return table.GetValueByIndex(index);
            }
        }

        public override IDictionaryEnumerator GetEnumerator2() {
            // The lock covers only creating the enumerator. Moving through it takes no lock, and
            // it throws once the inner table's version changes.
            lock (syncRoot) {
                return table.GetEnumerator();
            }
        }

        public override object GetKeyByIndex(int index) {
            lock (syncRoot) {
                return table.GetKeyByIndex(index);
            }
        }

        public override IList GetKeyList() {
            // The returned view reads the inner table afterwards without taking syncRoot.
            lock (syncRoot) {
                return table.GetKeyList();
            }
        }

        public override IList GetValueList() {
            lock (syncRoot) {
                return table.GetValueList();
            }
        }

        public override int IndexOfKey(object key) {
            lock (syncRoot) {
                return table.IndexOfKey(key);
            }
        }

        public override int IndexOfValue(object value) {
            lock (syncRoot) {
                return table.IndexOfValue(value);
            }
        }

        public override void RemoveAt2(int index) {
            lock (syncRoot) {
                table.RemoveAt2(index);
            }
        }

        public override void Remove2(object key) {
            lock (syncRoot) {
                table.Remove(key);
            }
        }

        public override void SetByIndex(int index, object value) {
            lock (syncRoot) {
                table.SetByIndex(index, value);
            }
        }

        public override void TrimToSize() {
            lock (syncRoot) {
                table.TrimToSize();
            }
        }
    }

    private partial class TableEnumerator : IDictionaryEnumerator, ICloneable {
        /// <summary>
        /// Captures the owner's version so the checking members throw after the table changes.
        /// endIndex is exclusive, so start 0 with length 3 visits indices 0, 1 and 2.
        /// </summary>
        internal TableEnumerator(SortedTable owner, int start, int length, int enumerationMode) {
            table = owner;
            index = start;
            startIndex = start;
            endIndex = start + length;
            version = owner.version;
            mode = enumerationMode;
            positioned = false;
        }

        public object Clone() {
            // The copy keeps the same table and current position but advances independently.
            return MemberwiseClone();
        }

        object IDictionaryEnumerator.Key {
            get {
                if (version != table.version) {
                    throw new InvalidOperationException();
                }
                if (!positioned) {
                    throw new InvalidOperationException();
                }
                return key;
            }
        }

        public virtual bool MoveNext() {
            if (version != table.version) {
                throw new InvalidOperationException();
            }
            if (index < endIndex) {
                // Each step reads the key from the sorted array and its value from map, caching
                // both for Key, Value, Entry and Current.
                key = table.keys[index];
                value = table.map[key];
                index++;
                positioned = true;
                return true;
            }
            // Past the end the cached pair is cleared and positioned goes false, so reading the
            // current item then throws.
            key = null;
            value = null;
            positioned = false;
            return false;
        }

        DictionaryEntry IDictionaryEnumerator.Entry {
            get {
                if (version != table.version) {
                    throw new InvalidOperationException();
                }
                if (!positioned) {
                    throw new InvalidOperationException();
                }
                return new DictionaryEntry(key, value);
            }
        }

        public virtual object Current {
            get {
                // Unlike Key, Value and Entry, this checks only positioned and not version, so
                // after a change it returns the last cached item instead of throwing.
                if (!positioned) {
                    throw new InvalidOperationException();
                }
                // Mode 1 serves KeyList and mode 2 serves ValueList; any other value, such as the
                // 3 the table itself passes, yields a DictionaryEntry.
                if (mode == 1) {
                    return key;
                }
                if (mode == 2) {
                    return value;
                }
                return new DictionaryEntry(key, value);
            }
        }

        object IDictionaryEnumerator.Value {
            get {
                if (version != table.version) {
                    throw new InvalidOperationException();
                }
                if (!positioned) {
                    throw new InvalidOperationException();
                }
                return value;
            }
        }

        public virtual void Reset() {
            // Reset also throws after a change, so an out-of-date enumerator cannot be restarted
            // and a new one must be taken.
            if (version != table.version) {
                throw new InvalidOperationException();
            }
            index = startIndex;
            positioned = false;
            key = null;
            value = null;
        }
    }

    private partial class KeyList : IList {
        /// <summary>
        /// A live, read-only view over the table's sorted keys. Nothing is copied, so Count and the
        /// indexer follow later inserts and removals.
        /// </summary>
        internal KeyList(SortedTable owner) {
            table = owner;
        }

        public virtual int Count {
            get {
                return table.count;
            }
        }

        bool IList.IsReadOnly {
            get {
                return true;
            }
        }

        bool IList.IsFixedSize {
            get {
                return true;
            }
        }

        public virtual bool IsSynchronized {
            get {
                return table.IsSynchronized;
            }
        }

        public virtual object SyncRoot {
            get {
                return table.SyncRoot;
            }
        }

        public virtual int Add(object key) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        public virtual bool Contains(object key) {
            return table.Contains(key);
        }

        public virtual void CopyTo(Array array, int arrayIndex) {
            // A null array passes this check and reaches Array.Copy, which throws
            // ArgumentNullException.
            if (array != null && array.Rank != 1) {
                throw new ArgumentException();
            }
            // Only the first Count slots are copied, in sorted order, leaving out the unused tail.
            Array.Copy(table.keys, 0, array, arrayIndex, table.Count);
        }

        public virtual void Insert(int index, object key) {
            throw new NotSupportedException();
        }

        object IList.this[int index] {
            get {
                return table.GetKeyByIndex(index);
            }
            set {
                throw new NotSupportedException();
            }
        }

        public virtual IEnumerator GetEnumerator() {
            return new TableEnumerator(table, 0, table.Count, 1);
        }

        public virtual int IndexOf(object key) {
            if (key == null) {
                throw new ArgumentNullException(PdfNamedAction.b("", 2));
            }
            // The same binary search as IndexOfKey, using the table's comparer.
            int index = Array.BinarySearch(table.keys, 0, table.Count, key, table.comparer);
            if (index < 0) {
                return -1;
            }
            return index;
        }

        public virtual void Remove(object key) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }

    private partial class ValueList : IList {
        /// <summary>
        /// RebuildSnapshot runs before the list is handed out. Count, the indexer and the
        /// enumerator read the table live, while CopyTo and IndexOf read snapshot.
        /// </summary>
        internal ValueList(SortedTable owner) {
            table = owner;
            RebuildSnapshot();
        }

        public virtual int Count {
            get {
                return table.count;
            }
        }

        bool IList.IsReadOnly {
            get {
                return true;
            }
        }

        bool IList.IsFixedSize {
            get {
                return true;
            }
        }

        public virtual bool IsSynchronized {
            get {
                return table.IsSynchronized;
            }
        }

        public virtual object SyncRoot {
            get {
                return table.SyncRoot;
            }
        }

        public virtual int Add(object value) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        public virtual bool Contains(object value) {
            return table.ContainsValue(value);
        }

        public virtual void CopyTo(Array array, int arrayIndex) {
            if (array != null && array.Rank != 1) {
                throw new ArgumentException();
            }
            // Copies table.Count items from snapshot, not from the table.
            Array.Copy(snapshot, 0, array, arrayIndex, table.Count);
        }

        public virtual void Insert(int index, object value) {
            throw new NotSupportedException();
        }

        object IList.this[int index] {
            get {
                return table.GetValueByIndex(index);
            }
            set {
                // Writing through the view works even though IsReadOnly reports true: it replaces
                // the value at that sorted position through SetByIndex and keeps the key.
                table.SetByIndex(index, value);
            }
        }

        public virtual IEnumerator GetEnumerator() {
            return new TableEnumerator(table, 0, table.Count, 2);
        }

        public virtual int IndexOf(object value) {
            // A linear search over snapshot, limited to the table's current Count.
            return Array.IndexOf(snapshot, value, 0, table.Count);
        }

        public virtual void Remove(object value) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }
}
