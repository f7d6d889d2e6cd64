/// <summary>
/// Wraps a ContentStream and keeps the cross-reference flag, offset array and section count passed
/// in.
/// </summary>
internal class IndexedSelection : FlagStreamBase
{
    public IndexedSelection(ContentStream stream, bool hasCrossRefTable, int[] offset, int Numsections) : base(stream)
    {
        aaze = hasCrossRefTable;
        aazg = offset;
        aazf = Numsections;
    }
}
