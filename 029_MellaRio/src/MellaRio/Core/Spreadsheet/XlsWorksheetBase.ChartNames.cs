// Written from its callers: the workbook's chart list keeps its charts by name (XlsChartsCollection.hash) and
// listens to each chart's renames; the sheet's Name setter raises this with the old and the new name.
namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase
    {
        internal event XlsEventHandler NameChanged;
    }
}
