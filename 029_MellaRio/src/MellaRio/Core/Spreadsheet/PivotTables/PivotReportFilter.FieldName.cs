// Written from its callers (PivotTableReader, WorksheetPartWriter, SpreadsheetPartWriter): a report (page) filter of a
// pivot table - the page field, its selected item or items, and the items left out.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public partial class PivotReportFilter
    {
        private List<string> m_filterItemStrings = new List<string>();
        private List<string> m_removedStrings = new List<string>();

        public PivotReportFilter(string fieldName)
        {
            FieldName = fieldName;
            ItemIndex = -1;
        }

        public string FieldName { get; set; }

        public int FieldIndex { get; set; }

        public int ItemIndex { get; set; }

        public bool IsMultipleSelect { get; set; }

        // The selected item's text when one item is selected.
        public string FieldString { get; set; }

        // The selected items' texts when several are selected.
        public List<string> FilterItemStrings
        {
            get { return m_filterItemStrings; }
        }

        public List<string> RemovedStrings
        {
            get { return m_removedStrings; }
        }
    }
}
