/// <summary>
/// Maps keys to values up to a set capacity and discards the least recently used quarter when full.
/// Entries sit in a dictionary keyed by CacheKey wrappers that carry a last-access time. Lookups
/// pass the bare key, which matches because a wrapper hashes like its key and counts an equal bare
/// key as equal. Find, used by GetValue, ContainsKey and Add, refreshes that time on every hit, and
/// Evict sorts the wrappers by it to find the oldest.
/// </summary>
internal class LruCache<TKey, TValue> {
    /// <summary>
    /// Declared with object keys so that a bare TKey can look up an entry stored under its CacheKey
    /// wrapper.
    /// </summary>
    private System.Collections.Generic.Dictionary<object, LruCache<TKey, TValue>.CacheEntry<TKey, TValue>> entries;
    private int capacity = 1024;
    public LruCache() : this(1024) {
    }
    public LruCache(int capacity) {
        entries = new System.Collections.Generic.Dictionary<object, LruCache<TKey, TValue>.CacheEntry<TKey, TValue>>();
        this.capacity = capacity;
    }
    /// <summary>
    /// A hit refreshes the entry's access time, so even a ContainsKey check counts as a use.
    /// </summary>
    private LruCache<TKey, TValue>.CacheEntry<TKey, TValue> Find(TKey key) {
        LruCache<TKey, TValue>.CacheEntry<TKey, TValue> entry = null;
        if (this.entries.ContainsKey(key))
            entry = this.entries[key];
        if (entry != null) {
            entry.GetKey().Touch();
            return entry;
        }
        return null;
    }
    public TValue GetValue(TKey key) {
        LruCache<TKey, TValue>.CacheEntry<TKey, TValue> entry = this.Find(key);
        if (entry != null) {
            return entry.GetValue();
        }
        throw new System.Collections.Generic.KeyNotFoundException();
    }
    public void Assign(TKey key, TValue value) {
        this.Add(key, value);
    }
    public bool ContainsKey(TKey key) {
        LruCache<TKey, TValue>.CacheEntry<TKey, TValue> entry = this.Find(key);
        if (entry == null)
            return false;
        return true;
    }
    public void Clear() {
        this.entries.Clear();
    }
    public int ItemCount() {
        return this.entries.Count;
    }
    /// <summary>
    /// Sorting puts the wrappers in order of last access, oldest first, and the first quarter of
    /// the capacity is removed: with capacity 1024 that is 256 entries. The cast truncates, so a
    /// capacity below 4 removes none. Wrappers touched at the same clock reading compare equal, and
    /// their order after the sort is not fixed.
    /// </summary>
    private void Evict() {
        LruCache<TKey, TValue>.CacheKey<TKey>[] keys = new LruCache<TKey, TValue>.CacheKey<TKey>[this.entries.Keys.Count];
        this.entries.Keys.CopyTo(keys, 0);
        System.Array.Sort(keys);
        int num = (int)(this.capacity * 0.25);
        int num2 = 0;
        while (num2 < num) {
            this.entries.Remove(keys[num2]);
            num2++;
        }
    }
    /// <summary>
    /// An existing key gets its value replaced and its time refreshed with no eviction. Only a new
    /// key can trigger Evict, which runs before the insert while the count is at or above capacity.
    /// </summary>
    public void Add(TKey key, TValue value) {
        LruCache<TKey, TValue>.CacheEntry<TKey, TValue> entry = this.Find(key);
        if (entry != null) {
            entry.SetValue(value);
            return;
        }
        if (this.entries.Count >= this.capacity) {
            this.Evict();
        }
        LruCache<TKey, TValue>.CacheKey<TKey> cacheKey = new LruCache<TKey, TValue>.CacheKey<TKey>(key);
        entry = new LruCache<TKey, TValue>.CacheEntry<TKey, TValue>(cacheKey, value);
        this.entries[cacheKey] = entry;
    }
    /// <summary>
    /// The hash code is taken once in the constructor, so a stored key must not change its hash
    /// while cached.
    /// </summary>
    internal class CacheKey<TItem> : System.IEquatable<LruCache<TKey, TValue>.CacheKey<TItem>>, System.IEquatable<TItem>, System.IComparable<LruCache<TKey, TValue>.CacheKey<TItem>> {
        private TItem item = default(TItem);
        private int hashCode;
        private System.DateTime lastAccess;
        public CacheKey(TItem item) {
            if (item == null) {
                throw new System.ArgumentNullException("item");
            }
            this.hashCode = item.GetHashCode();
            this.item = item;
            this.lastAccess = System.DateTime.Now;
        }
        public TItem GetKey() {
            return this.item;
        }
        public void Touch() {
            this.lastAccess = System.DateTime.Now;
        }
        public override int GetHashCode() {
            return this.hashCode;
        }
        public bool Equals(TItem other) {
            return this.GetKey().Equals(other);
        }
        bool System.IEquatable<LruCache<TKey, TValue>.CacheKey<TItem>>.Equals(LruCache<TKey, TValue>.CacheKey<TItem> other) {
            return this.GetKey().Equals(other.GetKey());
        }
        public override bool Equals(object obj) {
            if (obj is TItem) {
                return this.Equals((TItem)obj);
            }
            if (obj is LruCache<TKey, TValue>.CacheKey<TItem>) {
                return ((System.IEquatable<LruCache<TKey, TValue>.CacheKey<TItem>>)this).Equals((LruCache<TKey, TValue>.CacheKey<TItem>)obj);
            }
            return false;
        }
        /// <summary>
        /// Compares only last-access times, which is the order Evict's sort relies on.
        /// </summary>
        public int CompareTo(LruCache<TKey, TValue>.CacheKey<TItem> other) {
            return this.lastAccess.CompareTo(other.lastAccess);
        }
    }
    internal class CacheEntry<TEntryKey, TEntryValue> {
        private LruCache<TKey, TValue>.CacheKey<TEntryKey> key;
        private TEntryValue value = default(TEntryValue);
        public CacheEntry(LruCache<TKey, TValue>.CacheKey<TEntryKey> key, TEntryValue value) {
            this.key = key;
            this.value = value;
        }
        public LruCache<TKey, TValue>.CacheKey<TEntryKey> GetKey() {
            return this.key;
        }
        public TEntryValue GetValue() {
            return this.value;
        }
        public void SetValue(TEntryValue value) {
            this.value = value;
        }
    }
}
