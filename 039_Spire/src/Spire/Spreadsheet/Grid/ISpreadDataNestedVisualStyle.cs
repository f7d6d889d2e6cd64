/*
 * Supplies read-only borders for the top-left header cell, nested header cells, and the first and
 * last header columns.
 */
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    interface ISpreadDataNestedVisualStyle
    {
        CellBordersInfo TopLeftCellHeaderCellBorder { get;} 
        CellBordersInfo NestedHeaderCellBorder { get;}
        CellBordersInfo FirstHeaderColumnBorder { get;}
        CellBordersInfo LastHeaderColumnBorder { get;}
    }
}
