/// <summary>
/// A CMapSubtable whose IsSupported returns false and whose GetRecords builds a
/// SegmentedCoverageTable (3, 10) and then an EncodedTable (3, 1) over table and format.
/// </summary>
internal class SeriesLayout : CMapSubtable
{
    public SeriesLayout(IntKeyedSortedList entries, int offset)
        : base(entries, offset)
    {
    }

    public override bool IsSupported()
    {
        return false;
    }

    protected override Envelope2[] GetRecords()
    {
        Envelope2[] records = new Envelope2[2];
        records[0] = new SegmentedCoverageTable(3, 10, table, format);
        records[1] = new EncodedTable(3, 1, table, format);
        return records;
    }
}
