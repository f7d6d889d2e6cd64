/*
 * Lays out the cells of one table row and adjusts cell bounds, using state shared across the
 * class: hoverIndex (the current cell), rowNode and cellNode, the per-cell arrays pendingCells,
 * cellHeights and cellRowIndices, splitRow, the rowCompleted flag and the currentState/nextState
 * values. GetNextCellElement advances hoverIndex and builds a layout for that cell, taking the
 * split-row continuation when one is pending. ProcessLayoutElement then routes the element by its
 * state to a handler. The handlers replace the cell node with its content nodes, record
 * continuation content when the row is split, record a fitted height or update the cell bounds,
 * and set rowCompleted. UpdateTableBottom stores the row's bottom as the page offset, which later
 * CreateLayout calls use as their start.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Grows the node's bounds by the cell paddings, and by the bottom margin, beyond twice the
    /// cell spacing, then writes the result back with SetBounds.
    /// </summary>
    private void AdjustCellHeight(LayoutNode node)
    {
        RectangleF bounds = node.GetBounds();
        bounds.Height = Math.Max(bounds.Height, GetMinimumHeight(node));

        // The source is either the cell itself or a ParagraphHolder owned by that cell.
        TableCell cell = node.GetSource() is TableCell
            ? node.GetSource() as TableCell
            : (node.GetSource() as ParagraphHolder).GetOwner() as TableCell;
        // RectangleF is a value copy, so returning here leaves the node's bounds as they were,
        // including the minimum-height clamp above.
        if (cell.OwnerRow.OwnerTable.IsTextBox)
        {
            return;
        }

        float spacing = 0f;
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
        {
            spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
        }

        // Each side grows only by the part that exceeds the doubled spacing; for example top
        // padding 5 with CellSpacingEx 1 gives 5 - 2 = 3, so Y moves up by 3 and Height grows by
        // 3.
        float top = (float)node.GetSource().Identity().GetPaddings().GetTop() - spacing;
        if (top > 0)
        {
            bounds.Y -= top;
            bounds.Height += top;
        }
        float left = (float)node.GetSource().Identity().GetPaddings().GetLeft() - spacing;
        if (left > 0)
        {
            bounds.X -= left;
            bounds.Width += left;
        }
        float right = (float)node.GetSource().Identity().GetPaddings().GetRight() - spacing;
        if (right > 0)
        {
            bounds.Width += right;
        }
        // The bottom edge uses the bottom margin, not the bottom padding.
        float bottom = (float)node.GetSource().Identity().GetMargins().GetBottom() - spacing;
        if (bottom > 0)
        {
            bounds.Height += bottom;
        }

        // With spacing in effect, a final paragraph whose before-spacing is fixed (not auto) and
        // nonzero under Multiple line spacing has that before-spacing taken back out of the
        // height.
        int number = cell.ChildObjects.Count;
        if (cell != null && number > 0 && spacing > 0)
        {
            Paragraph paragraph = cell.ChildObjects[number - 1] as Paragraph;
            if (paragraph != null
                && paragraph.Format.BeforeSpacing != 0
                && !paragraph.Format.BeforeAutoSpacing
                && paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
            {
                bounds.Height -= paragraph.Format.BeforeSpacing;
            }
        }
        node.SetBounds(bounds);
    }

    /// <summary>
    /// Sums LayoutWidth of the cells right of hoverIndex in the selected row, stopping at the first
    /// one whose HorizontalMerge is not Continue; for example Continue(30), Continue(20), None
    /// gives 50, and 0 if the next cell does not continue or hoverIndex is last.
    /// </summary>
    private double GetMergedCellWidth()
    {
        double result = 0;
        TableCell next = null;
        for (int i = hoverIndex + 1; i < grid.Rows[SelectedIndex()].Cells.Count; i++)
        {
            next = grid.Rows[SelectedIndex()].Cells[i];
            if (next.CellFormat.HorizontalMerge == CellMerge.Continue)
                result += next.LayoutWidth;
            else break;
        }

        return result;
    }

    /// <summary>
    /// Returns null without side effects when no cell follows; otherwise it advances hoverIndex
    /// before building the layout.
    /// </summary>
    private LayoutBase2 GetNextCellElement()
    {
        if (hoverIndex + 1 >= grid.Rows[SelectedIndex()].Cells.Count)
            return null;

        hoverIndex++;
        IIndexedCollection newE = null;
        // On the last row covered by splitRow, the cell's leftover continuation from the split is
        // laid out instead of the full cell; an empty slot falls back to the whole cell wrapped in
        // a ParagraphHolder.
        if (splitRow != null && splitRow.GetCells() != null
            && SelectedIndex() == splitRow.GetRowCount() - 1)
        {
            newE = splitRow.GetCells()[hoverIndex];
            if (newE == null)
                newE = new ParagraphHolder(ParentControl().GetCell(SelectedIndex(), hoverIndex));
        }

        if (newE == null)
            newE = ParentControl().GetCell(SelectedIndex(), hoverIndex);

        // The new layout starts at the current page offset, which UpdateTableBottom moves to the
        // bottom of the row.
        return LayoutBase2.CreateLayout((IHasIdentity)newE, layoutContext, (float)PageGeometry.GetOffset());
    }

    /// <summary>
    /// Unlike GetNextCellElement, this leaves hoverIndex unchanged and builds a layout for the
    /// current cell, or returns null when hoverIndex is out of range.
    /// </summary>
    private LayoutBase2 GetPreviousCellElement()
    {
        IIndexedCollection newE = null;
        if (hoverIndex > -1 && hoverIndex < grid.Rows[SelectedIndex()].Cells.Count)
            newE = ParentControl().GetCell(SelectedIndex(), hoverIndex);
        else
            return null;

        return LayoutBase2.CreateLayout((IHasIdentity)newE, layoutContext, (float)PageGeometry.GetOffset());
    }

    private void ProcessLayoutElement(LayoutBase2 element)
    {
        switch (element.GetState())
        {
            case LayoutState.Header:
                LayoutSplitRow(element);
                break;
            case LayoutState.Placeholder:
                LayoutTextElement(element);
                break;
            case LayoutState.UpNonCellElement:
                MeasureCellExtent(element);
                break;
            case LayoutState.UpCellElement:
                // The cell node is swapped for its content nodes directly in the row, and the row
                // is marked complete without any measuring.
                rowNode.GetChildNodes().RemoveNode(cellNode);
                rowNode.InsertNodes(cellNode.GetContent());
                rowCompleted = true;
                break;
            case LayoutState.UpNestTableElement:
                MeasureRowElement(element);
                break;
        }
    }

    /// <summary>
    /// For a split row, stores what is left of this cell in pendingCells so a later layout of the
    /// next row part can pick it up.
    /// </summary>
    protected virtual void MeasureRowElement(LayoutBase2 element)
    {
        CellLayout2 table = rowNode.GetSource().Identity() as CellLayout2;
        if (table.IsSplit())
        {
            pendingCells[hoverIndex] = element.GetContinuation() is ParagraphHolder
                ? element.GetContinuation() as ParagraphHolder
                : new ParagraphHolder(element.GetRemainder() as IIndexedCollection);
            (pendingCells[hoverIndex].Identity() as CellLayout2).SetSplit(true);
        }

        rowNode.GetChildNodes().RemoveNode(cellNode);
        rowNode.InsertNodes(cellNode.GetContent());
        // The fitted and skipped checks here read the row's layout object, while MeasureCellExtent
        // reads the cell's.
        if (table.IsFitted())
        {
            double[] rheights = cellHeights;
            // Recorded height is cell height plus bottom padding plus top and bottom margins.
            rheights[hoverIndex] = cellNode.GetBounds().Height + table.GetPaddings().GetBottom()
                + table.GetMargins().GetBottom() + table.GetMargins().GetTop();
            // Row indices are stored relative to the split start; for example a splitRow of 3 rows
            // with SelectedIndex 4 records 4 - 2 = 2.
            if (splitRow != null)
                cellRowIndices[hoverIndex] = SelectedIndex() - (splitRow.GetRowCount() - 1);
            else
                cellRowIndices[hoverIndex] = SelectedIndex();
        }
        else if (!table.IsSkipped())
        {
            UpdateCellBounds(element);
        }

        rowCompleted = true;
        nextState = LayoutState.UpNestTableElement;
    }

    /// <summary>
    /// An already split row or a finished element is just measured and the state moves to
    /// UpCellElement.
    /// </summary>
    private void LayoutSplitRow(LayoutBase2 element)
    {
        CellLayout2 table = rowNode.GetSource().Identity() as CellLayout2;
        if (table.IsSplit() || element.GetLayoutResult().IsFinished())
        {
            MeasureCellExtent(element);
            currentState = LayoutState.UpCellElement;
            return;
        }

        (cellNode.GetSource().Identity() as CellLayout2).SetSplit(true);
        // Both flags must be set before MeasureCellExtent, since it stores the cell's continuation
        // only when the row's layout reports split.
        table.SetSplit(true);
        MeasureCellExtent(element);
        if (nextState == LayoutState.UpCellElement)
        {
            nextState = LayoutState.Header;
            Renderer().IsSplitted = true;
        }
    }

    private void LayoutTextElement(LayoutBase2 element)
    {
        // Without a row break, a split is only attempted when rows remain below; either way the
        // state stays Placeholder.
        if (!element.IsRowBreak())
        {
            if (SelectedIndex() < ParentControl().GetRowCount() - 1)
            {
                LayoutSplitRow(element);
            }
            currentState = LayoutState.Placeholder;
            return;
        }

        CellLayout2 table = rowNode.GetSource().Identity() as CellLayout2;
        if (!table.IsSplit())
        {
            currentState = LayoutState.Placeholder;
            return;
        }

        RectangleF rt = cellNode.GetBounds();
        // A zero-height cell takes the magnitude of the fixed height, whatever its sign.
        if (rt.Height == 0.0f)
        {
            RectangleF fixedBounds = cellNode.GetBounds();
            fixedBounds.Height = (float)Math.Abs(table.GetFixedHeight());
            cellNode.SetBounds(fixedBounds);
        }

        MeasureCellExtent(element);
    }

    /// <summary>
    /// Shares the split, replace and fitted-height steps with MeasureRowElement but does not set
    /// nextState.
    /// </summary>
    private void MeasureCellExtent(LayoutBase2 element)
    {
        if ((rowNode.GetSource().Identity() as CellLayout2).IsSplit())
        {
            pendingCells[hoverIndex] = element.GetContinuation() is ParagraphHolder
                ? element.GetContinuation() as ParagraphHolder
                : new ParagraphHolder(element.GetRemainder() as IIndexedCollection);
            (pendingCells[hoverIndex].Identity() as CellLayout2).SetSplit(true);
        }

        rowNode.GetChildNodes().RemoveNode(cellNode);
        rowNode.InsertNodes(cellNode.GetContent());
        CellLayout2 table = cellNode.GetSource().Identity() as CellLayout2;
        // Heights are recorded only for cell sources, but the row index is recorded for any fitted
        // source.
        if (table.IsFitted())
        {
            object source = cellNode.GetSource();
            bool isCell = source is TableCell
                || (source is ParagraphHolder && (source as ParagraphHolder).GetOwner() is TableCell);
            if (isCell)
            {
                TableCell c = source is ParagraphHolder
                    ? (source as ParagraphHolder).GetOwner() as TableCell
                    : source as TableCell;
                switch (c.CellFormat.TextDirection)
                {
                    // For these four directions the cell width, not its height, is recorded as the
                    // cell's height.
                    case TextDirection.RightToLeft:
                    case TextDirection.LeftToRightRotated:
                    case TextDirection.LeftToRight:
                    case TextDirection.RightToLeftRotated:
                        cellHeights[hoverIndex] = cellNode.GetBounds().Width + table.GetPaddings().GetBottom()
                            + table.GetMargins().GetBottom() + table.GetMargins().GetTop();
                        break;
                    default:
                        cellHeights[hoverIndex] = cellNode.GetBounds().Height + table.GetPaddings().GetBottom()
                            + table.GetMargins().GetBottom() + table.GetMargins().GetTop();
                        break;
                }
            }

            if (splitRow != null)
                cellRowIndices[hoverIndex] = SelectedIndex() - (splitRow.GetRowCount() - 1);
            else
                cellRowIndices[hoverIndex] = SelectedIndex();
        }
        else if (!table.IsSkipped())
        {
            UpdateCellBounds(element);
        }

        rowCompleted = true;
    }

    private void UpdateTableBottom()
    {
        // Later cell layouts read this offset as their starting position.
        PageGeometry.SetOffset((double)rowNode.GetBounds().Bottom);
    }
}
