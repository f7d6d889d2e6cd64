/*
 * Lays out a table's cells against a computed cell grid, then shrinks percent-width tables nested
 * inside those cells when the outer table is being shrunk. ApplyTableLayout fits the grid to the
 * rounded target width and derives one scale factor for the whole table. It then walks each grid
 * row and gives each matching table cell a grid width times that scale. After each cell width is
 * set it calls ApplyCellLayout, which uses the new width to fit nested tables and recurses into
 * their cells.
 */
using System;
using System.Collections;

class TableRowLayout : LayoutBase2
{
    // Step 2: Expand or fit the table
    void ApplyTableLayout(WelriTec.Table table, CellGrid grid, float width, float padding)
    {
        float scale = 0;
        float gridWidth = 0;
        int rowIndex = 0;
        CellMap row = null;
        int gridColumn = 0;
        int cellIndex = 0;
        int slot = 0;
        CellFormatBuilder cellFormat = null;
        float cellWidth = 0;
        int columnCount = 0;
        int lastColumn = 0;
        int column = 0;
        int? topPadding = null;

        if (table == null)
        {
            throw new NullReferenceException(WelriTec.BookmarkStart.b("", 6));
        }
        if (grid == null)
        {
            throw new NullReferenceException(WelriTec.BookmarkStart.b("", 6));
        }

        // Step 2.1: Apply the width to the grid
        width = (float)Math.Round(width, 2);
        // The target width is first rounded to two decimals before it is compared with the grid
        // total, for example 400.004 becomes 400. A grid with no rows returns here and leaves
        // every cell width unchanged.
        if (grid.GetRowCount() <= 0)
        {
            return;
        }
        grid.FitToWidth(width);
        scale = 1f;
        gridWidth = grid.GetTotalWidth();

        // Fixed or percent table: scale the cells to the requested width
        if (table.PreferredTableWidth.GetWidthType() == WidthType2.fixedValue
            || table.PreferredTableWidth.GetWidthType() == WidthType2.percent)
        {
            // Only fixed or percent preferred widths give a scale other than 1; for example, a 400
            // target on a 500-wide grid gives 0.8. A zero grid width keeps the scale at 1, so no
            // division by zero happens.
            if (width != gridWidth && gridWidth > 0f)
            {
                scale = width / gridWidth;
            }
        }

        // Without a preferred width, a fixed layout table takes the grid width
        if (table.PreferredWidth.Type == WelriTec.WidthType.None || table.PreferredWidth.Type == WelriTec.WidthType.Auto)
        {
            // A fixed-layout table without a preferred width takes the grid total as its layout
            // width when that total differs from the target.
            if (table.TableFormat.LayoutType == WelriTec.Documents.LayoutType.Fixed && grid.GetTotalWidth() != width)
            {
                table.LayoutWidth = grid.GetTotalWidth();
            }
        }

        // Step 2.2: Apply the cell widths row by row
        for (rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
        {
            row = grid.GetRow(rowIndex);
            gridColumn = 0;
            cellIndex = 0;
            // gridColumn starts at the row's TopPadding value when one is set, and acts as the
            // column offset in the first width branch.
            topPadding = row.TopPadding;
            if (topPadding.HasValue)
            {
                gridColumn = row.TopPadding.Value;
            }

            for (slot = 0; slot < row.Count; slot++)
            {
                cellFormat = row.FindCell(slot);
                // Skipped slots do not advance cellIndex, so cellIndex counts only real cells and
                // indexes table.Rows[rowIndex].Cells.
                if (cellFormat.IsSkipped())
                {
                    continue;
                }

                cellWidth = 0f;
                columnCount = grid.GetColumns().Count;
                lastColumn = grid.GetLastColumnIndex();
                // With several columns, and the last column index being the final column, the grid
                // supplies the cell width directly. gridColumn then moves on by the merged count
                // minus 1, so later cells are looked up after the merged ones.
                if (columnCount > 1 && lastColumn == columnCount - 1)
                {
                    cellWidth = grid.GetCellWidth(gridColumn + cellIndex, cellFormat);
                    gridColumn += cellFormat.GetMergedCount() - 1;
                }
                else if (cellFormat.GetColumnSpan() > 1)
                {
                    // Sum the widths of the spanned columns
                    for (column = cellFormat.GetStartColumn(); column < cellFormat.GetColumnSpan() + cellFormat.GetStartColumn(); column++)
                    {
                        // For example, a cell starting at column 1 with a span of 2 sums the
                        // widths of columns 1 and 2.
                        cellWidth += grid.GetColumnWidth(column);
                    }
                }
                else
                {
                    cellWidth = grid.GetColumnWidth(cellFormat.GetStartColumn());
                }

                // Expand/shrink the cell and its content
                table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
                // The width must be set before ApplyCellLayout, because that method reads
                // cell.LayoutWidth to size the nested tables.
                ApplyCellLayout(table.Rows[rowIndex].Cells[cellIndex], scale);
                cellIndex++;
            }
        }
    }

    void ApplyCellLayout(WelriTec.TableCell cell, float scale)
    {
        // Step 2.1.4 Fitting tables inside a cell
        float paddingWidth = 0;
        WelriTec.Table ownerTable = null;
        float available = 0;
        WelriTec.Interface.ITable item = null;
        WelriTec.Table nested = null;
        float nestedWidth = 0, ratio = 0;

        if (cell == null || cell.Tables.Count <= 0)
        {
            return;
        }
        // Returns unless FloatComparer reports the scale as below 1 within a tolerance of 0.005,
        // so only a shrinking outer table reaches the nested-table pass.
        if (FloatComparer.Compare(scale, 1f, 0.005f) >= 0)
        {
            return;
        }

        // Step 1: Calculate maximum available cell layout width
        ownerTable = cell.OwnerRow.OwnerTable;
        if (cell.CellFormat.SamePaddingsAsTable)
        {
            paddingWidth = ownerTable.TableFormat.Paddings.PaddingWidth;
        }
        else
        {
            paddingWidth = cell.CellFormat.Paddings.PaddingWidth;
        }
        // The space left for nested tables is the cell's layout width minus PaddingWidth. That
        // padding is taken from the owning table when the cell shares the table's paddings.
        available = cell.LayoutWidth - paddingWidth;

        // Step 2: Shrink tables
        IEnumerator tables = cell.Tables.GetEnumerator();
        try
        {
            while (tables.MoveNext())
            {
                item = (WelriTec.Interface.ITable)tables.Current;
                // Only Table items are handled; other ITable implementations are left unchanged.
                if (item is WelriTec.Table)
                {
                    nested = item as WelriTec.Table;

                    // If the preferred width is percent only
                    if (nested.PreferredWidth.Type == WelriTec.WidthType.Percentage)
                    {
                        nestedWidth = nested.LayoutWidth;
                        // A nested table that already fits in the available space is kept as it
                        // is.
                        if (FloatComparer.Compare(available, nestedWidth, 0.005f) >= 0)
                        {
                            continue;
                        }

                        // Calculate scale
                        ratio = (float)Math.Round(available / nestedWidth, 2);
                        nested.LayoutWidth *= ratio;

                        // Shrink cells
                        IEnumerator rows = nested.Rows.GetEnumerator();
                        try
                        {
                            while (rows.MoveNext())
                            {
                                WelriTec.TableRow nestedRow = (WelriTec.TableRow)rows.Current;
                                IEnumerator cells = nestedRow.Cells.GetEnumerator();
                                try
                                {
                                    while (cells.MoveNext())
                                    {
                                        WelriTec.TableCell nestedCell = (WelriTec.TableCell)cells.Current;
                                        // Only percent-width nested cells are scaled by the ratio.
                                        // Every nested cell is then processed recursively with the
                                        // outer scale, not with the ratio.
                                        if (nestedCell.WidthType == WidthType2.percent)
                                        {
                                            nestedCell.LayoutWidth *= ratio;
                                        }

                                        ApplyCellLayout(nestedCell, scale);
                                    }
                                }
                                finally
                                {
                                    IDisposable cellsDisposable = cells as IDisposable;
                                    if (cellsDisposable != null)
                                    {
                                        cellsDisposable.Dispose();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            IDisposable rowsDisposable = rows as IDisposable;
                            if (rowsDisposable != null)
                            {
                                rowsDisposable.Dispose();
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            IDisposable tablesDisposable = tables as IDisposable;
            if (tablesDisposable != null)
            {
                tablesDisposable.Dispose();
            }
        }
    }
}
