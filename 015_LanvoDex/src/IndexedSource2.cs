/*
 * Keeps a sorted list of integer keys alongside a list of values, where the keys serve as range
 * boundaries: value i covers keys from keys[i] up to but not including keys[i+1]. The first Add
 * call can seed a leading boundary, so the key list normally holds one more entry than the value
 * list. Lookups binary-search these ranges either for the range containing a key or for a range
 * that starts exactly at it, and LowerBound does a linear scan instead.
 */
using System;

internal class IndexedSource2
{
    private readonly System.Collections.ArrayList values = new System.Collections.ArrayList();

    /// <summary>
    /// Holds the range boundaries; it is parallel to values, shifted by the seeded first boundary,
    /// so index i here is the start of the range that values[i] covers.
    /// </summary>
    private readonly IntList keys = new IntList();

    [System.Runtime.CompilerServices.SpecialName]
    public int FirstKey()
    {
        return this.keys[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int LastKey()
    {
        // An empty key list yields 0 instead of failing.
        if (this.keys.Count > 0)
        {
            return this.keys[this.keys.Count - 1];
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLastKey(int key)
    {
        this.keys[this.keys.Count - 1] = key;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int KeyCount()
    {
        return this.keys.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return this.values.Count;
    }

    /// <summary>
    /// The first boundary is added only when no keys exist yet, so a later call with a different
    /// firstKey ignores that argument.
    /// </summary>
    public int Add(int firstKey, int key, object value)
    {
        if (this.keys.Count == 0)
        {
            this.keys.Add(firstKey);
        }
        return this.Add(key, value);
    }

    public int Add(int key, object value)
    {
        this.keys.Add(key);
        return this.values.Add(value);
    }

    public void AddKey(int key)
    {
        this.keys.Add(key);
    }

    public void RemoveAt(int index)
    {
        this.keys.RemoveAt(index);
        this.values.RemoveAt(index);
    }

    public void Clear()
    {
        this.keys.Clear();
        this.values.Clear();
    }

    /// <summary>
    /// A miss of any kind, whether the key lies before the first boundary or past the last,
    /// resolves to Count - 2, the index of the last range; that needs at least two boundaries.
    /// </summary>
    public int FloorIndex(int key)
    {
        int index = this.Search(key, false);
        if (index >= 0)
        {
            return index;
        }
        if (this.keys.Count <= 1)
        {
            throw new InvalidOperationException("Invalid RangeList");
        }
        return this.keys.Count - 2;
    }

    public int IndexOfKey(int key)
    {
        return this.Search(key, true);
    }

    public int IndexOfRaw(int key)
    {
        return this.keys.IndexOfValue(key);
    }

    public int RequireIndex(int key)
    {
        int index;
        if ((index = this.IndexOfKey(key)) < 0)
        {
            throw new InvalidOperationException("Index not valid here");
        }
        return index;
    }

    /// <summary>
    /// Returns a cursor on the first boundary that is greater than or equal to key; when none
    /// exists, both index and key are int.MaxValue.
    /// </summary>
    public SourceCursor LowerBound(int key)
    {
        for (int index = 0; index < this.keys.Count; index++)
        {
            if (this.keys[index] >= key)
            {
                return new SourceCursor(this, index, this.keys[index]);
            }
        }
        return new SourceCursor(this, int.MaxValue, int.MaxValue);
    }

    public int KeyAt(int index)
    {
        return this.keys[index];
    }

    public void SetKeyAt(int index, int key)
    {
        this.keys[index] = key;
    }

    public object ValueAt(int index)
    {
        return this.values[index];
    }

    public override string ToString()
    {
        return this.keys.ToString();
    }

    /// <summary>
    /// Example with keys [0, 10, 20]: key 15 non-exact checks middle 0 (range 0 to 10, so low = 1),
    /// then middle 1 (range 10 to 20), and returns 1; exact returns ~1 = -2; key 25 ends the loop
    /// with low 2 and returns ~2.
    /// </summary>
    private int Search(int key, bool exact)
    {
        int low = 0;
        int high = this.keys.Count - 1;
        // Lowering high to Count - 2 keeps keys[middle + 1] in bounds, since each probe reads a
        // range end.
        high--;
        while (low <= high)
        {
            int middle = low + high >> 1;
            int rangeStart = this.keys[middle];
            int rangeEnd = this.keys[middle + 1];
            if (key >= rangeStart)
            {
                if (key < rangeEnd)
                {
                    // In exact mode a key that is inside the range but is not its start counts as
                    // not found.
                    if (key == rangeStart || !exact)
                    {
                        return middle;
                    }
                    return ~low;
                }
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        return ~low;
    }
}
