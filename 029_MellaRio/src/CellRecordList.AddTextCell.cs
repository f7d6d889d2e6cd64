// Written from its callers (for CellRangeScanner and PivotCache2): the owner the record-block list
// is made for (the pivot view's constructor passes itself, the pivot cache's constructors theirs), the view flag
// CellRangeScanner keeps in it (ExpandedState: RecordParser2 reads it from the .xlsb view record, the writers test it)
// and Load, by which the cache stream reader (SheetRecordReader2) adds an SXAddl block (rt 2148) after its headers.
internal partial class CellRecordList
{
    private CellRangeScanner m_view;
    private PivotCache2 m_cache;
    private bool m_visible;

    internal void AddTextCell(CellRangeScanner view)
    {
        m_view = view;
    }

    internal void AddNumericCell(PivotCache2 cache)
    {
        m_cache = cache;
    }

    internal bool IsVisible()
    {
        return m_visible;
    }

    internal void SetVisible(bool value)
    {
        m_visible = value;
    }

    internal void Load(byte[] block)
    {
        Add(block);
    }
}
