/*
 * Lays out one table row during page-based layout and decides whether the row fits on the current
 * page, is split so part of it continues on the next page, or is pushed to the next page.
 * LayoutRowsAcrossPages takes one of two paths, chosen by state and needsRowLayout. The first path
 * deals with a row that has not been fitted: it trims the rows already placed and sets the resume
 * position. The second path lays the row out and, after an earlier Split, may carry unfinished
 * cell content into the following row, trim overflowing lines, or drop the row. The outcome is
 * passed on only through the shared fields state and nextPosition, plus the row node being added
 * to LayoutContext or released. RemoveFootnotesRecursive runs whenever a row node is released, so
 * that its footnotes leave the footnote area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Returns nothing: callers read state and nextPosition, and either rowNode has been appended
    /// to LayoutContext's children or it has been released with its footnotes.
    /// </summary>
    private void LayoutRowsAcrossPages()
    {
        // Both offsets are reset before each row is processed.
        lineOffset = 0;
        columnOffset = 0;
        // Stays true unless a split branch releases rowNode, because a released node must not be
        // appended further down.
        bool addRow = true;
        TableRow row = ParentControl().GetChild(SelectedIndex()) as TableRow;
        Table table = row.OwnerTable;

        // Taken when the row has not reached Fitted, or when no row layout is needed; the rest of
        // the method runs the normal layout path.
        if (state != LayoutState.Fitted || !needsRowLayout)
        {
            // Nothing happens when no children are laid out yet, when there is no owning table, or
            // when the table is a frame.
            if (LayoutContext.Children().Count <= 0 || table == null || table.IsFrame)
                return;

            if (Lookup().Count > 0)
            {
                // The lookup values are copied first, so their enumeration finishes before any
                // ArrangeCellBounds call runs.
                List<LayoutNode> nodes = new List<LayoutNode>();
                foreach (LayoutNode node in Lookup().Values)
                    nodes.Add(node);
                foreach (LayoutNode node in nodes)
                    ArrangeCellBounds(node);
                nodes.Clear();
                nodes = null;
            }

            // A wrapped table that must not break moves as a whole. The first time, layout
            // restarts at index 0 of the parent on the next page and the table is marked split.
            // Once it is marked, the row is accepted as Fitted so the table is not moved again.
            if (table.TableFormat.WrapTextAround && table.DontBreakWrappedTables)
            {
                if (((TableModel)table).LayoutInfo().IsSplitted)
                {
                    state = LayoutState.Fitted;
                    return;
                }
                nextPosition = new LayoutPosition(ParentControl(), 0);
                state = LayoutState.NextPage;
                ((TableModel)table).LayoutInfo().IsSplitted = true;
                return;
            }

            bool trimmed = true;
            if (!table.TableFormat.WrapTextAround)
            {
                // TrimExcessRows can lower selectedColumn, and trimmed records whether it did.
                // Example: previous 5, trimmed to 3, with 4 children: the last 2 children are
                // removed. With only 2 children, 2 minus 2 is 0, so selectedColumn returns to 5
                // and nothing is removed.
                int previous = selectedColumn;
                TrimExcessRows(grid, ref selectedColumn);
                trimmed = previous > selectedColumn;
                if (trimmed && selectedColumn > 0)
                {
                    int removed = previous - selectedColumn;
                    int count = LayoutContext.Children().Count;
                    if (count - removed <= 0)
                    {
                        selectedColumn = previous;
                    }
                    else
                    {
                        while (removed > 0)
                        {
                            LayoutContext.Children().RemoveNodeAt(LayoutContext.Children().Count - 1);
                            removed--;
                        }
                    }
                }
                else if (trimmed)
                {
                    selectedColumn = previous;
                }
                else
                {
                    trimmed = true;
                }
            }

            // Layout resumes in the parent one index past selectedColumn.
            nextPosition = new LayoutPosition(ParentControl(), selectedColumn + 1);
            if (trimmed)
            {
                Renderer().IsSplitted = true;
                state = LayoutState.Split;
            }
            else
            {
                state = LayoutState.NextPage;
            }
            // The row is not placed on this page, so its node is released and its footnotes are
            // taken out of the footnote area.
            ReleaseNode(rowNode);
            RemoveFootnotesRecursive(rowNode);
            return;
        }

        // This path lays the row out; a row marked as skipped ends processing here.
        LayoutRow();
        if (row.LayoutData.IsSkipped())
            return;

        // Split handling runs only when the previous pass ended in Split and the table is not a
        // wrapped table that must stay whole.
        if ((!table.TableFormat.WrapTextAround || !table.DontBreakWrappedTables) && previousState == LayoutState.Split)
        {
            int childCount = LayoutContext != null ? LayoutContext.Children().Count : 0;
            // Entered when there are no children, when children were added since startChildCount,
            // or when the row may break across pages.
            if (childCount <= 0 || childCount - startChildCount > 0 || row.RowFormat.IsBreakAcrossPages)
            {
                // Keep-with-next content pulls earlier rows along. If trimming reaches column 0,
                // there is nothing before this row to pull, so the flag is cleared and the column
                // is restored. Wrapped tables keep the flag but also get their column restored.
                bool keepWithNext = HasKeepWithNextRun(cellParagraphs);
                int savedColumn = selectedColumn;
                if (keepWithNext)
                {
                    TrimExcessRows(grid, ref selectedColumn);
                    if (selectedColumn == 0)
                    {
                        keepWithNext = false;
                        selectedColumn = savedColumn;
                    }
                    else if (table.TableFormat.WrapTextAround)
                    {
                        selectedColumn = savedColumn;
                    }
                }

                // A breakable, non-header row tries to continue its unfinished cell content in the
                // next row instead of moving whole.
                if (row.RowFormat.IsBreakAcrossPages && !row.IsHeader && !keepWithNext)
                {
                    Renderer().IsSplitted = true;
                    bool canCarry = false;
                    TableRow nextRow = row.NextSibling as TableRow;
                    ParagraphHolder[] carried = new ParagraphHolder[cellParagraphs.Length];
                    // float.MinValue marks "unset". minHeight is set only for AtLeast rows, where
                    // the row height is a minimum.
                    float targetHeight = float.MinValue;
                    float minHeight = row.HeightType == TableRowHeightType.AtLeast ? row.Height : float.MinValue;

                    // Carrying needs a next row, a holder for every cell, and at least as many
                    // cells in the next row as there are holders.
                    if (nextRow != null)
                    {
                        canCarry = true;
                        for (int i = 0; i < cellParagraphs.Length; i++)
                        {
                            ParagraphHolder holder = cellParagraphs[i];
                            if (holder == null || nextRow.Cells.Count <= i)
                            {
                                canCarry = false;
                                break;
                            }
                            TableCell nextCell = nextRow.Cells[i];
                            // A cell with pending content, or any cell once a target height
                            // exceeds the minimum, can only carry if the next row's cell at the
                            // same index continues a vertical merge.
                            if (holder.GetItem() != null
                                || (targetHeight != float.MinValue && FloatComparer.Compare((double)minHeight, (double)targetHeight, false) < 0))
                            {
                                if (nextCell.CellFormat.VerticalMerge != CellMerge.Continue)
                                {
                                    canCarry = false;
                                    break;
                                }
                            }
                            // Cells that have finished in an AtLeast row raise the target height
                            // to the tallest such cell's laid-out height.
                            if (holder.GetItem() == null && minHeight != float.MinValue)
                            {
                                RectangleF cellBounds = rowNode.Children().NodeAt(i).GetBounds();
                                targetHeight = Math.Max(cellBounds.Height, targetHeight);
                            }
                            // Pending cells keep their container, item and index. Finished cells
                            // point at the first child of the next row's matching cell, at index
                            // 0.
                            if (holder.GetItem() != null)
                                carried[i] = new ParagraphHolder(holder.GetContainer(), holder.GetItem(), holder.GetIndex());
                            else
                                carried[i] = new ParagraphHolder((IIndexedCollection)nextCell, nextCell.FirstChild as IHasIdentity, 0);
                        }
                    }

                    if (!canCarry)
                    {
                        // Without carrying, layout resumes at the next row with the current cell
                        // paragraphs.
                        nextPosition = new LayoutPosition(ParentControl(), SelectedIndex() + 1, cellParagraphs);
                    }
                    else
                    {
                        // The target is never below the row minimum. Example: minHeight 40 with
                        // finished cells 30 high gives a target of 40.
                        targetHeight = Math.Max(targetHeight, minHeight);
                        RectangleF rowBounds = rowNode.GetBounds();
                        // When the row is taller than the target, lines are removed from the ends
                        // of cells whose carried container is still this row.
                        if (FloatComparer.Compare((double)rowBounds.Height, (double)targetHeight, false) > 0)
                        {
                            for (int i = 0; i < carried.Length; i++)
                            {
                                TableCell cell = carried[i].GetContainer() as TableCell;
                                if (cell.OwnerRow != row)
                                    continue;
                                LayoutNode cellNode = rowNode.Children().NodeAt(i);
                                LayoutNode lastChild = cellNode.Children().LastNode();
                                // Each pass subtracts the height of the last line from both the
                                // cell node and its last child. It moves the carried index back by
                                // one, but not below 0, then releases and removes that line.
                                // Example: a cell of 60 with target 40 and 12-high lines goes to
                                // 48, then 36, and stops.
                                while (FloatComparer.Compare((double)cellNode.GetBounds().Height, (double)targetHeight, false) > 0
                                    && lastChild.Children().Count > 0)
                                {
                                    RectangleF cellNodeBounds = cellNode.GetBounds();
                                    cellNode.SetBounds(new RectangleF(cellNodeBounds.Location,
                                        new SizeF(cellNodeBounds.Width, cellNodeBounds.Height - lastChild.Children().LastNode().GetBounds().Height)));
                                    RectangleF lastChildBounds = lastChild.GetBounds();
                                    lastChild.SetBounds(new RectangleF(lastChildBounds.Location,
                                        new SizeF(lastChildBounds.Width, lastChildBounds.Height - lastChild.Children().LastNode().GetBounds().Height)));

                                    int index = carried[i].GetIndex() > 0 ? carried[i].GetIndex() - 1 : 0;
                                    carried[i] = new ParagraphHolder(carried[i].GetContainer(), cell.ChildObjects[index] as IHasIdentity, index);
                                    ReleaseNode(lastChild.Children().LastNode());
                                    cellNode.Children().LastNode().Children().RemoveNode(lastChild.Children().LastNode());
                                }
                            }
                        }
                        // The row is cut to the target height. Layout resumes two rows on,
                        // carrying holders that point into the next row's cells.
                        RectangleF currentBounds = rowNode.GetBounds();
                        rowNode.SetBounds(new RectangleF(currentBounds.Location, new SizeF(rowNode.GetBounds().Width, targetHeight)));
                        nextPosition = new LayoutPosition(ParentControl(), SelectedIndex() + 2, carried);
                    }
                    state = LayoutState.Split;
                }
                else
                {
                    // Same trim-and-remove rule as the unfitted path, applied to keep-with-next
                    // rows.
                    bool moved = true;
                    if (keepWithNext && !table.TableFormat.WrapTextAround)
                    {
                        moved = savedColumn > selectedColumn;
                        if (moved && selectedColumn > 0)
                        {
                            int removed = savedColumn - selectedColumn;
                            int count = LayoutContext.Children().Count;
                            if (count - removed <= 0)
                            {
                                selectedColumn = savedColumn;
                            }
                            else
                            {
                                while (removed > 0)
                                {
                                    LayoutContext.Children().RemoveNodeAt(LayoutContext.Children().Count - 1);
                                    removed--;
                                }
                            }
                        }
                        else if (moved)
                        {
                            selectedColumn = savedColumn;
                        }
                        else
                        {
                            moved = true;
                        }
                    }

                    // Rows that break across pages, or are flagged IsRowCanSplit, resume at the
                    // next row. The flag is cleared so it acts only once.
                    if (row.RowFormat.IsBreakAcrossPages || row.IsRowCanSplit)
                    {
                        nextPosition = new LayoutPosition(ParentControl(), SelectedIndex() + 1);
                        row.IsRowCanSplit = false;
                        // A header row at the very top of the content area marks the header
                        // invalid. Under compatibility mode 15 it is then split, keeping its cell
                        // paragraphs.
                        if (row.IsHeader && rowNode.GetBounds().Y == Marker().GetContentArea().GetBounds().Y)
                        {
                            Renderer().IsHeaderValid = false;
                            if (row.Document.Settings.GetCompatibilityMode() == 15)
                            {
                                nextPosition = new LayoutPosition(ParentControl(), SelectedIndex() + 1, cellParagraphs);
                                Renderer().IsSplitted = true;
                                state = LayoutState.Split;
                            }
                        }
                        else
                        {
                            if (moved)
                            {
                                Renderer().IsSplitted = true;
                                state = LayoutState.Split;
                            }
                            else
                            {
                                state = LayoutState.NextPage;
                            }
                            // Otherwise the row is not added on this page: its node is released
                            // and its footnotes removed.
                            addRow = false;
                            ReleaseNode(rowNode);
                            RemoveFootnotesRecursive(rowNode);
                        }
                    }
                }
            }
        }

        if (addRow)
        {
            // Each grid cell of the selected row is laid out before the row node is appended and
            // the frame size, table bottom and rectangle are updated.
            for (int i = 0; i < grid.Rows[SelectedIndex()].Cells.Count; i++)
                LayoutRowRange(i);
            LayoutContext.Children().AddNode(rowNode);
            UpdateFrameSize();
            UpdateTableBottom();
            AdjustRectangle();

            // Rows are realigned only in twips-width, left-aligned tables whose row has a
            // grid-before or grid-after width.
            if (table.PreferredTableWidth.GetWidthType() == ImageKind.Twips
                && table.TableFormat.HorizontalAlignment == RowAlignment.Left
                && (row.RowFormat.GridAfterWidth.GetValue() > 0f || row.RowFormat.GridBeforeWidth.GetValue() > 0f))
            {
                RowAlignment tableAlignment = table.TableFormat.HorizontalAlignment;
                if (tableAlignment == RowAlignment.Left || tableAlignment == RowAlignment.Center)
                {
                    switch (row.RowFormat.HorizontalAlignment)
                    {
                        case RowAlignment.Center:
                            {
                                // Centering adds half the spare clip width to the gap between
                                // bounds.Left and clipBounds.Left. Example: clip 500 wide, row
                                // 400, clip left 20, bounds left 10 gives offset 50 and shift 60.
                                float offset = (clipBounds.Width - rowNode.GetBounds().Width) / 2f;
                                float shift = clipBounds.Left - bounds.Left + offset;
                                rowNode.ShiftLayout((double)shift, 0d, true);
                                break;
                            }
                        case RowAlignment.Right:
                            {
                                // Right alignment moves the row's right edge onto the clip edge.
                                // Example: clip right 520, row right 470 gives a shift of 50.
                                float offset = clipBounds.Right - rowNode.GetBounds().Right;
                                float shift = offset;
                                rowNode.ShiftLayout((double)shift, 0d, true);
                                break;
                            }
                    }
                }
            }
        }

        // A pending break, or an owner that requires a page break, ends the page after this row.
        // Layout resumes at the next row and the row node is released.
        if (rowNode.IsBreakPending() || rowNode.GetOwner().Identity().RequiresPageBreak())
        {
            nextPosition = new LayoutPosition(ParentControl(), SelectedIndex() + 1);
            state = LayoutState.Split;
            ReleaseNode(rowNode);
            RemoveFootnotesRecursive(rowNode);
        }
    }

    /// <summary>
    /// Depth-first walk. A child owned by a footnote is removed from the footnote area and not
    /// searched further; any other child is searched recursively. A null node does nothing.
    /// </summary>
    private void RemoveFootnotesRecursive(LayoutNode node)
    {
        if (node == null)
            return;
        foreach (LayoutNode child in node.Children())
        {
            if (child.GetOwner() is WelriTec.Fields.Footnote)
                DocumentLayout().FootnoteArea().Remove(child);
            else
                RemoveFootnotesRecursive(child);
        }
    }
}
