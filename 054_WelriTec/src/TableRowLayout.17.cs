/*
 * Computes a layout width for each real cell of a table from its column grid, by one of two routes
 * chosen by whether the grid auto-fits without fixed columns. Both routes compute grid widths and
 * may fit the grid to the requested width or to the maximum width. Each then derives one
 * multiplier and walks the grid row by row, writing each cell's column width times that multiplier
 * into the matching table cell. The auto-fit route first calls DistributeColumnWidths, which
 * changes widths only when the table is shrinking and is not nested.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Adds the starting cell's GridSpanEx to those of the following cells whose horizontal merge
    /// is Continue, stopping at the first cell that is not; spans 1, 2 (Continue), 1 (Continue), 1
    /// (no merge) from index 0 give 4.
    /// </summary>
    private int GetMergedCellSpan(TableRow row, int cellIndex)
    {
        int span = row.Cells[cellIndex].GridSpanEx;
        for (int i = cellIndex + 1; i < row.Cells.Count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
                break;
            span += row.Cells[i].GridSpanEx;
        }
        return span;
    }

    /// <summary>
    /// width is the requested table width and maxWidth the upper limit; both are rounded to two
    /// decimals before comparison.
    /// </summary>
    private void LayoutTable(Table table, CellGrid grid, float width, float maxWidth)
    {
        if (table == null)
            throw new NullReferenceException(BookmarkStart.b("", 14));
        if (grid == null)
            throw new NullReferenceException(BookmarkStart.b("", 14));

        // Table padding is added to maxWidth only when the preferred width is not in twips.
        if (table.PreferredTableWidth.GetWidthType() != WidthType2.Twip)
            maxWidth = (float)Math.Round((double)(maxWidth + table.TableFormat.Paddings.PaddingWidth), 2);
        width = (float)Math.Round((double)width, 2);

        // Nothing is written when the grid is empty or its row count does not match the table's,
        // so cell indexes cannot run past the table rows.
        if (grid.GetRowCount() <= 0 || grid.GetRowCount() != table.Rows.Count)
            return;

        if (grid.IsAutoFit() && !grid.HasFixedColumns())
        {
            grid.ResetWidths();
            grid.CalculateWidths(width);
            float gridWidth = (float)Math.Round((double)grid.GetTotalWidth(), 2);
            WidthType2 tableWidthType = table.PreferredTableWidth.GetWidthType();
            bool autoWidth = tableWidthType == WidthType2.Auto || tableWidthType == WidthType2.None;
            // A fixed preferred width that differs from the grid by more than the 0.005 tolerance
            // forces the grid to it; an auto-width table that cannot grow is fitted only when the
            // grid exceeds maxWidth.
            if (!autoWidth && width > 0f && gridWidth > 0f && FloatComparer.Compare(width, gridWidth, 0.005) != 0)
            {
                grid.FitToWidth(width);
            }
            else if (autoWidth && width > 0f && gridWidth > 0f && !table.GrowAuotFit && FloatComparer.Compare(gridWidth, maxWidth, 0.005) > 0)
            {
                grid.FitToWidth(maxWidth);
            }

            float scale = 1f;
            float fittedWidth = (float)Math.Round((double)grid.GetTotalWidth(), 2);
            WidthType2 preferredType = table.PreferredTableWidth.GetWidthType();
            // Auto tables scale only when wider than requested or nested, twip tables keep 1, and
            // other types always scale; width 400 against a fitted 500 gives 0.8.
            switch (preferredType)
            {
                case WidthType2.Auto:
                    if (width < fittedWidth || table.IsInCell)
                        scale = width / fittedWidth;
                    break;
                case WidthType2.Twip:
                    break;
                default:
                    scale = width / fittedWidth;
                    break;
            }
            // A requested width more than 0.5 over the limit overrides the scale with maxWidth
            // over width, so 600 against 480 gives 0.8.
            if (width - maxWidth > 0.5f
                && (preferredType == WidthType2.Twip || !table.GrowAuotFit
                    || (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell)))
            {
                scale = maxWidth / width;
            }

            DistributeColumnWidths(grid, width, scale, table.IsInCell);

            for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
            {
                CellMap cellMap = grid.GetRow(rowIndex);
                int spanOffset = 0;
                int cellIndex = 0;
                // TopPadding seeds the grid-span offset used by the last-active-column branch
                // below.
                if (cellMap.TopPadding.HasValue)
                    spanOffset = cellMap.TopPadding.Value;
                for (int i = 0; i < cellMap.Count; i++)
                {
                    CellFormatBuilder cell = cellMap.FindCell(i);
                    // Continued merge cells are skipped without advancing cellIndex, so cellIndex
                    // counts only the cells that exist in the table row.
                    if (cell.IsMergedContinue())
                        continue;

                    float cellWidth = 0f;
                    int columnCount = grid.GetColumns().Count;
                    // When the active column is the last of several, the width comes from grid
                    // spans; otherwise it is one column's width or the sum over the cell's column
                    // span.
                    if (columnCount > 1 && grid.GetActiveColumnIndex() == columnCount - 1)
                    {
                        cellWidth = grid.GetSpannedWidth(spanOffset + cellIndex, cell);
                        // The offset grows by the extra grid columns this cell covers so the next
                        // cell starts at the right column.
                        spanOffset += cell.GetGridSpan() - 1;
                    }
                    else if (cell.GetColumnSpan() <= 1)
                    {
                        cellWidth = grid.GetColumnWidth(cell.GetStartColumn());
                    }
                    else
                    {
                        for (int column = cell.GetStartColumn(); column < cell.GetStartColumn() + cell.GetColumnSpan(); column++)
                            cellWidth += grid.GetColumnWidth(column);
                    }

                    // A shrinking top-level table had its cell widths redistributed already, so
                    // the width is stored unscaled there.
                    if (scale < 1f && !table.IsInCell)
                        table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth;
                    else
                        table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
                    cellIndex++;
                }
            }
        }
        else
        {
            // The grid is prepared from the preferred width, from a clamped maximum width, or by
            // resetting widths, in that order of precedence.
            if (grid.HasPreferredWidth())
            {
                grid.SetPreferredWidth(width);
            }
            else if (grid.HasMaximumWidth())
            {
                float limit = width;
                float currentWidth = grid.GetTotalWidth();
                // With width 300 and a current grid of 350, the limit is 350 when maxWidth is 400
                // and 320 when maxWidth is 320.
                if (limit < currentWidth)
                    limit = currentWidth <= maxWidth ? currentWidth : maxWidth;
                grid.SetMaximumWidth(limit);
            }
            else
            {
                grid.ResetWidths();
            }

            grid.CalculateWidths(width);
            float gridWidth = (float)Math.Round((double)grid.GetTotalWidth(), 2);
            WidthType2 tableWidthType = table.PreferredTableWidth.GetWidthType();
            bool autoWidth = tableWidthType == WidthType2.Auto || tableWidthType == WidthType2.None;
            // This route compares widths exactly and allows the grid 1 unit over maxWidth before
            // fitting.
            if (!autoWidth && width > 0f && gridWidth > 0f && width != gridWidth)
            {
                grid.FitToWidth(width);
            }
            else if (autoWidth && width > 0f && gridWidth > 0f && !table.GrowAuotFit && gridWidth - maxWidth > 1f)
            {
                grid.FitToWidth(maxWidth);
            }

            float ratio = 1f;
            // Percent columns are normalized only in grids that are not nested, and widths are
            // then recomputed.
            if (grid.HasPercentColumns() && !grid.IsNested() && grid.NeedsNormalization())
                grid.NormalizeColumns();

            grid.CalculateWidths(width);
            float totalWidth = grid.GetTotalWidth();
            // An auto-width table whose grid fits within maxWidth takes the grid total as its own
            // layout width.
            if ((table.PreferredWidth.Type == WidthType.Auto || table.PreferredWidth.Type == WidthType.None)
                && totalWidth != width && totalWidth <= maxWidth)
            {
                table.LayoutWidth = totalWidth;
            }
            // The ratio is rounded to two decimals, so a layout width of 450 against a grid of 500
            // gives 0.9.
            if (totalWidth > table.LayoutWidth)
                ratio = (float)Math.Round((double)(table.LayoutWidth / totalWidth), 2);

            for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
            {
                CellMap cellMap = grid.GetRow(rowIndex);
                int spanOffset = 0;
                int cellIndex = 0;
                if (cellMap.TopPadding.HasValue)
                    spanOffset = cellMap.TopPadding.Value;
                for (int i = 0; i < cellMap.Count; i++)
                {
                    CellFormatBuilder cell = cellMap.FindCell(i);
                    if (cell.IsMergedContinue())
                        continue;

                    float cellWidth = 0f;
                    int columnCount = grid.GetColumns().Count;
                    if (columnCount > 1 && grid.GetActiveColumnIndex() == columnCount - 1)
                    {
                        cellWidth = grid.GetSpannedWidth(spanOffset + cellIndex, cell);
                        spanOffset += cell.GetGridSpan() - 1;
                    }
                    else if (cell.GetColumnSpan() <= 1)
                    {
                        cellWidth = grid.GetColumnWidth(cell.GetStartColumn());
                    }
                    else
                    {
                        for (int column = cell.GetStartColumn(); column < cell.GetStartColumn() + cell.GetColumnSpan(); column++)
                            cellWidth += grid.GetColumnWidth(column);
                    }

                    table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * ratio;
                    cellIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Widths are changed only for a shrinking table that is not nested. Cells wider than the
    /// average of width over cell count share what narrower cells leave of width, in proportion to
    /// their current widths. With width 300 and cells 50, 100 and 250, the average is 100, so only
    /// 250 is wide, the narrow cells keep 150 and the wide cell becomes 150.
    /// </summary>
    private void DistributeColumnWidths(CellGrid grid, float width, float scale, bool isInCell)
    {
        if (!(scale < 1f) || isInCell)
            return;

        float average = width / grid.GetCells().Count;
        float wideTotal = 0f;
        float narrowTotal = 0f;
        List<RowCell> wideCells = new List<RowCell>();
        foreach (RowCell cell in grid.GetCells())
        {
            if (cell.GetWidth() > average)
            {
                wideCells.Add(cell);
                wideTotal += cell.GetWidth();
            }
            else
            {
                narrowTotal += cell.GetWidth();
            }
        }

        float remaining = width - narrowTotal;
        foreach (RowCell cell in wideCells)
        {
            cell.SetWidth(remaining * (cell.GetWidth() / wideTotal));
        }
    }
}
