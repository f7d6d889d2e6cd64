// Rest of ShapeCollection2 (the charts of a worksheet, src/ShapeCollection2.cs), written from its callers: the names
// the readers and the chart cache use for the item at an index and for adding an item.
using System;

internal partial class ShapeCollection2
{
    internal SheetContext ajws(int index)
    {
        return this[index];
    }

    internal void ajwr(SheetContext context)
    {
        AddItem(context);
    }
}
