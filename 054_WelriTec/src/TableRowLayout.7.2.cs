/*
 * Fits the cells of a laid-out table row to the row height and tracks how much height is still
 * owed to vertically merged cells. LayoutRowCells2 sizes one cell, then charges the row height
 * against the remainingHeights entry of the merge-start cell that the cell continues, directly or
 * through ApplyRowHeightDelta. The other helpers match cells across rows, either by X position in
 * rows already laid out (CurrentLayoutContext) or by accumulated widths in the table model, and
 * clip a nested table that runs past its cell. They share remainingHeights, rowOffsets,
 * processedRowCount and the continuation flags with the rest of the partial class.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Sizes the cell to the row height and updates the height left for vertically merged cells.
    /// </summary>
    /// <param name="cellIndex">Index of the cell.</param>
    private void LayoutRowCells2(int cellIndex)
    {
        LayoutItem currentCell = CurrentRowItem.Children.GetItem(cellIndex);
        RectangleF cellRect = currentCell.Box;
        RectangleF rowRect = CurrentRowItem.Box;
        CellLayout cellLayout = currentCell.Owner.GetLayoutInfo() as CellLayout;
        bool isMergeContinue = cellLayout.IsMergeContinue();

        // On the first cell handled after a continuation, the cell is treated as not continuing a
        // merge, once only, because continuationHandled stays set afterwards.
        if (isContinuation && !continuationHandled)
        {
            isMergeContinue = false;
            continuationHandled = true;
        }

        if (isMergeContinue)
        {
            LayoutRowCells(cellIndex);
        }

        // With spacing the cell loses spacing on both sides, so the height is reduced by twice
        // CellSpacingEx.
        float space = 0f;
        if (CurrentTable.TableFormat.CellSpacingEx > 0f)
        {
            space = CurrentTable.TableFormat.CellSpacingEx * 2f;
        }

        cellRect.Height = rowRect.Height - space;

        // On every row but the last, the net effect is row height minus bottom padding, because
        // the spacing is subtracted and then added back. Example: row 20, spacing 1 (space 2),
        // padding 3 gives 18, then 18 - (3 - 2) = 17.
        if (GetCurrentRowIndex() != CurrentTable.Rows.Count - 1)
        {
            cellRect.Height -= (float)(currentCell.Owner.GetLayoutInfo().GetPaddings().GetBottom() - space);
        }

        // Without cell spacing a cell is never shorter than its row, so the padding cut above is
        // undone in that case.
        if (cellRect.Height < rowRect.Height && CurrentTable.TableFormat.CellSpacingEx <= 0f)
        {
            cellRect.Height = rowRect.Height;
        }

        currentCell.Box = cellRect;

        bool isMergeStart = cellLayout.IsMergeStart();
        // A continuing cell on a later row charges this row's height to the merge-start cell above
        // it at the same X. A merge-start cell charges its own entry, and the result is clamped at
        // zero.
        if (GetCurrentRowIndex() > 0 && CurrentLayoutContext.Children.Count > 0 && !isMergeStart)
        {
            ApplyRowHeightDelta(currentCell.Box.X, rowRect.Height);
        }
        else if (isMergeStart)
        {
            double remaining = remainingHeights[currentHeightIndex] - rowRect.Height;
            remainingHeights[currentHeightIndex] = remaining > 0d ? remaining : 0d;
        }

        if (currentCell.Children.GetItem(0).Children.Count > 0
            && (CurrentRowItem.Owner.GetLayoutInfo() as CellLayout).IsExactHeight())
        {
            NormalizeNestedTables(currentCell);
        }
    }

    /// <summary>
    /// Adjust the cell height of the cells that start the vertical merge above the current cell.
    /// </summary>
    /// <param name="cellIndex">Index of the cell.</param>
    private void AdjustRowCellHeights(int cellIndex)
    {
        int rowIndex = GetCurrentRowIndex() - 1;
        LayoutItem currentCell = CurrentRowItem.Children.GetItem(cellIndex);
        RectangleF cellRect = currentCell.Box;
        bool isBottomCellSpanned = (currentCell.Owner.GetLayoutInfo() as CellLayout).IsMergeContinue();

        // Nothing to do unless this cell continues a merge and the row above is not the last row
        // of the cell grid.
        if (!isBottomCellSpanned || rowIndex == GetCellGrid().GetRowCount() - 1)
        {
            return;
        }

        float cellHeight = cellRect.Height;
        bool isTopMerged;
        bool isBottomMerged;

        // Walks upward while cells continue the merge. A merge-start cell already laid out in
        // CurrentLayoutContext is shortened by this cell's height.
        do
        {
            ContentNode upperCell = GetCellGrid().GetCell(rowIndex, cellIndex);
            isTopMerged = (((DocumentElement2)upperCell).GetLayoutInfo() as CellLayout).IsMergeStart();
            isBottomMerged = (((DocumentElement2)upperCell).GetLayoutInfo() as CellLayout).IsMergeContinue();

            if (isBottomMerged)
            {
                rowIndex--;
            }

            if (isTopMerged && CurrentLayoutContext.Children.Count > rowIndex)
            {
                LayoutItem startCell = CurrentLayoutContext.Children.GetItem(rowIndex).Children.GetItem(cellIndex);
                RectangleF startRect = startCell.Box;
                startCell.Box = new RectangleF(startRect.Location, new SizeF(startRect.Width, startRect.Height - cellHeight));
            }
        }
        while (isBottomMerged);
    }

    /// <summary>
    /// Scans laid-out rows from the bottom up. In each row only the first cell at or right of
    /// position is checked. A merge-start cell yields its cell index only if rowOffsets[cellIndex]
    /// + processedRowCount equals that row. A continuing cell moves the scan to the row above, and
    /// any other cell yields defaultIndex.
    /// </summary>
    private int FindRowIndexByHeight(float position, int defaultIndex)
    {
        for (int rowIndex = CurrentLayoutContext.Children.Count - 1; rowIndex >= 0; rowIndex--)
        {
            LayoutItem row = CurrentLayoutContext.Children.GetItem(rowIndex);
            for (int cellIndex = 0; cellIndex < row.Children.Count; cellIndex++)
            {
                LayoutItem cell = row.Children.GetItem(cellIndex);
                if (!(position <= cell.Box.X))
                {
                    continue;
                }

                CellLayout cellLayout = cell.Owner.GetLayoutInfo() as CellLayout;
                if (cellLayout.IsMergeStart())
                {
                    if (rowOffsets[cellIndex] + processedRowCount != rowIndex)
                    {
                        return defaultIndex;
                    }
                    return cellIndex;
                }

                if (!cellLayout.IsMergeContinue())
                {
                    return defaultIndex;
                }
                break;
            }
        }
        return defaultIndex;
    }

    /// <summary>
    /// Searches earlier table rows, nearest first, for a merge-start cell whose left edge equals
    /// position exactly, returning its index within that row.
    /// </summary>
    private int FindCellIndexByWidth(float position, int defaultIndex)
    {
        for (int rowIndex = GetCurrentRowIndex() - 1; rowIndex >= 0; rowIndex--)
        {
            TableRow row = CurrentTable.Rows[rowIndex];
            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
            {
                CellLayout cellLayout = row.Cells[cellIndex].LayoutInfo as CellLayout;
                if (position == cellLayout.GetLeft() && cellLayout.IsMergeStart())
                {
                    return cellIndex;
                }
            }
        }
        return defaultIndex;
    }

    /// <summary>
    /// Walks up from the row above rowIndex and returns the LayoutWidth of the nearest cell at the
    /// same index whose VerticalMerge is Start. It stops with defaultWidth when a row has too few
    /// cells or the top is reached.
    /// </summary>
    private float GetSpanCellWidth(int rowIndex, int cellIndex, float defaultWidth)
    {
        int rowIdx = rowIndex - 1;
        TableRow rw;
        TableCell tc;

        while (rowIdx >= 0)
        {
            rw = CurrentTable.Rows[rowIdx];

            if (cellIndex >= rw.Cells.Count)
                break;

            tc = rw.Cells[cellIndex];

            if (!(tc.CellFormat.VerticalMerge == CellMerge.Start))
            {
                rowIdx--;
                continue;
            }

            defaultWidth = tc.LayoutWidth;
            break;
        }

        return defaultWidth;
    }

    /// <summary>
    /// Uses the same bottom-up scan as FindRowIndexByHeight. Here a merge-start cell whose offset
    /// does not match moves the scan to the row above instead of ending it.
    /// </summary>
    private void ApplyRowHeightDelta(float position, float rowHeight)
    {
        for (int rowIndex = CurrentLayoutContext.Children.Count - 1; rowIndex >= 0; rowIndex--)
        {
            LayoutItem row = CurrentLayoutContext.Children.GetItem(rowIndex);
            for (int cellIndex = 0; cellIndex < row.Children.Count; cellIndex++)
            {
                LayoutItem cell = row.Children.GetItem(cellIndex);
                if (!(position <= cell.Box.X))
                {
                    continue;
                }

                CellLayout cellLayout = cell.Owner.GetLayoutInfo() as CellLayout;
                if (cellLayout.IsMergeStart())
                {
                    if (rowOffsets[cellIndex] + processedRowCount == rowIndex)
                    {
                        double value = remainingHeights[cellIndex] - rowHeight;
                        // Values that FloatComparer does not rank above zero with the 0.005
                        // argument are stored as zero, so tiny remainders do not keep a merge
                        // open.
                        remainingHeights[cellIndex] = FloatComparer.Compare(value, 0d, 0.005) > 0 ? value : 0d;
                        return;
                    }
                    break;
                }

                if (!cellLayout.IsMergeContinue())
                {
                    return;
                }
                break;
            }
        }
    }

    private void NormalizeNestedTables(LayoutItem cellItem)
    {
        // Cells of a table that has a TextBoxFormat are left unclipped.
        TableCell tc = cellItem.Owner as TableCell;

        if (tc != null)
        {
            if (tc.OwnerRow.OwnerTable.TextBoxFormat != null)
            {
                return;
            }
        }

        // Only a table that is the last item in the cell's first child is considered, and only
        // when its bottom reaches the cell's bottom.
        LayoutItem tableItem = cellItem.Children.GetItem(0).Children.GetItem(cellItem.Children.GetItem(0).Children.Count - 1);
        if (!(tableItem.Owner is Table))
        {
            return;
        }

        RectangleF tableRect = tableItem.Box;
        if (!(tableRect.Bottom >= cellItem.Box.Bottom))
        {
            return;
        }

        for (int rowIndex = 0; rowIndex < tableItem.Children.Count; rowIndex++)
        {
            LayoutItem row = tableItem.Children.GetItem(rowIndex);
            for (int childIndex = 0; childIndex < row.Children.Count; childIndex++)
            {
                // Once a nested row ends above the cell bottom, the rest of its children are
                // skipped.
                if (!(row.Box.Bottom >= cellItem.Box.Bottom))
                {
                    break;
                }

                if (row.Box.Top >= cellItem.Box.Bottom)
                {
                    // Children of rows that start at or below the cell bottom are removed. The
                    // index is stepped back so the next child is not skipped.
                    row.Children.RemoveAt(childIndex);
                    childIndex--;
                }
                else
                {
                    (row.Children.GetItem(childIndex).Owner.GetLayoutInfo() as CellBorderFormat).SetClipped(true);
                    // Straddling children are marked clipped and their row is resized to the cell
                    // bottom less its top and bottom padding, measured from the child's Y.
                    float bottom = (float)(cellItem.Box.Bottom
                        - (cellItem.Owner.GetLayoutInfo().GetPaddings().GetBottom()
                           + cellItem.Owner.GetLayoutInfo().GetPaddings().GetTop()));
                    float childY = row.Children.GetItem(childIndex).Box.Y;
                    row.ResizeToFit(0f, bottom - childY, 0f, bottom - childY);
                }
            }
        }
    }

    /// <summary>
    /// Finds the cell in row rowIndex whose left edge lines up with cell cellIndex of the current
    /// row, comparing running widths rounded to one decimal. Example: current widths 30, 40 with
    /// cellIndex 2 give 70. Target widths 50, 20, 30 reach 70 at i = 1, so 2 is returned. Target
    /// widths 50, 25 pass 70 at i = 1 with ceilings 75 and 70 differing, so 1 is returned.
    /// </summary>
    private int FindVerticalSpanEnd(int rowIndex, int cellIndex)
    {
        float rowWidth = 0f;
        float currentWidth = 0f;

        if (cellIndex == 0)
        {
            return cellIndex;
        }

        for (int i = 0; i < cellIndex; i++)
        {
            currentWidth += CurrentTable.Rows[GetCurrentRowIndex()].Cells[i].LayoutWidth;
        }

        int cellCount = CurrentTable.Rows[rowIndex].Cells.Count;
        for (int i = 0; i < cellCount; i++)
        {
            rowWidth += CurrentTable.Rows[rowIndex].Cells[i].LayoutWidth;

            double roundedRow = Math.Round((double)rowWidth, 1);
            double roundedCurrent = Math.Round((double)currentWidth, 1);

            if (roundedRow == roundedCurrent)
            {
                // Matching edges point to the next cell, clamped to the last index.
                return i + 1 < cellCount ? i + 1 : cellCount - 1;
            }

            if (roundedRow > roundedCurrent)
            {
                if (Math.Ceiling((double)rowWidth) != Math.Ceiling((double)currentWidth))
                {
                    return i;
                }
                return i + 1 < cellCount ? i + 1 : cellCount - 1;
            }
        }

        return cellIndex;
    }
}
