/*
 * Keeps a growable list of PointF values in an array whose first count slots are live. Adds and
 * inserts grow the array through EnsureCapacity, which sets Capacity and so reallocates and copies
 * the live items. Removals shift later items down and reset the vacated slots to the default
 * point. Index checks compare against count, not the array length.
 */
using System;
using System.Drawing;
using System.Text;

internal class PointCollection
{
    private const int MinCapacity = 4;

    /// <summary>
    /// Slots at count and beyond are spare room and hold the default point after any removal.
    /// </summary>
    private PointF[] items;
    private int count;

    /// <summary>
    /// Shared zero-length array, so an empty collection allocates nothing until its first growth.
    /// </summary>
    private static readonly PointF[] EmptyArray = new PointF[0];
    /// <summary>
    /// Never assigned, so it is the default point; RemoveAt writes it into the freed slot.
    /// </summary>
    private static PointF emptyPoint;

    public static PointCollection Create()
    {
        return new PointCollection(16);
    }

    public PointCollection()
    {
        items = EmptyArray;
    }

    public PointCollection(int capacity)
    {
        Guard.abpm(capacity, "x1xf");
        items = new PointF[capacity];
    }

    public PointCollection(PointF[] points)
        : this(points, true)
    {
    }

    /// <summary>
    /// Without copying, the collection adopts the caller's array, and changes on either side show
    /// in the other until growth reallocates. Capacity equals the length, so the first Add doubles
    /// it.
    /// </summary>
    public PointCollection(PointF[] points, bool copy)
    {
        Guard.abpl(points, "x1xf");
        count = points.Length;
        if (copy)
        {
            items = new PointF[count];
            points.CopyTo(items, 0);
        }
        else
        {
            items = points;
        }
    }

    public PointCollection(PointCollection other)
    {
        Guard.abpl(other, "x1xf");
        // ToArray returns exactly count items, so the new collection starts with no spare
        // capacity.
        items = other.ToArray();
        count = other.count;
    }

    public void Add(PointF point)
    {
        EnsureCapacity(count + 1);
        items[count++] = point;
    }

    public void AddRange(PointF[] points)
    {
        InsertRange(count, points);
    }

    public void AddRange(PointCollection points)
    {
        InsertRange(count, points);
    }

    private void CheckIndex(int index)
    {
        Guard.abpl(index, 0, count - 1, "x1xf");
    }

    private void CheckInsertIndex(int index)
    {
        Guard.abpl(index, 0, count, "x1xf");
    }

    private void CheckRange(int index, int length)
    {
        Guard.abpm(index, "x1xf");
        Guard.abpm(length, "x1xf");
        if (index + length > count)
        {
            throw new ArgumentException("x1xf");
        }
    }

    public void Clear()
    {
        // Only live slots are cleared; the array and its capacity are kept.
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
        // Copies all count items, so the target needs that much room from arrayIndex.
        Array.Copy(items, 0, array, arrayIndex, count);
    }

    public void CopyTo(int index, PointF[] array, int arrayIndex, int length)
    {
        CheckRange(index, length);
        Array.Copy(items, index, array, arrayIndex, length);
    }

    private void EnsureCapacity(int min)
    {
        if (items.Length >= min)
        {
            return;
        }
        // Doubles the array, or starts at MinCapacity when empty, but never below min: 4 slots and
        // min 5 give 8; 4 slots and min 20 give 20.
        int newCapacity;
        if (items.Length == 0)
        {
            newCapacity = MinCapacity;
        }
        else
        {
            newCapacity = items.Length * 2;
        }
        if (newCapacity < min)
        {
            newCapacity = min;
        }
        Capacity = newCapacity;
    }

    public PointCollection GetRange(int index, int length)
    {
        CheckRange(index, length);
        PointCollection range = new PointCollection(length);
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
        // The length runs to the end; CheckRange rejects a startIndex above count.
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
            // Shifts the tail right by one so the new point can take its slot.
            Array.Copy(items, index, items, index + 1, count - index);
        }
        items[index] = point;
        count++;
    }

    public void InsertRange(int index, PointF[] points)
    {
        Guard.abpl(points, "x1xf");
        InsertRange(index, points, points.Length);
    }

    public void InsertRange(int index, PointCollection points)
    {
        Guard.abpl(points, "x1xf");
        InsertRange(index, points.items, points.count);
    }

    private void InsertRange(int index, PointF[] points, int length)
    {
        CheckInsertIndex(index);
        if (length == 0)
        {
            return;
        }
        EnsureCapacity(count + length);
        if (index < count)
        {
            // Opens a gap of length slots at index by moving the tail right.
            Array.Copy(items, index, items, index + length, count - index);
        }
        // The arrays are the same when a collection is inserted into itself without reallocation.
        // For example, a,b,c in 6 slots at index 1: the shift gives a,b,c,_,b,c, the head copy
        // gives a,a,c,_,b,c, and the tail copy to index*2 gives a,a,b,c,b,c.
        if (items == points)
        {
            Array.Copy(items, 0, items, index, index);
            Array.Copy(items, index + length, items, index * 2, count - index);
        }
        else
        {
            Array.Copy(points, 0, items, index, length);
        }
        count += length;
    }

    public int LastIndexOf(PointF point)
    {
        return LastIndexOf(point, count - 1);
    }

    public int LastIndexOf(PointF point, int startIndex)
    {
        // Searches backward from startIndex down to index 0.
        return LastIndexOf(point, startIndex, startIndex + 1);
    }

    public int LastIndexOf(PointF point, int startIndex, int length)
    {
        CheckIndex(startIndex);
        // CheckRange(first, length) holds only when length is at most startIndex + 1, so the
        // backward window cannot pass index 0: count 5, startIndex 3 and length 4 give first 1,
        // and 1 + 4 is 5.
        int first = count - 1 - startIndex;
        CheckRange(first, length);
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
        // Decrementing first makes count - index the number of items after the removed one.
        count--;
        if (index < count)
        {
            Array.Copy(items, index + 1, items, index, count - index);
        }
        items[count] = emptyPoint;
    }

    public void RemoveRange(int index, int length)
    {
        CheckRange(index, length);
        if (length == 0)
        {
            return;
        }
        count -= length;
        if (index < count)
        {
            Array.Copy(items, index + length, items, index, count - index);
        }
        // Resets the length slots freed at the new end.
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
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            if (i != 0)
            {
                stringBuilder.Append("x1xf");
            }
            stringBuilder.Append(items[i]);
        }
        return stringBuilder.ToString();
    }

    public void TrimExcess()
    {
        // Shrinks only when under 90% full: capacity 16 gives threshold 14, so 14 or 15 items keep
        // the array and 13 items shrink it to 13.
        var threshold = (int)(items.Length * 0.9);
        if (count >= threshold)
        {
            return;
        }
        Capacity = count;
    }

    public int Capacity
    {
        get
        {
            return items.Length;
        }
        set
        {
            // An unchanged size returns before any check or copy.
            if (value == items.Length)
            {
                return;
            }
            Guard.abpm(value, "x1xf");
            if (value < count)
            {
                throw new ArgumentOutOfRangeException("x1xf", "x1xf");
            }
            // Zero capacity, possible only with count 0, reuses the shared empty array.
            if (value <= 0)
            {
                items = EmptyArray;
                return;
            }
            PointF[] array = new PointF[value];
            if (count > 0)
            {
                Array.Copy(items, 0, array, 0, count);
            }
            items = array;
        }
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    public PointF this[int index]
    {
        get
        {
            // Checks against count, so spare slots beyond it cannot be read or written.
            CheckIndex(index);
            return items[index];
        }
        set
        {
            CheckIndex(index);
            items[index] = value;
        }
    }
}
