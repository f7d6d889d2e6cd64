/*
 * Exposes a hit-test result as read-only data: the grid, the tested point, a header flag, the row
 * and column index, and the visible row and column lines there.
 */
using System.Windows;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Cells;


namespace Spire.Spreadsheet.Grid
{
    interface ISpreadDataDragHeaderHitTestInfo
    {
        GridControlBase Grid { get; }

        bool IsHeader { get; }

        Point Point{ get; }

        RowColumnIndex RowColumnIndex { get; }

        VisibleLineInfo VisibleColumn { get; }

        VisibleLineInfo VisibleRow { get; }
    }
}
