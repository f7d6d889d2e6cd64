// Written from its caller (ShapeCollection.CopyAnnotations): the row copy of the sheet's comments (CellRangeCollection2.Cells.cs), the row
// counterpart of MoveCellsFrom: comments in the destination rows go, those of the source rows are copied with their format.
internal partial class CellRangeCollection2
{
    internal void CopyRows(CellRangeCollection2 source, int sourceRow, int destinationRow, int count)
    {
        int sourceLast = sourceRow + count - 1;
        int destinationLast = destinationRow + count - 1;
        for (int i = 0; i < this.Count; i++)
        {
            CellEntry2 existing = (CellEntry2)this.InnerList[i];
            if (existing.Span < destinationRow || existing.Span > destinationLast)
            {
                continue;
            }
            this.worksheet.Sorting().Remove(existing.Body);
            i--;
        }

        int total = source.Count;
        for (int i = 0; i < total; i++)
        {
            CellEntry2 cell = (CellEntry2)source.InnerList[i];
            if (cell.Span < sourceRow || cell.Span > sourceLast)
            {
                continue;
            }
            int offset = cell.Span - sourceRow;
            int index = this.AppendCell(destinationRow + offset, cell.Width);
            CellEntry2 target = this[index];
            target.Format.CopyFrom(cell.Format);
        }
    }
}
