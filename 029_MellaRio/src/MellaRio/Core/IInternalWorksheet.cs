// Interface held by no folder: the worksheet as the cell storage sees it (the cell table CellBlock2, the row
// storage RecordTableWriter, WorksheetHelper and the xlsx cell readers hold one), written from those callers:
// its workbook, cell table, used bounds (kept up to date by the writers of cells and rows), default row height for new rows, the cached results of
// formulas read from a file, and its allocated range. XlsWorksheet is the sheet that stands behind it.
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    internal interface IInternalWorksheet
    {
        XlsWorkbook ParentWorkbook { get; }
        IWorkbook Workbook { get; }
        XlsCellRecordCollection CellRecords { get; }
        int FirstRow { get; set; }
        int LastRow { get; set; }
        int FirstColumn { get; set; }
        int LastColumn { get; set; }
        int DefaultPrintRowHeight { get; }
        IXLSRange AllocatedRange { get; }
        void SetFormulaBoolValue(int row, int column, bool value);
        void SetFormulaErrorValue(int row, int column, string value);
        void SetFormulaNumberValue(int row, int column, double value);
        void SetFormulaStringValue(int row, int column, string value);
    }
}
