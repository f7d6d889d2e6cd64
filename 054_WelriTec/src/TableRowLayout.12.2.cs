/*
 * Lays out the cells of one table row, one at a time, and collects the results in the row's item.
 * GetNextCellElement moves the shared index forward and builds the next cell's layout. For a split
 * row, it takes cell nodes from splitRowInfo. ProcessElement sends each cell layout to a handler
 * according to its state; the handlers add the shared childItem to parentItem.Children, record the
 * extents of cells that start a vertical merge, and keep continuation wrappers in
 * containedIterators for fixed-height rows. AdjustCellHeight pads a cell box, and
 * UpdateBottomPosition passes the row's bottom to PageMetrics.
 */
using System;
using System.Drawing;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Grows the bounds of a cell item by its measured height, paddings and cell spacing.
    /// </summary>
    private void AdjustCellHeight(LayoutItem item)
    {
        float lTopPadding = 0.0f, lBottomPadding = 0.0f;
        float lLeftPadding = 0.0f, lRightPadding = 0.0f;

        float lSpacing = 0.0f;

        WelriTec.TableCell cell;
        RectangleF rect = item.Box;
        WelriTec.Documents.Paragraph para;

        float measuredHeight = MeasureHeight(item);
        // The box never shrinks below its current height; a measured height only enlarges it.
        rect.Height = Math.Max(rect.Height, measuredHeight);

        if (item.Owner is WelriTec.TableCell)
        {
            cell = item.Owner as WelriTec.TableCell;
        }
        else
        {
            cell = (item.Owner as ElementWrapper).Unwrap() as WelriTec.TableCell;
        }

        // Text-box tables return before rect is written back, so item.Box stays exactly as it came
        // in, without even the measured height.
        if (cell.OwnerRow.OwnerTable.IsTextBox)
        {
            return;
        }

        // CellSpacingEx counts once per side, so it is doubled and taken off each padding below.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
        {
            lSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
        }

        // Only the part of a padding beyond the spacing is added. For example, a top padding of 5
        // with CellSpacingEx 1 (lSpacing 2) adds 3; a padding of 3 with lSpacing 4 gives -1 and is
        // ignored.
        lTopPadding = (float)item.Owner.GetLayoutInfo().GetPaddings().GetTop() - lSpacing;

        if (lTopPadding > 0)
        {
            // Top and left padding move the origin up and left while growing the size, so the
            // content keeps its position inside the larger box.
            rect.Y -= lTopPadding;
            rect.Height += lTopPadding;
        }

        lLeftPadding = (float)item.Owner.GetLayoutInfo().GetPaddings().GetLeft() - lSpacing;

        if (lLeftPadding > 0)
        {
            rect.X -= lLeftPadding;
            rect.Width += lLeftPadding;
        }

        lRightPadding = (float)item.Owner.GetLayoutInfo().GetPaddings().GetRight() - lSpacing;

        if (lRightPadding > 0)
        {
            rect.Width += lRightPadding;
        }

        // The bottom part uses the owner's bottom margin, not its bottom padding.
        lBottomPadding = (float)item.Owner.GetLayoutInfo().GetMargins().GetBottom() - lSpacing;

        if (lBottomPadding > 0)
        {
            rect.Height += lBottomPadding;
        }

        int childObjectsCount = cell.ChildObjects.Count;
        // With cell spacing in effect, a last paragraph that has explicit, non-auto before-spacing
        // and Multiple line spacing has that spacing taken back off the height.
        if (cell != null && childObjectsCount > 0 && lSpacing > 0 && cell.ChildObjects[childObjectsCount - 1] is WelriTec.Documents.Paragraph)
        {
            para = cell.ChildObjects[childObjectsCount - 1] as WelriTec.Documents.Paragraph;
            if (para.Format.BeforeSpacing != 0 && !para.Format.BeforeAutoSpacing
                && para.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
            {
                rect.Height -= para.Format.BeforeSpacing;
            }
        }

        item.Box = rect;
    }

    /// <summary>
    /// Calculates the width of the cells horizontally merged into the current cell.
    /// </summary>
    private double SumMergedCellWidths()
    {
        double width = 0.0;

        WelriTec.TableCell cell = table.Rows[GetRowNumber()].Cells[index];
        WelriTec.TableCell nextCell = null;
        // Counts the run of cells after index whose HorizontalMerge is Continue. It stops at the
        // first cell that is not, so it returns 0 if the next cell does not continue the merge or
        // if index is the row's last cell.
        for (int i = index + 1; i < table.Rows[GetRowNumber()].Cells.Count; i++)
        {
            if (index >= table.Rows[GetRowNumber()].Cells.Count - 1)
            {
                break;
            }
            nextCell = table.Rows[GetRowNumber()].Cells[i];
            if (nextCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                break;
            }

            width += nextCell.LayoutWidth;
        }

        return width;
    }

    /// <summary>
    /// Advances to the next cell of the row and creates its layout.
    /// </summary>
    /// <returns>The layout of the next cell, or null if there is no next cell.</returns>
    private LayoutBase2 GetNextCellElement()
    {
        // index is only advanced when a next cell exists, so a null return leaves index on the
        // last cell.
        if (index + 1 >= table.Rows[GetRowNumber()].Cells.Count)
        {
            return null;
        }

        index++;
        ContentNode node = null;

        // In the last row of a split, cells that were cut off earlier resume from the nodes stored
        // in splitRowInfo. Any cell without a stored node is wrapped fresh from the table.
        if (splitRowInfo != null && splitRowInfo.GetSplitCells() != null
            && GetRowNumber() == splitRowInfo.GetRowCount() - 1)
        {
            node = splitRowInfo.GetSplitCells()[index];
            if (node == null)
            {
                node = new ElementWrapper(GetTableNode().GetCell(GetRowNumber(), index));
            }
        }

        if (node == null)
        {
            node = GetTableNode().GetCell(GetRowNumber(), index);
        }

        // The current bottom position from PageMetrics bounds how far the cell layout may extend.
        return LayoutBase2.Create((DocumentElement2)node, layoutContext, (float)PageMetrics.GetBottomPosition());
    }

    /// <summary>
    /// Creates the layout of the cell at the current position.
    /// </summary>
    /// <returns>The layout of the cell, or null if the position is outside the row.</returns>
    private LayoutBase2 GetPreviousCellElement()
    {
        if (index <= -1)
        {
            return null;
        }

        if (index >= table.Rows[GetRowNumber()].Cells.Count)
        {
            return null;
        }

        // Builds the cell at the current index without moving it, so it can rebuild the cell most
        // recently reached by GetNextCellElement.
        return LayoutBase2.Create((DocumentElement2)GetTableNode().GetCell(GetRowNumber(), index), layoutContext, (float)PageMetrics.GetBottomPosition());
    }

    private void ProcessElement(LayoutBase2 layout)
    {
        // Each handler adds the shared childItem, not the layout argument, to parentItem and sets
        // cellCompleted, except ProcessEndOfRow in its early-return paths.
        switch (layout.GetState())
        {
            case LayoutState.Splitted:
                ProcessSplitRow(layout);
                break;

            case LayoutState.NotFitted:
                ProcessEndOfRow(layout);
                break;

            case LayoutState.Fitted:
                AdjustCellWidthAndHeight(layout);
                break;

            case LayoutState.Unknown:
                // Unknown adds the cell as it stands, with no merge extents, merged-cell records
                // or floating frames.
                parentItem.Children.Add(childItem);
                parentItem.IsSplit = childItem.IsSplit;
                cellCompleted = true;
                break;

            case LayoutState.Breaked:
                ProcessRowItem(layout);
                break;
        }
    }

    protected virtual void ProcessRowItem(LayoutBase2 layout)
    {
        // rowFormat first holds the row owner's layout info; it is reassigned below to the cell's
        // own info.
        CellLayout rowFormat = parentItem.Owner.GetLayoutInfo() as CellLayout;

        // Only rows of fixed height keep a continuation iterator when a cell breaks, as
        // AdjustCellWidthAndHeight does.
        if (rowFormat.HasFixedHeight())
        {
            if (layout.GetElement() is ElementWrapper)
            {
                containedIterators[index] = layout.GetElement() as ElementWrapper;
            }
            else
            {
                containedIterators[index] = new ElementWrapper(layout.GetNode() as ContentNode);
            }

            (containedIterators[index].GetLayoutInfo() as CellLayout).SetContinued(true);
        }

        parentItem.Children.Add(childItem);
        parentItem.IsSplit = childItem.IsSplit;

        rowFormat = childItem.Owner.GetLayoutInfo() as CellLayout;

        if (rowFormat.IsVerticalMergeStart())
        {
            // A cell starting a vertical merge stores its height plus bottom padding and both
            // vertical margins, so later rows of the merge can measure against it.
            cellExtents[index] = childItem.Box.Height
                                 + rowFormat.GetPaddings().GetBottom()
                                 + rowFormat.GetMargins().GetBottom()
                                 + rowFormat.GetMargins().GetTop();

            if (splitRowInfo == null)
            {
                //set the cell number where the row is left
                this.containedCells[index] = GetRowNumber();
            }
            else
            {
                // After a split, the row number is stored relative to the first row of the
                // continued part. For example, row 7 with GetRowCount() 5 stores 3.
                this.containedCells[index] = GetRowNumber() - (splitRowInfo.GetRowCount() - 1);
            }
        }
        else if (!rowFormat.IsVerticalMergeContinue())
        {
            LayoutFloatingFrames(layout);
        }

        cellCompleted = true;
        // Unlike AdjustCellWidthAndHeight, this path also records Breaked as the last state.
        lastItState = LayoutState.Breaked;
    }

    private void ProcessSplitRow(LayoutBase2 layout)
    {
        CellLayout rowFormat = parentItem.Owner.GetLayoutInfo() as CellLayout;

        // Fixed-height rows and unsplittable content are placed whole, as if they fitted, and
        // layoutState becomes Unknown instead of splitting.
        if (rowFormat.HasFixedHeight() || layout.GetWidgetInfo().IsNotSplittable())
        {
            AdjustCellWidthAndHeight(layout);
            layoutState = LayoutState.Unknown;
            return;
        }

        (childItem.Owner.GetLayoutInfo() as CellLayout).SetContinued(true);
        rowFormat.SetContinued(true);
        AdjustCellWidthAndHeight(layout);

        // Only the first split cell of the row changes lastItState and flags the row info as
        // split.
        if (lastItState == LayoutState.Unknown)
        {
            lastItState = LayoutState.Splitted;
            GetRowLayoutInfo().IsSplitted = true;
        }
    }

    private void ProcessEndOfRow(LayoutBase2 layout)
    {
        // Content has already been placed in the cell. In the table's last row the cell is dropped
        // with NotFitted; otherwise it is split first, then NotFitted is reported.
        if (!layout.IsAtStart())
        {
            if (GetRowNumber() >= GetTableNode().GetRowCount() - 1)
            {
                layoutState = LayoutState.NotFitted;
                return;
            }

            ProcessSplitRow(layout);
            layoutState = LayoutState.NotFitted;
            return;
        }

        CellLayout rowFormat = parentItem.Owner.GetLayoutInfo() as CellLayout;
        // A cell that fits nothing at its start only forces placement when the row has a fixed
        // height; otherwise the row is reported as not fitting.
        if (!rowFormat.HasFixedHeight())
        {
            layoutState = LayoutState.NotFitted;
            return;
        }

        RectangleF storedRect;
        // An empty box gets the absolute fixed height, so the cell still takes up the row's full
        // height.
        if ((storedRect = childItem.Box).Height == 0)
        {
            storedRect = childItem.Box;
            storedRect.Height = (float)Math.Abs(rowFormat.GetFixedHeight());
            childItem.Box = storedRect;
        }

        AdjustCellWidthAndHeight(layout);
    }

    private void AdjustCellWidthAndHeight(LayoutBase2 layout)
    {
        CellLayout rowFormat = parentItem.Owner.GetLayoutInfo() as CellLayout;
        WelriTec.TableCell cell = null;

        if (rowFormat.HasFixedHeight())
        {
            if (layout.GetElement() is ElementWrapper)
            {
                containedIterators[index] = layout.GetElement() as ElementWrapper;
            }
            else
            {
                containedIterators[index] = new ElementWrapper(layout.GetNode() as ContentNode);
            }

            (containedIterators[index].GetLayoutInfo() as CellLayout).SetContinued(true);
        }

        parentItem.Children.Add(childItem);
        parentItem.IsSplit = childItem.IsSplit;

        rowFormat = childItem.Owner.GetLayoutInfo() as CellLayout;

        if (rowFormat.IsVerticalMergeStart())
        {
            if (childItem.Owner is ElementWrapper)
            {
                cell = (childItem.Owner as ElementWrapper).Unwrap() as WelriTec.TableCell;
            }
            else if (childItem.Owner is WelriTec.TableCell)
            {
                cell = childItem.Owner as WelriTec.TableCell;
            }

            // If the owner unwraps to no TableCell, no extent is stored, but containedCells is
            // still set below.
            if (cell != null)
            {
                // For these four directions the extent is taken from the box width, since the
                // cell's content runs across its box; TopToBottomRotated and any other value use
                // the height.
                switch (cell.CellFormat.TextDirection)
                {
                    case WelriTec.Documents.TextDirection.RightToLeft:
                    case WelriTec.Documents.TextDirection.LeftToRightRotated:
                    case WelriTec.Documents.TextDirection.LeftToRight:
                    case WelriTec.Documents.TextDirection.RightToLeftRotated:
                        cellExtents[index] = childItem.Box.Width + (rowFormat.GetPaddings().GetBottom()
                                             + rowFormat.GetMargins().GetBottom()
                                             + rowFormat.GetMargins().GetTop());
                        break;

                    case WelriTec.Documents.TextDirection.TopToBottomRotated:
                    default:
                        cellExtents[index] = childItem.Box.Height + (rowFormat.GetPaddings().GetBottom()
                                             + rowFormat.GetMargins().GetBottom()
                                             + rowFormat.GetMargins().GetTop());
                        break;
                }
            }

            if (splitRowInfo == null)
            {
                //set the cell number where the row is left
                this.containedCells[index] = GetRowNumber();
            }
            else
            {
                this.containedCells[index] = GetRowNumber() - (splitRowInfo.GetRowCount() - 1);
            }
        }
        else if (!rowFormat.IsVerticalMergeContinue())
        {
            LayoutFloatingFrames(layout);
        }

        cellCompleted = true;
    }

    /// <summary>
    /// Stores the bottom of the row item as the current bottom position.
    /// </summary>
    private void UpdateBottomPosition()
    {
        // The row item's bottom becomes the new limit used when creating later cell layouts.
        PageMetrics.SetBottomPosition(parentItem.Box.Bottom);
    }
}
