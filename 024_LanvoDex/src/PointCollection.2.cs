/*
 * Keeps a growable list of PointF values in an array whose first count slots are live; removals
 * and Clear reset the vacated slots to default values. Growth goes through EnsureCapacity, which
 * doubles the array (starting at 4) and lets SetCapacity copy the live slots into the new array;
 * the array shrinks only through SetCapacity or TrimToSize. Index and range arguments pass through
 * CheckIndex, CheckInsertIndex or CheckRange before any copy, so the public methods share the same
 * bounds. The parameterless constructor and SetCapacity(0) point at the shared static EmptyArray.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class PointCollection {
    private const int DefaultCapacity = 4;

    private PointF[] items;

    private int count;

    /// <summary>
    /// Shared by every empty collection; it is never written to, because any growth replaces it
    /// with a new array.
    /// </summary>
    private static readonly PointF[] EmptyArray;

    /// <summary>
    /// Never assigned, so it holds the default PointF; RemoveAt writes it into the slot freed at
    /// the end.
    /// </summary>
    private static PointF emptyPoint;

    public static PointCollection CreateDefault() {
        return new PointCollection(16);
    }

    public PointCollection() {
        this.items = PointCollection.EmptyArray;
    }

    public PointCollection(int capacity) {
        StringUtil.aaxm(capacity, PdfNamedAction.b("", 17));
        this.items = new PointF[capacity];
    }

    public PointCollection(PointF[] points) : this(points, true) {
    }

    /// <summary>
    /// With copy false the collection adopts the caller's array, so writes through either one are
    /// seen by the other until growth reallocates; count equals points.Length, so the adopted array
    /// is full.
    /// </summary>
    public PointCollection(PointF[] points, bool copy) {
        StringUtil.aaxl((object)points, PdfNamedAction.b("", 5));
        this.count = points.Length;
        if (copy) {
            this.items = new PointF[this.count];
            points.CopyTo(this.items, 0);
            return;
        }
        this.items = points;
    }

    public PointCollection(PointCollection other) {
        StringUtil.aaxl((object)other, PdfNamedAction.b("", 4));
        // ToArray returns an array sized exactly other.count, so the new collection starts with
        // capacity equal to its count.
        this.items = other.ToArray();
        this.count = other.count;
    }

    public void Add(PointF point) {
        this.EnsureCapacity(this.count + 1);
        PointF[] array = this.items;
        int num;
        // Writes at the old count and then raises it: with count 3, items[3] gets the point and
        // count becomes 4.
        this.count = (num = this.count) + 1;
        array[num] = point;
    }

    public void AddRange(PointF[] points) {
        this.InsertRange(this.count, points);
    }

    public void AddRange(PointCollection other) {
        this.InsertRange(this.count, other);
    }

    private void CheckIndex(int index) {
        // Existing slots are 0 to count-1, while CheckInsertIndex also allows count so that
        // inserting there appends.
        StringUtil.aaxl(index, 0, this.count - 1, PdfNamedAction.b("", 0));
    }

    private void CheckInsertIndex(int index) {
        StringUtil.aaxl(index, 0, this.count, PdfNamedAction.b("", 11));
    }

    private void CheckRange(int index, int length) {
        StringUtil.aaxm(index, PdfNamedAction.b("", 10));
        StringUtil.aaxm(length, PdfNamedAction.b("", 10));
        // Rejects ranges running past the live elements: with count 5, index 3 and length 3, 6 > 5
        // throws.
        if (index + length > this.count) {
            throw new ArgumentException(PdfNamedAction.b("", 10));
        }
    }

    public void Clear() {
        Array.Clear(this.items, 0, this.count);
        this.count = 0;
    }

    public bool Contains(PointF point) {
        if (this.count == 0) {
            return false;
        }
        return this.IndexOf(point) >= 0;
    }

    public void CopyTo(PointF[] array) {
        this.CopyTo(array, 0);
    }

    public void CopyTo(PointF[] array, int arrayIndex) {
        // Copies only the live slots, never the unused capacity.
        Array.Copy(this.items, 0, array, arrayIndex, this.count);
    }

    public void CopyRangeTo(int index, PointF[] array, int arrayIndex, int length) {
        this.CheckRange(index, length);
        Array.Copy(this.items, index, array, arrayIndex, length);
    }

    private void EnsureCapacity(int min) {
        if (this.items.Length < min) {
            // From length 0 the new capacity is 4; from 4 with min 5 it is 8; from 4 with min 20
            // doubling gives 8, so min 20 is used.
            int newCapacity = (this.items.Length == 0) ? DefaultCapacity : (this.items.Length * 2);
            if (newCapacity < min) {
                newCapacity = min;
            }
            this.SetCapacity(newCapacity);
        }
    }

    public PointCollection GetRange(int index, int length) {
        this.CheckRange(index, length);
        PointCollection result = new PointCollection(length);
        Array.Copy(this.items, index, result.items, 0, length);
        result.count = length;
        return result;
    }

    public int IndexOf(PointF point) {
        return this.IndexOf(point, 0);
    }

    public int IndexOf(PointF point, int startIndex) {
        return this.IndexOf(point, startIndex, this.count - startIndex);
    }

    public int IndexOf(PointF point, int startIndex, int length) {
        this.CheckRange(startIndex, length);
        return Array.IndexOf<PointF>(this.items, point, startIndex, length);
    }

    public void Insert(int index, PointF point) {
        this.CheckInsertIndex(index);
        this.EnsureCapacity(this.count + 1);
        if (index < this.count) {
            // Moves the tail right by one to open the slot at index; appending at count skips the
            // copy.
            Array.Copy(this.items, index, this.items, index + 1, this.count - index);
        }
        this.items[index] = point;
        this.count++;
    }

    public void InsertRange(int index, PointF[] points) {
        StringUtil.aaxl((object)points, PdfNamedAction.b("", 7));
        this.InsertRange(index, points, points.Length);
    }

    public void InsertRange(int index, PointCollection other) {
        StringUtil.aaxl((object)other, PdfNamedAction.b("", 17));
        // Passes other.count rather than other.items.Length, so the other collection's unused
        // capacity is never inserted.
        this.InsertRange(index, other.items, other.count);
    }

    /// <summary>
    /// Both public InsertRange overloads, and so both AddRange overloads, end here.
    /// </summary>
    private void InsertRange(int index, PointF[] points, int length) {
        this.CheckInsertIndex(index);
        if (length == 0) {
            return;
        }
        this.EnsureCapacity(this.count + length);
        if (index < this.count) {
            Array.Copy(this.items, index, this.items, index + length, this.count - index);
        }
        // Inserting a collection into itself: after the tail shift the source is this same array,
        // so the part before index is copied to index and the moved tail, now at index+length, to
        // index*2. With a,b,c and index 1 this gives a,a,b,c,b,c.
        if (this.items == points) {
            Array.Copy(this.items, 0, this.items, index, index);
            Array.Copy(this.items, index + length, this.items, index * 2, this.count - index);
        } else {
            Array.Copy(points, 0, this.items, index, length);
        }
        this.count += length;
    }

    public int LastIndexOf(PointF point) {
        return this.LastIndexOf(point, this.count - 1);
    }

    public int LastIndexOf(PointF point, int startIndex) {
        // Searches backwards from startIndex over startIndex+1 elements, down to slot 0.
        return this.LastIndexOf(point, startIndex, startIndex + 1);
    }

    public int LastIndexOf(PointF point, int startIndex, int length) {
        this.CheckIndex(startIndex);
        int tail = this.count - 1 - startIndex;
        this.CheckRange(tail, length);
        return Array.LastIndexOf<PointF>(this.items, point, startIndex, length);
    }

    public bool Remove(PointF point) {
        int index = this.IndexOf(point);
        if (index >= 0) {
            this.RemoveAt(index);
            return true;
        }
        return false;
    }

    public void RemoveAt(int index) {
        this.CheckIndex(index);
        // Lowering count first makes it the index of the last live slot, which is shifted over and
        // then reset.
        this.count--;
        if (index < this.count) {
            Array.Copy(this.items, index + 1, this.items, index, this.count - index);
        }
        this.items[this.count] = PointCollection.emptyPoint;
    }

    public void RemoveRange(int index, int length) {
        this.CheckRange(index, length);
        if (length == 0) {
            return;
        }
        this.count -= length;
        if (index < this.count) {
            Array.Copy(this.items, index + length, this.items, index, this.count - index);
        }
        // Clears the length slots starting at the new count, which are the ones freed by the
        // shift.
        Array.Clear(this.items, this.count, length);
    }

    public void Reverse() {
        this.Reverse(0, this.count);
    }

    public void Reverse(int index, int length) {
        this.CheckRange(index, length);
        Array.Reverse(this.items, index, length);
    }

    public PointF[] ToArray() {
        PointF[] result = new PointF[this.count];
        Array.Copy(this.items, 0, result, 0, this.count);
        return result;
    }

    public override string ToString() {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < this.count; i++) {
            if (i != 0) {
                // The separator goes between items, never before the first.
                stringBuilder.Append(PdfNamedAction.b("J", 16));
            }
            stringBuilder.Append(this.items[i]);
        }
        return stringBuilder.ToString();
    }

    public void TrimToSize() {
        // Shrinks only when under 90% full: capacity 10 gives threshold 9, so count 8 trims to 8
        // while count 9 keeps 10.
        int threshold = (int)(this.items.Length * 0.9);
        if (this.count < threshold) {
            this.SetCapacity(this.count);
        }
    }

    public int Capacity {
        get {
            return this.items.Length;
        }
    }

    public void SetCapacity(int value) {
        // An unchanged capacity returns before validation; values below count throw, and 0 falls
        // back to the shared EmptyArray.
        if (value == this.items.Length) {
            return;
        }
        StringUtil.aaxm(value, PdfNamedAction.b("", 3));
        if (value < this.count) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        }
        if (value > 0) {
            PointF[] array = new PointF[value];
            if (this.count > 0) {
                Array.Copy(this.items, 0, array, 0, this.count);
            }
            this.items = array;
            return;
        }
        this.items = PointCollection.EmptyArray;
    }

    public int Count {
        get {
            return this.count;
        }
    }

    public PointF this[int index] {
        get {
            // Bounds follow count, not capacity, so slots beyond count cannot be read or written
            // here.
            this.CheckIndex(index);
            return this.items[index];
        }
        set {
            this.CheckIndex(index);
            this.items[index] = value;
        }
    }

    static PointCollection() {
        EmptyArray = new PointF[0];
    }
}
