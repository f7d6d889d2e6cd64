/// <summary>
/// Keeps integer boundaries in values paired with objects in items, where item i is looked up as
/// covering the half-open range from values[i] to values[i+1]. Replace seeds a start boundary when
/// the list is empty, so afterwards there is one more value than there are items. Search
/// binary-searches those ranges and assumes values ascend. IndexOf falls back to the last range on
/// a miss, while IndexOfKey and RequireIndex accept only exact range starts.
/// </summary>
internal class IndexedValueList
{
    [System.Runtime.CompilerServices.SpecialName]
    public int FirstValue
    {
        get { return this.values.GetAt(0); }
    }

    public int LastValue
    {
        get
        {
            // Returns 0 instead of reading when there are no values.
            if (this.values.Count > 0)
            {
                return this.values.GetAt(this.values.Count - 1);
            }
            return 0;
        }
        set
        {
            // Overwrites the last boundary; with no values the index passed is -1.
            this.values.SetAt(this.values.Count - 1, value);
        }
    }

    public int ValueCount
    {
        get { return this.values.Count; }
    }

    public int ItemCount
    {
        get { return this.items.Count; }
    }

    public int Replace(int firstValue, int value, object item)
    {
        // On an empty list the start boundary is added first, so the item covers firstValue up to
        // value, and later calls ignore firstValue. Replace(0, 10, a) on an empty list gives
        // values [0,10] and items [a].
        if (this.values.Count == 0)
        {
            this.values.Add(firstValue);
        }
        return this.Add(value, item);
    }

    public int Add(int value, object item)
    {
        this.values.Add(value);
        // Returns the ArrayList position of the new item.
        return this.items.Add(item);
    }

    public void RemoveKey(int value)
    {
        this.values.Add(value);
    }

    public void RemoveAt(int index)
    {
        this.values.RemoveAt(index);
        this.items.RemoveAt(index);
    }

    public void Clear()
    {
        this.values.Clear();
        this.items.Clear();
    }

    public int IndexOf(int value)
    {
        // A miss includes values below the first boundary or at or above the last, and both map to
        // the last range, Count-2. With values [0,10,20], 25 makes Search return ~2, so the result
        // is 1.
        int index = this.Search(value, false);
        if (index < 0)
        {
            if (this.values.Count <= 1)
            {
                // With one value or none there is no range to fall back to.
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("嗹", 4));
            }
            index = this.values.Count - 2;
        }
        return index;
    }

    public int IndexOfKey(int value)
    {
        return this.Search(value, true);
    }

    public int RankOf(int value)
    {
        // Position of value in the boundary list itself, not a range lookup.
        return this.values.IndexOf(value);
    }

    public int RequireIndex(int value)
    {
        int index = this.IndexOfKey(value);
        if (index < 0)
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("唷", 10));
        }
        return index;
    }

    public SegmentEnumerator FindAtLeast(int value)
    {
        // Linear scan: the first boundary at or above value passes its index and value to the
        // enumerator.
        for (int index = 0; index < this.values.Count; index++)
        {
            if (this.values.GetAt(index) >= value)
            {
                return new SegmentEnumerator(this, index, this.values.GetAt(index));
            }
        }
        // int.MaxValue in both places marks that no boundary reaches value.
        return new SegmentEnumerator(this, int.MaxValue, int.MaxValue);
    }

    public int ValueAt(int index)
    {
        return this.values.GetAt(index);
    }

    public void SetValue(int index, int value)
    {
        this.values.SetAt(index, value);
    }

    public object ItemAt(int index)
    {
        return this.items[index];
    }

    public override string ToString()
    {
        return this.values.ToString();
    }

    private int Search(int value, bool exact)
    {
        int low = 0;
        // high starts at Count-2, the last index that has a following boundary, so GetAt(middle+1)
        // stays in range; with fewer than two values the loop never runs.
        int high = this.values.Count - 1;
        high = high - 1;
        while (low <= high)
        {
            int middle = low + high >> 1;
            int start = this.values.GetAt(middle);
            int end = this.values.GetAt(middle + 1);
            // Each probe tests whether value lies in the range from start up to, but not
            // including, end.
            if (value < start)
            {
                high = middle - 1;
            }
            else if (value >= end)
            {
                low = middle + 1;
            }
            else if (value == start || !exact)
            {
                // Inside a range, a non-exact search accepts any point, while an exact search
                // accepts only the start. With values [0,10,20], 15 gives 1 non-exact and ~1
                // exact.
                return middle;
            }
            else
            {
                return ~low;
            }
        }
        // The complement is negative for every low of 0 or more, which is why callers test for <
        // 0.
        return ~low;
    }

    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

    private readonly IntList values = new IntList();
}
