/*
 * Stores an ordered list of PDF objects and tracks whether it has changed since it was last
 * cleared. Every mutating method except an empty params Add calls MarkDirty. Lock resets that flag
 * only for an ObjectReader or the array itself. Helpers convert between the list and rectangles or
 * int arrays. Save writes an opening token, each item's own Save output with a separator between
 * neighbours, then a closing token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

[System.Reflection.DefaultMember("Item")]
internal class PdfArray : PdfObject2, IEnumerable, IFlaggable
{
    public const string OpenBracket = "[";

    public const string CloseBracket = "]";

    private List<PdfObject2> items;

    /// <summary>
    /// Set by MarkDirty and returned by IsLocked; only Lock clears it.
    /// </summary>
    private bool changed;

    private LanvoDex.IO.PrimitiveStatus status;

    private bool locked2;

    private int revision;

    internal PdfObject2 GetAt(int index)
    {
        if (index < 0 || index >= this.GetCount())
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"), LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        return this.items[index];
    }

    internal int GetCount()
    {
        return this.items.Count;
    }

    internal List<PdfObject2> GetItems()
    {
        return this.items;
    }

    public LanvoDex.IO.PrimitiveStatus GetStatus()
    {
        return this.status;
    }

    public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
    {
        this.status = value;
    }

    public bool IsLocked2()
    {
        return this.locked2;
    }

    public void SetIsLocked2(bool value)
    {
        this.locked2 = value;
    }

    public int GetRevision()
    {
        return this.revision;
    }

    public void Revision(int value)
    {
        this.revision = value;
    }

    internal PdfArray()
    {
        this.items = new List<PdfObject2>();
    }

    /// <summary>
    /// Copies the list but not the items themselves, so both arrays hold the same objects. Status,
    /// revision, locked2 and the changed flag keep their defaults.
    /// </summary>
    internal PdfArray(PdfArray source)
    {
        this.items = new List<PdfObject2>(source.items);
    }

    internal PdfArray(int[] values) :
        this()
    {
        foreach (int num in values)
        {
            this.Add(new PdfNumber(num));
        }
    }

    internal PdfArray(float[] values) :
        this()
    {
        foreach (float num in values)
        {
            this.Add(new PdfNumber(num));
        }
    }

    internal PdfArray(double[] values) :
        this()
    {
        foreach (double num in values)
        {
            this.Add(new PdfNumber(num));
        }
    }

    /// <summary>
    /// Stores the values in Left, Top, Right, Bottom order. For example, X=10, Y=20, Width=5,
    /// Height=8 becomes [10 20 15 28].
    /// </summary>
    public static PdfArray FromRectangle(RectangleF rectangle)
    {
        float[] array = new float[]
            {
                rectangle.Left,
                rectangle.Top,
                rectangle.Right,
                rectangle.Bottom
            };
        return new PdfArray(array);
    }

    public static PdfArray FromRectangle(Rectangle rectangle)
    {
        int[] array = new int[]
            {
                rectangle.Left,
                rectangle.Top,
                rectangle.Right,
                rectangle.Bottom
            };
        return new PdfArray(array);
    }

    internal void Add(PdfObject2 item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        this.items.Add(item);
        this.MarkDirty();
    }

    /// <summary>
    /// An empty argument list adds nothing and leaves the changed flag alone. A null value throws
    /// after the earlier values have already been appended, and in that case the array is not
    /// marked dirty.
    /// </summary>
    internal void Add(params PdfObject2[] values)
    {
        if (values.Length > 0)
        {
            foreach (PdfObject2 current in values)
            {
                if (current == null)
                {
                    throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
                }
                this.items.Add(current);
            }
            this.MarkDirty();
        }
    }

    internal bool ContainsItem(PdfObject2 item)
    {
        return this.items.Contains(item);
    }

    /// <summary>
    /// Range checking is left to List.Insert, which throws for an index above the count.
    /// </summary>
    internal void Insert(int index, PdfObject2 item)
    {
        this.items.Insert(index, item);
        this.MarkDirty();
    }

    internal int IndexOf(PdfObject2 item)
    {
        return this.items.IndexOf(item);
    }

    /// <summary>
    /// Marks the array dirty even when the item was not present and nothing was removed.
    /// </summary>
    internal void Remove(PdfObject2 item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        this.items.Remove(item);
        this.MarkDirty();
    }

    /// <summary>
    /// Rebuilds the list from a snapshot in which each slot holds the old item cast to
    /// PdfReference, so any other item type reads back as null. array2 records which old positions
    /// were picked.
    /// </summary>
    internal void Reorder(int[] order)
    {
        int num = order.Length;
        PdfReference[] array = new PdfReference[this.GetCount()];
        int[] array2 = new int[this.GetCount()];
        for (int i = 0; i < this.GetCount(); i++)
        {
            array[i] = this.items[i] as PdfReference;
        }
        int limit;
        // When order is no longer than the list, the copy runs for order.Length steps, or for
        // ReorderLimit steps when that limit is nonzero. Otherwise it runs for the list's count.
        if (num <= this.GetCount())
        {
            limit = LanvoDex.Widget.PdfPageCollection.ReorderLimit == 0 ? num : LanvoDex.Widget.PdfPageCollection.ReorderLimit;
        }
        else
        {
            limit = this.GetCount();
        }
        // New slot j takes the old item at order[j]. An order entry outside 0..count-1 throws.
        for (int j = 0; j < limit; j++)
        {
            this.items[j] = array[order[j]];
            array2[order[j]] = 1;
        }
        // For each unpicked old position below the chosen removal count, one item is removed at
        // index num, or at ReorderLimit when that is nonzero. Example: with four items, order
        // {2,0}, limit 0 and a removal count of 4, slots become old2, old0. Positions 1 and 3 are
        // unpicked, so index 2 is removed twice, leaving two items.
        if (this.GetCount() != num)
        {
            int count = LanvoDex.Widget.PdfPageCollection.ReorderMode != 1 ? LanvoDex.Widget.PdfPageCollection.ReorderRemoveCount : LanvoDex.Widget.PdfPageCollection.ReorderRemoveCountAlt;
            for (int k = 0; k < count; k++)
            {
                if (array2[k] == 0)
                {
                    this.RemoveAt(LanvoDex.Widget.PdfPageCollection.ReorderLimit == 0 ? num : LanvoDex.Widget.PdfPageCollection.ReorderLimit);
                }
            }
        }
        this.MarkDirty();
    }

    internal void RemoveAt(int index)
    {
        this.items.RemoveAt(index);
        this.MarkDirty();
    }

    internal void Clear()
    {
        this.items.Clear();
        this.MarkDirty();
    }

    /// <summary>
    /// Reads the first four entries as numbers and normalises them, so the corner order does not
    /// matter. Example: [10 50 2 20] gives x=2, y=20, width=8, height=30. Fewer than four entries,
    /// or a non-number, throws.
    /// </summary>
    public RectangleF ToRectangleF()
    {
        if (this.GetCount() < 4)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        PdfNumber number = this.GetNumber(0);
        float num = number.GetFloatValue();
        number = this.GetNumber(1);
        float num2 = number.GetFloatValue();
        number = this.GetNumber(2);
        float num3 = number.GetFloatValue();
        number = this.GetNumber(3);
        float num4 = number.GetFloatValue();
        float x = Math.Min(num, num3);
        float y = Math.Min(num2, num4);
        float width = Math.Abs(num - num3);
        float height = Math.Abs(num2 - num4);
        RectangleF result = new RectangleF(x, y, width, height);
        return result;
    }

    /// <summary>
    /// Returns null as soon as any element is not a PdfNumber. An empty array yields an empty
    /// int[].
    /// </summary>
    public int[] ToIntArray()
    {
        List<int> list = new List<int>();
        foreach (object current in this)
        {
            if (current is PdfNumber)
            {
                list.Add((current as PdfNumber).GetIntValue());
            }
            else
            {
                return null;
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// The separator is written only between items (j+1 != count), so an empty array writes just
    /// the opening and closing tokens.
    /// </summary>
    public virtual void Save(IDocumentHandle writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        writer.Write(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        int j = 0;
        int num2 = this.GetCount();
        while (j < num2)
        {
            this.GetAt(j).Save(writer);
            if (j + 1 != num2)
            {
                writer.Write(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
            }
            j++;
        }
        writer.Write(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public void MarkDirty()
    {
        this.changed = true;
    }

    public bool IsLocked()
    {
        return this.changed;
    }

    /// <summary>
    /// Any other owner is silently ignored, so the changed flag stays set.
    /// </summary>
    public void Lock(object owner)
    {
        if (!(owner is ObjectReader) && owner != this)
        {
            return;
        }
        this.changed = false;
    }

    /// <summary>
    /// Throws InvalidOperationException rather than returning null when the entry is not a number.
    /// GetAt has already range-checked the index.
    /// </summary>
    private PdfNumber GetNumber(int index)
    {
        PdfNumber number = this.GetAt(index) as PdfNumber;
        if (number == null)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.__n4219da8dc2ebef24dc340e2563018c5b1e("obj"));
        }
        return number;
    }
}
