/*
 * A plain list box subclass with no added behavior, hidden from design-time toolboxes.
 */
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
    [System.ComponentModel.DesignTimeVisible(false)]
    class SpreadDataCheckedListBoxControl : ListBox
    {
        public SpreadDataCheckedListBoxControl()
            : base()
        {
        }
    }
}
