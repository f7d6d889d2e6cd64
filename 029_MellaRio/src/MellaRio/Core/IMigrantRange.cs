// Written from its callers for WorksheetImageRenderer (SheetImageRenderer.2, via MigratedRange),
// XlsRange (HasDataValidation over the cells), the pivot cache writers and the worksheet collections: the one-cell
// range that is moved from cell to cell instead of making a range per cell; the rest is the range's own interface.
namespace MellaRio.Core
{
    public interface IMigrantRange : IXLSRange
    {
        void ResetRowColumn(int row, int column);
    }
}
