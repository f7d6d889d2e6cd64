internal partial class StringIntTable {
    /// <summary>
    /// Holds, for each bucket, the index of the first slot in its chain, or -1 when the bucket is
    /// empty; a bucket is chosen as hash modulo this array's length.
    /// </summary>
    private int[] buckets;
    /// <summary>
    /// The stored hash per slot; the hash is never negative, so -1 is free to mark a removed slot,
    /// and scans test hashes[i] &gt;= 0 to skip such slots.
    /// </summary>
    private int[] hashes;
    /// <summary>
    /// Does two jobs: for a live slot it links to the next slot in the same bucket, and for a
    /// removed slot it links to the next free slot.
    /// </summary>
    private int[] next;
    private string[] keys;
    private int[] values;
    /// <summary>
    /// Counts slots ever used, including removed ones, so scans run to count, and the live total is
    /// count - freeCount.
    /// </summary>
    private int count;
    /// <summary>
    /// Goes up on every change, so an enumerator can detect that the table changed under it.
    /// </summary>
    private int version;
    private int freeList;
    private int freeCount;
    private bool ignoreCase;
    private EntryCollection entries;

    private static string EmptyKey;
    private static int EmptyValue;
    /// <summary>
    /// Set to int.MinValue by the static constructor; the indexer returns it for absent keys, so a
    /// stored int.MinValue cannot be told apart from a missing key.
    /// </summary>
    private static readonly int MissingValue;

    public StringIntTable() : this(0) {
    }

    public StringIntTable(int capacity) {
        sprḪ.ᜁ(capacity, LanvoDex.Actions.PdfNamedAction.b("", 17));
        // With a capacity of zero or less, the arrays stay null until the first Add, which calls
        // Initialize(0).
        if (capacity > 0) {
            Initialize(capacity);
        }
    }

    public StringIntTable(bool caseSensitive) : this() {
        ignoreCase = !caseSensitive;
    }

    public StringIntTable(int capacity, bool caseSensitive) : this(capacity) {
        ignoreCase = !caseSensitive;
    }

    public StringIntTable(StringIntTable dictionary, bool caseSensitive) : this(dictionary) {
        ignoreCase = !caseSensitive;
    }

    public void Add(string key, int value) {
        Add(key, value, true);
    }

    public void Clear() {
        // Returning early also covers a table whose arrays were never created.
        if (count == 0) {
            return;
        }

        FillBuckets(buckets);
        // Only the first count slots can hold data, so clearing further is not needed.
        System.Array.Clear(hashes, 0, count);
        System.Array.Clear(next, 0, count);
        System.Array.Clear(keys, 0, count);
        System.Array.Clear(values, 0, count);
        freeList = -1;
        count = 0;
        freeCount = 0;
        version++;
    }

    private void FillBuckets(int[] buckets) {
        for (int i = 0; i < buckets.Length; i++) {
            buckets[i] = -1;
        }
    }

    public bool ContainsKey(string key) {
        return FindEntry(key) >= 0;
    }

    public bool ContainsValue(int value) {
        // A linear scan over every used slot, since values are not hashed.
        for (int i = 0; i < count; i++) {
            if (hashes[i] >= 0 && ValuesEqual(values[i], value)) {
                return true;
            }
        }

        return false;
    }

    public KeyEnumerator GetEnumerator() {
        return new KeyEnumerator(this);
    }

    private int FindEntry(string key) {
        CheckKey(key);
        if (buckets == null) {
            return -1;
        }

        int hash = GetHash(key);
        // Walks one chain from its head; for example, hash 10 with 7 buckets starts at buckets[3].
        int i = buckets[hash % buckets.Length];
        while (i >= 0) {
            if (hashes[i] == hash && KeysEqual(keys[i], key)) {
                return i;
            }

            i = next[i];
        }

        return -1;
    }

    private void Initialize(int capacity) {
        int size = ColorMath.ᜁ(capacity);
        buckets = new int[size];
        FillBuckets(buckets);
        hashes = new int[size];
        next = new int[size];
        keys = new string[size];
        values = new int[size];
        freeList = -1;
    }

    /// <summary>
    /// With add true, a key that is already present throws; with add false, as the indexer setter
    /// uses it, the existing value is replaced.
    /// </summary>
    private void Add(string key, int value, bool add) {
        CheckKey(key);
        if (buckets == null) {
            Initialize(0);
        }

        int hash = GetHash(key);
        int i = buckets[hash % buckets.Length];
        while (i >= 0) {
            if (hashes[i] == hash && KeysEqual(keys[i], key)) {
                if (add) {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
                }

                values[i] = value;
                version++;
                return;
            }

            i = next[i];
        }

        int index;
        // A removed slot is reused before a new one is appended, which keeps count from growing
        // after removals.
        if (freeCount > 0) {
            index = freeList;
            freeList = next[index];
            freeCount--;
        }
        else {
            // Grow runs only when no free slot exists, so every one of the count slots it copies
            // is live.
            if (count == hashes.Length) {
                Grow();
            }

            index = count;
            count++;
        }

        // The bucket is computed after any Grow, because growing changes buckets.Length and the
        // bucket a hash maps to.
        int bucket = hash % buckets.Length;
        hashes[index] = hash;
        // The new slot goes in at the head of its chain.
        next[index] = buckets[bucket];
        keys[index] = key;
        values[index] = value;
        buckets[bucket] = index;
        version++;
    }

    private void Grow() {
        int size = ColorMath.ᜁ(count * 2);
        int[] newBuckets = new int[size];
        FillBuckets(newBuckets);
        int[] newHashes = new int[size];
        System.Array.Copy(hashes, 0, newHashes, 0, count);
        int[] newNext = new int[size];
        string[] newKeys = new string[size];
        System.Array.Copy(keys, 0, newKeys, 0, count);
        int[] newValues = new int[size];
        System.Array.Copy(values, 0, newValues, 0, count);

        // Rehashes every slot into the new bucket array; for example, hash 10 moves to bucket 10 %
        // size, and each chain is rebuilt front-first.
        for (int i = 0; i < count; i++) {
            int bucket = newHashes[i] % size;
            newNext[i] = newBuckets[bucket];
            newBuckets[bucket] = i;
        }

        buckets = newBuckets;
        hashes = newHashes;
        next = newNext;
        keys = newKeys;
        values = newValues;
    }

    public bool Remove(string key) {
        CheckKey(key);
        if (buckets == null) {
            return false;
        }

        int hash = GetHash(key);
        int bucket = hash % buckets.Length;
        int last = -1;
        int i = buckets[bucket];

        while (i >= 0) {
            if (hashes[i] == hash && KeysEqual(keys[i], key)) {
                // The previous slot, or the bucket head when none exists, is pointed past the
                // removed slot to unlink it.
                if (last >= 0) {
                    next[last] = next[i];
                }
                else {
                    buckets[bucket] = next[i];
                }

                // Marks the slot as removed and pushes it onto the free list, so the next Add
                // reuses it.
                hashes[i] = -1;
                next[i] = freeList;
                keys[i] = EmptyKey;
                values[i] = EmptyValue;
                freeList = i;
                freeCount++;
                version++;
                return true;
            }

            last = i;
            i = next[i];
        }

        return false;
    }

    private static void CheckKey(string key) {
        if (key == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    private int GetHash(string key) {
        if (ignoreCase) {
            // Masking with int.MaxValue clears the sign bit, so the modulo gives a valid bucket
            // and -1 never clashes with a real hash; for example, -5 becomes 2147483643.
            return GetIgnoreCaseHash(key) & int.MaxValue;
        }
        else {
            return key.GetHashCode() & int.MaxValue;
        }
    }

    public static int GetIgnoreCaseHash(string key) {
        // Case is ignored when hashing, so keys that differ only in case land in the same bucket.
        return System.StringComparer.OrdinalIgnoreCase.GetHashCode(key);
    }

    private bool KeysEqual(string first, string second) {
        if (ignoreCase) {
            return sprḪ.ᜁ(first, second);
        }
        else {
            return first.Equals(second);
        }
    }

    private static bool ValuesEqual(int first, int second) {
        return first == second;
    }

    private static int GetMissingValue() {
        return int.MinValue;
    }

    public static bool IsMissing(int value) {
        return ValuesEqual(value, MissingValue);
    }

    public int Count {
        get {
            // Removed slots still count toward count, so they are subtracted.
            return count - freeCount;
        }
    }

    public System.Collections.IEnumerable Entries {
        get {
            // Created on first use and cached; it reads the live table, so it is never stale.
            if (entries == null) {
                entries = new EntryCollection(this);
            }

            return entries;
        }
    }

    public int this[string key] {
        get {
            int index = FindEntry(key);
            if (index < 0) {
                return MissingValue;
            }

            return values[index];
        }

        set {
            // Adds the key, or replaces its value if present, and never throws on a duplicate.
            Add(key, value, false);
        }
    }

    static StringIntTable() {
        MissingValue = GetMissingValue();
    }

    /// <summary>
    /// Walks the slots in slot order and skips removed ones; it throws once the table's version
    /// differs from the one taken when it was created.
    /// </summary>
    public class KeyEnumerator {
        private readonly StringIntTable table;
        private readonly int version;
        private int index;

        internal KeyEnumerator(StringIntTable table) {
            this.table = table;
            version = table.version;
            index = -1;
        }

        public bool MoveNext() {
            CheckVersion();
            // Slots with a negative hash were removed and are skipped.
            while (++index < table.count) {
                if (table.hashes[index] >= 0) {
                    return true;
                }
            }

            // Going back to -1 at the end makes Key and Value throw once the walk is over, as they
            // do before the first MoveNext.
            index = -1;
            return false;
        }

        public void Reset() {
            CheckVersion();
            index = -1;
        }

        private void CheckVersion() {
            if (version != table.version) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
        }

        private void CheckPosition() {
            if (index == -1) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
        }

        public string Key {
            get {
                CheckPosition();
                return table.keys[index];
            }
        }

        public int Value {
            get {
                CheckPosition();
                return table.values[index];
            }
        }
    }

    /// <summary>
    /// Offers the table through the non-generic IEnumerable by wrapping a KeyEnumerator.
    /// </summary>
    private class EntryCollection : System.Collections.IEnumerable {
        private readonly StringIntTable table;

        internal EntryCollection(StringIntTable table) {
            this.table = table;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return new EntryEnumerator(table);
        }

        private class EntryEnumerator : System.Collections.IEnumerator {
            private readonly KeyEnumerator enumerator;

            internal EntryEnumerator(StringIntTable table) {
                enumerator = table.GetEnumerator();
            }

            bool System.Collections.IEnumerator.MoveNext() {
                return enumerator.MoveNext();
            }

            void System.Collections.IEnumerator.Reset() {
                enumerator.Reset();
            }

            object System.Collections.IEnumerator.Current {
                get {
                    // Yields only the key, as an object; the value is not exposed through this
                    // path.
                    return enumerator.Key;
                }
            }
        }
    }
}
