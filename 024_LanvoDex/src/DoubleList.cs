/*
 * Growable list of doubles, stored in an array whose length is the capacity and whose first count
 * slots hold the items. Adds and inserts call EnsureCapacity, which grows the array through
 * SetCapacity. Removals shift the tail left and reset the vacated slots to 0.0. Most public
 * members check their index or range with ValidateIndex, ValidateInsertIndex or ValidateRange
 * before touching the array, and their argument messages come from PdfNamedAction.b.
 */
using System;
using System.Text;

internal class DoubleList
{
    private const int DefaultCapacity = 4;
    private double[] items;
    private int count;
    /// <summary>
    /// Zero-length array shared by every instance with no capacity; it has no slots, so sharing it
    /// never lets one list write into another's storage.
    /// </summary>
    private static readonly double[] EmptyArray;
    /// <summary>
    /// Never assigned, so it keeps the default 0.0 that RemoveAt writes into the freed slot.
    /// </summary>
    private static double defaultValue;

    /// <summary>
    /// Starts with room for 16 items, while the parameterless constructor allocates nothing until
    /// the first Add.
    /// </summary>
    public static DoubleList Create() => new DoubleList(0x10);

    public DoubleList()
    {
        this.items = EmptyArray;
    }

    public DoubleList(int capacity)
    {
        int key = 0x10;
        GeneralUtils.RequireNonNegative(capacity, LanvoDex.Actions.PdfNamedAction.b("", key));
        this.items = new double[capacity];
    }

    public DoubleList(double[] values) : this(values, true)
    {
    }

    /// <summary>
    /// With copy false the list adopts the caller's array, so writes through either side are seen
    /// by both until growth swaps in a new array; count becomes the full array length either way.
    /// </summary>
    public DoubleList(double[] values, bool copy)
    {
        int key = 15;
        GeneralUtils.RequireNotNull(values, LanvoDex.Actions.PdfNamedAction.b("", key));
        this.count = values.Length;
        if (copy)
        {
            this.items = new double[this.count];
            values.CopyTo(this.items, 0);
        }
        else
        {
            this.items = values;
        }
    }

    /// <summary>
    /// ToArray yields an exact-size copy, so the new list's capacity equals the other list's count.
    /// </summary>
    public DoubleList(DoubleList other)
    {
        int key = 9;
        GeneralUtils.RequireNotNull(other, LanvoDex.Actions.PdfNamedAction.b("", key));
        this.items = other.ToArray();
        this.count = other.count;
    }

    public void Add(double value)
    {
        // Growth happens before the write, so the slot at the old count always exists.
        this.EnsureCapacity(this.count + 1);
        double[] array = this.items;
        int index = this.count;
        this.count = index + 1;
        array[index] = value;
    }

    public void AddRange(double[] values)
    {
        this.InsertRange(this.count, values);
    }

    public void AddList(DoubleList other)
    {
        this.InsertList(this.count, other);
    }

    public int IndexOf(double value) => 
        this.FindIndexInRange(0, this.count, value);

    /// <summary>
    /// The range is validated first and the lookup is handed to ArrayHelpers.BinarySearchDouble,
    /// unlike IndexOfInRange, which scans with Array.IndexOf.
    /// </summary>
    public int FindIndexInRange(int index, int length, double value)
    {
        this.ValidateRange(index, length);
        return ArrayHelpers.BinarySearchDouble(this.items, index, length, value);
    }

    private void ValidateIndex(int index)
    {
        int key = 2;
        GeneralUtils.RequireInRange(index, 0, this.count - 1, LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Allows index equal to count, so an insert at that position appends.
    /// </summary>
    private void ValidateInsertIndex(int index)
    {
        int key = 7;
        GeneralUtils.RequireInRange(index, 0, this.count, LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    /// <summary>
    /// Rejects a negative index or length and any range that runs past count rather than past
    /// capacity; for count 5, index 3 with length 2 passes, but length 3 throws.
    /// </summary>
    private void ValidateRange(int index, int length)
    {
        int key = 1;
        GeneralUtils.RequireNonNegative(index, LanvoDex.Actions.PdfNamedAction.b("", key));
        GeneralUtils.RequireNonNegative(length, LanvoDex.Actions.PdfNamedAction.b("", key));
        if ((index + length) > this.count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Only the used slots are zeroed, and capacity is kept for reuse.
    /// </summary>
    public void Clear()
    {
        Array.Clear(this.items, 0, this.count);
        this.count = 0;
    }

    public bool Contains(double value)
    {
        // Uses the linear FirstIndexOf scan, not the search behind IndexOf.
        return ((this.count != 0) && (this.FirstIndexOf(value) >= 0));
    }

    public void CopyToArray(double[] array)
    {
        this.CopyToArrayAt(array, 0);
    }

    /// <summary>
    /// There is no range check here; Array.Copy throws if the destination cannot hold count items
    /// starting at arrayIndex.
    /// </summary>
    public void CopyToArrayAt(double[] array, int arrayIndex)
    {
        Array.Copy(this.items, 0, array, arrayIndex, this.count);
    }

    public void CopyRangeTo(int index, double[] array, int arrayIndex, int length)
    {
        this.ValidateRange(index, length);
        Array.Copy(this.items, index, array, arrayIndex, length);
    }

    /// <summary>
    /// Capacity starts at 4 from empty and doubles after that, but never goes below min; with
    /// capacity 4 and a request for 14, doubling gives 8, so 14 is used.
    /// </summary>
    private void EnsureCapacity(int min)
    {
        if (this.items.Length >= min)
        {
            return;
        }
        int newCapacity = (this.items.Length == 0) ? DefaultCapacity : (this.items.Length * 2);
        if (newCapacity < min)
        {
            newCapacity = min;
        }
        this.SetCapacity(newCapacity);
    }

    public DoubleList GetRange(int index, int length)
    {
        this.ValidateRange(index, length);
        // The new list is sized to exactly length, so the copied slice fills it with no spare
        // capacity.
        DoubleList range = new DoubleList(length);
        Array.Copy(this.items, index, range.items, 0, length);
        range.count = length;
        return range;
    }

    public int FirstIndexOf(double value) => 
        this.IndexOfFrom(value, 0);

    /// <summary>
    /// Searches from startIndex to the end; a startIndex past count gives a negative length, which
    /// ValidateRange rejects.
    /// </summary>
    public int IndexOfFrom(double value, int startIndex) => 
        this.IndexOfInRange(value, startIndex, this.count - startIndex);

    public int IndexOfInRange(double value, int startIndex, int length)
    {
        this.ValidateRange(startIndex, length);
        return Array.IndexOf<double>(this.items, value, startIndex, length);
    }

    public void Insert(int index, double value)
    {
        this.ValidateInsertIndex(index);
        this.EnsureCapacity(this.count + 1);
        // Items from index onward move right by one slot to open room for the new value.
        if (index < this.count)
        {
            Array.Copy(this.items, index, this.items, index + 1, this.count - index);
        }
        this.items[index] = value;
        this.count += 1;
    }

    public void InsertRange(int index, double[] values)
    {
        int key = 14;
        GeneralUtils.RequireNotNull(values, LanvoDex.Actions.PdfNamedAction.b("", key));
        this.InsertCore(index, values, values.Length);
    }

    public void InsertList(int index, DoubleList other)
    {
        int key = 19;
        GeneralUtils.RequireNotNull(other, LanvoDex.Actions.PdfNamedAction.b("", key));
        this.InsertCore(index, other.items, other.count);
    }

    /// <summary>
    /// Shared by InsertRange and InsertList: it validates the position, returns early when nothing
    /// is inserted, grows once for all the new items, then opens a gap of length slots at index by
    /// shifting the tail right.
    /// </summary>
    private void InsertCore(int index, double[] source, int length)
    {
        this.ValidateInsertIndex(index);
        if (length == 0)
        {
            return;
        }
        this.EnsureCapacity(this.count + length);
        if (index < this.count)
        {
            Array.Copy(this.items, index, this.items, index + length, this.count - index);
        }
        if (this.items == source)
        {
            Array.Copy(this.items, 0, this.items, index, index);
            Array.Copy(this.items, index + length, this.items, index * 2, this.count - index);
        }
        else
        {
            Array.Copy(source, 0, this.items, index, length);
        }
        this.count += length;
    }

    public int LastIndexOf(double value) => 
        this.LastIndexOfFrom(value, this.count - 1);

    /// <summary>
    /// Scans backward from startIndex down to 0, covering startIndex + 1 items.
    /// </summary>
    public int LastIndexOfFrom(double value, int startIndex) => 
        this.LastIndexOfInRange(value, startIndex, startIndex + 1);

    public int LastIndexOfInRange(double value, int startIndex, int length)
    {
        this.ValidateIndex(startIndex);
        // Counts the items after startIndex; with count 10 and startIndex 6 this is 3, and
        // ValidateRange(3, 7) passes because 3 + 7 equals count.
        int num = (this.count - 1) - startIndex;
        this.ValidateRange(num, length);
        return Array.LastIndexOf<double>(this.items, value, startIndex, length);
    }

    public bool Remove(double value)
    {
        // Only the first match is removed; when there is none, the method returns false and leaves
        // the list unchanged.
        int index = this.FirstIndexOf(value);
        if (index < 0)
        {
            return false;
        }
        this.RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        this.ValidateIndex(index);
        // Count drops first so that it points at the last old slot, which holds a leftover copy
        // after the shift and is reset below.
        this.count -= 1;
        if (index < this.count)
        {
            Array.Copy(this.items, index + 1, this.items, index, this.count - index);
        }
        this.items[this.count] = defaultValue;
    }

    /// <summary>
    /// For count 10, index 2 and length 3, count becomes 7, items 5 to 9 move to 2 to 6, and slots
    /// 7 to 9 are zeroed.
    /// </summary>
    public void RemoveRange(int index, int length)
    {
        this.ValidateRange(index, length);
        if (length == 0)
        {
            return;
        }
        this.count -= length;
        if (index < this.count)
        {
            Array.Copy(this.items, index + length, this.items, index, this.count - index);
        }
        Array.Clear(this.items, this.count, length);
    }

    public void Reverse()
    {
        this.ReverseRange(0, this.count);
    }

    public void ReverseRange(int index, int length)
    {
        this.ValidateRange(index, length);
        Array.Reverse(this.items, index, length);
    }

    public void Sort()
    {
        this.SortRange(0, this.count);
    }

    public void SortRange(int index, int length)
    {
        this.ValidateRange(index, length);
        // Array.Sort orders the range ascending in place.
        Array.Sort<double>(this.items, index, length);
    }

    public double[] ToArray()
    {
        double[] destinationArray = new double[this.count];
        Array.Copy(this.items, 0, destinationArray, 0, this.count);
        return destinationArray;
    }

    /// <summary>
    /// Items are joined with the separator from PdfNamedAction.b, placed between items only; an
    /// empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
        int key = 10;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < this.count; i++)
        {
            if (i != 0)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            builder.Append(this.items[i]);
        }
        return builder.ToString();
    }

    public void TrimToSize()
    {
        // Shrinks only when less than 90% of capacity is used; with capacity 10 the threshold is
        // 9, so count 8 trims to 8 slots while count 9 keeps all 10.
        int threshold = (int) (this.items.Length * 0.9);
        if (this.count < threshold)
        {
            this.SetCapacity(this.count);
        }
    }

    public int GetCapacity()
    {
        return this.items.Length;
    }

    public void SetCapacity(int value)
    {
        int key = 3;
        // An unchanged capacity returns before any check, so nothing is reallocated.
        if (value == this.items.Length)
        {
            return;
        }
        GeneralUtils.RequireNonNegative(value, LanvoDex.Actions.PdfNamedAction.b("", key));
        if (value < this.count)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        // Zero capacity reuses the shared empty array instead of allocating one.
        if (value <= 0)
        {
            this.items = EmptyArray;
            return;
        }
        // Existing items are copied over, and slots beyond count start at 0.0.
        double[] array = new double[value];
        if (this.count > 0)
        {
            Array.Copy(this.items, 0, array, 0, this.count);
        }
        this.items = array;
    }

    public int GetCount() => 
        this.count;

    public double GetItem(int index)
    {
        // The index must be under count, not merely under capacity.
        this.ValidateIndex(index);
        return this.items[index];
    }

    public void SetItem(int index, double value)
    {
        this.ValidateIndex(index);
        this.items[index] = value;
    }

    static DoubleList()
    {
        DoubleList.EmptyArray = new double[0];
    }
}
