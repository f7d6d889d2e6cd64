// Written from its callers: the sheet group XlsWorksheetCollection removes each of its sheets
// from their workbook (Remove); the workbook's worksheet list does the work (WorksheetsCollection.Remove).
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal void Remove()
        {
            ParentWorkbook.InnerWorksheets.Remove(this);
        }
    }
}
