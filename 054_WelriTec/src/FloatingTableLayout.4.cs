/*
 * Lays out one row of a floating table and decides whether the row is kept, split or pushed off
 * the page. ArrangeRowCells lays out the row's cells one at a time and stops at the first cell
 * whose layout state is no longer Unknown. SplitTableAcrossPages reads that state, together with
 * isRowMeasured and previousState, and then either adds rowNode to the table geometry or records
 * in layoutResult the row to resume from. Keep-with-next handling reads cellHolders and walks back
 * over earlier rows. Overlay text boxes and pictures are re-registered in the floating registry
 * whenever a row ends the layout.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class FloatingTableLayout : LayoutBase
{
    private void ArrangeRowCells()
    {
        // One holder slot per cell of the current row; HasKeepWithNextCell reads these slots
        // later.
        cellHolders = new ParagraphHolder[layoutTable.Rows[GetRowIndex()].Cells.Count];
        // The area is narrowed only for point-width, left-aligned tables whose row has grid space
        // before or after it; otherwise the current layout area is kept.
        if (layoutTable.PreferredTableWidth.GetWidthType() == FtsWidth.Point
            && layoutTable.TableFormat.HorizontalAlignment == RowAlignment.Left
            && (layoutTable.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetValue() > 0f
                || layoutTable.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetValue() > 0f))
        {
            // The area starts at the table's horizontal extent and the full client height,
            // measured from the client top.
            RectangleF area = new RectangleF(tableBounds.X, PageMetrics.GetClientBounds().Y, tableBounds.Width, PageMetrics.GetClientBounds().Height);
            if (layoutTable.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetValue() > 0f)
            {
                // Changing only X moves the whole area right, so a GridBeforeWidth of 400 moves
                // both of its edges right by 20.
                area.X += layoutTable.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetValue() / 20f;
            }
            if (layoutTable.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetValue() > 0f)
            {
                // A GridAfterWidth of 200 trims 10 from the right edge.
                area.Width -= layoutTable.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetValue() / 20f;
            }
            InflateByCellSpacing(ref area);
            SetLayoutArea(area, PageMetrics.GetBounds());
        }

        LayoutBase child;
        while ((child = NextLayoutItem()) != null)
        {
            CellLayout cellLayout = child.GetWidget().GetItem() as CellLayout;
            // continued is false whenever the child's item is not a CellLayout.
            bool continued = cellLayout != null && cellLayout.IsContinued();
            CellBoundsResult cellBounds = BuildCellBounds(continued, GetRowIndex(), cellIndex);
            // A cell taller than the client area is skipped and marked NotFitted, unless the
            // client area is already the full page height or the table is a frame; in those cases
            // it is laid out even if too tall.
            if (cellBounds.GetHeight() > PageMetrics.GetClientBounds().Height
                && PageMetrics.GetClientBounds().Height != PageMetrics.GetBounds().Height
                && !layoutTable.IsFrame)
            {
                (child.GetWidget().GetItem() as TableCell.g).SetLaidOut(false);
                layoutState = LayoutState.NotFitted;
            }
            else
            {
                LayoutTableRows(child, cellBounds.GetBounds());
                ApplyLayoutState(child);
            }
            // Any state other than Unknown, whether set above or by ApplyLayoutState, ends the
            // loop and leaves the remaining cells unvisited.
            if (GetLayoutState() != LayoutState.Unknown)
            {
                return;
            }
        }
    }

    private void SplitTableAcrossPages()
    {
        rowCounter = 0;
        cellCounter = 0;
        // Cleared only on the keep-together branch below, which stops the row from being added to
        // the geometry.
        bool canArrange = true;
        TableRow row = GetRowCollection().GetItem(GetRowIndex()) as TableRow;
        Table ownerTable = row.OwnerTable;

        // Either a state was already set or the row was never measured, so the row is not added to
        // the geometry; nothing happens for an empty geometry, a missing owner or a frame.
        if (layoutState != LayoutState.Unknown || !isRowMeasured)
        {
            if (LayoutGeometry.GetChildren().Count <= 0 || ownerTable == null || ownerTable.IsFrame)
            {
                return;
            }
            if (GetFloatingItems().Count > 0)
            {
                // The registry values are copied into a list before ResolveCellBounds runs on each
                // one.
                List<LayoutNode> nodes = new List<LayoutNode>();
                foreach (LayoutNode node in GetFloatingItems().Values)
                {
                    nodes.Add(node);
                }
                foreach (LayoutNode node in nodes)
                {
                    ResolveCellBounds(node);
                }
                nodes.Clear();
            }
            // A wrapped table that must not break is restarted from row 0 as NotFitted the first
            // time; the next call sees IsSplitted and resets the state to Unknown instead.
            if (ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
            {
                if (ownerTable.IsSplitted)
                {
                    layoutState = LayoutState.Unknown;
                    return;
                }
                layoutResult = new LayoutResult(GetRowCollection(), 0);
                layoutState = LayoutState.NotFitted;
                ownerTable.IsSplitted = true;
                return;
            }
            GetSourceTable().IsSplitted = true;
            // If row 3 fails, for example, layout resumes at row 4.
            layoutResult = new LayoutResult(GetRowCollection(), rowIndex + 1);
            layoutState = LayoutState.Splitted;
            ArrangeFloatingObjects(rowNode);
            return;
        }

        // This is the measured path: cell heights are laid out first, then each cell's range.
        LayoutCellHeights();
        for (int i = 0; i < layoutTable.Rows[GetRowIndex()].Cells.Count; i++)
        {
            LayoutRowRange(i);
        }

        // This applies only after a Splitted state, and never to wrapped tables that must not
        // break.
        if (!(ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
            && previousState == LayoutState.Splitted)
        {
            bool keepWithNext = HasKeepWithNextCell(cellHolders);
            // A breakable, non-header row without keep-with-next splits inside itself; cellHolders
            // is passed on so the continuation can start from these positions.
            if (row.RowFormat.IsBreakAcrossPages && !row.IsHeader && !keepWithNext)
            {
                GetSourceTable().IsSplitted = true;
                layoutResult = new LayoutResult(GetRowCollection(), GetRowIndex() + 1, cellHolders);
                layoutState = LayoutState.Splitted;
            }
            else
            {
                if (keepWithNext)
                {
                    // With rowIndex 5, where rows 4 and 3 keep with next and row 2 does not,
                    // TrimTableRows lowers rowIndex to 3, and the two last geometry children are
                    // removed.
                    int previousIndex = rowIndex;
                    TrimTableRows(layoutTable, ref rowIndex);
                    if (previousIndex > rowIndex)
                    {
                        int removeCount = previousIndex - rowIndex;
                        while (removeCount > 0)
                        {
                            LayoutGeometry.GetChildren().RemoveAt(LayoutGeometry.GetChildren().Count - 1);
                            removeCount--;
                        }
                    }
                }
                GetSourceTable().IsSplitted = true;
                layoutResult = new LayoutResult(GetRowCollection(), GetRowIndex() + 1);
                row.IsRowCanSplit = false;
                layoutState = LayoutState.Splitted;
                // The row stays out of the geometry because this branch sets Splitted and handles
                // the floating objects itself.
                canArrange = false;
                ArrangeFloatingObjects(rowNode);
            }
        }

        if (canArrange)
        {
            LayoutGeometry.GetChildren().AddChild(rowNode);
            ResizeNestedFrame();
            ReportBottomPosition();
            // This is the same grid-width condition as in ArrangeRowCells; the row is then moved
            // horizontally according to its own alignment.
            if (ownerTable.PreferredTableWidth.GetWidthType() == FtsWidth.Point
                && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                && (row.RowFormat.GridAfterWidth.GetValue() > 0f || row.RowFormat.GridBeforeWidth.GetValue() > 0f))
            {
                switch (row.RowFormat.HorizontalAlignment)
                {
                    case RowAlignment.Center:
                        {
                            // With a client width of 500 and a row width of 400, the offset is 50;
                            // with a client left of 72 and a table left of 100, the shift is 22.
                            float offset = (clientBounds.Width - rowNode.GetBounds().Width) / 2f;
                            float shift = clientBounds.Left - tableBounds.Left + offset;
                            rowNode.Move((double)shift, 0d, true);
                            break;
                        }
                    case RowAlignment.Right:
                        {
                            // Right alignment makes the row's right edge line up with the client
                            // area's right edge.
                            float offset = clientBounds.Right - rowNode.GetBounds().Right;
                            // With a client right of 540 and a row right of 500, the row moves 40
                            // to the right.
                            float shift = offset;
                            rowNode.Move((double)shift, 0d, true);
                            break;
                        }
                }
            }
        }

        // A break inside the row ends the layout as Breaked; the resume row is set only when rows
        // remain, so on the last row any earlier layoutResult is kept.
        if (rowNode.HasBreak())
        {
            if (rowIndex < GetRowCollection().GetCount() - 1)
            {
                layoutResult = new LayoutResult(GetRowCollection(), rowIndex + 1);
            }
            layoutState = LayoutState.Breaked;
            ArrangeFloatingObjects(rowNode);
        }
    }

    /// <summary>
    /// The walk is recursive, but overlay items are re-registered and not descended into, so their
    /// own children are never visited.
    /// </summary>
    private void ArrangeFloatingObjects(LayoutNode node)
    {
        foreach (LayoutNode child in node.GetChildren())
        {
            Table table = child.GetDocumentItem() as Table;
            DocPicture picture = child.GetDocumentItem() as DocPicture;
            bool isOverlay = false;
            if (table != null && table.IsTextBox
                && (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                    || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
            {
                isOverlay = true;
            }
            else if (picture != null
                && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || picture.TextWrappingStyle == TextWrappingStyle.Behind))
            {
                isOverlay = true;
            }

            if (isOverlay)
            {
                // Removing and then adding re-registers the node in the floating registry of the
                // layout context.
                GetLayoutContext().GetFloatingRegistry().RemoveNode(child);
                GetLayoutContext().GetFloatingRegistry().AddNode(child);
            }
            else
            {
                ArrangeFloatingObjects(child);
            }
        }
    }

    private bool HasKeepWithNextCell(ParagraphHolder[] holders)
    {
        if (holders == null || holders.Length <= 0)
        {
            return false;
        }
        ParagraphHolder first = holders[0];
        if (first == null || !(first.GetCell() is TableCell))
        {
            return false;
        }
        TableCell cell = first.GetCell() as TableCell;
        if (first.GetParagraph() == null
            && HasCellsToLayout(holders)
            && cell.Paragraphs.Count > 0
            && cell.Paragraphs[0].Format.KeepFollow)
        {
            return true;
        }
        if (first.GetLineIndex() != 0)
        {
            return false;
        }
        Paragraph paragraph = first.GetParagraph() as Paragraph;
        return paragraph != null && paragraph.Format.KeepFollow;
    }

    private bool HasCellsToLayout(ParagraphHolder[] holders)
    {
        for (int i = 1; i < holders.Length; i++)
        {
            ParagraphHolder holder = holders[i];
            if (holder == null || !(holder.GetCell() is TableCell) || holder.GetLineIndex() != 0)
            {
                continue;
            }
            Paragraph paragraph = holder.GetParagraph() as Paragraph;
            if (paragraph != null && paragraph.Format.KeepFollow)
            {
                return true;
            }
        }
        return false;
    }

    private void TrimTableRows(Table table, ref int rowIndex)
    {
        // This requires 1 <= rowIndex <= Rows.Count; otherwise rowIndex is left unchanged.
        if (rowIndex < 1 || table.Rows.Count < rowIndex)
        {
            return;
        }
        // Walking stops at the first earlier row whose first cell's first paragraph does not keep
        // with next, or that has no cells or paragraphs.
        for (int i = rowIndex - 1; i > -1; i--)
        {
            TableRow row = table.Rows[i];
            if (row.Cells.Count <= 0
                || row.Cells[0].Paragraphs.Count <= 0
                || !row.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                return;
            }
            rowIndex--;
        }
    }

    private bool EndsWithPageBreak(LayoutNode node)
    {
        if (node == null)
        {
            return false;
        }
        LayoutNode last = node;
        // The loop follows the last child down to a leaf; the result is true only when that leaf
        // is a page break, and a null node gives false.
        while (last.GetChildren().Count > 0)
        {
            last = last.GetChildren()[last.GetChildren().Count - 1];
        }
        WelriTec.Break lastBreak = last.GetDocumentItem() as WelriTec.Break;
        return lastBreak != null && lastBreak.BreakType == BreakType.PageBreak;
    }
}
