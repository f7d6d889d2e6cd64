/*
 * Lays out the rows and cells of a table and positions the table. For each row it creates cell
 * layouters, routes every cell's layout state into shared bookkeeping (row node children, cell
 * heights, row indexes and anchors for split rows), and computes cell rectangles with merge and
 * rotated-text handling. It also aligns the table horizontally, works out table widths by filling
 * and fitting a column-width grid, and clips nested tables that run past a node's right edge. The
 * fields m_cellIndex, m_rowNode, m_cellNode, m_cellHeights, m_cellRowIndexes and m_cellAnchors
 * carry state between MoveToNextCell, DispatchLayoutAction and the record/complete handlers, so
 * m_cellNode must hold the current cell's node before a dispatch.
 */
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class TableLayouter : LayoutBase
{
    // Clips nested tables and their content that overflow the right border of the given node.
    private void ClipOverflowingTables(LayoutNode node, float right)
    {
        // Only the children of the node's first child are searched for nested tables, and their
        // count is re-read on every pass.
        for (int i = 0; i < node.ChildNodes().GetNode(0).ChildNodes().Count; i++)
        {
            if (node.ChildNodes().GetNode(0).ChildNodes().GetNode(i).GetOwner() is WelriTec.Table)
            {
                // Whether to clip is decided against the node's own right edge, but the clipping
                // itself uses the right argument.
                if (node.GetBounds().Right < node.ChildNodes().GetNode(0).ChildNodes().GetNode(i).GetBounds().Right)
                {
                    LayoutNode tableNode = (node.ChildNodes().GetNode(0).ChildNodes().GetNode(i));
                    // Text boxes that float in front of or behind the text are left unclipped;
                    // ordinary tables and text boxes with any other wrapping go on to be clipped.
                    if ((tableNode.GetOwner() as WelriTec.Table).IsTextBox ? ((tableNode.GetOwner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (tableNode.GetOwner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind) : false)
                    {
                        continue;
                    }
                    tableNode.SetClipMark("Clipped");
                    tableNode.ClipRight(right);

                    // Each direct child of the table node is marked and clipped to the same right
                    // edge before its own children are checked.
                    for (int ccnt = 0; ccnt < tableNode.ChildNodes().Count; ccnt++)
                    {
                        LayoutNode childNode = tableNode.ChildNodes().GetNode(ccnt);
                        childNode.SetClipMark("Clipped");
                        childNode.ClipRight(right);

                        if (childNode.ChildNodes().Count > 0)
                        {
                            for (int pcnt = 0; pcnt < childNode.ChildNodes().Count; pcnt++)
                            {
                                // A grandchild that straddles the edge (left before it, right past
                                // it) is clipped, and the parent's clip bounds shift by the
                                // distance from node.X to the edge; for example node.X = 50 and
                                // right = 300 shift both offset pairs by 250.
                                if (childNode.ChildNodes().GetNode(pcnt).GetBounds().Right > right && childNode.ChildNodes().GetNode(pcnt).GetBounds().Left < right)
                                {
                                    childNode.ChildNodes().GetNode(pcnt).SetClipMark("Clipped");
                                    childNode.ChildNodes().GetNode(pcnt).ClipRight(right);
                                    childNode.ShiftClipBounds(right - node.GetBounds().X, 0, right - node.GetBounds().X, 0);
                                }
                                else
                                {
                                    // A grandchild lying wholly past the edge is collapsed to an
                                    // empty rectangle and loses all its children, so it draws
                                    // nothing; one wholly left of the edge is untouched.
                                    if (childNode.ChildNodes().GetNode(pcnt).GetBounds().Left > right)
                                    {
                                        childNode.ChildNodes().GetNode(pcnt).SetBounds(new RectangleF());
                                        childNode.ChildNodes().GetNode(pcnt).ChildNodes().RemoveFrom(0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }

    //Recalculates cell formatting.
    private void AdjustCellBounds(LayoutNode node)
    {
        // Height becomes the larger of the stored height and the measured content height before
        // the borders are added outward.
        RectangleF bounds = node.GetBounds();
        float contentHeight = GetContentHeight(node);
        bounds.Height = Math.Max(bounds.Height, contentHeight);
        // A continued cell fragment is owned by a CellAnchor, so the real cell is taken from the
        // anchor.
        WelriTec.TableCell owner = node.GetOwner() is WelriTec.TableCell ? node.GetOwner() as WelriTec.TableCell : ((node.GetOwner() as CellAnchor).GetCell() as WelriTec.TableCell);
        // Cells of text-box tables skip all of this, and their node bounds are not written back at
        // all.
        if (!owner.OwnerRow.OwnerTable.IsTextBox)
        {
            // specifies the space between cells
            float spacing = 0;
            if (owner.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
            {
                // Each border loses twice the cell spacing, so a border thinner than that adds
                // nothing. Example: spacing 1 gives 2, and a top border of 3 moves Y up by 1 and
                // grows the height by 1.
                spacing = owner.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
            }
            float top = (float)node.GetOwner().GetLayoutInfo().GetBorders().GetTop() - spacing;
            if (top > 0)
            {
                // Moving Y up while growing the height by the same amount keeps the bottom edge
                // where it was.
                bounds.Y -= top;
                bounds.Height += top;
            }
            float left = (float)node.GetOwner().GetLayoutInfo().GetBorders().GetLeft() - spacing;
            if (left > 0)
            {
                bounds.X -= left;
                bounds.Width += left;
            }
            float rightBorder = (float)node.GetOwner().GetLayoutInfo().GetBorders().GetRight() - spacing;

            if (rightBorder > 0)
            {
                // The right border only widens the cell; X stays put.
                bounds.Width += rightBorder;
            }
            // The bottom extension comes from the bottom padding, not the bottom border.
            float bottom = (float)node.GetOwner().GetLayoutInfo().GetPaddings().GetBottom() - spacing;
            if (bottom > 0)
            {
                bounds.Height += bottom;
            }
            int childCount = owner.ChildObjects.Count;
            // With cell spacing present, a last paragraph that has explicit, non-auto
            // before-spacing and a Multiple line rule has that spacing taken back off the height.
            if (owner != null && childCount > 0 && spacing > 0 && owner.ChildObjects[childCount - 1] is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraph = owner.ChildObjects[childCount - 1] as WelriTec.Documents.Paragraph;
                if (paragraph.Format.BeforeSpacing != 0 && !paragraph.Format.BeforeAutoSpacing && paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
                {
                    bounds.Height -= paragraph.Format.BeforeSpacing;
                }

            }
            node.SetBounds(bounds);
        }
    }

    // Gets the width of merged cell area.
    private double SumMergedCellWidths()
    {
        // Adds up LayoutWidth for the cells to the right of m_cellIndex while they are
        // horizontal-merge Continue cells. The current cell is not counted. Example: cells start
        // 100, continue 40, continue 60, none give 100.
        double mergedWidth = 0;
        WelriTec.TableCell cell1 = null;
        int cellIdx = m_cellIndex + 1;
        // When the current cell is the last in its row there is nothing to the right, and the
        // result is 0.
        if (m_cellIndex < m_table.Rows[GetCurrentIndex()].Cells.Count - 1)
        {
            cell1 = m_table.Rows[GetCurrentIndex()].Cells[cellIdx];
        }
        while (cell1 != null && cell1.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
        {
            mergedWidth += cell1.LayoutWidth;
            cellIdx++;
            if (cellIdx < m_table.Rows[GetCurrentIndex()].Cells.Count)
            {
                cell1 = m_table.Rows[GetCurrentIndex()].Cells[cellIdx];
            }
            else
            {
                cell1 = null;
            }
        }
        return mergedWidth;
    }

    //Moves to the next cell and returns its layouter.
    private LayoutBase MoveToNextCell()
    {
        // Advances m_cellIndex as a side effect. It returns null once the row has no more cells,
        // which marks the end of the row.
        if (m_cellIndex + 1 < m_table.Rows[GetCurrentIndex()].Cells.Count)
        {
            m_cellIndex++;
            CellReference cell = null;
            // The split row number is 1-based, hence the minus 1. On the row that continues a
            // split, the saved anchor for this column lets the cell resume where it broke, and a
            // column with no anchor gets a fresh one.
            if (m_splitRowInfo != null && m_splitRowInfo.GetCellAnchors() != null && GetCurrentIndex() == m_splitRowInfo.GetSplitRowNumber() - 1)
            {
                cell = m_splitRowInfo.GetCellAnchors()[m_cellIndex];
                if (cell == null)
                {
                    cell = new CellAnchor(GetDocument().GetCellReference(GetCurrentIndex(), m_cellIndex));
                }
            }
            if (cell == null)
            {
                cell = GetDocument().GetCellReference(GetCurrentIndex(), m_cellIndex);
            }
            // Every cell layouter shares the table's layout area and the context's row index.
            return LayoutBase.Create((ChildObjectRef)cell, m_layoutArea, m_layoutContext.GetRowIndex());
        }
        return null;
    }

    //Returns the layouter of the current cell.
    private LayoutBase GetCurrentCell()
    {
        // Unlike MoveToNextCell, this leaves m_cellIndex unchanged and ignores split anchors. It
        // returns null for an index out of range, such as -1 before the first cell.
        if (m_cellIndex > -1 && m_cellIndex < m_table.Rows[GetCurrentIndex()].Cells.Count)
        {
            CellReference cell = null;
            cell = GetDocument().GetCellReference(GetCurrentIndex(), m_cellIndex);
            return LayoutBase.Create((ChildObjectRef)cell, m_layoutArea, m_layoutContext.GetRowIndex());
        }
        return null;
    }

    //Handles the layout result of a cell according to its state.
    private void DispatchLayoutAction(LayoutBase layouter)
    {
        // Every named state except NotFitted adds m_cellNode to the row, each by a different path;
        // NotFitted adds it only when HandleRowBreak records the cell.
        switch (layouter.GetState())
        {
            case LayoutState.Fitted:
                // A plain fit only appends the node and its text extent; no height or row index is
                // recorded here.
                m_rowNode.ChildNodes().AddNode(m_cellNode);
                m_rowNode.AddTextExtent(m_cellNode.GetTextExtent());
                m_isCellAdded = true;
                break;
            case LayoutState.NotFitted:
                HandleRowBreak(layouter);
                break;
            case LayoutState.Splitted:
                HandleSplitRow(layouter);
                break;
            case LayoutState.Breaked:
                RecordCellLayout(layouter);
                break;
            case LayoutState.Completed:
                OnRowLayoutComplete(layouter);
                break;
            default:
                break;
        }
    }

    // Proceed TableCell.
    protected virtual void OnRowLayoutComplete(LayoutBase layouter)
    {
        // This formatting belongs to the row owner, and its split flag decides whether an anchor
        // is kept for the cell.
        CellFormatting formatting = m_rowNode.GetOwner().GetLayoutInfo() as CellFormatting;

        if (formatting.IsSplit())
        {
            // The layouter's own anchor is reused if it has one; otherwise its source reference is
            // wrapped. The anchor is marked split so the cell resumes on the next page.
            m_cellAnchors[m_cellIndex] = layouter.GetLayoutObject() is CellAnchor ? layouter.GetLayoutObject() as CellAnchor : new CellAnchor(layouter.GetSourceObject() as CellReference);
            (m_cellAnchors[m_cellIndex].GetLayoutInfo() as CellFormatting).SetSplit(true);
        }

        m_rowNode.ChildNodes().AddNode(m_cellNode);

        m_rowNode.AddTextExtent(m_cellNode.GetTextExtent());
        if (formatting.IsFitted())
        {
            // The recorded height is the node height plus the bottom border and the top and bottom
            // paddings, for example 30 + 0.5 + 2 + 2 = 34.5; the top border is not included.
            m_cellHeights[m_cellIndex] = m_cellNode.GetBounds().Height + formatting.GetBorders().GetBottom() + formatting.GetPaddings().GetBottom() + formatting.GetPaddings().GetTop();

            if (m_splitRowInfo != null)
            {
                // During a split continuation the row index is relative to the split row; for
                // example current row 5 with split row number 4 gives 2.
                m_cellRowIndexes[m_cellIndex] = GetCurrentIndex() - (m_splitRowInfo.GetSplitRowNumber() - 1);
            }
            else
            {
                m_cellRowIndexes[m_cellIndex] = GetCurrentIndex();
            }
        }
        else if (!formatting.IsSkipped())
        {
            // Cells that neither fitted nor were skipped get their bounds adjusted through
            // UpdateCellBounds.
            UpdateCellBounds(layouter);
        }

        m_isCellAdded = true;
        // The row state becomes Completed whatever the cell's fit result was.
        m_rowState = LayoutState.Completed;
    }

    //Handles a cell whose content was split.
    private void HandleSplitRow(LayoutBase layouter)
    {
        CellFormatting formatting = m_rowNode.GetOwner().GetLayoutInfo() as CellFormatting;
        // On the first split of a row that is not first on its page, both flags are set before
        // RecordCellLayout runs, because RecordCellLayout saves an anchor only when the row is
        // already marked split.
        if (!formatting.IsSplit() && !layouter.GetContext().IsFirstOnPage())
        {
            (m_cellNode.GetOwner().GetLayoutInfo() as CellFormatting).SetSplit(true);
            formatting.SetSplit(true);

            RecordCellLayout(layouter);
            if (m_rowState == LayoutState.Fitted)
            {
                // Only a row that is still Fitted turns into Splitted, and the owning table is
                // flagged as split.
                m_rowState = LayoutState.Splitted;
                GetCurrentTable().IsSplitted = true;
            }
        }
        else
        {
            // If the row was already split or the cell is first on its page, the cell is recorded
            // and the layouter's own state (m_layoutState, not m_rowState) is set to Fitted, so
            // layout goes on instead of pushing the row.
            RecordCellLayout(layouter);
            m_layoutState = LayoutState.Fitted;
        }
    }

    //Handles a cell that did not fit.
    private void HandleRowBreak(LayoutBase layouter)
    {
        // In a row that is already split, a zero-height cell gets the absolute minimum height, so
        // the fragment keeps a visible size.
        if (layouter.HasBreak())
        {
            CellFormatting formatting = m_rowNode.GetOwner().GetLayoutInfo() as CellFormatting;
            if (formatting.IsSplit())
            {
                if (m_cellNode.GetBounds().Height == 0)
                {
                    RectangleF rect = m_cellNode.GetBounds();
                    rect.Height = (float)Math.Abs(formatting.GetMinHeight());
                    m_cellNode.SetBounds(rect);
                }

                RecordCellLayout(layouter);
            }
            else
            {
                // The row is not split, so the whole layout reports NotFitted.
                m_layoutState = LayoutState.NotFitted;
            }
        }
        else
        {
            // With no break and more rows to come, the cell is first handled as a split, and then
            // the state is forced to NotFitted anyway; on the last row only the state is set.
            if (GetCurrentIndex() < GetDocument().GetRowCount() - 1)
            {
                HandleSplitRow(layouter);
                m_layoutState = LayoutState.NotFitted;
                return;
            }
            m_layoutState = LayoutState.NotFitted;
        }
    }

    //Records the layout of a cell.
    private void RecordCellLayout(LayoutBase layouter)
    {
        // When the row is split, an anchor is kept so the cell can continue on the next page.
        if ((m_rowNode.GetOwner().GetLayoutInfo() as CellFormatting).IsSplit())
        {
            m_cellAnchors[m_cellIndex] = layouter.GetLayoutObject() is CellAnchor ? layouter.GetLayoutObject() as CellAnchor : new CellAnchor(layouter.GetSourceObject() as CellReference);
            (m_cellAnchors[m_cellIndex].GetLayoutInfo() as CellFormatting).SetSplit(true);
        }
        // The node is added before the fit check, so the row always contains the cell, whether or
        // not it fitted.
        m_rowNode.ChildNodes().AddNode(m_cellNode);
        m_rowNode.AddTextExtent(m_cellNode.GetTextExtent());
        // From here on, the cell's own formatting is used, not the row-level formatting checked
        // above.
        CellFormatting formatting = m_cellNode.GetOwner().GetLayoutInfo() as CellFormatting;

        if (formatting.IsFitted())
        {
            // Heights are recorded only for cells that resolve to a TableCell, either directly or
            // through an anchor.
            if (m_cellNode.GetOwner() is WelriTec.TableCell || m_cellNode.GetOwner() is CellAnchor && (m_cellNode.GetOwner() as CellAnchor).GetCell() is WelriTec.TableCell)
            {
                WelriTec.TableCell owner = m_cellNode.GetOwner() is CellAnchor ? (m_cellNode.GetOwner() as CellAnchor).GetCell() as WelriTec.TableCell : m_cellNode.GetOwner() as WelriTec.TableCell;

                WelriTec.Documents.TextDirection textDirection = owner.CellFormat.TextDirection;

                // For the four listed directions the node width stands in for the height, matching
                // the width/height swap that ComputeCellBounds makes for the same directions.
                switch (textDirection)
                {
                    case WelriTec.Documents.TextDirection.RightToLeft:
                    case WelriTec.Documents.TextDirection.LeftToRightRotated:
                    case WelriTec.Documents.TextDirection.LeftToRight:
                    case WelriTec.Documents.TextDirection.RightToLeftRotated:
                        m_cellHeights[m_cellIndex] = m_cellNode.GetBounds().Width + formatting.GetBorders().GetBottom() + formatting.GetPaddings().GetBottom() + formatting.GetPaddings().GetTop();
                        break;
                    default:
                        m_cellHeights[m_cellIndex] = (m_cellNode.GetBounds().Height + formatting.GetBorders().GetBottom() + formatting.GetPaddings().GetBottom() + formatting.GetPaddings().GetTop());
                        break;
                }
            }
            if (m_splitRowInfo != null)
            {
                m_cellRowIndexes[m_cellIndex] = GetCurrentIndex() - (m_splitRowInfo.GetSplitRowNumber() - 1);
            }
            else
            {
                m_cellRowIndexes[m_cellIndex] = GetCurrentIndex();
            }
        }
        else
        {
            if (!formatting.IsSkipped())
            {
                UpdateCellBounds(layouter);
            }
        }

        m_isCellAdded = true;
    }

    /// <summary>
    /// The row's bottom edge becomes the context's available bottom, so content laid out next stops
    /// at the row.
    /// </summary>
    private void SetTextBottom()
    {
        m_layoutContext.SetAvailableBottom(m_rowNode.GetBounds().Bottom);
    }

    //Recalculates cell width and height.
    private LayoutBounds ComputeCellBounds(bool mergeCells, int rowIndex, int cellIndex)
    {
        // Left comes from the client X plus the widths of the earlier cells; top and height start
        // from the client bounds.
        RectangleF clientBounds = m_layoutContext.GetClientBounds();

        float precedingWidth = 0f;

        float available = m_table.LayoutWidth;

        double width = GetCellWidth(rowIndex, cellIndex);

        for (int j = 0; j < cellIndex; j++)
        {
            precedingWidth += GetCellWidth(rowIndex, j);
        }
        double left;

        // For the first cell, or when the earlier cells add up to zero, the left edge comes from
        // the stored column offset.
        if (precedingWidth == 0)
        {
            left = clientBounds.X + m_cellOffsets[cellIndex];
        }
        else
        {
            left = precedingWidth + clientBounds.X;
            //for the last column, fit the cell to the table width.
            if (m_table.Rows[rowIndex].Cells.Count == cellIndex + 1)
            {
                // For the last cell, a row that overshoots the table is trimmed. Example:
                // LayoutWidth 500, preceding 420, width 100 and client X 0 give left+width = 520 >
                // 500, add = -20, so the width becomes 80.
                var rowWidth = precedingWidth + width;
                if (m_table.LayoutWidth < Convert.ToSingle(left) + Convert.ToSingle(width))
                {
                    float add = Convert.ToSingle(available - rowWidth);
                    if (add < 0)
                    {
                        width += add;
                    }
                }
                if (m_table.LayoutWidth > Convert.ToSingle(left) + Convert.ToSingle(width))
                {
                    float sub = Convert.ToSingle(available - (precedingWidth + width));
                    if (width > sub && sub < 0)
                    {
                        width -= sub;
                    }
                }
            }
        }

        double top = clientBounds.Y;
        double height = clientBounds.Height;

        // With merging on, the width is recomputed and replaces the value adjusted above.
        if (mergeCells)
        {
            if (m_table.Rows[rowIndex].Cells[cellIndex].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
            {
                // A merge start in the last column takes the remaining client width after the
                // earlier cells plus the row's left and right paddings, and stores it back in
                // LayoutWidth.
                if (m_table.Rows[rowIndex].Cells.Count == cellIndex + 1)
                {
                    float x = 0;
                    for (int j = 0; j < cellIndex; j++)
                    {
                        x += GetCellWidth(rowIndex, j);
                    }
                    width = m_layoutContext.GetClientBounds().Width - x + m_table.Rows[rowIndex].RowFormat.Paddings.Left + m_table.Rows[rowIndex].RowFormat.Paddings.Right;
                    m_table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = Convert.ToSingle(width);
                }
                else if (m_table.Rows[rowIndex].Cells[cellIndex + 1].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                {
                    // Adds the start cell and its following Continue cells. Example: start 100,
                    // continue 40, continue 60, then none: the loop adds 100 and 40 and stops at k
                    // = 2; the check after the loop then adds 60, for 200.
                    int k = cellIndex;
                    float mergedWidth = 0;
                    while (k + 1 < m_table.Rows[rowIndex].Cells.Count)
                    {
                        if (m_table.Rows[rowIndex].Cells[k + 1].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
                        {
                            break;
                        }
                        mergedWidth += GetCellWidth(rowIndex, k);
                        k++;
                    }
                    if (m_table.Rows[rowIndex].Cells.Count > k && m_table.Rows[rowIndex].Cells[k].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowIndex, k);
                    }
                    width = mergedWidth;
                }
                else
                {
                    width = GetCellWidth(rowIndex, cellIndex);
                }
            }
            else
            {
                width = GetCellWidth(rowIndex, cellIndex);
            }
        }

        CellFormatting formatting = m_rowNode.GetOwner().GetLayoutInfo() as CellFormatting;
        // A split row uses the minimum height. If the client area is shorter than the minimum, a
        // page with no extra room still uses the minimum; otherwise the height becomes 0 when no
        // rows are placed yet or more than m_initialRowCount are.
        if (formatting.IsSplit())
        {
            height = formatting.GetMinHeight();
        }
        else if (height < formatting.GetMinHeight())
        {
            if (m_layoutContext.GetPageBounds().Height == m_layoutContext.GetClientBounds().Height)
            {
                height = formatting.GetMinHeight();
            }
            else
            {
                int i = m_ownerNode != null ? m_ownerNode.ChildNodes().Count : 0;
                if ((i <= 0) || ((i > 0) && ((i - m_initialRowCount) > 0)))
                {
                    height = 0;
                }
            }
        }

        if (m_table.Rows[rowIndex].Cells[cellIndex] != null)
        {
            WelriTec.Documents.TextDirection textDirection = m_table.Rows[rowIndex].Cells[cellIndex].CellFormat.TextDirection;

            // For these directions the width becomes the current row's height, plus the heights of
            // rows merged vertically below this cell in the same column.
            switch (textDirection)
            {
                case WelriTec.Documents.TextDirection.RightToLeft:
                case WelriTec.Documents.TextDirection.LeftToRightRotated:
                case WelriTec.Documents.TextDirection.LeftToRight:
                case WelriTec.Documents.TextDirection.RightToLeftRotated:
                    float heightBeforSwap = m_table.Rows[GetCurrentIndex()].Height;

                    if (m_table.Rows[rowIndex].Cells[cellIndex].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
                    {
                        for (int nextRowIndex = rowIndex + 1; nextRowIndex < m_table.Rows.Count; nextRowIndex++)
                        {
                            int count = m_table.Rows[nextRowIndex].Cells.Count;

                            if (cellIndex < count && m_table.Rows[nextRowIndex].Cells[cellIndex].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)
                            {
                                heightBeforSwap += m_table.Rows[nextRowIndex].Height;
                                continue;
                            }
                            break;
                        }

                    }


                    // If that height is about zero or the width exceeds the height (tolerance
                    // 0.005), width and height swap. Example: width 100, height 50 gives width 50,
                    // height 100; width 100, height 500 with row height 40 gives width 40, height
                    // 500.
                    if (FloatComparer.Compare((double)heightBeforSwap, 0d, 0.005) == 0 || FloatComparer.Compare(width, height, 0.005) > 0)
                    {
                        heightBeforSwap = (float)height;
                        height = width;
                    }
                    width = heightBeforSwap;
                    break;
                default:
                    break;
            }
        }
        RectangleF cellBounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        return new LayoutBounds(cellBounds);
    }

    //Gets row height 
    private float GetRowHeight(WelriTec.TableRow row)
    {
        // A null row counts as height 0.
        if (row == null)
        {
            return 0f;
        }
        ushort heightVal = 0;
        float frame = 0;
        // get row height from row
        float rowheight = row.Height;

        // An Exactly row in an exact, nonzero-height frame table is capped at the frame height:
        // the low 15 bits divided by 20. Example: 2400 gives 120, so a row of 150 becomes 120.
        if (row.HeightType == WelriTec.Documents.TableRowHeightType.Exactly && row.Owner is WelriTec.Table && (row.Owner as WelriTec.Table).IsFrame && (row.Owner as WelriTec.Table).FrameFormat.FrameHeightRule == FrameHeightRule.Exact && (row.Owner as WelriTec.Table).FrameFormat.FrameHeight != 0)
        {
            heightVal = ((ushort)(row.Owner as WelriTec.Table).FrameFormat.FrameHeight);
            frame = (heightVal & 0x7fff) / 20.0f;

            if (row.Height > frame)
                rowheight = frame;
        }
        return rowheight;
    }

    // Gets the layout width of specified cell.
    private float GetCellWidth(int rowIndex, int cellIndex)
    {
        WelriTec.TableCell cell = m_table.Rows[rowIndex].Cells[cellIndex];

        bool isMergedContinuation = false;

        // A Continue cell counts as a merged continuation only when the previous cell has some
        // horizontal merge; its zero width then stays zero.
        if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
        {
            if (cellIndex > 0)
            {
                WelriTec.TableCell previousCell = m_table.Rows[rowIndex].Cells[cellIndex - 1];

                if (previousCell != null && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
                {
                    isMergedContinuation = true;
                }
            }
        }

        float cellWidth = cell.LayoutWidth;

        // A zero width falls back to the left and right paddings plus borders, for example 5.4 +
        // 5.4 + 0.5 + 0.5 = 11.8.
        if (cellWidth == 0 && !isMergedContinuation)
        {
            cellWidth = (float)(((ChildObjectRef)m_table.Rows[rowIndex].Cells[cellIndex]).GetLayoutInfo().GetPaddings().GetLeft() + ((ChildObjectRef)m_table.Rows[rowIndex].Cells[cellIndex]).GetLayoutInfo().GetPaddings().GetRight() + ((ChildObjectRef)m_table.Rows[rowIndex].Cells[cellIndex]).GetLayoutInfo().GetBorders().GetLeft() + ((ChildObjectRef)m_table.Rows[rowIndex].Cells[cellIndex]).GetLayoutInfo().GetBorders().GetRight());
        }
        // A vertically continued cell with zero width walks up the column, skipping rows too short
        // for it, to the Start or None cell, and takes the Start cell's width.
        if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue && cellWidth == 0)
        {
            while (rowIndex >= 0)
            {
                if (m_table.Rows[rowIndex].Cells.Count > cellIndex)
                {
                    cell = m_table.Rows[rowIndex].Cells[cellIndex];
                    if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start ||
                        cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.None)
                    {
                        break;
                    }
                }
                rowIndex--;
            }
            if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start && cell.LayoutWidth != cellWidth)
            {
                cellWidth = cell.LayoutWidth;
            }
        }

        return cellWidth;
    }

    // Gets the width of specified cell from the table grid in points.
    private double GetCellGridWidth(int rowIndex, int cellIndex)
    {
        // Returns 0 unless the grid has at least one more entry than the first row's grid column
        // count.
        if (m_table.Rows[0].GetGridColumnCount() + 1 > m_table.TableGrid.Count)
            return 0;
        double returnValue = 0.0d;

        int firstIndex = 0;
        // When the m_cellIndex field is positive, the first grid index is the sum of the spans of
        // the earlier cells; otherwise it is m_cellIndex itself, raised to 0 if negative.
        if (m_cellIndex > 0)
        {
            for (int j = 0; j < cellIndex; j++)
            {
                firstIndex += m_table.Rows[rowIndex].Cells[j].GridSpanEx;
            }
        }
        else
        {
            firstIndex = m_cellIndex;
        }
        firstIndex = firstIndex < 0 ? 0 : firstIndex;
        // The last index is the first index plus this cell's span, held to the final grid entry.
        int lastIndex = firstIndex + m_table.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= m_table.TableGrid.Count ?
            m_table.TableGrid.Count - 1 : firstIndex + m_table.Rows[rowIndex].Cells[cellIndex].GridSpanEx;
        int lastIdx = firstIndex - 1 < 0 ? 0 : firstIndex;

        if (lastIdx <= lastIndex && lastIndex < m_table.TableGrid.Count)
        {
            // The width is the gap between two grid entries divided by 20; for example grid [0,
            // 1440, 2880], first 0 and span 1 give (1440 - 0) / 20 = 72.
            returnValue = (m_table.TableGrid[lastIndex] - m_table.TableGrid[lastIdx]) / 20f;
        }
        return returnValue;
    }

    //Gets the width of specified cell from the table grid in points.
    private float GetGridSpanWidth(WelriTec.Table table, int rowIndex, int cellIndex)
    {
        if (table == null)
        {
            return 0.0f;
        }
        float returnValue = 0.0f;
        int firstIndex = 0;
        List<float> tablegrid = table.TableGrid;

        // Always sums the spans of the earlier cells, whatever the m_cellIndex field holds, and
        // works on the table passed in.
        for (int j = 0; j < cellIndex; j++)
        {
            firstIndex += table.Rows[rowIndex].Cells[j].GridSpanEx;
        }
        int lastIndex = firstIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= tablegrid.Count ?
            tablegrid.Count - 1 : firstIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx;
        int lastIdx = firstIndex - 1 < 0 ? 0 : firstIndex;

        if (lastIndex < tablegrid.Count)
        {
            returnValue = (tablegrid[lastIndex] - tablegrid[lastIdx]) / 20f;
        }
        return returnValue;
    }

    // Recalculates table width's.
    private void UpdateOwnerBounds()
    {
        RectangleF ownerBounds = m_ownerNode.GetBounds();

        RectangleF rowBounds = m_rowNode.GetBounds();

        // The table node grows to enclose the latest row: its width is the row width plus the
        // document's side paddings, and its height runs from the node's top to the row bottom plus
        // the bottom padding.
        ownerBounds.Width = rowBounds.Width + (float)(((ChildObjectRef)GetDocument()).GetLayoutInfo().GetPaddings().GetLeft() + ((ChildObjectRef)GetDocument()).GetLayoutInfo().GetPaddings().GetRight());
        ownerBounds.Height = m_rowNode.GetBounds().Bottom - ownerBounds.Top + (float)(((ChildObjectRef)GetDocument()).GetLayoutInfo().GetPaddings().GetBottom());

        m_ownerNode.SetBounds(ownerBounds);
    }

    //Reduces the available height by the frame offset of the row.
    private void ApplyRowFrameOffset()
    {
        // The frame offset comes off the available height only; location and width stay. Example:
        // 700 tall with offset 20 gives 680.
        if ((m_rowNode.GetOwner().GetLayoutInfo() as LayoutFlags).HasFrameOffset())
        {
            RectangleF available;
            RectangleF rect = m_layoutContext.GetAvailableBounds();
            available = new RectangleF(rect.Location, new SizeF(m_layoutContext.GetAvailableBounds().Width, m_layoutContext.GetAvailableBounds().Height - (m_rowNode.GetOwner().GetLayoutInfo() as LayoutFlags).GetFrameOffset()));
            m_layoutContext.SetAvailableBounds(available);
        }
    }

    // Checks if a previous row with the same header state holds a fitted cell at the position of the given cell.
    private bool IsRowPlacementBlocked(int row, int cell)
    {
        // Checks rows row-1 down to 0 and returns true at the first one with the same header state
        // whose matching cell is fitted or missing; rows with a different header state never
        // block, and row 0 returns false at once.
        bool hasPreviousRow = row > 0;
        int rowIndex = row;
        LayoutNode currentRowContainer = m_ownerNode.ChildNodes().GetNode(row);

        bool currentHeader = (currentRowContainer.GetOwner() as WelriTec.TableRow).IsHeader;
        while (hasPreviousRow)
        {
            LayoutNode prevRowContainer = m_ownerNode.ChildNodes().GetNode(rowIndex - 1);
            bool isHeader = (prevRowContainer.GetOwner() as WelriTec.TableRow).IsHeader;
            // The matching column in the earlier row is found by x position, since column indexes
            // can differ between rows.
            int cellIndex = FindInsertionColumn(row, cell, rowIndex - 1);
            if ((prevRowContainer.ChildNodes().Count <= cellIndex || (prevRowContainer.ChildNodes().GetNode(cellIndex).GetOwner().GetLayoutInfo() as CellFormatting).IsFitted()) && (currentHeader == isHeader))
            {
                return true;
            }
            else
            {
                rowIndex--;
                hasPreviousRow = rowIndex > 0;
            }

        }
        return false;
    }

    //Gets cell index by x_location
    private int FindInsertionColumn(int rowIndex, int cellIndex, int targetRowIndex)
    {
        // Returns the first cell in the target row whose X is at or right of the given cell's X,
        // or the original index if none is. Example: X 150 against 0, 100, 200 gives 2.
        int returnValue = cellIndex;
        RectangleF bounds = m_ownerNode.ChildNodes().GetNode(rowIndex).ChildNodes().GetNode(cellIndex).GetBounds();
        float x1 = bounds.X;
        float x2 = 0.0f;
        for (int i = 0; i < m_ownerNode.ChildNodes().GetNode(targetRowIndex).ChildNodes().Count; i++)
        {
            x2 = m_ownerNode.ChildNodes().GetNode(targetRowIndex).ChildNodes().GetNode(i).GetBounds().X;
            if (x1 <= x2)
            {
                returnValue = i;
                break;
            }
        }
        return returnValue;
    }

    //Recalculates table cell position.
    private void AlignRowToTable(ref RectangleF rect)
    {
        WelriTec.Formatting.RowFormat format = m_table.TableFormat;
        WelriTec.Documents.MarginsF margins = GetTableMargins();
        float layoutWidth = m_table.LayoutWidth;
        // Text-box tables skip positioning; only the width is set at the end.
        if (!m_table.IsTextBox)
        {
            // For a left-aligned table with an indent set (not float.MinValue), the full indent
            // applies inside a non-text-box table or in compatibility mode above 14; otherwise the
            // first-row cell width is taken off the indent.
            if ((m_table.IndentFromLeft != float.MinValue) &&
                (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left) && !GetCurrentTable().UseAbsolutePosition)
            {
                if (m_table.OwnerTextBody is WelriTec.TableCell && !(m_table.OwnerTextBody as WelriTec.TableCell).OwnerRow.OwnerTable.IsTextBox ||
                    (!m_table.IsTextBox && m_table.Document.Settings.GetCompatibilityMode() > 14))
                {
                    rect.X += m_table.IndentFromLeft;
                }
                else
                {
                    rect.X += m_table.IndentFromLeft - GetFirstRowCellWidth();
                }
            }

            if (!GetCurrentTable().UseAbsolutePosition && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                // Right alignment compares rounded right edges. Example: X 0, width 500 gives x =
                // 500; with layoutWidth 400 and right padding 5, p = 395, so X moves by 105 plus
                // both paddings.
                float x = (float)Math.Round(rect.Right, 2);

                RectangleF rectangleF = new RectangleF(rect.Location, rect.Size);
                rectangleF.Width = layoutWidth - format.Paddings.Right;

                float p = (float)Math.Round(rectangleF.Right, 2);
                if (x > p)
                {
                    rect.X += x - p + format.Paddings.Left + format.Paddings.Right;
                }
                else if (x != p)
                {
                    rect.X += x - p;
                }

            }
            else if (!GetCurrentTable().UseAbsolutePosition && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
            {
                // Centring uses the spare width halved. Inside a cell with unequal side paddings
                // it uses those paddings (the cell's, else the outer table's); auto-width AutoFit
                // tables wider than the layout width minus paddings by over 0.5 fold the paddings
                // in.
                if (layoutWidth > 0)
                {
                    WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
                    if (m_table.Owner is WelriTec.TableCell)
                    {
                        paddings = !(m_table.Owner as WelriTec.TableCell).CellFormat.Paddings.IsEmpty ? (m_table.Owner as WelriTec.TableCell).CellFormat.Paddings :
                            !(m_table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty ? (m_table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable.TableFormat.Paddings :
                            new WelriTec.Formatting.Paddings();
                    }
                    if (m_table.Owner is WelriTec.TableCell && paddings.Right != paddings.Left)
                    {
                        rect.X += (rect.Width - layoutWidth - paddings.PaddingWidth) / 2 + paddings.Left;
                    }
                    else
                    {
                        if (((m_table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Auto) ||
                            (m_table.PreferredTableWidth.GetWidthType() == PreferredWidthType.None)) &&
                            format.LayoutType == WelriTec.LayoutType.AutoFit &&
                            FloatComparer.Compare(rect.Width, layoutWidth - format.Paddings.Left - format.Paddings.Right, 0.5f) > 0)
                        {
                            rect.X += (rect.Width - layoutWidth + format.Paddings.Left + format.Paddings.Right) / 2;
                        }
                        else
                        {
                            rect.X += (rect.Width - layoutWidth) / 2;
                        }
                    }
                }
            }
            else if (GetCurrentTable().UseAbsolutePosition && m_table.LayoutSettings.IsPositioned())
            {
                // An absolutely positioned table starts from m_absoluteBounds and is placed by
                // LayoutTableBounds using the table margins.
                rect = m_absoluteBounds;
                LayoutTableBounds(m_table, margins, ref rect);
            }
        }
        // The width is always forced to the table's LayoutWidth, whatever the alignment did.
        rect.Width = layoutWidth;

        if (rect.Width == 0)
        {
            rect.Width = m_table.LayoutWidth;
        }

    }

    //Retrives cells width`s of table
    internal System.Collections.ArrayList CalculateColumnPositions(WelriTec.Table table, float clientWidth)
    {
        // A null table gives an empty list; otherwise there is one int per grid column, the width
        // times 20 truncated, for example 72.5 gives 1450.
        ArrayList widthCollection = new ArrayList();
        if (table == null)
        {
            return widthCollection;
        }
        using (ColumnWidthGrid grid = new ColumnWidthGrid())
        {
            // Same fill-then-fit sequence as CalculateAutoFitWidth, without expanding to the
            // maximum width; the indent comes off the client width only for left-aligned,
            // non-wrapping tables with a nonzero indent.
            table.ApplyStyle();
            grid.SetLayoutType(table.TableFormat.LayoutType);
            float width = GetPreferredTableWidth(table, clientWidth);
            FillColumnGrid(table, grid, width);
            if (table.IndentFromLeft != 0 && !table.TableFormat.WrapTextAround && (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left))
            {
                clientWidth -= table.TableFormat.RowIndent;
            }
            FitColumnGrid(table, grid, width, clientWidth);
            foreach (GridColumn column in grid.GetColumns())
            {
                widthCollection.Add((int)(column.GetWidth() * 20));
            }
        }
        return widthCollection;
    }

    // Calculates table width.Total column width's.
    internal float GetTableLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            return 0;
        }
        // The result is cached: once the flag is set, later calls return LayoutWidth even for a
        // different clientWidth. Layout types other than Fixed and AutoFit are still marked as
        // computed.
        if (table != null && table.IsHasCaculatedCellWidth)
        {
            return table.LayoutWidth;
        }
        switch (table.TableFormat.LayoutType)
        {
            case WelriTec.LayoutType.Fixed:
                CalculateFixedWidth(table, clientWidth);
                break;
            case WelriTec.LayoutType.AutoFit:
                CalculateAutoFitWidth(table, clientWidth);
                break;
        }
        table.IsHasCaculatedCellWidth = true;
        return table.LayoutWidth;
    }

    // Calculates table width.Maximum column width's.
    private float CalculateAutoFitWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException("The 'table' parameter is null.");
        }
        using (ColumnWidthGrid grid = new ColumnWidthGrid())
        {
            table.ApplyStyle();
            grid.SetLayoutType(table.TableFormat.LayoutType);
            float width = GetPreferredTableWidth(table, clientWidth);
            FillColumnGrid(table, grid, width);
            if (table.IndentFromLeft != 0f && !table.TableFormat.WrapTextAround && (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left))
            {
                clientWidth -= table.TableFormat.RowIndent;
            }
            // The width grows to the grid's maximum when the preferred width is smaller and the
            // maximum fits. Example: preferred 300, maximum 420, client 468 gives 420; a maximum
            // of 500 keeps 300.
            float maximumWidth = grid.GetMaximumWidth();
            if (width < maximumWidth && maximumWidth <= clientWidth)
            {
                if (table.LayoutSettings != null)
                {
                    table.LayoutSettings.SetWidthExpanded(true);
                }
                width = maximumWidth;
                table.LayoutWidth = width;
            }
            FitColumnGrid(table, grid, width, clientWidth);
            // Returns LayoutWidth as it stands after fitting.
            return table.LayoutWidth;
        }
    }

    //Layout fixed table.
    private float CalculateFixedWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException("The 'table' parameter is null.");
        }
        // A fixed table takes its preferred width as LayoutWidth before the grid is filled, with
        // no style application or indent adjustment, and is fitted by FitFixedColumnGrid.
        float width = GetPreferredTableWidth(table, clientWidth);
        table.LayoutWidth = width;
        using (ColumnWidthGrid grid = new ColumnWidthGrid())
        {
            grid.SetLayoutType(table.TableFormat.LayoutType);
            FillColumnGrid(table, grid, width);
            FitFixedColumnGrid(table, grid, width, clientWidth);
        }
        return table.LayoutWidth;
    }
}
