// Written from its callers (WorksheetPartWriter, SpreadsheetPartWriter): whether the report filter was
// added to the pivot table since it was read (the writers then move its field to the page axis). The readers
// make the filters of a file's page fields, which are not new.
namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public partial class PivotReportFilter
    {
        public bool IsNew { get; set; }
    }
}
