/*
 * Lays shape groups out left to right in one container. Each item is shifted by the summed widths
 * of the earlier items, and TotalSize tracks that sum and the tallest height.
 */
using System;
using System.Drawing;

internal class HorizontalShapeStack
{
    private readonly ShapeGroup2 container;
    private float offsetX;
    private SizeF totalSize = SizeF.Empty;

    internal HorizontalShapeStack()
    {
        container = new ShapeGroup2();
    }

    /// <summary>
    /// The item's previous transform is replaced, not combined. For sizes 10x5 then 20x8, the
    /// second item sits at x=10 and the total is 30x8.
    /// </summary>
    internal void AddItem(ShapeGroup2 item, SizeF size)
    {
        item.SetTransform(new TransformMatrix3());
        item.GetTransform().Translate(offsetX, 0f);
        container.Add(item);
        offsetX += size.Width;
        totalSize = new SizeF(offsetX, Math.Max(totalSize.Height, size.Height));
    }

    internal ShapeGroup2 Container
    {
        get { return container; }
    }

    internal SizeF TotalSize
    {
        get { return totalSize; }
    }
}
