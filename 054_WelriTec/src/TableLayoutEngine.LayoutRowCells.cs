/*
 * Lays out the cells of the current table row, then either commits the row to the table element or
 * records a split or break for the caller. LayoutRowCells sizes qbb with one slice per cell. For
 * left-aligned, point-width tables it narrows the client area by the row's grid widths. It then
 * lays out elements until one sets eib. LayoutTableRows reads that outcome from eib and qbc and
 * resolves it. It writes the resume point into eic, and it may step currentRowIndex back over
 * keep-with-next rows, dropping their laid-out children. ApplyTextWrapping is called whenever a
 * split or break is recorded.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class TableLayoutEngine : LayoutBase
{
    private void LayoutRowCells()
    {
        // One slice per cell of the current row; HasKeepWithNext reads these slices and the in-row
        // split state carries them.
        qbb = new LayoutSlice[CurrentTable.Rows[GetRowIndex()].Cells.Count];

        if (CurrentTable.PreferredTableWidth.GetWidthType() == FtsWidth.Point
            && CurrentTable.TableFormat.HorizontalAlignment == RowAlignment.Left)
        {
            float gridBefore = CurrentTable.Rows[GetRowIndex()].RowFormat.GridBeforeWidth.GetWidthValue();
            float gridAfter = CurrentTable.Rows[GetRowIndex()].RowFormat.GridAfterWidth.GetWidthValue();
            // Grid widths are divided by 20 below, so a grid-before value of 1440 moves the left
            // edge 72 points right, and the same grid-after value trims 72 points from the width.
            if (gridBefore > 0f || gridAfter > 0f)
            {
                RectangleF area = new RectangleF(
                    qbk.X,
                    LayoutMetrics.GetClientActiveArea().Y,
                    qbk.Width,
                    LayoutMetrics.GetClientActiveArea().Height);
                if (gridBefore > 0f)
                {
                    area.X = area.X + gridBefore / 20f;
                }
                if (gridAfter > 0f)
                {
                    area.Width = area.Width - gridAfter / 20f;
                }
                // The cell-spacing inset is applied after the grid adjustments. The narrowed
                // rectangle then becomes the active area while the outer client area is kept.
                ApplyCellSpacingInset(ref area);
                SetClientArea(area, LayoutMetrics.GetClientArea());
            }
        }

        // Elements are taken one at a time until none remain or one leaves eib other than Unknown.
        while (true)
        {
            LayoutBase layout = FindNextElement();
            if (layout == null)
            {
                return;
            }

            CellLayout cellLayout = ((LayoutElement2)layout.GetOwner()).GetLayoutInfo() as CellLayout;
            bool merged = cellLayout != null && cellLayout.IsMerged();
            // Merged cells are measured differently by GetCellRectangle, so the merge flag is read
            // from the cell's layout info first.
            ClientLayoutArea cellBounds = GetCellRectangle(merged, GetRowIndex(), qat);

            RectangleF available = LayoutMetrics.GetClientActiveArea();
            // A cell taller than the space left is marked not fitted only when that space is
            // already smaller than the whole client area and the table is not a frame. On a
            // full-height area, an oversize cell is still laid out.
            if (cellBounds.GetHeight() > available.Height
                && available.Height != LayoutMetrics.GetClientArea().Height
                && !CurrentTable.IsFrame)
            {
                (((LayoutElement2)layout.GetOwner()).GetLayoutInfo() as CellLayout).SetFitted(false);
                eib = LayoutState.NotFitted;
            }
            else
            {
                LayoutRowCells(layout, cellBounds.GetClientArea());
                DispatchLayout(layout);
            }

            if (eib != LayoutState.Unknown)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The first branch commits or splits a row whose cells were laid out. The later code handles a
    /// row that did not fit by splitting the table before it.
    /// </summary>
    private void LayoutTableRows()
    {
        qbf = 0;
        qbg = 0;
        bool canRelayout = true;
        TableRow row = GetRows().GetRow(GetRowIndex()) as TableRow;
        Table table = row.OwnerTable;

        if (eib == LayoutState.Unknown && qba)
        {
            ComputeRowHeight();
            for (int cell = 0; cell < CurrentTable.Rows[GetRowIndex()].Cells.Count; cell++)
            {
                LayoutRowsFrom(cell);
            }

            if ((!table.TableFormat.WrapTextAround || !table.DontBreakWrappedTables)
                && qbc == LayoutState.Splitted)
            {
                bool keepWithNext = HasKeepWithNext(qbb);
                // A row that may break across pages, is not a header and does not start with a
                // keep-with-next paragraph splits inside itself. The cell slices go into the
                // resume state.
                if (row.RowFormat.IsBreakAcrossPages && !row.IsHeader && !keepWithNext)
                {
                    GetTable().IsSplitted = true;
                    eic = new ColumnSplitState(GetRows(), GetRowIndex() + 1, qbb);
                    eib = LayoutState.Splitted;
                }
                else
                {
                    if (keepWithNext)
                    {
                        // Keep-with-next rows are kept together by stepping back. For example, at
                        // index 5 with rows 4 and 3 keeping with next and row 2 not, the index
                        // becomes 3 and the last two children are removed.
                        int previousRowIndex = currentRowIndex;
                        AdjustRowCountForKeepWithNext(CurrentTable, ref currentRowIndex);
                        for (int removed = previousRowIndex - currentRowIndex; removed > 0; removed--)
                        {
                            DocumentLayout.GetChildren().RemoveAt(DocumentLayout.GetChildren().Count - 1);
                        }
                    }

                    if (row.RowFormat.IsBreakAcrossPages || row.IsRowCanSplit)
                    {
                        GetTable().IsSplitted = true;
                        eic = new ColumnSplitState(GetRows(), GetRowIndex() + 1);
                        row.IsRowCanSplit = false;
                        eib = LayoutState.Splitted;
                        // Clearing this flag keeps the split row from being added to the table
                        // element below.
                        canRelayout = false;
                        ApplyTextWrapping(qaw);
                    }
                }
            }

            if (canRelayout)
            {
                // The row that fitted is added to the table element before the area is resized, so
                // the bottom is updated past it.
                DocumentLayout.GetChildren().Add(qaw);
                ResizeLayoutArea();
                UpdateBottomHeight();

                if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Point
                    && table.TableFormat.HorizontalAlignment == RowAlignment.Left
                    && (row.RowFormat.GridAfterWidth.GetWidthValue() > 0f
                        || row.RowFormat.GridBeforeWidth.GetWidthValue() > 0f))
                {
                    switch (table.TableFormat.HorizontalAlignment)
                    {
                        case RowAlignment.Left:
                        case RowAlignment.Center:
                            switch (row.RowFormat.HorizontalAlignment)
                            {
                                case RowAlignment.Center:
                                    // Centers the row within qbl. With qbl 400 wide at left 50, a
                                    // row 300 wide and qbk at left 30, the shift is 50 + 20 = 70.
                                    RectangleF centerBounds = qaw.GetBounds();
                                    float centerOffset = (qbl.Width - centerBounds.Width) / 2f;
                                    float centerShift = qbl.Left - qbk.Left + centerOffset;
                                    qaw.Move((double)centerShift, 0d, true);
                                    break;
                                case RowAlignment.Right:
                                    RectangleF rightBounds = qaw.GetBounds();
                                    // Moves the row so its right edge meets qbl's right edge.
                                    float rightOffset = qbl.Right - rightBounds.Right;
                                    float rightShift = rightOffset;
                                    qaw.Move((double)rightShift, 0d, true);
                                    break;
                            }
                            break;
                    }
                }
            }

            if (qaw.EndsWithBreak())
            {
                // A resume point is set only when more rows follow; on the last row, only the
                // Breaked state is recorded.
                if (currentRowIndex < GetRows().RowCount() - 1)
                {
                    eic = new ColumnSplitState(GetRows(), currentRowIndex + 1);
                }
                eib = LayoutState.Breaked;
                ApplyTextWrapping(qaw);
            }
            return;
        }

        // Nothing is split when no rows have been placed yet or the table is a frame.
        if (DocumentLayout.GetChildren().Count <= 0 || table == null || table.IsFrame)
        {
            return;
        }

        if (GetPendingCells().Count > 0)
        {
            // Pending cells are copied to a list first, so the pending collection is not being
            // enumerated while each cell is adjusted.
            List<LayoutElement> wrapped = new List<LayoutElement>();
            foreach (LayoutElement element in GetPendingCells().Values)
            {
                wrapped.Add(element);
            }
            foreach (LayoutElement element in wrapped)
            {
                AdjustCellForTextDirection(element);
            }
            wrapped.Clear();
        }

        // A wrapped table that must not break restarts from row 0 as not fitted the first time. If
        // it is already marked split, the state is reset to Unknown instead.
        if (table.TableFormat.WrapTextAround && table.DontBreakWrappedTables)
        {
            if (table.IsSplitted)
            {
                eib = LayoutState.Unknown;
                return;
            }
            eic = new ColumnSplitState(GetRows(), 0);
            eib = LayoutState.NotFitted;
            table.IsSplitted = true;
            return;
        }

        // Otherwise the table splits before the failed row, after stepping back over preceding
        // keep-with-next rows so they move with it.
        int lastRowIndex = currentRowIndex;
        AdjustRowCountForKeepWithNext(CurrentTable, ref currentRowIndex);
        for (int removed = lastRowIndex - currentRowIndex; removed > 0; removed--)
        {
            DocumentLayout.GetChildren().RemoveAt(DocumentLayout.GetChildren().Count - 1);
        }
        GetTable().IsSplitted = true;
        eic = new ColumnSplitState(GetRows(), currentRowIndex + 1);
        eib = LayoutState.Splitted;
        ApplyTextWrapping(qaw);
    }

    /// <summary>
    /// Walks the element tree depth-first. Text boxes and pictures placed behind or in front of
    /// text are removed from the active page item, and their own children are not visited; every
    /// other child is searched recursively.
    /// </summary>
    private void ApplyTextWrapping(LayoutElement element)
    {
        if (element == null)
        {
            return;
        }

        foreach (LayoutElement child in element.GetChildren())
        {
            bool floating = false;

            Table textBox = child.GetEntity() as Table;
            if (textBox != null && textBox.IsTextBox)
            {
                TextWrappingStyle style = textBox.TextBoxFormat.TextWrappingStyle;
                floating = style == TextWrappingStyle.Behind || style == TextWrappingStyle.InFrontOfText;
            }

            if (!floating)
            {
                DocPicture picture = child.GetEntity() as DocPicture;
                if (picture != null)
                {
                    floating = picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                        || picture.TextWrappingStyle == TextWrappingStyle.Behind;
                }
            }

            if (floating)
            {
                // The item is taken off both floating lists of the page (behind and in front).
                eje().GetActiveItem().RemovePending(child);
                eje().GetActiveItem().Detach(child);
            }
            else
            {
                ApplyTextWrapping(child);
            }
        }
    }

    /// <summary>
    /// True when the first slice belongs to a table cell and either starts at index 0 of a
    /// keep-with-next paragraph, or has no container while a later slice starts such a paragraph
    /// and the cell's first paragraph keeps with next.
    /// </summary>
    private bool HasKeepWithNext(LayoutSlice[] slices)
    {
        if (slices == null || slices.Length <= 0)
        {
            return false;
        }

        LayoutSlice first = slices[0];
        if (first == null || !(first.Parent is TableCell))
        {
            return false;
        }

        if (first.Container == null && HasParagraphItems(slices))
        {
            TableCell cell = first.Parent as TableCell;
            if (cell.Paragraphs.Count > 0 && cell.Paragraphs[0].Format.KeepFollow)
            {
                return true;
            }
        }

        if (first.StartIndex != 0)
        {
            return false;
        }

        Paragraph paragraph = first.Container as Paragraph;
        return paragraph != null && paragraph.Format.KeepFollow;
    }

    /// <summary>
    /// Skips the first slice and looks for any later cell slice that starts at index 0 of a
    /// keep-with-next paragraph.
    /// </summary>
    private bool HasParagraphItems(LayoutSlice[] slices)
    {
        for (int i = 1; i < slices.Length; i++)
        {
            LayoutSlice slice = slices[i];
            if (slice == null || !(slice.Parent is TableCell) || slice.StartIndex != 0)
            {
                continue;
            }

            Paragraph paragraph = slice.Container as Paragraph;
            if (paragraph != null && paragraph.Format.KeepFollow)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decrements rowIndex once for each directly preceding row whose first cell's first paragraph
    /// keeps with next. It stops at row 0 or at the first row without that flag, and leaves indexes
    /// below 1 or above the row count unchanged.
    /// </summary>
    private void AdjustRowCountForKeepWithNext(Table table, ref int rowIndex)
    {
        if (rowIndex < 1 || table.Rows.Count < rowIndex)
        {
            return;
        }

        for (int i = rowIndex - 1; i > -1; i--)
        {
            TableRow row = table.Rows[i];
            if (row.Cells.Count <= 0
                || row.Cells[0].Paragraphs.Count <= 0
                || !row.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                return;
            }
            rowIndex = rowIndex - 1;
        }
    }

    /// <summary>
    /// Follows the last child at each level down to the deepest last leaf, and reports true only
    /// when that leaf is a page-type Break.
    /// </summary>
    private bool EndsWithPageBreak(LayoutElement element)
    {
        if (element == null)
        {
            return false;
        }

        LayoutElement last = element;
        while (last.GetChildren().Count > 0)
        {
            last = last.GetChildren()[last.GetChildren().Count - 1];
        }

        if (last == null || !(last.GetEntity() is Break))
        {
            return false;
        }

        return (last.GetEntity() as Break).BreakType == BreakType.PageBreak;
    }
}
