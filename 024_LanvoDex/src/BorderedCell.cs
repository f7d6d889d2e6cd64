internal partial class BorderedCell : CellBase
{
    public BorderedCell(CellContext glyphReference, int nGlyphIndex, int nNeighbor, int count) :
        base(glyphReference, nGlyphIndex)
    {
        ahfy = nNeighbor;
        ahfx = count;
    }
    /// <summary>
    /// True only when the constructor received nNeighbor 3 and count 0.
    /// </summary>
    public override bool IsBoundary
    {
        get
        {
            return ahfy == 3 && ahfx == 0;
        }
    }

    /// <summary>
    /// Wraps the two constructor values, together with unx and unw, in a single PackedTable
    /// fragment.
    /// </summary>
    override protected CellFragment[] __nef2d127de37b942baad06145()
    {
        return new CellFragment[] { new PackedTable(ahfy, ahfx, unx, unw) };
    }
}
