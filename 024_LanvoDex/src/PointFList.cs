/*
 * Keeps an ordered, growable sequence of PointF values in a backing array. The first count slots
 * hold the items, and the remaining slots keep the default value. Every add or insert goes through
 * EnsureCapacity, which grows the array through the Capacity setter, and removals shift the tail
 * left and then clear the freed slots. Index and range arguments are checked by CheckIndex,
 * CheckInsertIndex and CheckRange before the array is touched. Lists with zero capacity share one
 * static empty array.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class PointFList
{
    private const int DefaultCapacity = 4;

    private static readonly PointF[] EmptyItems;
    /// <summary>
    /// This field is never assigned, so it stays default(PointF), the point (0, 0). RemoveAt writes
    /// it into the slot it frees.
    /// </summary>
    private static PointF defaultItem;

    private PointF[] items;
    private int count;

    static PointFList()
    {
        EmptyItems = new PointF[0];
    }

    /// <summary>
    /// Returns an empty list that already has room for 16 points.
    /// </summary>
    public static PointFList CreateWithCapacity()
    {
        return new PointFList(16);
    }

    public PointFList()
    {
        items = EmptyItems;
    }

    public PointFList(int capacity)
    {
        GeneralUtils.RequireNonNegative(capacity, PdfNamedAction.b("", 12));
        items = new PointF[capacity];
    }

    public PointFList(PointF[] points) : this(points, true)
    {
    }

    /// <summary>
    /// When copy is false, the list uses the caller's array directly, so later changes through
    /// either side are visible to the other. Count starts at the full array length.
    /// </summary>
    public PointFList(PointF[] points, bool copy)
    {
        GeneralUtils.RequireNotNull(points, PdfNamedAction.b("", 2));
        count = points.Length;
        if (copy)
        {
            items = new PointF[count];
            points.CopyTo(items, 0);
            return;
        }
        items = points;
    }

    public PointFList(PointFList other)
    {
        GeneralUtils.RequireNotNull(other, PdfNamedAction.b("", 9));
        // ToArray copies only the used items, so the new list's capacity equals the other list's
        // count.
        items = other.ToArray();
        count = other.count;
    }

    public int Count
    {
        get { return count; }
    }

    public int Capacity
    {
        get
        {
            return items.Length;
        }
        // Reallocates the array and copies the first count items into it. Asking for less than
        // count throws, and 0 switches back to the shared empty array.
        set
        {
            if (value == items.Length)
            {
                return;
            }
            GeneralUtils.RequireNonNegative(value, PdfNamedAction.b("", 4));
            if (value < count)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            }
            if (value > 0)
            {
                PointF[] newItems = new PointF[value];
                if (count > 0)
                {
                    Array.Copy(items, 0, newItems, 0, count);
                }
                items = newItems;
            }
            else
            {
                items = EmptyItems;
            }
        }
    }

    public PointF this[int index]
    {
        get
        {
            CheckIndex(index);
            return items[index];
        }
        set
        {
            CheckIndex(index);
            items[index] = value;
        }
    }

    public void Add(PointF point)
    {
        // Grows the array if needed before writing at index count, which is the first free slot.
        EnsureCapacity(count + 1);
        items[count++] = point;
    }

    public void AddRange(PointF[] points)
    {
        InsertRange(count, points);
    }

    public void AddList(PointFList list)
    {
        InsertList(count, list);
    }

    private void CheckIndex(int index)
    {
        // On an empty list the upper bound is -1, so every index fails this check.
        GeneralUtils.RequireInRange(index, 0, count - 1, PdfNamedAction.b("", 4));
    }

    private void CheckInsertIndex(int index)
    {
        GeneralUtils.RequireInRange(index, 0, count, PdfNamedAction.b("", 0));
    }

    private void CheckRange(int index, int length)
    {
        GeneralUtils.RequireNonNegative(index, PdfNamedAction.b("", 0));
        GeneralUtils.RequireNonNegative(length, PdfNamedAction.b("", 0));
        // Example: with count 5, index 3 and length 2 passes, but length 3 throws because 3 + 3
        // exceeds 5.
        if (index + length > count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0));
        }
    }

    public void Clear()
    {
        // Resets only the used slots, and the capacity is kept.
        Array.Clear(items, 0, count);
        count = 0;
    }

    public bool Contains(PointF point)
    {
        if (count == 0)
        {
            return false;
        }
        return IndexOf(point) >= 0;
    }

    public void CopyTo(PointF[] array)
    {
        CopyTo(array, 0);
    }

    public void CopyTo(PointF[] array, int arrayIndex)
    {
        Array.Copy(items, 0, array, arrayIndex, count);
    }

    public void CopyTo(int index, PointF[] array, int arrayIndex, int length)
    {
        CheckRange(index, length);
        Array.Copy(items, index, array, arrayIndex, length);
    }

    private void EnsureCapacity(int minimum)
    {
        if (items.Length >= minimum)
        {
            return;
        }
        // Capacity doubles, starting at 4. Example: a full list of 4 grows to 8, while adding 10
        // points to an empty list gives max(4, 10) = 10.
        int newCapacity = items.Length == 0 ? DefaultCapacity : items.Length * 2;
        if (newCapacity < minimum)
        {
            newCapacity = minimum;
        }
        Capacity = newCapacity;
    }

    public PointFList GetRange(int index, int length)
    {
        CheckRange(index, length);
        PointFList range = new PointFList(length);
        Array.Copy(items, index, range.items, 0, length);
        range.count = length;
        return range;
    }

    public int IndexOf(PointF point)
    {
        return IndexOf(point, 0);
    }

    public int IndexOf(PointF point, int startIndex)
    {
        return IndexOf(point, startIndex, count - startIndex);
    }

    public int IndexOf(PointF point, int startIndex, int length)
    {
        CheckRange(startIndex, length);
        return Array.IndexOf(items, point, startIndex, length);
    }

    public void Insert(int index, PointF point)
    {
        CheckInsertIndex(index);
        EnsureCapacity(count + 1);
        if (index < count)
        {
            // Moves the tail one slot right to open a gap. Example: with count 3, inserting at 1
            // moves items 1 and 2 to slots 2 and 3.
            Array.Copy(items, index, items, index + 1, count - index);
        }
        items[index] = point;
        count++;
    }

    public void InsertRange(int index, PointF[] points)
    {
        GeneralUtils.RequireNotNull(points, PdfNamedAction.b("", 3));
        InsertItems(index, points, points.Length);
    }

    public void InsertList(int index, PointFList list)
    {
        GeneralUtils.RequireNotNull(list, PdfNamedAction.b("", 10));
        InsertItems(index, list.items, list.count);
    }

    private void InsertItems(int index, PointF[] source, int length)
    {
        CheckInsertIndex(index);
        // An empty insert still validates the index but changes nothing.
        if (length == 0)
        {
            return;
        }
        EnsureCapacity(count + length);
        if (index < count)
        {
            // Opens a gap of length slots at index by moving the tail right, after capacity has
            // been ensured for count + length.
            Array.Copy(items, index, items, index + length, count - index);
        }
        if (items == source)
        {
            Array.Copy(items, 0, items, index, index);
            Array.Copy(items, index + length, items, index * 2, count - index);
        }
        else
        {
            Array.Copy(source, 0, items, index, length);
        }
        count += length;
    }

    public int LastIndexOf(PointF point)
    {
        // Searches backwards from the last item over the whole list.
        return LastIndexOf(point, count - 1);
    }

    public int LastIndexOf(PointF point, int startIndex)
    {
        return LastIndexOf(point, startIndex, startIndex + 1);
    }

    public int LastIndexOf(PointF point, int startIndex, int length)
    {
        CheckIndex(startIndex);
        int firstIndex = count - 1 - startIndex;
        CheckRange(firstIndex, length);
        return Array.LastIndexOf(items, point, startIndex, length);
    }

    public bool Remove(PointF point)
    {
        int index = IndexOf(point);
        if (index >= 0)
        {
            RemoveAt(index);
            return true;
        }
        return false;
    }

    public void RemoveAt(int index)
    {
        CheckIndex(index);
        count--;
        // After count is decremented, items after the removed slot shift left by one. The slot
        // that is now past the end is then reset.
        if (index < count)
        {
            Array.Copy(items, index + 1, items, index, count - index);
        }
        items[count] = defaultItem;
    }

    public void RemoveRange(int index, int length)
    {
        CheckRange(index, length);
        if (length == 0)
        {
            return;
        }
        // Example: with count 6, index 1 and length 2, count becomes 4, items 3 to 5 move to slots
        // 1 to 3, and slots 4 and 5 are cleared.
        count -= length;
        if (index < count)
        {
            Array.Copy(items, index + length, items, index, count - index);
        }
        Array.Clear(items, count, length);
    }

    public void Reverse()
    {
        Reverse(0, count);
    }

    public void Reverse(int index, int length)
    {
        CheckRange(index, length);
        Array.Reverse(items, index, length);
    }

    public PointF[] ToArray()
    {
        PointF[] result = new PointF[count];
        Array.Copy(items, 0, result, 0, count);
        return result;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            if (i != 0)
            {
                // The separator goes between items only, never before the first item, so an empty
                // list gives an empty string.
                builder.Append(PdfNamedAction.b("", 19));
            }
            builder.Append(items[i]);
        }
        return builder.ToString();
    }

    public void TrimExcess()
    {
        // Shrinks only when less than 90% of the capacity is used. Example: with capacity 10 the
        // threshold is 9, so a count of 8 trims the capacity to 8, while a count of 9 leaves it
        // unchanged.
        int threshold = (int)(items.Length * 0.9);
        if (count < threshold)
        {
            Capacity = count;
        }
    }
}
