/*
 * Lays items out in a single row from left to right. Each item is shifted by the total width of
 * the items added before it. The row's width is that running total, and its height is the largest
 * item height.
 */
using System;
using System.Drawing;

internal class RowLayout
{
    private readonly DocumentNode items;

    private float offset;

    private SizeF size = SizeF.Empty;

    internal RowLayout()
    {
        this.items = new DocumentNode();
    }

    internal DocumentNode Items
    {
        get
        {
            return this.items;
        }
    }

    internal SizeF Size
    {
        get
        {
            return this.size;
        }
    }

    internal void AddItem(DocumentNode item, SizeF itemSize)
    {
        // Each item is given a new transform, which replaces any it had before. For example, with
        // widths 10 then 20 and heights 5 then 8, the second item sits at x=10 and the size
        // becomes 30 by 8.
        item.SetParent(new TransformMatrix());
        item.GetParent().Translate(this.offset, 0f);
        this.items.Add3((ShapeElement)item);
        this.offset += itemSize.Width;
        this.size = new SizeF(this.offset, Math.Max(this.size.Height, itemSize.Height));
    }
}
