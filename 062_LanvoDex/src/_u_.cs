/*
 * Two in-memory caches live here. FontCache2 sorts PdfMigr10 objects into groups; the first member
 * of each group, compared with Equals, stands for the whole group. It also keeps two font-keyed
 * dictionaries that only ClearAll(true) empties. TimedCache maps keys to values up to a capacity
 * and wraps each stored key with its last access time. Every lookup refreshes that time, and
 * adding a new key to a full cache first drops the least recently used quarter of capacity.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class FontCache2
{
    /// <summary>
    /// Each inner list is one group; element 0 is the representative that GetBucket compares
    /// against, and later members are added by Intern.
    /// </summary>
    private List<List<object>> _data;

    private Dictionary<Font, int> _fontData;

    private Dictionary<Font, byte[]> _embeddedData;

    internal FontCache2()
    {
        _data = new List<List<object>>();
        _embeddedData = new Dictionary<Font, byte[]>();
    }

    private List<object> GetBucket(int index)
    {
        return _data[index];
    }

    /// <summary>
    /// Created on first access, so _fontData can still be null when ClearAll runs, which is why it
    /// is null-checked there.
    /// </summary>
    internal Dictionary<Font, int> FontIds => _fontData ?? (_fontData = new Dictionary<Font, int>());

    internal Dictionary<Font, byte[]> FontData => _embeddedData;

    /// <summary>
    /// Returns the earlier representative of migrator's group, or null when migrator starts a new
    /// group; for example, interning a and then b where b.Equals(a) returns null and then a.
    /// </summary>
    public PdfMigr10 Intern(PdfMigr10 migrator)
    {
        PdfMigr10 migr10 = null;
        List<object> bucket = GetBucket(migrator);
        if (bucket == null)
        {
            bucket = AddBucket();
        }
        else if (bucket.Count > 0)
        {
            migr10 = (PdfMigr10)bucket[0];
        }
        // List.Contains compares with Equals, so a member equal to one already in the bucket is
        // not added a second time.
        if (!bucket.Contains(migrator))
        {
            bucket.Add(migrator);
        }
        return migr10;
    }

    public bool HasGroup(PdfMigr10 migrator)
    {
        return migrator != null && GetBucket(migrator) != null;
    }

    public int GroupCount(PdfMigr10 migrator)
    {
        int num = 0;
        if (migrator == null)
        {
            return num;
        }
        List<object> bucket = GetBucket(migrator);
        if (bucket != null)
        {
            num = bucket.Count;
        }
        return num;
    }

    public void Remove(PdfMigr10 migrator)
    {
        if (migrator == null)
        {
            return;
        }
        List<object> bucket = GetBucket(migrator);
        if (bucket != null)
        {
            bucket.Remove(migrator);
            // An emptied bucket is dropped so that later scans in GetBucket don't visit it.
            if (bucket.Count == 0)
            {
                RemoveBucket(bucket);
            }
        }
    }

    public void Clear()
    {
        ClearAll(false);
    }

    /// <summary>
    /// Group buckets are always emptied; the font id and embedded-byte dictionaries are kept unless
    /// includeEmbeddedData is true, which is the only difference from Clear.
    /// </summary>
    public void ClearAll(bool includeEmbeddedData)
    {
        if (_data != null)
        {
            int i = 0;
            for (int count = _data.Count; i < count; i++)
            {
                List<object> list = _data[i];
                list.Clear();
            }
            _data.Clear();
        }
        if (includeEmbeddedData)
        {
            if (_fontData != null)
            {
                _fontData.Clear();
            }
            if (_embeddedData != null)
            {
                _embeddedData.Clear();
            }
        }
    }

    private List<object> AddBucket()
    {
        List<object> list = new List<object>();
        _data.Add(list);
        return list;
    }

    /// <summary>
    /// Linear scan that matches migrator against each bucket's first element using migrator.Equals,
    /// removing empty buckets it meets; a null migrator or no match yields null.
    /// </summary>
    private List<object> GetBucket(PdfMigr10 migrator)
    {
        List<object> list = null;
        if (migrator == null)
        {
            return list;
        }
        for (int i = 0; i < _data.Count; i++)
        {
            List<object> list2 = _data[i];
            if (list2.Count <= 0)
            {
                RemoveBucket(list2);
                continue;
            }
            PdfMigr10 first = (PdfMigr10)list2[0];
            if (migrator.Equals(first))
            {
                list = list2;
                break;
            }
        }
        return list;
    }

    private void RemoveBucket(List<object> bucket)
    {
        if (bucket != null)
        {
            _data.Remove(bucket);
        }
    }
}

internal class TimedCache<TKey, TValue>
{
    /// <summary>
    /// Keyed by object so that entries stored under a TimestampedKey can be found with a bare TKey:
    /// the wrapper reports the raw key's hash, and its Equals accepts a TKey.
    /// </summary>
    private Dictionary<object, CacheEntry<TKey, TValue>> _data;

    public TValue this[TKey key]
    {
        get
        {
            CacheEntry<TKey, TValue> entry = FindEntry(key);
            if (entry != null)
            {
                return entry.Value;
            }
            throw new KeyNotFoundException();
        }
        set
        {
            AddOrUpdate(key, value);
        }
    }

    public int Count => _data.Count;

    public TimedCache()
        : this(1024)
    {
    }

    /// <summary>
    /// Entry count at which AddOrUpdate evicts; both constructors set it, and the parameterless one
    /// uses 1024.
    /// </summary>
    private int _capacity = 1024;

    public TimedCache(int capacity)
    {
        _data = new Dictionary<object, CacheEntry<TKey, TValue>>();

        _capacity = capacity;
    }

    private CacheEntry<TKey, TValue> FindEntry(TKey key)
    {
        if (!_data.ContainsKey(key))
        {
            return null;
        }
        CacheEntry<TKey, TValue> val = _data[key];
        if (val == null)
        {
            return null;
        }
        // Refreshing the access time here means indexer reads, ContainsKey and updates all count
        // as use and keep the entry away from eviction.
        val.Key.Touch();
        return val;
    }

    public void AddOrUpdate(TKey key, TValue value)
    {
        CacheEntry<TKey, TValue> val = FindEntry(key);
        if (val == null)
        {
            // Eviction runs only when a new key is inserted; updating an existing key never
            // removes anything.
            if (_data.Count >= _capacity)
            {
                EvictOldest();
            }
            TimestampedKey<TKey> presentValue = new TimestampedKey<TKey>(key);
            val = new CacheEntry<TKey, TValue>(presentValue, value);
            // Stored under the wrapper rather than the raw key, so the entry carries its own
            // timestamp.
            _data[presentValue] = val;
        }
        else
        {
            val.Value = value;
        }
    }

    private void EvictOldest()
    {
        // The keys are copied first because the dictionary can't be changed while its key
        // collection is being enumerated.
        TimestampedKey<TKey>[] array = new TimestampedKey<TKey>[_data.Keys.Count];
        _data.Keys.CopyTo(array, 0);
        // CompareTo orders by last access, so the least recently used keys come first.
        Array.Sort(array);
        // With capacity 1024 this removes the 256 oldest entries, leaving 768 before the new one
        // is added; below a capacity of 4 the product truncates to 0 and nothing is removed.
        int num = (int)(_capacity * 0.25);
        for (int i = 0; i < num; i++)
        {
            _data.Remove(array[i]);
        }
    }

    public bool ContainsKey(TKey key)
    {
        CacheEntry<TKey, TValue> val = FindEntry(key);
        if (val == null)
        {
            return false;
        }
        return true;
    }

    public void Clear()
    {
        _data.Clear();
    }

    internal class TimestampedKey<TItem> : IEquatable<TimestampedKey<TItem>>, IEquatable<TItem>, IComparable<TimestampedKey<TItem>>
    {
        private int _hashCode;
        private DateTime _lastAccess;
        private TItem _key = default(TItem);

        public TimestampedKey(TItem key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
            }
            // The hash is taken once from the raw key, so the dictionary finds this wrapper under
            // the same bucket as a lookup with the bare key.
            _hashCode = key.GetHashCode();
            _key = key;
            _lastAccess = DateTime.Now;
        }

        public TItem Key
        {
            get
            {
                return _key;
            }
        }

        public void Touch()
        {
            _lastAccess = DateTime.Now;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public bool Equals(TItem other)
        {
            return Key.Equals(other);
        }

        public bool KeyEquals(TimestampedKey<TItem> other)
        {
            return Key.Equals(other.Key);
        }

        bool IEquatable<TimestampedKey<TItem>>.Equals(TimestampedKey<TItem> other)
        {
            return KeyEquals(other);
        }

        public override bool Equals(object obj)
        {
            if (obj is TimestampedKey<TItem>)
            {
                return KeyEquals((TimestampedKey<TItem>)obj);
            }
            if (obj is TItem)
            {
                return Equals((TItem)obj);
            }
            return false;
        }

        /// <summary>
        /// Earlier access sorts first; only the timestamps are compared, never the keys.
        /// </summary>
        public int CompareTo(TimestampedKey<TItem> other)
        {
            return _lastAccess.CompareTo(other._lastAccess);
        }
    }

    /// <summary>
    /// AddOrUpdate can replace Value in place, which keeps the same key wrapper and its timestamp.
    /// </summary>
    internal class CacheEntry<TEntryKey, TEntryValue>
    {
        private TimestampedKey<TEntryKey> _key;
        private TEntryValue _value = default(TEntryValue);

        public CacheEntry(TimestampedKey<TEntryKey> key, TEntryValue value)
        {
            _key = key;
            _value = value;
        }

        public TimestampedKey<TEntryKey> Key
        {
            get
            {
                return _key;
            }
        }

        public TEntryValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}
