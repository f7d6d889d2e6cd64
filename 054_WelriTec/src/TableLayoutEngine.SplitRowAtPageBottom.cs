/*
 * Adjusts table row layouts for page breaks and vertical merges. A row whose last content is a
 * nested table reaching the row's bottom edge has that table cut at the edge. Vertically merged
 * cells are resolved by walking up from the previous row; FindSpanEnd maps a column of the current
 * row to the cell at the same horizontal position in an earlier row. The merged cell is stretched
 * down to the current row's bottom, and AdjustCellForTextDirection relays its content once the
 * merge ends.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : LayoutBase
{
    private void SplitRowAtPageBottom(LayoutElement rowLayout)
    {
        // Rows inside a table that has a text box format are left as they are.
        if (rowLayout.GetEntity() is TableCell)
        {
            if ((rowLayout.GetEntity() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
            {
                return;
            }
        }
        // Only the last child of the row's first child is examined; unless it is a nested table,
        // there is nothing to split.
        if (!(rowLayout.GetChildren()[0].GetChildren()[rowLayout.GetChildren()[0].GetChildren().Count - 1].GetEntity() is Table))
        {
            return;
        }
        LayoutElement nestedTable = rowLayout.GetChildren()[0].GetChildren()[rowLayout.GetChildren()[0].GetChildren().Count - 1];
        // A nested table that ends above the row's bottom fits on the page and needs no split.
        if (!(nestedTable.GetBounds().Bottom >= rowLayout.GetBounds().Bottom))
        {
            return;
        }
        for (int i = 0; i < nestedTable.GetChildren().Count; i++)
        {
            LayoutElement column = nestedTable.GetChildren()[i];
            for (int j = 0; j < column.GetChildren().Count; j++)
            {
                // Once this child of the nested table ends above the row's bottom edge, its
                // remaining items are left alone.
                if (!(column.GetBounds().Bottom >= rowLayout.GetBounds().Bottom))
                {
                    break;
                }
                // Items entirely below the row's bottom edge are dropped; j is decremented so the
                // next item, shifted into slot j, is not skipped.
                if (column.GetBounds().Top >= rowLayout.GetBounds().Bottom)
                {
                    column.GetChildren().RemoveAt(j);
                    j--;
                }
                else
                {
                    (column.GetChildren()[j].GetEntity().GetLayoutInfo() as CellLayout).SetIsSplit(true);
                    // The split bottom is the row bottom less the row entity's top and bottom
                    // paddings, e.g. bottom 700 with paddings 5 and 5 gives 690; an item starting
                    // at Y 600 is then relaid out with height 90.
                    float newBottom = (float)(rowLayout.GetBounds().Bottom - ((rowLayout.GetEntity().GetLayoutInfo() as LayoutInfo).GetPaddings().GetTop() + (rowLayout.GetEntity().GetLayoutInfo() as LayoutInfo).GetPaddings().GetBottom()));
                    float height = newBottom - column.GetChildren()[j].GetBounds().Y;
                    column.LayoutContent(0f, height, 0f, height);
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the cell in row rowIndex that starts where cell `column` of the current
    /// row starts, by comparing cumulative widths rounded to one decimal.
    /// </summary>
    private int FindSpanEnd(int rowIndex, int column)
    {
        float rowWidth = 0f;
        float currentWidth = 0f;
        // Column 0 starts at the left edge in every row.
        if (column == 0)
        {
            return column;
        }
        for (int i = 0; i < column; i++)
        {
            // currentWidth is the summed width of the current row's cells to the left of `column`,
            // e.g. widths 100 and 50 give 150 for column 2.
            currentWidth += currentTable.Rows[GetCurrentRowIndex()].Cells[i].LayoutWidth;
        }
        for (int j = 0; j < currentTable.Rows[rowIndex].Cells.Count; j++)
        {
            rowWidth += currentTable.Rows[rowIndex].Cells[j].LayoutWidth;
            // Matching widths mean cell j ends exactly there, so the next cell starts at the same
            // x: widths 60 and 90 reach 150 at j = 1 and return 2.
            if (Math.Round((double)rowWidth, 1) == Math.Round((double)currentWidth, 1))
            {
                return j + 1;
            }
            if (Math.Round((double)rowWidth, 1) > Math.Round((double)currentWidth, 1))
            {
                // On overshoot, differing ceilings mean cell j covers the position (widths 100 and
                // 60 reach 160 at j = 1 and return 1); equal ceilings treat it as rounding noise
                // and return j + 1.
                if (Math.Ceiling((double)rowWidth) != Math.Ceiling((double)currentWidth))
                {
                    return j;
                }
                return j + 1;
            }
        }
        // If the row is narrower than currentWidth, the column index is returned unchanged.
        return column;
    }

    /// <summary>
    /// Walks upward from the row above the current one through vertical-merge cells until it finds
    /// the merge's start cell, then stretches that cell's layout to the current row's bottom.
    /// </summary>
    private void ApplyVerticalMerge(int column)
    {
        int startColumn = column;
        int rowIndex = GetCurrentRowIndex() - 1;
        int rowOffset = 0;
        RectangleF rowBounds = qaw.GetBounds();
        bool isHeader = (qaw.GetEntity() as TableRow).IsHeader;
        while (rowIndex > -1)
        {
            column = FindSpanEnd(rowIndex, startColumn);
            CellLayout cellLayout = (GetCellGrid().GetCell(rowIndex, column)).GetLayoutInfo() as CellLayout;
            // A cell outside any vertical merge ends the walk.
            if (!cellLayout.IsVerticalMergeStart && !cellLayout.IsVerticalMergeContinue)
            {
                return;
            }
            // A continuing cell whose upper neighbour takes no part in a merge is treated as the
            // start of the merge.
            if (rowIndex > 0 && cellLayout.IsVerticalMergeContinue)
            {
                IIndexedCollection previousCell = GetCellGrid().GetCell(rowIndex - 1, column);
                if (previousCell != null)
                {
                    CellLayout previousLayout = previousCell.GetLayoutInfo() as CellLayout;
                    if (!previousLayout.IsVerticalMergeStart && !previousLayout.IsVerticalMergeContinue)
                    {
                        cellLayout.IsVerticalMergeStart = true;
                    }
                }
            }
            if (qbj || (qbi == rowIndex && qbh))
            {
                if (cellLayout.IsVerticalMergeContinue)
                {
                    // A continuing cell counts as the start only if it lies exactly as many rows
                    // up as there are laid-out rows in DocumentLayout.
                    cellLayout.IsVerticalMergeStart = DocumentLayout.GetChildren().Count == GetCurrentRowIndex() - rowIndex;
                }
                rowOffset = GetCurrentRowIndex();
                qbi = rowIndex;
            }
            // The start row already has a laid-out element, counting rows from rowOffset when it
            // is set.
            if (cellLayout.IsVerticalMergeStart && DocumentLayout.GetChildren().Count + rowOffset > rowIndex)
            {
                if (DocumentLayout.GetChildren().Count == 0)
                {
                    return;
                }
                LayoutElement mergedCell;
                if (rowOffset == 0)
                {
                    mergedCell = DocumentLayout.GetChildren()[rowIndex].GetChildren()[column];
                }
                else
                {
                    // With an offset, the element is counted back from the end of the laid-out
                    // rows: 3 laid-out rows, current row 7 and rowIndex 5 give index 1.
                    mergedCell = DocumentLayout.GetChildren()[DocumentLayout.GetChildren().Count - (GetCurrentRowIndex() - rowIndex)].GetChildren()[column];
                }
                bool mergedIsHeader = false;
                if (mergedCell.GetEntity() is TableCell)
                {
                    mergedIsHeader = ((mergedCell.GetEntity() as TableCell).Owner as TableRow).IsHeader;
                }
                else if (mergedCell.GetEntity() is LayoutSlice && (mergedCell.GetEntity() as LayoutSlice).Parent is TableCell)
                {
                    mergedIsHeader = (((mergedCell.GetEntity() as LayoutSlice).Parent as TableCell).Owner as TableRow).IsHeader;
                }
                // A merge is not extended across the boundary between header and body rows.
                if (isHeader != mergedIsHeader)
                {
                    return;
                }
                RectangleF mergedBounds = mergedCell.GetBounds();
                // The cell's original rectangle is kept as its first segment before the strip
                // covering this row is added.
                if (mergedCell.Segments().Count == 0)
                {
                    mergedCell.Segments().Add(mergedCell.GetBounds());
                }
                mergedBounds.Height = rowBounds.Bottom - mergedCell.GetBounds().Top;
                mergedCell.Segments().Add(new RectangleF(mergedBounds.X, rowBounds.Y, mergedBounds.Width, rowBounds.Height));
                mergedCell.Bounds(mergedBounds);
                // The stretched cell is recorded as pending so its content can be relaid out
                // later.
                if (!GetPendingCells().ContainsKey(mergedCell.GetEntity()))
                {
                    GetPendingCells().Add(mergedCell.GetEntity(), mergedCell);
                }
                if (!(qaw.GetChildren()[startColumn].GetEntity().GetLayoutInfo() as CellLayout).IsVerticalMergeContinue)
                {
                    return;
                }
                if (GetCurrentRowIndex() != currentTable.Rows.Count - 1)
                {
                    if (GetCurrentRowIndex() >= currentTable.Rows.Count - 1)
                    {
                        return;
                    }
                    // If the next row continues the same merge, relayout is deferred until the
                    // merge's last row.
                    if (currentTable.Rows[GetCurrentRowIndex() + 1].Cells[FindSpanEndColumn(GetCurrentRowIndex(), startColumn)].CellFormat.VerticalMerge == CellMerge.Continue)
                    {
                        return;
                    }
                }
                ApplyTextWrapping(mergedCell);
                AdjustCellForTextDirection(mergedCell);
                return;
            }
            // The start row has not been laid out yet, so a fresh element is built from the grid
            // cell and sized to reach the current row's bottom, less its top padding.
            if (cellLayout.IsVerticalMergeStart && DocumentLayout.GetChildren().Count <= rowIndex)
            {
                LayoutElement cellElement = new LayoutElement(GetCellGrid().GetCell(rowIndex, column));
                bool cellIsHeader = false;
                if (cellElement.GetEntity() is TableCell)
                {
                    cellIsHeader = ((cellElement.GetEntity() as TableCell).Owner as TableRow).IsHeader;
                }
                else if (cellElement.GetEntity() is LayoutSlice && (cellElement.GetEntity() as LayoutSlice).Parent is TableCell)
                {
                    cellIsHeader = (((cellElement.GetEntity() as LayoutSlice).Parent as TableCell).Owner as TableRow).IsHeader;
                }
                if (isHeader != cellIsHeader)
                {
                    return;
                }
                RectangleF cellBounds = cellElement.GetBounds();
                cellBounds.Height = rowBounds.Bottom - cellElement.GetBounds().Top;
                cellBounds.Height -= (float)(cellElement.GetEntity().GetLayoutInfo() as LayoutInfo).GetPaddings().GetTop();
                cellElement.Bounds(cellBounds);
                return;
            }
            // The cell continues the merge, so the search moves one row up.
            rowIndex--;
        }
    }

    /// <summary>
    /// Relays out a merged cell's content within bounds adjusted for its text direction and cell
    /// spacing, then drops it from the pending cells.
    /// </summary>
    private void AdjustCellForTextDirection(LayoutElement cellElement)
    {
        RectangleF bounds = cellElement.GetBounds();
        TableCell cell;
        if (cellElement.GetEntity() is TableCell)
        {
            cell = cellElement.GetEntity() as TableCell;
        }
        else if (cellElement.GetEntity() is LayoutSlice && (cellElement.GetEntity() as LayoutSlice).Parent is TableCell)
        {
            cell = (cellElement.GetEntity() as LayoutSlice).Parent as TableCell;
        }
        else
        {
            cell = null;
        }
        // Entities that resolve to no table cell use TopToBottom, so the rotated cases below only
        // run with a non-null cell.
        TextDirection direction = cell != null ? cell.CellFormat.TextDirection : TextDirection.TopToBottom;
        switch (direction)
        {
            case TextDirection.LeftToRight:
            case TextDirection.LeftToRightRotated:
            case TextDirection.RightToLeft:
            case TextDirection.RightToLeftRotated:
                float clientHeight = cell.OwnerSection().PageSetup.ClientHeight;
                // For rotated text the width takes the old height and the height becomes the
                // section's client height.
                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, clientHeight));
                break;
        }
        if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            // Positive cell spacing widens the box by twice the spacing and shifts it left by the
            // same amount.
            bounds.Width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
            bounds.X -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        LayoutBase layouter = LayoutBase.ejl(cellElement.GetEntity(), LayoutContext, (float)LayoutMetrics.GetClientWidth());
        LayoutElement laidOut = layouter.Layout(bounds);
        // The freshly laid-out content replaces the cell element's first child.
        cellElement.GetChildren()[0] = laidOut;
        GetPendingCells().Remove(cellElement.GetEntity());
    }
}
