/*
 * Supplies span backgrounds for a cell by asking the grid through a query event.
 * GetCellSpanBackgrounds passes the lookup to the base collection's overlap search. The
 * TryGetSpanBackgrounds override raises the grid's query and hands back whatever range handlers
 * set. Without a grid it reports nothing found.
 */
using System;
using System.Collections.Generic;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellSpanBackgroundInfoCollection : CellOverlappSpanInfoCollection<CellSpanBackgroundInfo>, ICellSpanBackgroundsProvider
    {
        GridModel grid;
        public SpreadCellSpanBackgroundInfoCollection(GridModel grid)
        {
            this.grid = grid;
        }

        public List<CellSpanBackgroundInfo> GetCellSpanBackgrounds(int row, int col)
        {
            return this.GetOverlappedCellSpanInfos(row, col);
        }
        protected override bool TryGetSpanBackgrounds(int row, int col, out List<CellSpanBackgroundInfo> collection)
        {
            if (this.grid == null)
            {
                collection = null;
                return false;
            }
            GridQueryCellSpanBackgroundsEventArgs e = new GridQueryCellSpanBackgroundsEventArgs(new Cells.RowColumnIndex(row, col));
            grid.RaiseCellSpanBackgroundsQuery(e);
            collection = e.Range;
            // Success follows the args' IsChanged flag, not whether Range is null.
            return e.IsChanged;
        }

        /// <summary>
        /// Always reports non-empty, whatever the contents.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }
    }
}
