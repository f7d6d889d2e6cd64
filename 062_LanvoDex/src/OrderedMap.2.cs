/*
 * Holds the nested helpers of a map that keeps its keys sorted by an IComparer in an array
 * (items), with a Dictionary beside it for values. The helpers are a lock-taking wrapper, an
 * enumerator, and key and value list views. The wrapper forwards most calls to the wrapped map
 * while holding that map's SyncRoot. The enumerator and the key view read the outer map's items
 * array and dictionary directly instead of copying them, so they show later changes. The
 * enumerator records the map's version and throws InvalidOperationException once a change has
 * raised it.
 */
using System;
using System.Collections;

internal partial class OrderedMap : System.Collections.IDictionary, System.ICloneable {
    [System.Reflection.DefaultMember("Item")]
    private partial class SynchronizedOrderedMap : OrderedMap, System.ICloneable {
        /// <summary>
        /// Uses the wrapped map's SyncRoot as its lock. For a plain OrderedMap that is the map
        /// itself, so this wrapper and any code that locks the original map's SyncRoot share one
        /// lock.
        /// </summary>
        internal SynchronizedOrderedMap(OrderedMap map) {
            inner = map;
            lockObject = map.SyncRoot;
        }

        /// <summary>
        /// Returns the wrapped map's backing-array length, which is its capacity and not its number
        /// of entries; Count gives the entries.
        /// </summary>
        public override int GetCount() {
            lock (lockObject) {
                return inner.GetCount();
            }
        }

        public override int Count {
            get {
                lock (lockObject) {
                    return inner.Count;
                }
            }
        }

        /// <summary>
        /// Hands out the shared lock so callers can hold it across several calls, for example for a
        /// whole enumeration.
        /// </summary>
        public override object SyncRoot {
            get {
                return lockObject;
            }
        }

        public override bool GetIsReadOnly() {
            return inner.GetIsReadOnly();
        }

        public override bool GetIsFixedSize() {
            return inner.GetIsFixedSize();
        }

        public override bool IsSynchronized {
            get {
                return true;
            }
        }

        public override object GetItem(object key) {
            lock (lockObject) {
                return inner.GetItem(key);
            }
        }

        public override void SetItem(object key, object value) {
            lock (lockObject) {
                inner.SetItem(key, value);
            }
        }

        /// <summary>
        /// Goes through the wrapped map's Add, so a null or duplicate key throws while the lock is
        /// held; the lock statement releases the lock as the exception leaves.
        /// </summary>
        public override void Add2(object key, object value) {
            lock (lockObject) {
                inner.Add(key, value);
            }
        }

        public override void Clear2() {
            lock (lockObject) {
                inner.Clear();
            }
        }

        /// <summary>
        /// Returns whatever the wrapped map's Clone builds, taken under the lock; for a plain
        /// OrderedMap that is a new map with no wrapper, so call Synchronized again if the copy
        /// will be shared.
        /// </summary>
        public override object Clone4() {
            lock (lockObject) {
                return inner.Clone();
            }
        }

        public override bool Contains2(object key) {
            lock (lockObject) {
                return inner.Contains(key);
            }
        }

        public override bool ContainsKey(object key) {
            lock (lockObject) {
                return inner.ContainsKey(key);
            }
        }

        public override bool ContainsValue(object value) {
            lock (lockObject) {
                return inner.ContainsValue(value);
            }
        }

        public override void CopyTo(System.Array array, int index) {
            lock (lockObject) {
                inner.CopyTo(array, index);
            }
        }

        public override object GetValueAt(int index) {
            lock (lockObject) {
                return inner.GetValueAt(index);
            }
        }

        /// <summary>
        /// Only creating the enumerator is guarded, and the lock is released on return. A caller
        /// that iterates while other threads write must hold SyncRoot for the whole loop, or
        /// MoveNext may throw when the version changes.
        /// </summary>
        public override IDictionaryEnumerator GetEnumerator2() {
            lock (lockObject) {
                return inner.GetEnumerator();
            }
        }

        public override object GetKeyAt(int index) {
            lock (lockObject) {
                return inner.GetKeyAt(index);
            }
        }

        /// <summary>
        /// The view is bound to the wrapped map, not to this wrapper, so its reads take no lock;
        /// callers should lock SyncRoot around them.
        /// </summary>
        public override IList GetKeyList() {
            lock (lockObject) {
                return inner.GetKeyList();
            }
        }

        public override IList GetValueList() {
            lock (lockObject) {
                return inner.GetValueList();
            }
        }

        public override int IndexOfKey(object key) {
            lock (lockObject) {
                return inner.IndexOfKey(key);
            }
        }

        public override int IndexOfValue(object value) {
            lock (lockObject) {
                return inner.IndexOfValue(value);
            }
        }

        /// <summary>
        /// Removes by sorted position under the lock; an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException from the wrapped map.
        /// </summary>
        public override void RemoveAt2(int index) {
            lock (lockObject) {
                inner.RemoveAt2(index);
            }
        }

        /// <summary>
        /// Forwards to Remove, which finds the key by binary search; a missing key is ignored and a
        /// null key throws.
        /// </summary>
        public override void Remove2(object key) {
            lock (lockObject) {
                inner.Remove(key);
            }
        }

        public override void SetValueAt(int index, object value) {
            lock (lockObject) {
                inner.SetValueAt(index, value);
            }
        }

        public override void TrimToSize() {
            lock (lockObject) {
                inner.TrimToSize();
            }
        }
    }

    private partial class OrderedMapEnumerator : System.Collections.IDictionaryEnumerator, System.ICloneable {
        /// <summary>
        /// Walks positions first..first+count-1 of the map's sorted key array. kind picks what
        /// Current yields: 1 gives keys, 2 gives values, and anything else gives DictionaryEntry.
        /// The version taken here is checked later, so a later Add, removal, value write or Clear
        /// makes the enumerator throw.
        /// </summary>
        internal OrderedMapEnumerator(OrderedMap map, int first, int count, int kind) {
            this.map = map;

            index = first;
            startIndex = first;
            endIndex = first + count;

            expectedVersion = map.version;
            resultKind = kind;

            // Starts before the first element; Key, Value, Entry and Current throw until MoveNext
            // succeeds.
            hasCurrent = false;
        }

        /// <summary>
        /// Shallow copy: the clone shares the map, starts from the same position and then moves on
        /// its own.
        /// </summary>
        public object Clone() {
            return MemberwiseClone();
        }

        object System.Collections.IDictionaryEnumerator.Key {
            get {
                if (expectedVersion != map.version) {
                    throw new InvalidOperationException();
                }

                if (!hasCurrent) {
                    throw new InvalidOperationException();
                }

                return currentKey;
            }
        }

        public virtual bool MoveNext() {
            if (expectedVersion != map.version) {
                throw new InvalidOperationException();
            }

            // Past the end the current pair is cleared and every further call returns false, so
            // Current throws afterwards.
            if (index >= endIndex) {
                currentKey = null;
                currentValue = null;
                hasCurrent = false;
                return false;
            }

            // The value is read from the dictionary at this step. Example: with keys [a, b], first
            // 0 and count 2, the first call yields a and leaves index at 1, and the third call
            // returns false.
            currentKey = map.items[index];
            currentValue = map.dictionary[currentKey];
            index++;
            hasCurrent = true;

            return true;
        }

        DictionaryEntry System.Collections.IDictionaryEnumerator.Entry {
            get {
                if (expectedVersion != map.version) {
                    throw new InvalidOperationException();
                }

                if (!hasCurrent) {
                    throw new InvalidOperationException();
                }

                return new DictionaryEntry(currentKey, currentValue);
            }
        }

        /// <summary>
        /// kind 1 is used by the key view, 2 by the value view, and 3 by the map's own
        /// GetEnumerator methods, which yield DictionaryEntry.
        /// </summary>
        public virtual object Current {
            get {
                if (!hasCurrent) {
                    throw new InvalidOperationException();
                }

                switch (resultKind) {
                    case 1:
                        return currentKey;
                    case 2:
                        return currentValue;
                    default:
                        return new DictionaryEntry(currentKey, currentValue);
                }
            }
        }

        object System.Collections.IDictionaryEnumerator.Value {
            get {
                if (expectedVersion != map.version) {
                    throw new InvalidOperationException();
                }

                if (!hasCurrent) {
                    throw new InvalidOperationException();
                }

                return currentValue;
            }
        }

        /// <summary>
        /// Goes back to the start position given at construction, not to zero, and still throws if
        /// the map has changed since this enumerator was created.
        /// </summary>
        public virtual void Reset() {
            if (expectedVersion != map.version) {
                throw new InvalidOperationException();
            }

            index = startIndex;

            hasCurrent = false;

            currentKey = null;
            currentValue = null;
        }
    }

    [System.Reflection.DefaultMember("Item")]
    private partial class KeyList : System.Collections.IList {
        /// <summary>
        /// Read-only live view of the keys in sorted order. It keeps only a reference to the map,
        /// so Count and indexing follow later changes.
        /// </summary>
        internal KeyList(OrderedMap map) {
            this.map = map;
        }

        public virtual int Count {
            get {
                return map.itemCount;
            }
        }

        bool System.Collections.IList.IsReadOnly {
            get {
                return true;
            }
        }

        bool System.Collections.IList.IsFixedSize {
            get {
                return true;
            }
        }

        public virtual bool IsSynchronized {
            get {
                return map.IsSynchronized;
            }
        }

        public virtual object SyncRoot {
            get {
                return map.SyncRoot;
            }
        }

        /// <summary>
        /// Structural changes are refused here; keys change only through the map.
        /// </summary>
        public virtual int Add(object value) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses the map's hash lookup instead of searching the array.
        /// </summary>
        public virtual bool Contains(object key) {
            return map.Contains(key);
        }

        public virtual void CopyTo(Array array, int arrayIndex) {
            // A multi-dimensional array is refused here; a null array passes this check and
            // Array.Copy then throws ArgumentNullException.
            if (array != null && array.Rank != 1) {
                throw new ArgumentException();
            }

            // Copies keys straight from the sorted array. Example: with 3 keys and arrayIndex 2
            // the destination needs a length of at least 5, or Array.Copy throws
            // ArgumentException.
            Array.Copy(
                map.items,
                0,
                array,
                arrayIndex,
                map.Count);
        }

        public virtual void Insert(int index, object value) {
            throw new NotSupportedException();
        }

        object System.Collections.IList.this[int index] {
            get {
                return map.GetKeyAt(index);
            }
            // Replacing a key in place could break the sort order that the binary searches depend
            // on, so writes are refused.
            set {
                throw new NotSupportedException();
            }
        }

        public virtual IEnumerator GetEnumerator() {
            return new OrderedMapEnumerator(map, 0, map.Count, 1);
        }

        /// <summary>
        /// Same search as the map's IndexOfKey: a binary search over the first Count slots with the
        /// map's comparer, with a miss reported as -1 instead of the negative insertion point.
        /// </summary>
        public virtual int IndexOf(object key) {
            if (key == null)
                throw new ArgumentNullException("key");

            int i = Array.BinarySearch(
                map.items,
                0,
                map.Count,
                key,
                map.comparer);

            if (i < 0) {
                return -1;
            }

            return i;
        }

        public virtual void Remove(object value) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }

    [System.Reflection.DefaultMember("Item")]
    private partial class ValueList : System.Collections.IList {
        /// <summary>
        /// CopyTo and IndexOf read the cache array, while Count, Contains and the indexer go
        /// straight to the map. Initialize runs once map is set, and again each time the map's
        /// GetValueList hands this view out.
        /// </summary>
        internal ValueList(OrderedMap map) {
            this.map = map;
            Initialize();
        }

        public virtual int Count {
            get {
                return map.itemCount;
            }
        }

        bool System.Collections.IList.IsReadOnly {
            get {
                return true;
            }
        }

        bool System.Collections.IList.IsFixedSize {
            get {
                return true;
            }
        }

        public virtual bool IsSynchronized {
            get {
                return map.IsSynchronized;
            }
        }

        public virtual object SyncRoot {
            get {
                return map.SyncRoot;
            }
        }

        public virtual int Add(object value) {
            throw new NotSupportedException();
        }

        public virtual void Clear() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Scans the dictionary's values with default equality, taking time in proportion to the
        /// count.
        /// </summary>
        public virtual bool Contains(object value) {
            return map.ContainsValue(value);
        }

        public virtual void CopyTo(Array array, int arrayIndex) {
            if (array != null && array.Rank != 1) {
                throw new ArgumentException();
            }

            // Copies the first Count entries of the cache array instead of reading the dictionary.
            Array.Copy(
                cache,
                0,
                array,
                arrayIndex,
                map.Count);
        }

        public virtual void Insert(int index, object value) {
            throw new NotSupportedException();
        }

        object System.Collections.IList.this[int index] {
            get {
                return map.GetValueAt(index);
            }
            // Writes are allowed even though IsReadOnly returns true. They replace the value at
            // that sorted position and raise the map's version, which makes open enumerators
            // throw.
            set {
                map.SetValueAt(index, value);
            }
        }

        public virtual IEnumerator GetEnumerator() {
            return new OrderedMapEnumerator(map, 0, map.Count, 2);
        }

        /// <summary>
        /// Gives the position of the first of the first Count cached slots that equals value, or
        /// -1.
        /// </summary>
        public virtual int IndexOf(object value) {
            return Array.IndexOf(
                cache,
                value,
                0,
                map.Count);
        }

        public virtual void Remove(object value) {
            throw new NotSupportedException();
        }

        public virtual void RemoveAt(int index) {
            throw new NotSupportedException();
        }
    }
}
