/*
 * Cell model binding cells to the byte-array image renderer; adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Spire.Linq;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    class SpreadCellImageStreamCellModel : SpreadCellModel<SpreadCellImageStreamCellRenderer>
    {
    }

}
