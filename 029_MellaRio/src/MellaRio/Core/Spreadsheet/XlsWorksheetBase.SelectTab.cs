// Written from its callers: the sheet group XlsWorksheetCollection selects the tab of a sheet
// added to the group and unselects those it lets go (OnWorksheetInserted, OnWorksheetRemoving, UnselectAll); the
// selection is the IsSelected flag of the worksheet (XlsWorksheet) or chart sheet (XlsChart).
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase
    {
        internal void SelectTab()
        {
            SetTabSelected(true);
        }

        internal void Unselect()
        {
            Unselect(true);
        }

        // The flag the callers pass (false from UnselectAll, which unselects every sheet) is not used.
        internal void Unselect(bool unused)
        {
            SetTabSelected(false);
        }

        private void SetTabSelected(bool value)
        {
            XlsWorksheet sheet = this as XlsWorksheet;
            if (sheet != null)
                sheet.IsSelected = value;
            XlsChart chart = this as XlsChart;
            if (chart != null)
                chart.IsSelected = value;
        }
    }
}
