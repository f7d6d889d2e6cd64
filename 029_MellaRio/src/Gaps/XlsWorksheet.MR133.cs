// Written from its callers for MR133 (session 25): the sheet group XlsWorksheetCollection removes each of its sheets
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
