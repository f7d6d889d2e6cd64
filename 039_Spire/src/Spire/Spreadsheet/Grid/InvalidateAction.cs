/*
 * Invalidation scope: a cell, a row or the grid; Cell is the zero default.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum InvalidateAction
    {
        Cell,
        Row,
        Grid
    }
}
