/*
 * Maps non-null object keys to double values using a chained hash table held in parallel arrays.
 * buckets holds the first entry index of each bucket, and hashCodes, nextEntries, keys and values
 * hold the data for each entry. Removed slots get a hash code of -1 and go onto a free list, which
 * insertion reuses before it appends. A version counter changes on each mutation, so
 * EntryEnumerator and the non-generic Entries view built on it throw once the map changes under
 * them. Looking up an absent key returns double.MinValue, and IsMissing detects that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class ObjectDoubleMap
{
	private const int NoIndex = -1;

	/// <summary>
	/// Holds the first entry index of each bucket, or -1 for an empty bucket; stays null until the
	/// first Initialize.
	/// </summary>
	private int[] buckets;

	private int[] hashCodes;

	/// <summary>
	/// Links entries within a bucket chain; in a removed slot it links the free list instead.
	/// </summary>
	private int[] nextEntries;

	private object[] keys;

	private double[] values;

	/// <summary>
	/// Marks how many slots have ever been used, freed ones included; slots at or beyond it are
	/// never read.
	/// </summary>
	private int entryCount;

	private int version;

	/// <summary>
	/// Points to the first slot of the free list, or is -1; freeCount holds the list's length.
	/// </summary>
	private int freeList;

	private int freeCount;

	private ObjectDoubleMap.EntryCollection entries;

	private static object emptyKey;

	private static double emptyValue;

	private static readonly double missingValue;

	public ObjectDoubleMap()
		: this(0)
	{
	}

    /// <summary>
    /// A capacity of 0 leaves the arrays null, so allocation waits until the first insert.
    /// </summary>
    public ObjectDoubleMap(int capacity)
    {
        GeneralUtils.RequireNonNegative(capacity, "{luyallvgv{iykz");
        if (capacity > 0)
        {
            this.Initialize(capacity);
        }
    }

    public void Set(object key, double value)
	{
		// Passes add as true, so a key that is already present makes Insert throw
		// InvalidOperationException instead of overwriting it; the indexer setter overwrites.
		this.Insert(key, value, true);
	}

    public void Clear()
    {
        // Returns early when no slot was ever used, which also covers buckets still being null;
        // the version stays unchanged in that case.
        if (this.entryCount == 0)
        {
            return;
        }
        this.FillWithNoIndex(this.buckets);
        // Only the first entryCount slots can hold data, so nothing beyond them needs clearing.
        Array.Clear(this.hashCodes, 0, this.entryCount);
        Array.Clear(this.nextEntries, 0, this.entryCount);
        Array.Clear(this.keys, 0, this.entryCount);
        Array.Clear(this.values, 0, this.entryCount);
        this.freeList = -1;
        this.entryCount = 0;
        this.freeCount = 0;
        this.version++;
    }

    private void FillWithNoIndex(int[] array)
    {
        int num = array.Length;
        for (int i = 0; i < num; i++)
        {
            array[i] = -1;
        }
    }

    public bool ContainsKey(object key)
    {
        return this.FindEntry(key) >= 0;
    }

    public bool ContainsValue(double value)
    {
        for (var i = 0; i < this.entryCount; i++)
        {
            // Skips freed slots, whose hash code is -1; because the comparison uses ==, a NaN
            // value is never found.
            if (this.hashCodes[i] >= 0 && ValuesEqual(this.values[i], value))
            {
                return true;
            }
        }
        return false;
    }

    public EntryEnumerator GetEnumerator()
    {
        return new EntryEnumerator(this);
    }

    private int FindEntry(object key)
    {
        // Returns the entry index or -1, walking the bucket's chain and comparing the cached hash
        // before calling Equals.
        CheckKeyNotNull(key);
        if (this.buckets == null)
        {
            return -1;
        }
        var num = this.GetKeyHash(key);
        var num2 = this.buckets[num % this.buckets.Length];
        while (num2 >= 0)
        {
            if (this.hashCodes[num2] == num && this.KeysEqual(this.keys[num2], key))
            {
                return num2;
            }
            num2 = this.nextEntries[num2];
        }
        return -1;
    }

    private void Initialize(int capacity)
    {
        int num = MathUtil2.ajqu(capacity);
        this.buckets = new int[num];
        this.FillWithNoIndex(this.buckets);
        this.hashCodes = new int[num];
        this.nextEntries = new int[num];
        this.keys = new object[num];
        this.values = new double[num];
        this.freeList = -1;
    }

    private void Insert(object key, double value, bool add)
    {
        CheckKeyNotNull(key);
        if (this.buckets == null)
        {
            this.Initialize(0);
        }
        var num = this.GetKeyHash(key);
        // The hash is non-negative, so the remainder is a valid bucket index.
        var num2 = num % this.buckets.Length;
        var num3 = -1;
        for (int i = this.buckets[num2]; i >= 0; i = this.nextEntries[i])
        {
            if (this.hashCodes[i] == num && this.KeysEqual(this.keys[i], key))
            {
                num3 = i;
                break;
            }
        }
        if (num3 >= 0)
        {
            if (add)
            {
                throw new InvalidOperationException();
            }
            this.values[num3] = value;
            this.version++;
            return;
        }
        if (this.freeCount > 0)
        {
            // Takes the most recently freed slot first, because the free list is last-in,
            // first-out.
            num3 = this.freeList;
            this.freeList = this.nextEntries[num3];
            this.freeCount--;
        }
        else
        {
            // Resize runs only on this branch, where freeCount is 0, so every slot it copies is
            // live.
            if (this.entryCount == this.hashCodes.Length)
            {
                this.Resize();
                // The bucket count has changed, so the bucket index has to be recomputed before
                // the new entry is linked.
                num2 = num % this.buckets.Length;
            }
            num3 = this.entryCount;
            this.entryCount++;
        }
        this.hashCodes[num3] = num;
        // Puts the new entry at the head of its bucket's chain.
        this.nextEntries[num3] = this.buckets[num2];
        this.keys[num3] = key;
        this.values[num3] = value;
        this.buckets[num2] = num3;
        this.version++;
    }

    private void Resize()
    {
        int num = MathUtil2.ajqu(this.entryCount * 2);
        int[] array = new int[num];
        this.FillWithNoIndex(array);
        int[] array2 = new int[num];
        Array.Copy(this.hashCodes, 0, array2, 0, this.entryCount);
        int[] array3 = new int[num];
        object[] array4 = new object[num];
        Array.Copy(this.keys, 0, array4, 0, this.entryCount);
        double[] array5 = new double[num];
        Array.Copy(this.values, 0, array5, 0, this.entryCount);
        // Rebuilds every chain from the cached hashes, because bucket positions depend on the new
        // length; GetHashCode is not called again.
        for (var i = 0; i < this.entryCount; i++)
        {
            var num2 = array2[i] % num;
            array3[i] = array[num2];
            array[num2] = i;
        }
        this.buckets = array;
        this.hashCodes = array2;
        this.nextEntries = array3;
        this.keys = array4;
        this.values = array5;
    }

    public bool Remove(object key)
    {
        CheckKeyNotNull(key);
        if (this.buckets == null)
        {
            return false;
        }
        var num = this.GetKeyHash(key);
        var num2 = num % this.buckets.Length;
        var num3 = -1;
        var num4 = this.buckets[num2];
        while (num4 >= 0)
        {
            if (this.hashCodes[num4] == num && this.KeysEqual(this.keys[num4], key))
            {
                break;
            }
            num3 = num4;
            num4 = this.nextEntries[num4];
        }
        if (num4 < 0)
        {
            return false;
        }
        // A match at the head of the chain is unlinked through buckets; otherwise it is unlinked
        // through the previous entry's nextEntries.
        if (num3 < 0)
        {
            this.buckets[num2] = this.nextEntries[num4];
        }
        else
        {
            this.nextEntries[num3] = this.nextEntries[num4];
        }
        // -1 hides the slot from enumeration and ContainsValue, and nextEntries now pushes the
        // slot onto the free list.
        this.hashCodes[num4] = -1;
        this.nextEntries[num4] = this.freeList;
        this.keys[num4] = emptyKey;
        this.values[num4] = emptyValue;
        this.freeList = num4;
        this.freeCount++;
        this.version++;
        return true;
    }

    private static void CheckKeyNotNull(object key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("{lhyowytz{hm{Jwt");
        }
    }

    private int GetKeyHash(object key)
    {
        // Clears the sign bit so that the modulo in bucket lookups is non-negative; for example, a
        // hash of -5 becomes 2147483643.
        return key.GetHashCode() & int.MaxValue;
    }

    private bool KeysEqual(object first, object second)
    {
        return first.Equals(second);
    }

    private static bool ValuesEqual(double first, double second)
    {
        return first == second;
    }

    private static double GetMissingValue()
    {
        return double.MinValue;
    }

    public static bool IsMissing(double value)
    {
        return ValuesEqual(value, ObjectDoubleMap.missingValue);
    }

    public int Count
    {
        get
        {
            // Freed slots remain below entryCount, so they are subtracted; three inserts and one
            // removal give 3 - 1 = 2.
            return this.entryCount - this.freeCount;
        }
    }

    public IEnumerable Entries
    {
        get
        {
            // The view is created on first access and then cached.
            if (this.entries == null)
            {
                this.entries = new EntryCollection(this);
            }
            return this.entries;
        }
    }

	public double this[object key]
    {
        get
        {
            // An absent key yields double.MinValue, so this getter alone cannot tell a stored
            // double.MinValue from a missing key.
            var num = this.FindEntry(key);
            if (num < 0)
            {
                return ObjectDoubleMap.missingValue;
            }
            return this.values[num];
        }
        set
        {
            this.Insert(key, value, false);
        }
    }

    static ObjectDoubleMap()
    {
        ObjectDoubleMap.missingValue = ObjectDoubleMap.GetMissingValue();
    }

    public class EntryEnumerator
	{
		private readonly ObjectDoubleMap map;

		private readonly int version;

		private int index;

		internal EntryEnumerator(ObjectDoubleMap map)
		{
			this.map = map;
			this.version = map.version;
			this.index = -1;
		}

        public bool Advance()
        {
            this.CheckVersion();
            // Scans slots in index order and skips freed ones, so order follows slot position
            // rather than insertion once slots are reused.
            while (++this.index < this.map.entryCount)
            {
                if (this.map.hashCodes[this.index] >= 0)
                {
                    return true;
                }
            }
            // Going back to -1 after the end makes Key and Value throw until Advance succeeds
            // again.
            this.index = -1;
            return false;
        }

        public void Reset()
        {
            this.CheckVersion();
            this.index = -1;
        }

        private void CheckVersion()
        {
            // Any insert, overwrite, removal or non-empty Clear after this enumerator was created
            // changes the version and makes this throw.
            if (this.version != this.map.version)
            {
                throw new InvalidOperationException("{h}mg{zajx}iv{jp}mv{q|{utlz{tux}zuphopz{qyozwo{w{wwz~kw{jm|{p");
            }
        }

        private void CheckPositioned()
        {
            if (this.index == -1)
            {
                throw new InvalidOperationException("{a||p{zzuq{ky{qqolkz~{l||zMtqvlLz{tlz{tuv{t");
            }
        }

        public object Key
        {
            get
            {
                this.CheckPositioned();
                return this.map.keys[this.index];
            }
        }

        public double Value
        {
            get
            {
                this.CheckPositioned();
                return this.map.values[this.index];
            }
        }
    }

    private class EntryCollection : IEnumerable
    {
        private readonly ObjectDoubleMap map;

        internal EntryCollection(ObjectDoubleMap map)
        {
            this.map = map;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new EntryIterator(this.map);
        }

        internal class EntryIterator : IEnumerator
        {
            private readonly EntryEnumerator enumerator;

			internal EntryIterator(ObjectDoubleMap map)
            {
                this.enumerator = map.GetEnumerator();
            }

            bool IEnumerator.MoveNext()
            {
                return this.enumerator.Advance();
            }

            void IEnumerator.Reset()
            {
                this.enumerator.Reset();
            }

            object IEnumerator.Current
            {
                get
                {
                    // Exposes only the key; values have to be read through EntryEnumerator or the
                    // indexer.
                    return this.enumerator.Key;
                }
            }
        }

    }
}
