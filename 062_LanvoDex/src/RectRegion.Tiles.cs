// The tile count and tile index of the region (062 LayoutRectangle Depth/Index, an alias of RectRegion) that ChartSeriesElement (= DocumentNode) reads and sets while a group spans several tiles.
internal partial class RectRegion
{
    // How many tiles of the drawn region the group covers (0 until first counted).
    public int CellCount;

    // The tile being drawn, from 1 (-1 before counting).
    public int CellIndex
    {
        get { return regionIndex; }
        set { regionIndex = value; }
    }
}
