/*
 * A container holding only GroupNode2 children; Write sends its scale and attributes to the
 * writer, then writes each child, then makes one more writer call.
 */
using System;

class ScaledGroup : FormatContainer
{
    private readonly float scale;

    internal ScaledGroup(float scale)
    {
        this.scale = scale;
    }

    internal override void Add(FormatContainer child)
    {
        // Any other child type throws an ArgumentException, so only GroupNode2 children are ever
        // stored.
        if (child is GroupNode2)
        {
            base.Add(child);
            return;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    internal override void Write(IDocumentWriter writer)
    {
        writer.__n5feceb66ffc86f38d952786c(scale, GetAttributes());
        foreach (FormatContainer child in this)
        {
            child.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.__n4a44dc15364204a80fe80e90();
    }
}
