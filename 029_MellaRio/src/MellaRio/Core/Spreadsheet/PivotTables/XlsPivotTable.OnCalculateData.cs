// Marking the pivot table's data for recalculation when a view option changes outside loading
// (PivotTableOptions calls it before storing a header caption or the field-captions setting).
namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public partial class XlsPivotTable
    {
        private bool m_bCalculateData;
        private bool m_bLayoutChanged;

        internal void OnCalculateData(bool isLayoutChanged)
        {
            m_bCalculateData = true;
            if (isLayoutChanged)
                m_bLayoutChanged = true;
        }
    }
}
