/*
 * Maps int keys to object values with a chained hash table kept in parallel arrays: buckets holds
 * the first slot of each chain, and for each slot colls holds the masked hash (or -1 when the slot
 * is free), hkeys the key, vals the value and nexts the next slot in its chain or in the free
 * list. put and Remove relink chains and bump version, while Cursor and the Entries enumerator
 * walk slots 0 to count-1, skip free ones, and throw once version has changed. The arrays are
 * created on the first insert when no positive capacity was given.
 */
using System;
using System.Collections;

internal class IntObjectMap
{
    private const int POSITIVE_HASH_MASK = 2147483647;

    private int[] buckets;
    private int[] colls;
    private int[] hkeys;
    private int[] nexts;
    private object[] vals;
    /// <summary>
    /// Number of slots ever handed out, freed ones included; array contents are meaningful only
    /// below this index.
    /// </summary>
    private int count;
    private int version;
    /// <summary>
    /// Head of the free-slot list threaded through nexts, -1 when empty; freecount is its length,
    /// so Count is count minus freecount.
    /// </summary>
    private int freelist;
    private int freecount;
    private EntryEnumerable entries;
    private static int defaultKey;
    private static object defaultValue;
    /// <summary>
    /// Set to null by the static constructor and returned by the indexer for a missing key, so a
    /// stored null and an absent key look the same to IsNoEntry.
    /// </summary>
    private static readonly object nullvalue;

    // Constructs a new, empty hashtable.
    public IntObjectMap() : this(0) {}

    // Constructs a new, empty hashtable with the given initial capacity.
    public IntObjectMap(int capacity) {
        Guard.abpm(capacity, LanvoDex.Actions.PdfNamedAction.b("", 15));
        if (capacity > 0) initialize(capacity);
    }

    public void Add(int key, Object value) {
        this.put(key, value, true);
    }

    // Removes all entries from this hashtable.
    public void Clear() {
        if (count == 0)return;
        clearHash(buckets);
        // Only slots below count were ever written, so clearing that prefix resets all used data;
        // buckets is reset in full to -1 because it has its own length.
        Array.Clear(colls, 0, count);
        Array.Clear(hkeys, 0, count);
        Array.Clear(nexts, 0, count);
        Array.Clear(vals, 0, count);
        freelist = -1;
        count = 0;
        freecount = 0;
        version++;
    }

    private void clearHash( int[] arr) {
		for (int i = 0; i < arr.Length; ++i) arr[i] = -1;
    }

    // Checks if this hashtable contains an entry with the given integer.
    // Runtime is O(1).
    public bool ContainsKey(int key) {
        return buckFinder(key) >= 0;
    }

    // Checks if this hashtable contains the given value.
    public bool ContainsValue(Object value) {
        // Linear scan over all slots; the colls check skips freed slots.
        for (int i = 0; i < count; i++) {
            if (colls[i] >= 0 && isEqual(vals[i], value)) return true;
        }
        return false;
    }

    public Cursor GetCursor() {
        return new Cursor(this);
    }

    private int buckFinder(int key) {
	    int hashCode, n;

	    if (buckets == null) return -1;

	    hashCode = getHash(key);
	    // The stored hash is compared first as a cheap filter before the key itself.
	    n = buckets[hashCode % buckets.Length];
	    while (n >= 0) {
	        if (colls[n] == hashCode && equals(hkeys[n], key)) return n;

	        n = nexts[n];
	    }
	    return -1;
    }

    private void initialize(int capacity) {
        int size = AngleMath.ajrf(capacity);
        buckets = new int[size];
        clearHash(buckets);
        colls = new int[size];
        hkeys = new int[size];
        nexts = new int[size];
        vals = new object[size];
        freelist = -1;
    }

    private void put(int key, Object value, bool add) {
        int i, last, hashCode;

        // Storage is created lazily on the first insert.
        if (buckets == null) initialize(0);

        hashCode = getHash(key);
        for (i = buckets[hashCode % buckets.Length]; i >= 0; i = nexts[i]) {
            if (colls[i] == hashCode && equals(hkeys[i], key)) {
                // Add passes true, so an existing key throws; the indexer setter passes false and
                // overwrites the value in place.
                if (add)
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
                vals[i] = value;
                version++;
                return;
            }
        }

        // Freed slots are reused before the arrays grow, by popping the head of the free list.
        if (freecount > 0) {
            i = freelist;
            freelist = nexts[i];
            freecount--;
        } else	{
            // Reached only when the free list is empty, so every slot below count is live when
            // expand runs.
            if (count == colls.Length) {
                expand();
            }
            i = count;
            count++;
        }

        // The bucket is computed after any expand, since expand changes buckets.Length; the new
        // slot is linked at the head of its chain.
        last = hashCode % buckets.Length;

        colls[i] = hashCode;
        nexts[i] = buckets[last];
        hkeys[i] = key;
        vals[i] = value;
        buckets[last] = i;
        version++;
    }

    private void expand() {
        int a, i, ind;
        int[] newHash, newColl, newHkey, newNext;
        Object[] newVals;

        // Rebuilds every chain in new arrays: hashes, keys and values are copied, then each slot
        // is pushed onto the head of its new bucket, which reverses slot order within a bucket.
        // This needs every slot to be live, because a freed slot's -1 hash would give a negative
        // bucket index.
        a = AngleMath.ajrf(count * 2);
        newHash = new int[a];
        clearHash(newHash);
        newColl = new int[a];
        System.Array.Copy(colls, 0, newColl, 0, count);

        newNext = new int[a];

        newHkey = new int[a];
        System.Array.Copy(hkeys, 0, newHkey, 0, count);

        newVals = new object[a];
        System.Array.Copy(vals, 0, newVals, 0, count);

        for (i = 0; i < count; i++) {
            ind = newColl[i] % a;
            newNext[i] = newHash[ind];
            newHash[ind] = i;
        }

        buckets = newHash;
        colls = newColl;
        nexts = newNext;
        hkeys = newHkey;
        vals = newVals;
    }

    // Removes an entry from this hashtable.
    public bool Remove(int key) {
        int hashCode, last, c;
        int index;

        if (buckets == null) return false;

        hashCode = getHash(key);
        last = (hashCode % buckets.Length);
        index = -1;

        // index trails c as its predecessor and stays -1 while c is the bucket head, so the unlink
        // either moves the head or bypasses c in its predecessor.
        c = buckets[last];
        while (true) {
            if (c < 0)	return false;

            if (colls[c] == hashCode && equals(hkeys[c], key))	break;

            index = c;
            c = nexts[c];
        }

        if (index < 0) {
            buckets[last] = nexts[c];
        } else {
            nexts[index] = nexts[c];
        }

        // colls of -1 flags the slot as free for ContainsValue and Cursor, and nexts is reused to
        // push the slot onto the free list; count is not lowered, so other slots keep their
        // indexes.
        colls[c] = -1;
        nexts[c] = freelist;
        hkeys[c] = defaultKey;
        vals[c] = defaultValue;
        freelist = c;
        freecount++;
        version++;
        return true;
    }

    private int getHash(int key) {
        // int.GetHashCode returns the value itself, and the mask clears the sign bit so the modulo
        // bucket index is never negative: key -1 gives 2147483647, key 5 gives 5.
        return key.GetHashCode() & POSITIVE_HASH_MASK;
    }

    private bool equals(int x, int y) {
        return x == y;
    }

    private static bool isEqual(Object obj1, Object obj2) {
        return obj1 == null ? obj2 == null : obj1.Equals(obj2);
    }

    private static Object objectForNull() {
        return null;
    }

    public static bool IsNoEntry(Object value) {
        return isEqual(value, nullvalue);
    }

    // Returns the number of elements contained in this hashtable.
    public int Count {
        get {
            return count - freecount;
        }
    }

    public System.Collections.IEnumerable Entries {
        get {
	        // Built once and cached; each GetEnumerator call still makes a fresh cursor.
	        if (entries == null)	entries = new EntryEnumerable(this);
    	    return entries;
        }
    }

    public Object this[int key] {
        get {
            int i = buckFinder(key);
            // A missing key returns nullvalue instead of throwing; ContainsKey tells a missing key
            // from a stored null.
            if (i < 0)return nullvalue;
            return vals[i];
        }
        set {
            put(key, value, false);
        }
    }

    static IntObjectMap() {
        nullvalue = objectForNull();
    }

    internal class Cursor {
        private readonly IntObjectMap ht;
        /// <summary>
        /// Snapshot of the map version at creation, never refreshed, so after any change both
        /// MoveNext and Reset throw and a new cursor is needed.
        /// </summary>
        private readonly int version;
        private int index;

        internal Cursor(IntObjectMap h) {
            ht = h;
            version = h.version;
            index = -1;
        }

        public bool MoveNext() {
            checkVersion();
            while (true) {
                index++;
                // Past the last slot, index returns to -1, which makes Key and Value throw; a
                // further MoveNext starts again from slot 0.
                if (index >= ht.count) {
                    index = -1;
                    return false;
                }
                if (ht.colls[index] >= 0) return true;
            }
		}

        public void Reset() {
            checkVersion();
            index = -1;
        }

        private void checkVersion() {
            if (version != ht.version)
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        private void checkCurrent() {
            if (index == -1)
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        /// <summary>
        /// Key and Value check only the position, not the version.
        /// </summary>
        public int Key {
            get {
                checkCurrent();
                return ht.hkeys[index];
            }
        }

        public object Value {
            get {
                checkCurrent();
                return ht.vals[index];
            }
        }
    }

    private class EntryEnumerable : System.Collections.IEnumerable
    {
        public  EntryEnumerable(IntObjectMap ht)
        {
            hashtable = ht;
        }

        #region Private Methods

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new EntryEnumerator(hashtable);
        }

        #endregion Private Methods

        #region Fields
	
        private readonly IntObjectMap hashtable;

        #endregion Fields

        #region Nested Classes

        internal class EntryEnumerator : IEnumerator
        {

            #region Internal Methods
            internal EntryEnumerator(IntObjectMap ht)
            {
                cursor = ht.GetCursor();
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                return cursor.MoveNext();
            }

            void System.Collections.IEnumerator.Reset()
            {
                cursor.Reset();
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    // Yields only each entry's value; keys are reachable only through Cursor.
                    return cursor.Value;
                }
            }
            #endregion Internal Methods
    
            #region Fields

            private readonly Cursor cursor;

            #endregion Fields
        }
        #endregion Nested Classes
    }
}
