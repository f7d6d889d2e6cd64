/*
 * Computes a layout width for each table cell that xka does not skip, using a column grid held by
 * a LayoutContext2. ApplyCellWidths first checks that the context's row count matches the table.
 * It then takes one of two paths. One lets the context fit its grid to the available width and
 * applies a single scale factor. The other derives a ratio from the preferred width type and, when
 * shrinking, hands wide entries to RedistributeWidths. Both paths then walk each row's grid and
 * write the widths to the table's cells in order.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Starts from the cell's own GridSpanEx and adds the spans of the following cells while their
    /// HorizontalMerge is Continue, stopping at the first that is not; e.g. spans 2, 1 (Continue),
    /// 1 (not merged) give 3.
    /// </summary>
    private int GetGridSpan(TableRow row, int cellIndex)
    {
        var span = row.Cells[cellIndex].GridSpanEx;
        for (var i = cellIndex + 1; i < row.Cells.Count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
                break;
            span += row.Cells[i].GridSpanEx;
        }
        return span;
    }

    private void ApplyCellWidths(Table table, LayoutContext2 context, float availableWidth, float maxWidth)
    {
        if (table == null)
            throw new NullReferenceException();
        if (context == null)
            throw new NullReferenceException();

        // For every preferred type except Point, the table's padding width is added to maxWidth
        // and rounded to two decimals, so later comparisons against maxWidth include padding.
        if (table.PreferredTableWidth.aewr() != FtsWidth.Point)
            maxWidth = (float)Math.Round(maxWidth + table.TableFormat.Paddings.PaddingWidth, 2);
        availableWidth = (float)Math.Round(availableWidth, 2);
        // Returns without writing any widths when the context reports no rows or a count different
        // from table.Rows.Count, because the loops below index table rows by the context's row
        // index.
        if (context.xfv() <= 0 || context.xfv() != table.Rows.Count)
            return;

        // The grid-fitting path runs when xfs() is false or xgf() is true; otherwise the
        // ratio-based path in the else branch is used.
        if (!context.xfs() || context.xgf())
        {
            if (context.xft())
            {
                context.xgo(availableWidth);
            }
            else if (context.xfx())
            {
                var width = availableWidth;
                var currentWidth = context.xgj();
                // A narrower available width is raised to the xgj value but capped at maxWidth;
                // e.g. available 300, xgj 420 and max 400 give 400.
                if (width < currentWidth)
                    width = currentWidth <= maxWidth ? currentWidth : maxWidth;
                context.xgn(width);
            }
            else
            {
                context.xgr();
            }

            context.xha(availableWidth);
            var gridWidth = (float)Math.Round(context.xgj(), 2);
            var preferredType = table.PreferredTableWidth.aewr();
            var isAutoWidth = preferredType == FtsWidth.Auto || preferredType == FtsWidth.None;
            // With an explicit preferred type, a positive available width that differs from the
            // grid goes to xgp. With Auto or None, xgp gets maxWidth only when GrowAuotFit is off
            // and the grid exceeds maxWidth by more than 1.
            if (!isAutoWidth && availableWidth > 0f && gridWidth > 0f && availableWidth != gridWidth)
            {
                context.xgp(availableWidth);
            }
            else if (isAutoWidth && availableWidth > 0f && gridWidth > 0f && !table.GrowAuotFit && gridWidth - maxWidth > 1f)
            {
                context.xgp(maxWidth);
            }

            var scale = 1f;
            if (context.xfu() && !context.xga() && context.xgb())
                context.xhb();
            context.xha(availableWidth);
            var layoutWidth = context.xgj();
            var widthType = table.PreferredWidth.Type;
            // For Auto or None, LayoutWidth takes the computed width when it differs from the
            // available width and fits within maxWidth. If the computed width still exceeds
            // LayoutWidth, scale shrinks every cell; e.g. 500 into 400 gives 0.8.
            if ((widthType == WidthType.Auto || widthType == WidthType.None) && layoutWidth != availableWidth && layoutWidth <= maxWidth)
                table.LayoutWidth = layoutWidth;
            if (layoutWidth > table.LayoutWidth)
                scale = (float)Math.Round(table.LayoutWidth / layoutWidth, 2);

            for (var rowIndex = 0; rowIndex < context.xfv(); rowIndex++)
            {
                var grid = context.xgo(rowIndex);
                var columnOffset = 0;
                var cellIndex = 0;
                // When xhx has a value, it offsets the column index that xgh receives for this
                // row.
                if (grid.xhx().HasValue)
                    columnOffset = grid.xhx().Value;
                for (var i = 0; i < grid.xhv(); i++)
                {
                    var cellInfo = grid.xie(i);
                    if (cellInfo.xka())
                        continue;
                    var cellWidth = 0f;
                    var columnCount = context.xfz().Count;
                    // With more than one xfz entry and xgm at the last index, xgh supplies the
                    // width, and columnOffset advances by xjq minus one so later cells index past
                    // the spanned columns. Otherwise the widths of columns xjs through xjs+xjr-1
                    // are summed.
                    if (columnCount > 1 && context.xgm() == columnCount - 1)
                    {
                        cellWidth = context.xgh(columnOffset + cellIndex, cellInfo);
                        columnOffset += cellInfo.xjq() - 1;
                    }
                    else if (cellInfo.xjr() > 1)
                    {
                        for (var column = cellInfo.xjs(); column < cellInfo.xjr() + cellInfo.xjs(); column++)
                            cellWidth += context.xha(column);
                    }
                    else
                    {
                        cellWidth = context.xha(cellInfo.xjs());
                    }
                    // cellIndex advances only for cells that are not skipped, which maps grid
                    // entries onto the row's Cells list in order.
                    table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
                    cellIndex++;
                }
            }
        }
        else
        {
            availableWidth = (float)Math.Round(availableWidth, 2);
            context.xgr();
            context.xha(availableWidth);
            var ratio = 1f;
            var gridWidth = (float)Math.Round(context.xgj(), 2);
            // Auto shrinks only when the grid is wider than the available width or the table is
            // inside a cell. Point first widens the available width and LayoutWidth to the grid,
            // so its ratio is at least 1. Other types always scale to fit; e.g. 600 into 450 gives
            // 0.75.
            switch (table.PreferredTableWidth.aewr())
            {
                case FtsWidth.Auto:
                    if (availableWidth < gridWidth || table.IsInCell)
                        ratio = availableWidth / gridWidth;
                    break;
                case FtsWidth.Point:
                    if (availableWidth < gridWidth)
                    {
                        availableWidth = gridWidth;
                        table.LayoutWidth = availableWidth;
                    }
                    ratio = availableWidth / gridWidth;
                    break;
                default:
                    ratio = availableWidth / gridWidth;
                    break;
            }

            // Overrides the ratio from the switch, capping the width at maxWidth when it
            // overshoots by more than 0.5.
            if (table.PreferredTableWidth.aewr() != FtsWidth.Point && !table.GrowAuotFit && availableWidth - maxWidth > 0.5f)
            {
                ratio = maxWidth / availableWidth;
            }
            else if (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && availableWidth - maxWidth > 0.5f)
            {
                ratio = maxWidth / availableWidth;
            }

            RedistributeWidths(context, availableWidth, ratio, table.IsInCell);
            for (var rowIndex = 0; rowIndex < context.xfv(); rowIndex++)
            {
                var grid = context.xgo(rowIndex);
                var columnOffset = 0;
                var cellIndex = 0;
                if (grid.xhx().HasValue)
                    columnOffset = grid.xhx().Value;
                for (var i = 0; i < grid.xhv(); i++)
                {
                    var cellInfo = grid.xie(i);
                    if (cellInfo.xka())
                        continue;
                    var cellWidth = 0f;
                    var columnCount = context.xfz().Count;
                    if (columnCount > 1 && context.xgm() == columnCount - 1)
                    {
                        cellWidth = context.xgh(columnOffset + cellIndex, cellInfo);
                        columnOffset += cellInfo.xjq() - 1;
                    }
                    else if (cellInfo.xjr() > 1)
                    {
                        for (var column = cellInfo.xjs(); column < cellInfo.xjr() + cellInfo.xjs(); column++)
                            cellWidth += context.xha(column);
                    }
                    else
                    {
                        cellWidth = context.xha(cellInfo.xjs());
                    }
                    // When shrinking a table that is not in a cell, the unscaled widths are
                    // written; this is the same case in which RedistributeWidths reassigned the
                    // wide entries. In every other case each width is multiplied by ratio.
                    if (ratio < 1f && !table.IsInCell)
                        table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth;
                    else
                        table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * ratio;
                    cellIndex++;
                }
            }
        }
    }

    private void RedistributeWidths(LayoutContext2 context, float totalWidth, float ratio, bool isInCell)
    {
        // Acts only when ratio is below 1 and the table is not in a cell. Entries whose xlk
        // exceeds the average totalWidth divided by count count as wide, and the width left after
        // the narrow entries is split among the wide ones in proportion to xlk. E.g. a total of
        // 300 over 100, 50 and 250 gives an average of 100 and a narrow sum of 150 (100 is not
        // above average), so the 250 entry receives all of the remaining 150.
        if (ratio < 1f)
        {
            if (isInCell)
                return;
            var averageWidth = totalWidth / context.xfq().Count;
            var wideSum = 0f;
            var narrowSum = 0f;
            var list = new List<CellWidthInfo>();
            foreach (var current in context.xfq())
            {
                if (current.xlk() > averageWidth)
                {
                    list.Add(current);
                    wideSum += current.xlk();
                    continue;
                }
                narrowSum += current.xlk();
            }
            var remaining = totalWidth - narrowSum;
            foreach (var wide in list)
            {
                wide.xll(remaining * (wide.xlk() / wideSum));
            }
        }
    }
}
