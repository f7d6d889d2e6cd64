// Written from its callers (for the range and cell writers that name the cell Cell3, an alias of Cell): the
// second rendering's ResolveIndex(SheetShape) (Cell3.5.cs, out) is Cell.Seek(CellFormat7) (Cell.Seek.cs): register the
// cell format in the workbook's format list and keep its index on the cell, -1 for none.
internal partial class Cell
{
    internal void ResolveIndex(CellFormat7 format)
    {
        Seek(format);
    }
}
