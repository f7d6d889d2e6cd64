/// <summary>
/// Bundles a header, a body range, a cursor and an offset table, each created in the constructor.
/// Every accessor returns the same instance each time, so all callers share and change one set of
/// state.
/// </summary>
internal class ParseState2
{
    private spr᪱ header;

    private BoundingRange body;

    private Cursor3 cursor;

    private OffsetTable2 index;

    public ParseState2(bool isI)
    {
        header = new spr᪱();
        body = new BoundingRange();
        cursor = new Cursor3();
        index = new OffsetTable2();
    }

    public spr᪱ Header2()
    {
        return header;
    }

    public BoundingRange Body2()
    {
        return body;
    }

    public Cursor3 Cursor2()
    {
        return cursor;
    }

    public OffsetTable2 Index2()
    {
        return index;
    }
}
