// The state RectangleCell's methods read and LayoutElement2.Accept sets (the cell's rectangle, the tile count and index of a group split over several tiles), written from those callers.
using System.Drawing;

internal partial class RectangleCell
{
    internal RectangleF adrp;

    internal int adrr;

    public int TileCount;

    public int TileIndex;
}
