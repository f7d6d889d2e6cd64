/*
 * A list of GlyphScale items with index-based get and set wrappers; SetItem passes the item
 * through an object cast before storing it.
 */
using System.Collections.Generic;

internal class SymbolList : List<GlyphScale>
{
    internal SymbolList()
    {
    }

    internal SymbolList(int capacity) : base(capacity)
    {

    }

    internal GlyphScale GetItem(int index)
    {
        return this[index];
    }

    internal void SetItem(int index, GlyphScale item)
    {
        this[index] = CastItem(item);
    }

    private GlyphScale CastItem(object item)
    {
        return (GlyphScale) item;
    }
}
