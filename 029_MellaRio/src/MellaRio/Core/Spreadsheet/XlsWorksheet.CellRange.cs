// Written from its callers (SpreadsheetFunctions.FindSeparatorIndex ParseCellRange; the twin renderings FormulaEvaluator2 and
// FormulaEvaluator.18.2, out, ask the sheet the same through RowCountSource.GetRowCount / ISupportsColumnCount): how far a
// whole-column range (A:A) or whole-row range (1:1) reaches on the sheet the calc engine holds, the sheet's used rows and
// columns, as the out adapter WorksheetProxy (2.cs) tells them (LastUsedRow/LastUsedColumn).
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : IIndexProvider, ISupportsColumnCount
    {
        // The last used row (1 when the sheet holds no cell).
        int IIndexProvider.GetIndex()
        {
            return AllocatedRange.LastRow;
        }

        // The last used column (1 when the sheet holds no cell).
        int ISupportsColumnCount.GetColumnCount()
        {
            return AllocatedRange.LastColumn;
        }
    }
}
