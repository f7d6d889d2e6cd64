// Written from its callers (for the range, cell, formula and sheet writers that name this cell store
// SheetDataWriter, the second rendering of Allocator, which is out): the names that rendering gives to Allocator's members.
// Each forwards to the member whose body is the twin's (SheetDataWriter.N.cs <-> Allocator.N+1.cs); where a name says
// another thing than the body, the body decides: NotifyInsertion removes a row (twin DeleteAt), PropagateShift and
// PropagateInsertAt insert rows (twins RemoveRows/RemoveRow, which publish a positive row shift).
using System.Collections;

internal partial class Allocator
{
    // The workbook the sheet belongs to (SheetDataWriter: document.jsn()).
    internal Workbook2 Workbook
    {
        get { return Context().rgl(); }
    }

    // The sheet that owns this store (SheetDataWriter: the document field).
    internal Worksheet2 GetOptions()
    {
        return Document();
    }

    // The row list (SheetDataWriter: cellBlocks).
    public CellRunList GetCellStore()
    {
        return Cells();
    }

    internal double GetStandardHeight()
    {
        return Zoom;
    }

    internal int GetStandardHeightCode()
    {
        return ZoomRounded;
    }

    internal Cell GetCellByIndex(int index)
    {
        return aeca.SeekCell(index);
    }

    public Cell GetCellAt(int row, int column)
    {
        return GetCellOrCreate(row, column);
    }

    internal Cell GetCellAtWithFlag(int row, int column, bool create)
    {
        return GetCellFlagged(row, column, create);
    }

    public Track GetRowByIndex(int row)
    {
        return GetRowHandle(row);
    }

    // The merged-cell list (SheetDataWriter: formatWriter).
    internal CellRangeCollection Grid
    {
        get { return Notifier(); }
    }

    internal ArrayList GetPendingCells()
    {
        return GetNodes();
    }

    public double GetHeightInPoints()
    {
        return RowHeight2;
    }

    public void SetHeightInPoints(double height)
    {
        SetWidthPoints(height);
    }

    internal void ApplyZoom(double width)
    {
        MarkZoomChanged(width);
    }

    public void ApplyRowHeight(int row, double height)
    {
        SetRowHeight(row, height);
    }

    public double GetRowHeight2(int row)
    {
        return GetRowHeight(row);
    }

    internal int GetRowHeightPixels(int row)
    {
        return GetHeightPixels(row);
    }

    public int GetRowHeightTwips(int row)
    {
        return GetWidthInPixels(row);
    }

    internal int GetColumnSpanPixels(int column)
    {
        return GetColumnWidthPixels(column);
    }

    public int GetColumnWidthScaled(int column)
    {
        return GetColumnWidthRounded(column);
    }

    internal int ResolveBaseIndex(short defaultIndex)
    {
        return ResolveWidth(defaultIndex);
    }

    internal bool IsProtected
    {
        get { return IsLocked; }
        set { IsLocked = value; }
    }

    // Outline grouping of rows firstRow..lastRow.
    public void InsertEntries(int firstRow, int lastRow, bool hidden)
    {
        Pack(firstRow, lastRow, hidden);
    }

    // Removes the row at index (ShiftMarkers(index, 1) in the twin).
    public void NotifyInsertion(int index)
    {
        DeleteAt(index);
    }

    // Inserts count rows at index.
    public void PropagateShift(int index, int count)
    {
        RemoveRows(index, count);
    }

    public void PropagateInsertAt(int index)
    {
        RemoveRow(index);
    }

    public void ApplyShiftAt(int index)
    {
        RefreshRow(index);
    }

    internal int ResolveRowCount(int row, int column)
    {
        return GetNodeHeight(row, column);
    }

    internal int FindSlot(Cell cell, int row, int column)
    {
        return MeasureHeight(cell, row, column);
    }
}
