/*
 * Keeps a rectangle next to the attributes held by FormatContainer, and writes itself through an
 * IDocumentWriter with its children placed between two writer calls.
 */
using System.Drawing;

internal partial class BoundedShape : FormatContainer
{
    internal RectangleF GetBounds()
    {
        return ozf;
    }

    internal void SetBounds(RectangleF bounds)
    {
        ozf = bounds;
    }

    internal BoundedShape(AttributeCollection attributes) : base(attributes)
    {
        // Bounds stay empty until SetBounds is called.
        ozf = RectangleF.Empty;
    }

    internal override void Accept(IDocumentWriter writer)
    {
        writer.__n5feceb66ffc86f38d952786c(GetAttributes(), GetBounds());
        foreach (FormatContainer child in this)
        {
            child.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.__ne7f6c011776e8db7cd330b54();
    }

}
