// Written from its callers (for the table column CellRecord7, the table CellContext and ChainEnumerator,
// which take the sheet as a SheetContext): jsq() is the sheet's cell store, the Allocator its worksheet builds
// (Worksheet2.Context(); SheetDataWriter is its global alias), as CellRange6 takes it.
internal partial class SheetContext
{
    internal Allocator jsq() => Worksheet.Context();
}
