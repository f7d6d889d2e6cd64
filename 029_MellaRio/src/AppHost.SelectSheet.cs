// Written from its callers: the sheet group XlsWorksheetCollection, having made the sheet the
// active one of its workbook, selects it in the application (SelectSheet). The application has no sheet view: its
// active sheet is the active workbook's (ActiveSheet), so selecting the sheet makes its workbook the active one.
using MellaRio.Core.Spreadsheet;

internal partial class AppHost
{
    internal void SelectSheet(XlsWorksheetBase sheet)
    {
        activeWorkbook = sheet.ParentWorkbook;
    }
}
