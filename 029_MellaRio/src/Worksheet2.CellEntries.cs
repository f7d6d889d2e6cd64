// Rest of Worksheet2 (src/Worksheet2.cs), written from its callers: the names they give to the sheet's comment list
// (Rows(): the CellRangeCollection2 of CellEntry2 comments, as PackageWriter4.HasPendingItems reads it), its cell
// store (Context()), its index in the workbook (Count(), as WriteQueue keys a cell by jxq() << 34) and its sheet list
// (the WorkbookContext GetWorkbook() returns; the pivot style writer SheetRecordWriter.PlaceTiles makes its CellFormat7 over it).
internal partial class Worksheet2
{
    internal CellRangeCollection2 CellEntries()
    {
        return Rows();
    }

    internal CellRangeCollection2 GetCellEntries()
    {
        return Rows();
    }

    internal CellRangeCollection2 GetCellRanges()
    {
        return Rows();
    }

    internal Allocator GetRows()
    {
        return Context();
    }

    internal int argb()
    {
        return Count();
    }

    internal WorkbookContext GetWorkbookContext()
    {
        return workbook;
    }

    // Very hidden (visibility state 2, as SetVisibilityState(false, true) sets it and IsMarked() reads it): the name
    // record writes 2 for it.
    internal bool IsVeryHidden()
    {
        return IsMarked();
    }
}
