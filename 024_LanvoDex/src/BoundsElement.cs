/*
 * A composite element that holds a rectangle, empty at creation. When visited, it hands its
 * attributes and that rectangle to the writer, then visits every child in order and flushes the
 * writer.
 */
using System.Drawing;

internal class BoundsElement : ElementList2
{
    internal RectangleF GetBounds() { return qtl; }

    internal void SetBounds(RectangleF bounds) { qtl = bounds; }

    internal BoundsElement(FormatAttributes attributes)
        : base(attributes)
    {
        qtl = RectangleF.Empty;
    }

    internal override void Accept(IPageWriter writer)
    {
        writer.__n5feceb66ffc86f38d952786c(AttributeSet(), GetBounds());
        foreach (ElementList2 child in this)
        {
            child.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.Flush();
    }
}
