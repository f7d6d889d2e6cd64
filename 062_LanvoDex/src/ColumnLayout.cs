/*
 * Splits a rectangle into equal-width items separated by a fixed gap, then feeds layout work
 * through those items in order. Layout must run first, because every other member reads the items
 * array it builds. VisitNodes works on the item at currentIndex and moves forward only when the
 * layout reports Wrapped, so currentIndex only grows.
 */
using System;
using System.Drawing;

internal class ColumnLayout : ILayoutItem
{
    private RectangleF bounds;
    private spr᷺[] items;
    private int currentIndex;
    private bool isCollapsed;

    public bool IsCollapsed
    {
        get
        {
            return this.isCollapsed;
        }
        set
        {
            this.isCollapsed = value;
        }
    }

    public spr᷺[] Items
    {
        get
        {
            return this.items;
        }
    }

    private spr᷺ CurrentItem
    {
        get
        {
            // Returns null when currentIndex is not below the item count; callers return early on
            // null.
            if (this.currentIndex < this.items.Length)
            {
                return this.items[this.currentIndex];
            }
            return null;
        }
    }

    public void VisitNodes(ITextLayout layout, IMeasureSource source)
    {
        if (this.CurrentItem == null)
        {
            return;
        }
        this.CurrentItem.nbe = this.IsCollapsed;
        this.CurrentItem.ᜀ(layout, source);
        // Only a wrapped result moves on; the last item keeps any overflow, because the index
        // never advances past Length - 1.
        if (!layout.Wrapped())
        {
            return;
        }
        if (this.currentIndex < this.items.Length - 1)
        {
            this.CurrentItem.ᜀ(layout);
            this.currentIndex++;
            // Recursion repeats the same steps on the next item, so one call can advance through
            // several items if each one wraps.
            this.VisitNodes(layout, source);
        }
    }

    public void SetCurrentScaleY(Double value)
    {
        if (this.CurrentItem == null)
        {
            return;
        }
        this.CurrentItem.ᜀ(value);
    }

    void ILayoutItem.SetCurrentScaleX(Double value)
    {
        this.SetCurrentScaleY(value);
    }

    public void SetCurrentScaleX(Double value)
    {
        if (this.CurrentItem == null)
        {
            return;
        }
        this.CurrentItem.ᜁ(value);
    }

    void ILayoutItem.SetCurrentScaleY(Double value)
    {
        this.SetCurrentScaleX(value);
    }

    public Double GetZ()
    {
        Double max = 0d;
        spr᷺[] columns = this.items;
        for (Int32 i = 0; i < columns.Length; i++)
        {
            spr᷺ column = columns[i];
            // Because max starts at 0, the result is never negative, and an empty array gives 0.
            if (max < column.ᜂ())
            {
                max = column.ᜂ();
            }
        }
        return max;
    }

    public Double GetFirstItemX()
    {
        // Layout always creates at least one item, so index 0 exists once Layout has run.
        return this.items[0].ᜃ();
    }

    Double ILayoutItem.GetX()
    {
        return this.GetFirstItemX();
    }

    public Double GetY()
    {
        return this.items[0].ᜀ();
    }

    public void Layout(sprṴ owner, RectangleF area)
    {
        this.bounds = area;
        Int32 count = owner.GetOwner();
        // A count of 0 becomes 1 so the width division below never divides by zero and items[0]
        // always exists.
        if (count == 0)
        {
            count = 1;
        }
        Double gap = owner.Background();
        // Example: width 300, gap 10 and count 3 give (300 - 20) / 3 = 93.33 per item, so items
        // start at bounds.X plus 0, 103.33 and 206.67.
        Double width = (this.bounds.Width - gap * (count - 1)) / count;
        this.items = new spr᷺[count];
        for (Int32 i = 0; i < count; i++)
        {
            spr᷺ column = new spr᷺();
            column.ᜄ((Double)this.bounds.Height);
            column.ᜅ(width);
            column.ᜃ(this.bounds.X + (width + gap) * i);
            column.ᜂ((Double)this.bounds.Y);
            this.items[i] = column;
        }
    }
}
