/*
 * A growable list of PointF values kept in an array that is larger than the item count, with
 * insert, remove, search, range, reverse and copy operations. Every mutating call first makes room
 * through EnsureCapacity, which sets Capacity and so reallocates and copies the used prefix. The
 * used slots are always items[0..count), and public index and range checks test against count, not
 * the array length. Removals overwrite vacated slots with default values, while Clear zeroes only
 * the used slots and keeps the allocated array.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class PointSeries
{
    private const int DefaultCapacity = 4;

    private PointF[] items;

    private int count;

    private static readonly PointF[] EmptyArray;

    private static PointF defaultPoint;

    /// <summary>
    /// Starts with room for 16 points, so the first 16 Adds cause no reallocation.
    /// </summary>
    public static PointSeries Create()
    {
        return new PointSeries(16);
    }

    /// <summary>
    /// Starts on the shared zero-length array, so the first Add grows the capacity straight to
    /// DefaultCapacity.
    /// </summary>
    public PointSeries()
    {
        this.items = PointSeries.EmptyArray;
    }

    public PointSeries(int capacity)
    {
        sprḬ.ᜁ(capacity, PdfNamedAction.DecodeString("", 7));
        this.items = new PointF[capacity];
    }

    public PointSeries(PointF[] points) : this(points, true)
    {
    }

    /// <summary>
    /// With copy false, the caller's array becomes the backing store. Writes through this series
    /// show up in that array until a growth replaces it. The array is also full from the start, so
    /// the next Add reallocates.
    /// </summary>
    public PointSeries(PointF[] points, bool copy)
    {
        sprḬ.ᜀ(points, PdfNamedAction.DecodeString("", 8));
        this.count = points.Length;

        if (copy)
        {
            this.items = new PointF[this.count];
            points.CopyTo(this.items, 0);
        }
        else
        {
            this.items = points;
        }
    }

    public PointSeries(PointSeries series)
    {
        sprḬ.ᜀ(series, PdfNamedAction.DecodeString("", 10));
        // ToArray returns an array trimmed to the source count, so the new series starts with no
        // spare capacity.
        this.items = series.ToArray();
        this.count = series.count;
    }

    public void Add(PointF point)
    {
        this.EnsureCapacity(this.count + 1);
        this.items[this.count++] = point;
    }

    public void AddRange(PointF[] points)
    {
        this.InsertRange(this.count, points);
    }

    public void AddRange(PointSeries series)
    {
        this.InsertRange(this.count, series);
    }

    private void CheckIndex(int index)
    {
        sprḬ.ᜀ(index, 0, this.count - 1, PdfNamedAction.DecodeString("", 15));
    }

    private void CheckInsertIndex(int index)
    {
        sprḬ.ᜀ(index, 0, this.count, PdfNamedAction.DecodeString("", 3));
    }

    private void CheckRange(int index, int length)
    {
        sprḬ.ᜁ(index, PdfNamedAction.DecodeString("", 17));
        sprḬ.ᜁ(length, PdfNamedAction.DecodeString("", 17));

        if (index + length > this.count)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 17));
        }
    }

    /// <summary>
    /// The capacity is kept, so refilling up to the old size allocates nothing.
    /// </summary>
    public void Clear()
    {
        Array.Clear(this.items, 0, this.count);
        this.count = 0;
    }

    public bool Contains(PointF point)
    {
        // Returns false at once without searching.
        if (this.count == 0)
        {
            return false;
        }

        return this.IndexOf(point) >= 0;
    }

    public void CopyTo(PointF[] array)
    {
        this.CopyTo(array, 0);
    }

    public void CopyTo(PointF[] array, int arrayIndex)
    {
        Array.Copy(this.items, 0, array, arrayIndex, this.count);
    }

    public void CopyTo(int index, PointF[] array, int arrayIndex, int length)
    {
        this.CheckRange(index, length);
        Array.Copy(this.items, index, array, arrayIndex, length);
    }

    /// <summary>
    /// Capacity doubles, or jumps to 4 from empty, but never grows by less than min. For example,
    /// capacity 4 needing 5 becomes 8, while capacity 4 needing 20 from a bulk insert becomes 20.
    /// </summary>
    private void EnsureCapacity(int min)
    {
        if (this.items.Length < min)
        {
            int newCapacity = this.items.Length == 0 ? DefaultCapacity : this.items.Length * 2;

            if (newCapacity < min)
            {
                newCapacity = min;
            }

            this.Capacity = newCapacity;
        }
    }

    public PointSeries GetRange(int index, int length)
    {
        this.CheckRange(index, length);
        // The new series is sized exactly to length, and its count is set by hand after the raw
        // copy.
        PointSeries range = new PointSeries(length);
        Array.Copy(this.items, index, range.items, 0, length);
        range.count = length;
        return range;
    }

    public int IndexOf(PointF point)
    {
        return this.IndexOf(point, 0);
    }

    public int IndexOf(PointF point, int startIndex)
    {
        // With startIndex equal to count the length is 0, so the search finds nothing and returns
        // -1.
        return this.IndexOf(point, startIndex, this.count - startIndex);
    }

    public int IndexOf(PointF point, int startIndex, int length)
    {
        this.CheckRange(startIndex, length);
        return Array.IndexOf<PointF>(this.items, point, startIndex, length);
    }

    public void Insert(int index, PointF point)
    {
        this.CheckInsertIndex(index);
        this.EnsureCapacity(this.count + 1);

        // Shifts the tail right by one before the write. With count 3 and index 1, slots 1 and 2
        // move to 2 and 3.
        if (index < this.count)
        {
            Array.Copy(this.items, index, this.items, index + 1, this.count - index);
        }

        this.items[index] = point;
        this.count++;
    }

    public void InsertRange(int index, PointF[] points)
    {
        sprḬ.ᜀ(points, PdfNamedAction.DecodeString("", 5));
        this.InsertRange(index, points, points.Length);
    }

    public void InsertRange(int index, PointSeries series)
    {
        sprḬ.ᜀ(series, PdfNamedAction.DecodeString("", 16));
        this.InsertRange(index, series.items, series.count);
    }

    /// <summary>
    /// Shared by both public InsertRange overloads and AddRange, which pass count as the index. An
    /// empty source returns after only the index check, so no capacity is added.
    /// </summary>
    private void InsertRange(int index, PointF[] points, int length)
    {
        this.CheckInsertIndex(index);

        if (length == 0)
        {
            return;
        }

        this.EnsureCapacity(this.count + length);

        // Opens a gap of length slots at index by moving the tail up. The source points are then
        // copied into that gap.
        if (index < this.count)
        {
            Array.Copy(this.items, index, this.items, index + length, this.count - index);
        }

        if (this.items == points)
        {
            Array.Copy(this.items, 0, this.items, index, index);
            Array.Copy(this.items, index + length, this.items, index * 2, this.count - index);
        }
        else
        {
            Array.Copy(points, 0, this.items, index, length);
        }

        this.count += length;
    }

    public int LastIndexOf(PointF point)
    {
        return this.LastIndexOf(point, this.count - 1);
    }

    public int LastIndexOf(PointF point, int startIndex)
    {
        return this.LastIndexOf(point, startIndex, startIndex + 1);
    }

    /// <summary>
    /// Searches backward from startIndex over length items. A length of at most startIndex + 1
    /// passes the range check. For example, with count 10 and startIndex 9, the range check sees
    /// index 0 and length 10.
    /// </summary>
    public int LastIndexOf(PointF point, int startIndex, int length)
    {
        this.CheckIndex(startIndex);
        this.CheckRange(this.count - 1 - startIndex, length);
        return Array.LastIndexOf<PointF>(this.items, point, startIndex, length);
    }

    public bool Remove(PointF point)
    {
        int index = this.IndexOf(point);
        if (index >= 0)
        {
            this.RemoveAt(index);
            return true;
        }

        return false;
    }

    public void RemoveAt(int index)
    {
        this.CheckIndex(index);
        // The count is decremented first, so it also serves as the number of items after the
        // removed one, which is the amount to shift left.
        this.count--;

        if (index < this.count)
        {
            Array.Copy(this.items, index + 1, this.items, index, this.count - index);
        }

        // Overwrites the slot that is no longer used with a default PointF, so stale data never
        // stays past count.
        this.items[this.count] = PointSeries.defaultPoint;
    }

    public void RemoveRange(int index, int length)
    {
        this.CheckRange(index, length);

        if (length == 0)
        {
            return;
        }

        // With count 10, index 2 and length 3, the new count is 7. Slots 5 through 9 move to 2
        // through 6, and slots 7 through 9 are cleared.
        this.count -= length;

        if (index < this.count)
        {
            Array.Copy(this.items, index + length, this.items, index, this.count - index);
        }

        Array.Clear(this.items, this.count, length);
    }

    public void Reverse()
    {
        this.Reverse(0, this.count);
    }

    public void Reverse(int index, int length)
    {
        this.CheckRange(index, length);
        Array.Reverse(this.items, index, length);
    }

    public PointF[] ToArray()
    {
        PointF[] array = new PointF[this.count];
        Array.Copy(this.items, 0, array, 0, this.count);
        return array;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < this.count; i++)
        {
            if (i != 0)
            {
                builder.Append(PdfNamedAction.DecodeString("", 13));
            }

            // Each point is appended with its own ToString form.
            builder.Append(this.items[i]);
        }

        return builder.ToString();
    }

    public void TrimExcess()
    {
        // Shrinks only when less than 90% of the array is used. With capacity 10 the threshold is
        // 9, so count 8 trims to 8 but count 9 leaves the array unchanged.
        int threshold = (int)(this.items.Length * 0.9);

        if (this.count < threshold)
        {
            this.Capacity = this.count;
        }
    }

    public int Capacity
    {
        get
        {
            return this.items.Length;
        }
        // Setting the current length does nothing, and a value below count throws. Zero switches
        // to the shared empty array. Any other value allocates a new array and copies only the
        // used prefix.
        set
        {
            if (value == this.items.Length)
            {
                return;
            }

            sprḬ.ᜁ(value, PdfNamedAction.DecodeString("", 2));

            if (value < this.count)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2));
            }

            if (value > 0)
            {
                PointF[] newItems = new PointF[value];

                if (this.count > 0)
                {
                    Array.Copy(this.items, 0, newItems, 0, this.count);
                }

                this.items = newItems;
            }
            else
            {
                this.items = PointSeries.EmptyArray;
            }
        }
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    /// <summary>
    /// Indices are checked against count, so spare slots beyond count cannot be read or written
    /// here.
    /// </summary>
    public PointF this[int index]
    {
        get
        {
            this.CheckIndex(index);
            return this.items[index];
        }
        set
        {
            this.CheckIndex(index);
            this.items[index] = value;
        }
    }

    static PointSeries()
    {
        // All empty instances share this one zero-length array. It holds nothing to write, and
        // EnsureCapacity replaces it before any store.
        PointSeries.EmptyArray = new PointF[0];
    }
}
