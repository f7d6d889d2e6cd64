/*
 * Declares per-cell style storage that can read, write and clear styles, apply or remove cell
 * spans, and copy or move a block of rows or columns from another instance of the same contract.
 */
using System.Windows;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    interface IGridVolatileData
    {
        GridStyleInfo GetStyleInfo(RowColumnIndex index);
        void SetStyleInfo(RowColumnIndex index, GridStyleInfo info);
        void ClearStyles();
        void ApplyCellSpan(CellSpanInfoBase span);
        void RemoveCellSpan(RowColumnIndex index);
        void CopyRowsFrom(int index, int count, IGridVolatileData inSource);
        void CopyColumnsFrom(int index, int count, IGridVolatileData inSource);
        void MoveRowsFrom(int index, int count, IGridVolatileData inSource);
        void MoveColumnsFrom(int index, int count, IGridVolatileData inSource);
    }
}
