// Written from its callers: the sheet group's cell and used range (GetCaculateValue,
// IWorksheet.AllocatedRange) as multi-sheet ranges over every sheet of the group, as the group's Range makes them.
using MellaRio.Core;

internal partial class XlsWorksheetCollection
{
    // The cell at row/column (1-based) on every sheet of the group.
    private T GetRange<T>(int row, int column) where T : class, IXLSRange
    {
        return new MultiSheetRange(ReservedHandle, this, row, column) as T;
    }

    // The used range of the group: the first sheet's, as the group's Range takes it.
    private IXLSRange GetAllocatedRange()
    {
        return ((IWorksheet)this).Range;
    }
}
