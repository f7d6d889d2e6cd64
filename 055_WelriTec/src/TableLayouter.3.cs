/*
 * Computes a layout width for each table cell from a column grid and writes it into the cell's
 * LayoutWidth. FitTableToWidth takes one of two paths: for grids that are not auto-sized or have a
 * preferred width, it seeds and fits the columns, may force the grid total, and scales everything
 * down to the table's LayoutWidth. For purely auto-sized grids, it derives a scale from the
 * preferred width type and may redistribute wide columns through ScaleColumnWidths.
 * ApplyColumnWidths is a shorter pass that scales only point or percentage tables. Every path ends
 * in the same per-row walk that turns grid spans into cell widths.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayouter : LayoutBase
{
    /// <summary>
    /// Starts from the cell's own GridSpan and adds the GridSpan of each following cell marked
    /// HorizontalMerge Continue, stopping at the first that is not. For example, spans 2, 1, 1 with
    /// both later cells Continue give 4. If only the second is Continue, they give 3.
    /// </summary>
    private int GetMergedGridSpan(TableRow row, int cellIndex)
    {
        int span = row.Cells[cellIndex].GridSpan;
        for (int i = cellIndex + 1; i < row.Cells.Count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            span += row.Cells[i].GridSpan;
        }
        return span;
    }

    private void FitTableToWidth(Table table, TableGrid2 grid, float width, float minWidth)
    {
        // Null arguments raise NullReferenceException, not ArgumentNullException.
        if (table == null)
        {
            throw new NullReferenceException();
        }
        if (grid == null)
        {
            throw new NullReferenceException();
        }
        // Unless the preferred width is in points, table padding is added to minWidth, so the
        // auto-fit comparisons below include padding.
        if (table.PreferredTableWidth.GetWidthType() != FtsWidth.Point)
        {
            minWidth = (float)Math.Round(minWidth + table.TableFormat.Paddings.PaddingWidth, 2);
        }
        width = (float)Math.Round(width, 2);
        // rowIndex indexes both the grid and table.Rows, so an empty grid or a row-count mismatch
        // leaves every cell width unchanged.
        if (grid.GetRowCount() <= 0 || grid.GetRowCount() != table.Rows.Count)
        {
            return;
        }

        if (!grid.IsAutoSized() || grid.HasPreferredWidth())
        {
            if (grid.HasPreferredCellWidths())
            {
                grid.ApplyPreferredCellWidths(width);
            }
            else if (grid.IsFixedLayout())
            {
                grid.ApplyFixedLayout(width);
            }
            else
            {
                grid.ResetWidths();
            }

            // The grid is fitted after its widths are seeded, so the total compared below reflects
            // that seeding.
            grid.FitWidth(width);
            float gridWidth = (float)Math.Round(grid.GetTotalWidth(), 2);
            FtsWidth widthType = table.PreferredTableWidth.GetWidthType();
            // A non-auto table whose fitted total differs from the target is forced to the target.
            // An auto table that may not grow, and exceeds its minimum by more than 1, is shrunk
            // to minWidth. Example: width 500, grid 480, minWidth 300 gives 180 > 1, so the total
            // becomes 300.
            if (widthType != FtsWidth.Auto && width > 0f && gridWidth > 0f && width != gridWidth)
            {
                grid.SetTotalWidth(width);
            }
            else if (widthType == FtsWidth.Auto && width > 0f && gridWidth > 0f && !table.GrowAuotFit && gridWidth - minWidth > 1f)
            {
                grid.SetTotalWidth(minWidth);
            }

            float scale = 1f;
            // Normalization runs only once, for spanned grids that report needing it. The grid is
            // fitted again afterwards because setting the total or normalizing can change column
            // widths.
            if (grid.HasSpannedCells() && !grid.IsNormalized() && grid.NeedsNormalization())
            {
                grid.Normalize();
            }
            grid.FitWidth(width);
            float totalWidth = grid.GetTotalWidth();
            // For an auto preferred width, a total at or below the minimum becomes the table's
            // LayoutWidth, so the overflow check below does not shrink it.
            if (table.PreferredWidth.Type == WidthType.Auto && totalWidth != width && totalWidth <= minWidth)
            {
                table.LayoutWidth = totalWidth;
            }
            if (totalWidth > table.LayoutWidth)
            {
                // Rounded to two decimals. For example, LayoutWidth 450 over a total of 500 gives
                // 0.9, and every cell width in the loop is multiplied by it.
                scale = (float)Math.Round(table.LayoutWidth / totalWidth, 2);
            }

            for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
            {
                GridRow row = grid.GetRow(rowIndex);
                int gridOffset = 0;
                int tableCellIndex = 0;
                // GridBefore shifts the starting grid column for rows that begin after skipped
                // columns.
                if (row.GetGridBefore().HasValue)
                {
                    gridOffset = row.GetGridBefore().Value;
                }
                for (int i = 0; i < row.GetCellCount(); i++)
                {
                    GridRowCell cell = row.GetCell(i);
                    // Merge-continue cells get no width and do not advance tableCellIndex.
                    if (cell.IsMergeContinue())
                    {
                        continue;
                    }
                    float cellWidth = 0f;
                    int columnCount = grid.GetColumns().Count;
                    int lastColumnIndex = grid.GetLastColumnIndex();
                    // With more than one column, widths are read by span from gridOffset +
                    // tableCellIndex. gridOffset then grows by span − 1 so the next cell starts
                    // past this one. Example: GridBefore 1 and a first cell spanning 3 read from
                    // column 1, and the next cell reads from 3 + 1 = 4.
                    if (columnCount > 1 && lastColumnIndex == columnCount - 1)
                    {
                        cellWidth = grid.GetSpanWidth(gridOffset + tableCellIndex, cell);
                        gridOffset += cell.GetCellSpan() - 1;
                    }
                    else if (cell.GetGridSpan() <= 1)
                    {
                        cellWidth = grid.GetColumnWidth(cell.GetColumnIndex());
                    }
                    else
                    {
                        // Otherwise the widths of the columns the cell spans are summed, starting
                        // at its own column index.
                        for (int column = cell.GetColumnIndex(); column < cell.GetGridSpan() + cell.GetColumnIndex(); column++)
                        {
                            cellWidth += grid.GetColumnWidth(column);
                        }
                    }
                    table.Rows[rowIndex].Cells[tableCellIndex].LayoutWidth = cellWidth * scale;
                    tableCellIndex++;
                }
            }
        }
        else
        {
            width = (float)Math.Round(width, 2);
            // The auto-sized path resets widths before fitting, so gridWidth starts from the
            // grid's own sizing rather than earlier preferred widths.
            grid.ResetWidths();
            grid.FitWidth(width);
            float scale = 1f;
            float gridWidth = (float)Math.Round(grid.GetTotalWidth(), 2);
            FtsWidth widthType = table.PreferredTableWidth.GetWidthType();
            // Auto scales only when the grid overflows or the table sits in a cell. Point widens
            // the target to gridWidth when it is too narrow, which updates LayoutWidth and yields
            // scale 1. Every other type always scales to the target.
            switch (widthType)
            {
                case FtsWidth.Auto:
                    if (width < gridWidth || table.IsInCell)
                    {
                        scale = width / gridWidth;
                    }
                    break;
                case FtsWidth.Point:
                    if (width < gridWidth)
                    {
                        width = gridWidth;
                        table.LayoutWidth = width;
                    }
                    scale = width / gridWidth;
                    break;
                default:
                    scale = width / gridWidth;
                    break;
            }

            // If the table may not grow, or is an auto-fit nested table, and the target exceeds
            // minWidth by more than 0.5, the scale shrinks toward the minimum. Example: minWidth
            // 300 and width 400 give 0.75.
            if (widthType != FtsWidth.Point && !table.GrowAuotFit && width - minWidth > 0.5f)
            {
                scale = minWidth / width;
            }
            else if (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && width - minWidth > 0.5f)
            {
                scale = minWidth / width;
            }

            // Acts only when scale < 1 and the table is not nested.
            ScaleColumnWidths(grid, width, scale, table.IsInCell);

            for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
            {
                GridRow row = grid.GetRow(rowIndex);
                int gridOffset = 0;
                int tableCellIndex = 0;
                if (row.GetGridBefore().HasValue)
                {
                    gridOffset = row.GetGridBefore().Value;
                }
                for (int i = 0; i < row.GetCellCount(); i++)
                {
                    GridRowCell cell = row.GetCell(i);
                    if (cell.IsMergeContinue())
                    {
                        continue;
                    }
                    float cellWidth = 0f;
                    int columnCount = grid.GetColumns().Count;
                    int lastColumnIndex = grid.GetLastColumnIndex();
                    if (columnCount > 1 && lastColumnIndex == columnCount - 1)
                    {
                        cellWidth = grid.GetSpanWidth(gridOffset + tableCellIndex, cell);
                        gridOffset += cell.GetCellSpan() - 1;
                    }
                    else if (cell.GetGridSpan() <= 1)
                    {
                        cellWidth = grid.GetColumnWidth(cell.GetColumnIndex());
                    }
                    else
                    {
                        for (int column = cell.GetColumnIndex(); column < cell.GetGridSpan() + cell.GetColumnIndex(); column++)
                        {
                            cellWidth += grid.GetColumnWidth(column);
                        }
                    }
                    // In that case ScaleColumnWidths has already resized the grid cells, so the
                    // column width is stored without applying scale again.
                    if (scale < 1f && !table.IsInCell)
                    {
                        table.Rows[rowIndex].Cells[tableCellIndex].LayoutWidth = cellWidth;
                    }
                    else
                    {
                        table.Rows[rowIndex].Cells[tableCellIndex].LayoutWidth = cellWidth * scale;
                    }
                    tableCellIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Cells wider than a quarter of width count as wide. Narrow cells keep their widths, and wide
    /// cells share what remains of width in proportion to their current widths. Example: width 400,
    /// cells 50, 150 and 250 leave 350, split as 131.25 and 218.75. scale only gates the call, and
    /// with no wide cells nothing changes.
    /// </summary>
    private void ScaleColumnWidths(TableGrid2 grid, float width, float scale, bool isInCell)
    {
        if (!(scale < 1f) || isInCell)
        {
            return;
        }
        float wideLimit = width / 4f;
        float wideWidth = 0f;
        float narrowWidth = 0f;
        List<GridCell> wideCells = new List<GridCell>();
        foreach (GridCell cell in grid.GetGridCells())
        {
            if (cell.GetWidth() > wideLimit)
            {
                wideCells.Add(cell);
                wideWidth += cell.GetWidth();
            }
            else
            {
                narrowWidth += cell.GetWidth();
            }
        }
        float remainingWidth = width - narrowWidth;
        foreach (GridCell cell in wideCells)
        {
            cell.SetWidth(remainingWidth * (cell.GetWidth() / wideWidth));
        }
    }

    private void ApplyColumnWidths(Table table, TableGrid2 grid, float width, float minWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException();
        }
        if (grid == null)
        {
            throw new NullReferenceException();
        }
        width = (float)Math.Round(width, 2);
        if (grid.GetRowCount() <= 0)
        {
            return;
        }

        grid.FitWidth(width);
        float scale = 1f;
        FtsWidth widthType = table.PreferredTableWidth.GetWidthType();
        // Only point and percentage widths scale. For example, target 600 over a grid total of 500
        // gives 1.2.
        if ((widthType == FtsWidth.Point || widthType == FtsWidth.Percentage) && width != grid.GetTotalWidth())
        {
            scale = width / grid.GetTotalWidth();
        }
        // When the preferred width type is the enum's default value and the fitted total differs,
        // the table's LayoutWidth takes the grid total, while the cells still get scaled widths
        // below.
        if (table.PreferredWidth.Type == default(WidthType) && grid.GetTotalWidth() != width)
        {
            table.LayoutWidth = grid.GetTotalWidth();
        }

        for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
        {
            GridRow row = grid.GetRow(rowIndex);
            int gridOffset = 0;
            int tableCellIndex = 0;
            if (row.GetGridBefore().HasValue)
            {
                gridOffset = row.GetGridBefore().Value;
            }
            // Same span walk as in FitTableToWidth: merge-continue cells are skipped, and
            // gridOffset advances past each spanned cell.
            for (int i = 0; i < row.GetCellCount(); i++)
            {
                GridRowCell cell = row.GetCell(i);
                if (cell.IsMergeContinue())
                {
                    continue;
                }
                float cellWidth = 0f;
                int columnCount = grid.GetColumns().Count;
                int lastColumnIndex = grid.GetLastColumnIndex();
                if (columnCount > 1 && lastColumnIndex == columnCount - 1)
                {
                    cellWidth = grid.GetSpanWidth(gridOffset + tableCellIndex, cell);
                    gridOffset += cell.GetCellSpan() - 1;
                }
                else if (cell.GetGridSpan() <= 1)
                {
                    cellWidth = grid.GetColumnWidth(cell.GetColumnIndex());
                }
                else
                {
                    for (int column = cell.GetColumnIndex(); column < cell.GetGridSpan() + cell.GetColumnIndex(); column++)
                    {
                        cellWidth += grid.GetColumnWidth(column);
                    }
                }
                // scale stays 1 unless the point or percentage check above changed it.
                table.Rows[rowIndex].Cells[tableCellIndex].LayoutWidth = cellWidth * scale;
                tableCellIndex++;
            }
        }
    }
}
