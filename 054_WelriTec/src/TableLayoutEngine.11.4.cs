/*
 * Computes the rectangle a table cell occupies during layout, plus the width, height and merge
 * helpers that feed it. CalculateCellBounds starts from ColumnBounds' current rectangle and
 * offsets the cell by the summed widths of earlier cells in its row, taken from
 * GetMergedCellWidth. It then trims the last cell against the table's layout width, widens
 * horizontal merge starts, and picks a height from the cell's layout info. For rotated text
 * directions it swaps in row heights as the width. Grid helpers read TableGrid as boundary
 * positions and divide their differences by 20.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spire.License;
using WelriTec;
using WelriTec.Documents;
using System.Security;
using System.Security.Permissions;

internal class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// aridx is the row index and aridy the cell index within that row; the result uses the current
    /// widget's layout info for height.
    /// </summary>
    private CellBounds CalculateCellBounds(bool adjustMergedWidth, int aridx, int aridy)
    {
        RectangleF rect = ColumnBounds.GetCurrentBounds();
        float allCellsWidth = 0f;
        float layoutWidth = _table.LayoutWidth;
        double cellWidth = GetMergedCellWidth(aridx, aridy);
        double left;
        double top;
        double height;
        // Sums the widths of the cells left of aridy; a zero sum (first cell, or only zero widths)
        // falls back to the precomputed _cellOffsets entry.
        for (int cellIndex = 0; cellIndex < aridy; cellIndex++)
        {
            allCellsWidth += GetMergedCellWidth(aridx, cellIndex);
        }
        if (allCellsWidth == 0f)
        {
            left = rect.X + _cellOffsets[aridy];
        }
        else
        {
            left = allCellsWidth + rect.X;
            // Only the last cell of a row is trimmed: with layoutWidth 500, preceding cells 400,
            // cellWidth 130 and rect.X 0, overflow is -30 and the cell shrinks to 100.
            if (_table.Rows[aridx].Cells.Count == aridy + 1)
            {
                if (_table.LayoutWidth < Convert.ToSingle(left) + Convert.ToSingle(cellWidth))
                {
                    float overflow = Convert.ToSingle(layoutWidth - (allCellsWidth + cellWidth));
                    if (overflow < 0f)
                    {
                        cellWidth += overflow;
                    }
                }
                if (_table.LayoutWidth > Convert.ToSingle(left) + Convert.ToSingle(cellWidth))
                {
                    float remaining = Convert.ToSingle(layoutWidth - (allCellsWidth + cellWidth));
                    if (cellWidth > remaining && remaining < 0f)
                    {
                        // Subtracting a negative remainder widens the cell by that amount.
                        cellWidth -= remaining;
                    }
                }
            }
        }
        top = rect.Y;
        height = rect.Height;
        // Merge handling: non-start cells keep their own merged width, and a start cell followed
        // by a non-continue cell does the same.
        if (adjustMergedWidth)
        {
            if (_table.Rows[aridx].Cells[aridy].CellFormat.HorizontalMerge != CellMerge.Start)
            {
                cellWidth = GetMergedCellWidth(aridx, aridy);
            }
            else if (_table.Rows[aridx].Cells.Count == aridy + 1)
            {
                float priorCellsWidth = 0f;
                for (int cellIndex = 0; cellIndex < aridy; cellIndex++)
                {
                    priorCellsWidth += GetMergedCellWidth(aridx, cellIndex);
                }
                RectangleF currentBounds = ColumnBounds.GetCurrentBounds();
                // A merge start in the last cell takes the rest of the current column width plus
                // the row's left and right paddings, and stores the result back on the cell.
                cellWidth = currentBounds.Width - priorCellsWidth + _table.Rows[aridx].RowFormat.Paddings.Left + _table.Rows[aridx].RowFormat.Paddings.Right;
                _table.Rows[aridx].Cells[aridy].LayoutWidth = Convert.ToSingle(cellWidth);
            }
            else if (_table.Rows[aridx].Cells[aridy + 1].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                cellWidth = GetMergedCellWidth(aridx, aridy);
            }
            else
            {
                int cellIndex = aridy;
                float inCellsWidth = 0f;
                // The loop adds the start cell and each continuation except the final one; the
                // check after it adds that final continuation. Cells Start 50, Continue 30,
                // Continue 20, None give 100.
                while (cellIndex + 1 < _table.Rows[aridx].Cells.Count && _table.Rows[aridx].Cells[cellIndex + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    inCellsWidth += GetMergedCellWidth(aridx, cellIndex);
                    cellIndex++;
                }
                if (_table.Rows[aridx].Cells.Count > cellIndex && _table.Rows[aridx].Cells[cellIndex].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    inCellsWidth += GetMergedCellWidth(aridx, cellIndex);
                }
                cellWidth = inCellsWidth;
            }
        }
        CellLayoutInfo2 layoutInfo = _currentWidget.GetEntity().GetLayoutInfo() as CellLayoutInfo2;
        // A fixed height always wins; otherwise a cell taller than the remaining column gets
        // height 0 once the column has been partly used, or its own height while the column is
        // still at its initial size.
        if (layoutInfo.HasFixedHeight())
        {
            height = layoutInfo.GetHeight();
        }
        else if (height < layoutInfo.GetHeight())
        {
            RectangleF initialBounds = ColumnBounds.GetInitialBounds();
            if (initialBounds.Height != ColumnBounds.GetCurrentBounds().Height)
            {
                height = 0d;
            }
            else
            {
                height = layoutInfo.GetHeight();
            }
        }
        if (_table.Rows[aridx].Cells[aridy] != null)
        {
            switch (_table.Rows[aridx].Cells[aridy].CellFormat.TextDirection)
            {
            case TextDirection.TopToBottom:
            case TextDirection.LeftToRightRotated:
            case TextDirection.RightToLeft:
            case TextDirection.RightToLeftRotated:
                // For these directions the width becomes the current row's height, extended by
                // each row below that continues a vertical merge in the same cell index.
                float rowHeight = _table.Rows[GetCurrentRowIndex()].Height;
                if (_table.Rows[aridx].Cells[aridy].CellFormat.VerticalMerge == CellMerge.Start)
                {
                    int rowIndex = aridx + 1;
                    while (rowIndex < _table.Rows.Count && aridy < _table.Rows[rowIndex].Cells.Count && _table.Rows[rowIndex].Cells[aridy].CellFormat.VerticalMerge == CellMerge.Continue)
                    {
                        rowHeight += _table.Rows[rowIndex].Height;
                        rowIndex++;
                    }
                }
                // With no row height, width and height swap: width takes the column height and
                // height takes the computed cell width.
                if (rowHeight == 0f)
                {
                    rowHeight = (float)height;
                    height = cellWidth;
                }
                cellWidth = rowHeight;
                break;
            }
        }
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)cellWidth, (float)height);
        return new CellBounds(bounds);
    }

    /// <summary>
    /// Returns the row's height, clipped for exact-height rows of a framed table with an exact,
    /// nonzero frame height.
    /// </summary>
    private float GetRowHeight(WelriTec.TableRow row)
    {
        float rowHeight = 0;
        float layoutHeight;
        if (row != null)
        {
            rowHeight = row.Height;
            if (row.HeightType == TableRowHeightType.Exactly
                && row.Owner is Table
                && ((Table)row.Owner).IsFrame
                && ((Table)row.Owner).FrameFormat.FrameHeightRule == FrameSizeRule.Exact
                && ((Table)row.Owner).FrameFormat.FrameHeight != 0)
            {
                ushort iHeight = (ushort)((Table)row.Owner).FrameFormat.FrameHeight;
                // The mask clears the top bit before dividing by 20; a FrameHeight of 7200 gives
                // 360, so any taller row is cut to 360.
                layoutHeight = (iHeight & (0x8000 - 1)) / 20f;
                if (row.Height > layoutHeight)
                {
                    rowHeight = layoutHeight;
                }
            }
        }
        return rowHeight;
    }

    /// <summary>
    /// Width comes from the cell's LayoutWidth, then from its paddings and margins, then from the
    /// start cell of a vertical merge.
    /// </summary>
    private float GetMergedCellWidth(int aridx, int artidy)
    {
        TableCell curCell = _table.Rows[aridx].Cells[artidy];
        bool isEmpty = false;
        float width = 0;
        if (curCell.CellFormat.HorizontalMerge == CellMerge.Continue && artidy > 0)
        {
            TableCell priorCell = _table.Rows[aridx].Cells[artidy - 1];
            // A horizontal continuation after a merged cell is flagged so it gets no padding
            // fallback width.
            if (priorCell != null && priorCell.CellFormat.HorizontalMerge != CellMerge.None)
            {
                isEmpty = true;
            }
        }
        width = curCell.LayoutWidth;
        if (width == 0f && !isEmpty)
        {
            LayoutItem2 layoutItem = (LayoutItem2)_table.Rows[aridx].Cells[artidy];
            width = (float)(layoutItem.GetLayoutInfo().GetPaddings().GetLeft()
                + layoutItem.GetLayoutInfo().GetPaddings().GetRight()
                + layoutItem.GetLayoutInfo().GetMargins().GetLeft()
                + layoutItem.GetLayoutInfo().GetMargins().GetRight());
        }
        // A vertically continued cell with no width walks upward to the first Start or None cell
        // in that column, skipping rows with too few cells. Only a Start cell supplies its
        // LayoutWidth.
        if (curCell.CellFormat.VerticalMerge == CellMerge.Continue && width == 0f)
        {
            while (aridx >= 0)
            {
                if (_table.Rows[aridx].Cells.Count > artidy)
                {
                    curCell = _table.Rows[aridx].Cells[artidy];
                    if (curCell.CellFormat.VerticalMerge == CellMerge.Start || curCell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        break;
                    }
                }
                aridx--;
            }
            if (curCell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                width = curCell.LayoutWidth;
            }
        }
        return width;
    }

    /// <summary>
    /// Width of a cell from TableGrid boundaries, honouring _gridOffset.
    /// </summary>
    private double GetGridSpanWidth(int arowIndex, int cellIndex)
    {
        double paddingValue = 0d;
        // The grid needs one more boundary than the first row has cells; otherwise the result is
        // 0.
        if (_table.Rows[0].GetCellCount() + 1 > _table.TableGrid.Count)
        {
            return 0d;
        }
        int left = 0;
        int right = 0;
        if (_gridOffset >= 0)
        {
            for (int i = 0; i < cellIndex; i++)
            {
                left += _table.Rows[arowIndex].Cells[i].GridSpan;
            }
        }
        else
        {
            // A negative _gridOffset replaces the span sum and is then clamped to 0.
            left = _gridOffset;
        }
        if (left < 0)
        {
            left = 0;
        }
        if (left + _table.Rows[arowIndex].Cells[cellIndex].GridSpan < _table.TableGrid.Count)
        {
            right = left + _table.Rows[arowIndex].Cells[cellIndex].GridSpan;
        }
        else
        {
            // Spans reaching past the grid are clamped to the last boundary index.
            right = _table.TableGrid.Count - 1;
        }
        int start = left - 1 < 0 ? 0 : left;
        if (start <= right && right < _table.TableGrid.Count)
        {
            // For grid 0, 1440, 2880 and cell 1 with GridSpan 1: left 1, right 2, giving (2880 -
            // 1440) / 20 = 72.
            paddingValue = (_table.TableGrid[right] - _table.TableGrid[start]) / 20f;
        }
        return paddingValue;
    }

    /// <summary>
    /// Same boundary arithmetic as GetGridSpanWidth, but always starts at the summed GridSpans of
    /// earlier cells. It has no cell-count guard and returns 0 for a null table.
    /// </summary>
    private float GetSpannedColumnWidth(WelriTec.Table Table, int RowIndex, int CellIndex)
    {
        if (Table == null)
        {
            return 0f;
        }
        float width = 0;
        int startColIndex = 0;
        List<float> gridColumnWidth = Table.TableGrid;
        for (int i = 0; i < CellIndex; i++)
        {
            startColIndex += Table.Rows[RowIndex].Cells[i].GridSpan;
        }
        int endColIndex = startColIndex + Table.Rows[RowIndex].Cells[CellIndex].GridSpan;
        // Clamping keeps the index inside TableGrid when spans exceed the grid.
        if (endColIndex >= gridColumnWidth.Count)
        {
            endColIndex = gridColumnWidth.Count - 1;
        }
        int colIndex = startColIndex - 1 < 0 ? 0 : startColIndex;
        if (endColIndex < gridColumnWidth.Count)
        {
            width = (gridColumnWidth[endColIndex] - gridColumnWidth[colIndex]) / 20f;
        }
        return width;
    }

    /// <summary>
    /// Grows the row rectangle to the current widget's width plus the row's horizontal paddings. It
    /// also grows it to the widget's bottom plus the row's bottom padding, then writes the
    /// rectangle back.
    /// </summary>
    private void AdjustRowBounds()
    {
        RectangleF curCellBounds = RectangleHelper.GetBounds();
        RectangleF lastCellBounds = _currentWidget.GetBounds();
        curCellBounds.Width = lastCellBounds.Width + (float)(((LayoutItem2)GetCurrentRowEntity()).GetLayoutInfo().GetPaddings().GetLeft() + ((LayoutItem2)GetCurrentRowEntity()).GetLayoutInfo().GetPaddings().GetRight());
        curCellBounds.Height = _currentWidget.GetBounds().Bottom - curCellBounds.Top + (float)((LayoutItem2)GetCurrentRowEntity()).GetLayoutInfo().GetPaddings().GetBottom();
        RectangleHelper.SetBounds(curCellBounds);
    }

    /// <summary>
    /// Walks rows upward from rowIndex and reports whether any earlier row covers this cell's
    /// position through a merge.
    /// </summary>
    private bool HasRepeatedHeaderAbove(int rowIndex, int cellIndex)
    {
        int priorRowIndex = rowIndex;
        bool isHeader = (RectangleHelper.GetChildren()[rowIndex].GetEntity() as TableRow).IsHeader;
        while (priorRowIndex > 0)
        {
            LayoutElement curRowLayoutWidget = RectangleHelper.GetChildren()[priorRowIndex - 1];
            bool hasPriorRowMergeCell = (curRowLayoutWidget.GetEntity() as TableRow).IsHeader;
            // The cell is matched to the earlier row by left edge, since cell indexes can differ
            // between rows.
            int priorCellIndex = FindGridColumn(rowIndex, cellIndex, priorRowIndex - 1);
            // An earlier row whose matched index reaches its last child counts as covering the
            // cell.
            if (curRowLayoutWidget.GetChildren().Count - 1 <= priorCellIndex)
            {
                return true;
            }
            // A merged cell counts only when both rows share the same header status.
            if ((curRowLayoutWidget.GetChildren()[priorCellIndex].GetEntity().GetLayoutInfo() as CellLayoutInfo2).IsMerged() && isHeader == hasPriorRowMergeCell)
            {
                return true;
            }
            priorRowIndex--;
        }
        return false;
    }

    /// <summary>
    /// Returns the first cell in the earlier row whose left edge is at or right of the current
    /// cell's left edge. With a current X of 100 and earlier Xs of 0, 80 and 120, the result is 2.
    /// </summary>
    private int FindGridColumn(int rowIndex, int cellIndex, int priorRowIndex)
    {
        RectangleF curMergeCellBounds = RectangleHelper.GetChildren()[rowIndex].GetChildren()[cellIndex].GetBounds();
        float curLeft = curMergeCellBounds.X;
        float priorLeft = 0f;
        int curCellIndex = 0;
        while (curCellIndex < RectangleHelper.GetChildren()[priorRowIndex].GetChildren().Count)
        {
            RectangleF priorMergeCellBounds = RectangleHelper.GetChildren()[priorRowIndex].GetChildren()[curCellIndex].GetBounds();
            priorLeft = priorMergeCellBounds.X;
            if (curLeft <= priorLeft)
            {
                return curCellIndex;
            }
            curCellIndex++;
        }
        // With no such cell, the original cellIndex is returned unchanged.
        return cellIndex;
    }
}
