/*
 * Lays out one table row at a time and decides whether it stays on the current page, splits across
 * the page or moves on. ArrangeRowGrid builds a layout for each cell of the current row until the
 * layout state leaves Unknown. SplitRowsAcrossPage then places or withholds the row block, aligns
 * it, and sets nextCursor and layoutState for the next pass. Keep-with-next paragraphs are checked
 * by ShouldKeepWithNext and CellsAreParagraphs; RemoveRowsBeyondPage pulls such rows back off the
 * page. ApplyFloatingWrap re-adds wrapped pictures and text boxes to the floating layer.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class TableCellLayout : LayoutBase
{
    private void ArrangeRowGrid()
    {
        TableRow row = currentTable.Rows[GetRowIndex()];
        // One slot per cell of the row; SplitRowsAcrossPage later passes this array to
        // ShouldKeepWithNext and to the next cursor.
        cellWindows = new ChildWindow[row.Cells.Count];
        // Grid before/after widths narrow the row area only for a fixed point-width, left-aligned
        // table; other rows keep the area already set.
        if (currentTable.PreferredTableWidth.GetWidthType() == FtsWidth.Point
            && currentTable.TableFormat.HorizontalAlignment == RowAlignment.Left
            && (row.RowFormat.GridBeforeWidth.GetValue() > 0f || row.RowFormat.GridAfterWidth.GetValue() > 0f))
        {
            RectangleF rowArea = new RectangleF(tableBounds.X, LayoutGeometry.LayoutBounds.Y, tableBounds.Width, LayoutGeometry.LayoutBounds.Height);
            if (row.RowFormat.GridBeforeWidth.GetValue() > 0f)
            {
                // The grid width is divided by 20 before use, so a GridBeforeWidth of 400 moves
                // the left edge right by 20.
                rowArea.X += row.RowFormat.GridBeforeWidth.GetValue() / 20f;
            }
            if (row.RowFormat.GridAfterWidth.GetValue() > 0f)
            {
                rowArea.Width -= row.RowFormat.GridAfterWidth.GetValue() / 20f;
            }
            ApplyCellSpacingInset(ref rowArea);
            SetLayoutArea(rowArea, LayoutGeometry.CurrentBounds);
        }
        do
        {
            LayoutBase cellLayout = CreateNextCellLayout();
            if (cellLayout == null)
            {
                return;
            }
            CellLayoutInfo info = cellLayout.GetChildWindow().Children as CellLayoutInfo;
            bool isContinued = info != null && info.IsContinued();
            BoundsLayout cellBounds = CreateCellLayout(isContinued, GetRowIndex(), cellIndex);
            // A cell taller than the space left is rejected only when the space left is less than
            // the full current bounds and the table is not a frame. A cell that does not fit even
            // in full bounds is laid out anyway.
            if (cellBounds.OriginalHeight > LayoutGeometry.LayoutBounds.Height
                && LayoutGeometry.LayoutBounds.Height != LayoutGeometry.CurrentBounds.Height
                && !currentTable.IsFrame)
            {
                (cellLayout.GetChildWindow().Children as TableCell.CellLayoutData).SetFitted(false);
                // Setting NotFitted ends the do-while, because it only repeats while the state
                // stays Unknown.
                layoutState = LayoutState.NotFitted;
            }
            else
            {
                CopyRowCells(cellLayout, cellBounds.CurrentBounds);
                CompleteCellLayout(cellLayout);
            }
        }
        while (GetLayoutState() == LayoutState.Unknown);
    }

    private void SplitRowsAcrossPage()
    {
        cellOffset = 0;
        rowOffset = 0;
        bool placeRow = true;
        TableRow row = GetRowSource().GetItem(GetRowIndex()) as TableRow;
        Table ownerTable = row.OwnerTable;
        // This branch runs on the first pass for a row still pending; the later code handles a
        // page that overflowed with no row pending.
        if (layoutState == LayoutState.Unknown && isRowPending)
        {
            LayoutFrameHeight();
            for (int i = 0; i < currentTable.Rows[GetRowIndex()].Cells.Count; i++)
            {
                LayoutRowsFrom(i);
            }
            // A wrapped table marked DontBreakWrappedTables never takes this split path.
            if ((!ownerTable.TableFormat.WrapTextAround || !ownerTable.DontBreakWrappedTables)
                && rowState == LayoutState.Splitted)
            {
                bool keepWithNext = ShouldKeepWithNext(cellWindows);
                // A header row or a keep-with-next row is not split mid-row; only a breakable row
                // gets a cursor that carries the cell windows to resume.
                if (row.RowFormat.IsBreakAcrossPages && !row.IsHeader && !keepWithNext)
                {
                    GetLayoutTable().IsSplitted = true;
                    nextCursor = new LayoutCursor(GetRowSource(), GetRowIndex() + 1, cellWindows);
                    layoutState = LayoutState.Splitted;
                }
                else
                {
                    if (keepWithNext)
                    {
                        int previousRowIndex = lastRowIndex;
                        // RemoveRowsBeyondPage moves lastRowIndex back over keep-with-next rows,
                        // and the loop drops as many row blocks from the page's end.
                        RemoveRowsBeyondPage(currentTable, ref lastRowIndex);
                        for (int removed = previousRowIndex - lastRowIndex; removed > 0; removed--)
                        {
                            PageBounds.Children().RemoveAt(PageBounds.Children().Count - 1);
                        }
                    }
                    if (row.RowFormat.IsBreakAcrossPages || row.IsRowCanSplit)
                    {
                        GetLayoutTable().IsSplitted = true;
                        nextCursor = new LayoutCursor(GetRowSource(), GetRowIndex() + 1);
                        // The one-time IsRowCanSplit permission is cleared here, so the same row
                        // cannot take this path again.
                        row.IsRowCanSplit = false;
                        layoutState = LayoutState.Splitted;
                        // The row block is withheld from the page and moves whole to the next page
                        // through the cursor at the next row.
                        placeRow = false;
                        ApplyFloatingWrap(rowBlock);
                    }
                }
            }
            if (placeRow)
            {
                PageBounds.Children().Append(rowBlock);
                ApplyFrameBounds();
                UpdateRowLayout();
                if (ownerTable.PreferredTableWidth.GetWidthType() == FtsWidth.Point
                    && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                    && (row.RowFormat.GridAfterWidth.GetValue() > 0f || row.RowFormat.GridBeforeWidth.GetValue() > 0f))
                {
                    switch (row.RowFormat.HorizontalAlignment)
                    {
                        case RowAlignment.Center:
                            float centerOffset = (clientBounds.Width - rowBlock.Bounds().Width) / 2f;
                            // Example: client width 500 and row width 300 give an offset of 100.
                            // With client and table both at left 72, the row shifts 100 to the
                            // right.
                            float centerShift = clientBounds.Left - tableBounds.Left + centerOffset;
                            rowBlock.Shift((double)centerShift, 0d, true);
                            break;
                        case RowAlignment.Right:
                            // The row's right edge is moved to the client's right edge, measured
                            // from the row's own right edge.
                            float rightOffset = clientBounds.Right - rowBlock.Bounds().Right;
                            float rightShift = rightOffset;
                            rowBlock.Shift((double)rightShift, 0d, true);
                            break;
                    }
                }
            }
            if (!rowBlock.IsVisible())
            {
                return;
            }
            // Reaching here replaces any state set above with Breaked. The cursor moves past
            // lastRowIndex unless it is the source's last item.
            if (lastRowIndex < GetRowSource().GetItemCount() - 1)
            {
                nextCursor = new LayoutCursor(GetRowSource(), lastRowIndex + 1);
            }
            layoutState = LayoutState.Breaked;
            ApplyFloatingWrap(rowBlock);
            return;
        }

        // Overflow with no pending row: nothing happens for an empty page, a missing owner table
        // or a frame table.
        if (PageBounds.Children().Count <= 0 || ownerTable == null || ownerTable.IsFrame)
        {
            return;
        }
        if (GetFloatingBlocks().Count > 0)
        {
            // The floating blocks are copied into a list first, so resetting them does not run
            // while their collection is being enumerated.
            List<LayoutBlock> floatingBlocks = new List<LayoutBlock>();
            foreach (LayoutBlock block in GetFloatingBlocks().Values)
            {
                floatingBlocks.Add(block);
            }
            foreach (LayoutBlock block in floatingBlocks)
            {
                ResetCellLayout(block);
            }
        }
        if (ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
        {
            // A table that must not break gets one retry. The first time it restarts from row 0 as
            // NotFitted and is marked split. A second overflow sets Unknown instead of retrying
            // again.
            if (ownerTable.IsSplitted)
            {
                layoutState = LayoutState.Unknown;
                return;
            }
            nextCursor = new LayoutCursor(GetRowSource(), 0);
            layoutState = LayoutState.NotFitted;
            ownerTable.IsSplitted = true;
            return;
        }
        int lastIndex = lastRowIndex;
        RemoveRowsBeyondPage(currentTable, ref lastRowIndex);
        // Each row pulled back by RemoveRowsBeyondPage loses its block at the end of the page, and
        // layout resumes just after the new lastRowIndex.
        for (int removedRows = lastIndex - lastRowIndex; removedRows > 0; removedRows--)
        {
            PageBounds.Children().RemoveAt(PageBounds.Children().Count - 1);
        }
        GetLayoutTable().IsSplitted = true;
        nextCursor = new LayoutCursor(GetRowSource(), lastRowIndex + 1);
        layoutState = LayoutState.Splitted;
        ApplyFloatingWrap(rowBlock);
    }

    /// <summary>
    /// Walks the block tree depth-first. A child owned by a text-box table or a picture wrapped
    /// Behind or InFrontOfText is removed from and added again to the floating layer, and its own
    /// children are not visited. Every other child is searched recursively.
    /// </summary>
    private void ApplyFloatingWrap(LayoutBlock block)
    {
        if (block == null)
        {
            return;
        }
        foreach (LayoutBlock child in block.Children())
        {
            Table ownerTable = child.Owner() as Table;
            DocPicture picture = child.Owner() as DocPicture;
            bool isTextBoxOnTop = ownerTable != null && ownerTable.IsTextBox
                && (ownerTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                    || ownerTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText);
            bool isPictureOnTop = picture != null
                && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || picture.TextWrappingStyle == TextWrappingStyle.Behind);
            if (isTextBoxOnTop || isPictureOnTop)
            {
                GetLayoutContext().GetFloatingLayer().RemoveBlock(child);
                GetLayoutContext().GetFloatingLayer().AddBlock(child);
            }
            else
            {
                ApplyFloatingWrap(child);
            }
        }
    }

    /// <summary>
    /// True when the row should stay with the next one. This holds if the first cell has no
    /// container, its first paragraph keeps with next, and another cell starting at index 0 does
    /// too. It also holds if the first cell starts at index 0 inside a keep-with-next paragraph.
    /// </summary>
    private bool ShouldKeepWithNext(ChildWindow[] cells)
    {
        if (cells == null || cells.Length <= 0)
        {
            return false;
        }
        ChildWindow first = cells[0];
        if (first == null || !(first.Parent is TableCell))
        {
            return false;
        }
        TableCell rootCell = first.Parent as TableCell;
        if (first.Container == null && CellsAreParagraphs(cells)
            && rootCell.Paragraphs.Count > 0 && rootCell.Paragraphs[0].Format.KeepFollow)
        {
            return true;
        }
        // A first cell resumed past its start is not kept with the next row, whatever its
        // paragraph format says.
        if (first.StartIndex != 0)
        {
            return false;
        }
        Paragraph paragraph = first.Container as Paragraph;
        return paragraph != null && paragraph.Format.KeepFollow;
    }

    private bool CellsAreParagraphs(ChildWindow[] cells)
    {
        // Index 0 is skipped because ShouldKeepWithNext checks the first cell itself. Null cells,
        // cells with another parent and resumed cells are ignored, and one match is enough.
        for (int i = 1; i < cells.Length; i++)
        {
            ChildWindow cell = cells[i];
            if (cell == null || !(cell.Parent is TableCell) || cell.StartIndex != 0)
            {
                continue;
            }
            Paragraph paragraph = cell.Container as Paragraph;
            if (paragraph != null && paragraph.Format.KeepFollow)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves rowIndex back over the rows above it whose first cell's first paragraph keeps with
    /// next, stopping at the first row that doesn't. Example: with rowIndex 5, rows 4 and 3 keep
    /// with next and row 2 does not, so rowIndex ends at 3. An index below 1 or past the row count
    /// is left unchanged.
    /// </summary>
    private void RemoveRowsBeyondPage(Table table, ref int rowIndex)
    {
        if (rowIndex < 1 || table.Rows.Count < rowIndex)
        {
            return;
        }
        for (int i = rowIndex - 1; i > -1; i--)
        {
            TableRow row = table.Rows[i];
            if (row.Cells.Count <= 0 || row.Cells[0].Paragraphs.Count <= 0
                || !row.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                return;
            }
            rowIndex--;
        }
    }

    /// <summary>
    /// Follows the last child down to the deepest block and reports whether that block is owned by
    /// a page break.
    /// </summary>
    private bool HasPageBreak(LayoutBlock block)
    {
        if (block == null)
        {
            return false;
        }
        LayoutBlock lastBlock = block;
        while (lastBlock.Children().Count > 0)
        {
            lastBlock = lastBlock.Children()[lastBlock.Children().Count - 1];
        }
        if (lastBlock == null)
        {
            return false;
        }
        Break lastBreak = lastBlock.Owner() as Break;
        return lastBreak != null && lastBreak.BreakType == BreakType.PageBreak;
    }
}
