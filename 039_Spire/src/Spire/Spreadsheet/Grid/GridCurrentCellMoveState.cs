/*
 * Holds a current-cell move's row, column, source row and source column, each starting at -1.
 */
namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 当前移动状态
    /// </summary>
    internal class GridCurrentCellMoveState
    {
        public int RowIndex = -1;
        public int ColumnIndex = -1;
        public int SourceRow = -1;
        public int SourceColumn = -1;
    }

}
