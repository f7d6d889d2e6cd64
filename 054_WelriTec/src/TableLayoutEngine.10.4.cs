/*
 * Lays out the cells of one table row. It sizes a fitted cell's bounds so they include its
 * paddings, finds the cells before and after the current one, and sends each laid-out cell to a
 * handler chosen by its layout state. The handlers share engine fields (rowElement, cellElement,
 * cellIndex, cellWrappers, cellHeights, mergeStartRows, isCellCompleted, rowState, state). Most of
 * them attach the cell element to the row element and mark the cell completed. For a cell that
 * starts a vertical merge, a handler records its height and start row. FindNextCell moves
 * cellIndex forward, so it runs before the handlers index those arrays for the new cell.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class TableLayoutEngine : TableLayoutBase
{
    private void LayoutFittedCell(LayoutElement source)
    {
        // Grows the bounds to at least the measured content height. Each side then grows by its
        // padding (bottom by its margin) minus twice the table cell spacing, but only when that
        // result is positive.
        RectangleF bounds = source.GetBounds();
        float contentHeight = MeasureHeight(source);
        bounds.Height = Math.Max(bounds.Height, contentHeight);

        // The item is either the TableCell itself or a CellWrapper that holds one.
        TableCell cell;
        if (source.GetItem() is TableCell)
            cell = source.GetItem() as TableCell;
        else
            cell = (source.GetItem() as CellWrapper).GetWrappedItem() as TableCell;

        // Spacing counts twice because it lies on both sides of a cell boundary.
        float spacing = 0f;
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
            spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;

        // Example: top padding 5 with cell spacing 1 gives spacing 2 and top 3, so Y moves up by 3
        // and Height grows by 3.
        float top = (float)source.GetItem().GetLayoutInfo().GetPaddings().GetTop() - spacing;
        if (top > 0f)
        {
            bounds.Y -= top;
            bounds.Height += top;
        }

        float left = (float)source.GetItem().GetLayoutInfo().GetPaddings().GetLeft() - spacing;
        if (left > 0f)
        {
            bounds.X -= left;
            bounds.Width += left;
        }

        float right = (float)source.GetItem().GetLayoutInfo().GetPaddings().GetRight() - spacing;
        if (right > 0f)
            bounds.Width += right;

        // The bottom side uses the item's bottom margin, not its bottom padding.
        float bottom = (float)source.GetItem().GetLayoutInfo().GetMargins().GetBottom() - spacing;
        if (bottom > 0f)
            bounds.Height += bottom;

        // When the table has cell spacing, the before-spacing of a last paragraph with Multiple
        // line spacing is taken back off the height.
        if (cell != null && cell.ChildObjects.Count > 0 && spacing > 0f)
        {
            Paragraph lastParagraph = cell.ChildObjects[cell.ChildObjects.Count - 1] as Paragraph;
            if (lastParagraph != null
                && lastParagraph.Format.BeforeSpacing != 0f
                && lastParagraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
            {
                bounds.Height -= lastParagraph.Format.BeforeSpacing;
            }
        }

        // The element moves up and left by the same amounts the bounds grew on those sides. A
        // negative value is clamped to zero because that side did not grow.
        if (left > 0f || top > 0f)
        {
            left = left < 0f ? 0f : left;
            top = top < 0f ? 0f : top;
            source.Translate(-left, -top, true);
        }

        // The computed rectangle then replaces the bounds.
        source.SetBounds(bounds);
    }

    /// <summary>
    /// Adds the LayoutWidth of each following cell in the row whose HorizontalMerge is Continue, up
    /// to the first cell that is not. Example: the next cells Continue(20), Continue(30), None give
    /// 50. If the current cell is the last in the row, the result is 0.
    /// </summary>
    private double ComputeMergedWidth()
    {
        double width = 0d;
        TableCell nextCell = null;
        int index = cellIndex + 1;

        if (cellIndex < table.Rows[GetRowIndex()].Cells.Count - 1)
            nextCell = table.Rows[GetRowIndex()].Cells[index];

        while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
        {
            width += nextCell.LayoutWidth;
            index++;
            nextCell = index < table.Rows[GetRowIndex()].Cells.Count ? table.Rows[GetRowIndex()].Cells[index] : null;
        }

        return width;
    }

    /// <summary>
    /// Returns null without changing cellIndex when the current cell is already the last in the
    /// row.
    /// </summary>
    private TableLayoutBase FindNextCell()
    {
        if (cellIndex + 1 >= table.Rows[GetRowIndex()].Cells.Count)
            return null;

        cellIndex++;
        DocumentNode cellNode = null;

        // When a split row is being continued and this is its last row index, the remainder cell
        // stored for the split is used. An empty slot falls back to the grid cell wrapped in a
        // CellWrapper.
        if (splitRowInfo != null
            && splitRowInfo.GetCells() != null
            && GetRowIndex() == splitRowInfo.GetRowCount() - 1)
        {
            cellNode = splitRowInfo.GetCells()[cellIndex];
            if (cellNode == null)
                cellNode = new CellWrapper(GetCellGrid().GetCell(GetRowIndex(), cellIndex));
        }

        if (cellNode == null)
            cellNode = GetCellGrid().GetCell(GetRowIndex(), cellIndex);

        // The new cell layout uses the same parent area and the column width.
        return TableLayoutBase.Create((LayoutItem2)cellNode, parentArea, (float)ColumnBounds.GetWidth());
    }

    /// <summary>
    /// Leaves cellIndex unchanged. Returns null when the index is outside 0 to count-1.
    /// </summary>
    private TableLayoutBase FindPreviousCell()
    {
        if (cellIndex <= -1)
            return null;

        if (cellIndex >= table.Rows[GetRowIndex()].Cells.Count)
            return null;

        DocumentNode cellNode = GetCellGrid().GetCell(GetRowIndex(), cellIndex);
        return TableLayoutBase.Create((LayoutItem2)cellNode, parentArea, (float)ColumnBounds.GetWidth());
    }

    /// <summary>
    /// Chooses the row handler from the state the cell's own layout ended in.
    /// </summary>
    private void LayoutByState(TableLayoutBase cellSource)
    {
        switch (cellSource.GetState())
        {
            case LayoutState.Splitted:
                LayoutSplittedRow(cellSource);
                return;
            case LayoutState.NotFitted:
                LayoutNotFittedRow(cellSource);
                return;
            case LayoutState.Fitted:
                LayoutFittedRow(cellSource);
                return;
            // An Unknown cell is attached and completed without any merge bookkeeping.
            case LayoutState.Unknown:
                rowElement.GetChildElements().Add(cellElement);
                rowElement.AddLayoutedWidget(cellElement.GetLayoutedWidget());
                isCellCompleted = true;
                return;
            case LayoutState.Breaked:
                PrepareCellLayout(cellSource);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Handles a cell whose layout ended in a break. Afterwards the row is marked Breaked.
    /// </summary>
    protected virtual void PrepareCellLayout(TableLayoutBase cellSource)
    {
        CellLayoutInfo2 rowInfo = rowElement.GetItem().GetLayoutInfo() as CellLayoutInfo2;

        // For a vertically merged row, any existing CellWrapper is reused, so the merge-handled
        // flag is set on the same object the layout produced.
        if (rowInfo.IsVerticallyMerged())
        {
            cellWrappers[cellIndex] = cellSource.GetLayoutedItem() is CellWrapper
                ? cellSource.GetLayoutedItem() as CellWrapper
                : new CellWrapper(cellSource.GetItem() as DocumentNode);
            (cellWrappers[cellIndex].GetLayoutInfo() as CellLayoutInfo2).SetMergeHandled(true);
        }

        rowElement.GetChildElements().Add(cellElement);
        rowElement.AddLayoutedWidget(cellElement.GetLayoutedWidget());

        if (rowInfo.IsMergeStart())
        {
            // The stored height is the element height plus bottom padding and top and bottom
            // margins, so later rows of the merge know how much space the cell needs.
            cellHeights[cellIndex] = cellElement.GetBounds().Height
                + rowInfo.GetPaddings().GetBottom()
                + rowInfo.GetMargins().GetBottom()
                + rowInfo.GetMargins().GetTop();

            // When a split row is being continued, the start row is shifted back. Example: row
            // index 4 with split row count 3 records 2.
            if (splitRowInfo == null)
                mergeStartRows[cellIndex] = GetRowIndex();
            else
                mergeStartRows[cellIndex] = GetRowIndex() - (splitRowInfo.GetRowCount() - 1);
        }
        else if (!rowInfo.HasFixedSize())
        {
            // Cells that neither start a merge nor have a fixed size take their size from the
            // frame.
            ApplyFrameSize(cellSource);
        }

        isCellCompleted = true;
        rowState = LayoutState.Breaked;
    }

    private void LayoutSplittedRow(TableLayoutBase cellSource)
    {
        CellLayoutInfo2 rowInfo = rowElement.GetItem().GetLayoutInfo() as CellLayoutInfo2;

        // A split cell with non-empty split content in a row that is not vertically merged has
        // both flags set to merge-handled. It is then laid out as fitted.
        if (!rowInfo.IsVerticallyMerged() && !cellSource.GetSplittedElement().IsEmpty())
        {
            (cellElement.GetItem().GetLayoutInfo() as CellLayoutInfo2).SetMergeHandled(true);
            rowInfo.SetMergeHandled(true);
            LayoutFittedRow(cellSource);

            // The row becomes Splitted only if no other row state was set earlier.
            if (rowState == LayoutState.Unknown)
            {
                rowState = LayoutState.Splitted;
                GetCurrentRow().IsSplitted = true;
            }
            return;
        }

        // Otherwise the cell is attached as fitted and the engine state returns to Unknown.
        LayoutFittedRow(cellSource);
        state = LayoutState.Unknown;
    }

    private void LayoutNotFittedRow(TableLayoutBase cellSource)
    {
        if (cellSource.HasLayoutedContent())
        {
            CellLayoutInfo2 rowInfo = rowElement.GetItem().GetLayoutInfo() as CellLayoutInfo2;
            // Content in a row that is not vertically merged only sets the engine state, and the
            // cell is not attached.
            if (!rowInfo.IsVerticallyMerged())
            {
                state = LayoutState.NotFitted;
                return;
            }

            RectangleF bounds = cellElement.GetBounds();
            // A merged cell with zero height takes the absolute value of the merged height, so it
            // still takes up space.
            if (bounds.Height == 0f)
            {
                bounds.Height = (float)Math.Abs(rowInfo.GetMergedHeight());
                cellElement.SetBounds(bounds);
            }

            LayoutFittedRow(cellSource);
            return;
        }

        // A cell with no content that is not in the last grid row is handled as split before the
        // engine is marked NotFitted.
        if (GetRowIndex() < GetCellGrid().GetRowCount() - 1)
            LayoutSplittedRow(cellSource);

        state = LayoutState.NotFitted;
    }

    private void LayoutFittedRow(TableLayoutBase cellSource)
    {
        // This is the opposite test from PrepareCellLayout: here wrappers are stored for rows that
        // are not vertically merged.
        if (!(rowElement.GetItem().GetLayoutInfo() as CellLayoutInfo2).IsVerticallyMerged())
        {
            cellWrappers[cellIndex] = cellSource.GetLayoutedItem() is CellWrapper
                ? cellSource.GetLayoutedItem() as CellWrapper
                : new CellWrapper(cellSource.GetItem() as DocumentNode);
            (cellWrappers[cellIndex].GetLayoutInfo() as CellLayoutInfo2).SetMergeHandled(true);
        }

        rowElement.GetChildElements().Add(cellElement);
        rowElement.AddLayoutedWidget(cellElement.GetLayoutedWidget());
        CellLayoutInfo2 cellInfo = cellElement.GetItem().GetLayoutInfo() as CellLayoutInfo2;

        if (cellInfo.IsMergeStart())
        {
            if (cellElement.GetItem() is TableCell)
            {
                RectangleF bounds = cellElement.GetBounds();
                switch ((cellElement.GetItem() as TableCell).CellFormat.TextDirection)
                {
                    // For these text directions the merge height is taken from the bounds width,
                    // not the height.
                    case TextDirection.TopToBottom:
                    case TextDirection.LeftToRightRotated:
                    case TextDirection.RightToLeft:
                    case TextDirection.RightToLeftRotated:
                        cellHeights[cellIndex] = bounds.Width
                            + cellInfo.GetPaddings().GetBottom()
                            + cellInfo.GetMargins().GetBottom()
                            + cellInfo.GetMargins().GetTop();
                        break;
                    default:
                        cellHeights[cellIndex] = bounds.Height
                            + cellInfo.GetPaddings().GetBottom()
                            + cellInfo.GetMargins().GetBottom()
                            + cellInfo.GetMargins().GetTop();
                        break;
                }
            }

            if (splitRowInfo == null)
                mergeStartRows[cellIndex] = GetRowIndex();
            else
                mergeStartRows[cellIndex] = GetRowIndex() - (splitRowInfo.GetRowCount() - 1);
        }
        else if (!cellInfo.HasFixedSize())
        {
            ApplyFrameSize(cellSource);
        }

        isCellCompleted = true;
    }

    private void SetRowBottom()
    {
        // The column's bottom edge follows the finished row's bottom.
        ColumnBounds.SetBottom(rowElement.GetBounds().Bottom);
    }
}
