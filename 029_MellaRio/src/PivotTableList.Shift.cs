// Rest of PivotTableList (whose first part stands among the written files): how the sheet's pivot tables follow rows and columns inserted or deleted
// (Allocator.ShiftSpans/.UpdateRowRange row shifts as Shift/roe, Allocator.FindMatchingCell's range operation as ApplyRangeChange). Each table moves
// itself (CellRangeScanner.ParseSegment CanMoveRows, CellRangeScanner.CheckBounds CheckBounds) and answers true when the deleted block
// covers it; such a table leaves the list.
internal partial class PivotTableList
{
    internal void Shift(int index, int count)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (GetItem(i).CanMoveRows(index, count))
            {
                RemoveAt(i);
            }
        }
    }

    internal void roe(int index, int count)
    {
        Shift(index, count);
    }

    internal void ApplyRangeChange(RangeBounds bounds, int count, ChangeKind kind)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (GetItem(i).CheckBounds(bounds, count, kind))
            {
                RemoveAt(i);
            }
        }
    }
}
