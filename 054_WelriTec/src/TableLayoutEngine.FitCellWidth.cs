/*
 * Fits the width and height of one laid-out table cell element to its row and column, then keeps
 * the vertical-merge height records in qay and qaz in step. FitCellWidth takes a width from the
 * column layout, caps or forces it to the cell's LayoutWidth, falls back to the sum of ucp and ucq
 * from two parts of the layout info when the width is zero, and removes cell spacing. It also
 * marks elements that run past the current section column. FitCellHeight sizes the element to the
 * row height and then charges that height against the merge-start cell above it through
 * ReduceRemainingHeight or qay[qat]. The remaining helpers walk earlier rows backwards, either
 * laid out or in the model, to find the cell where a vertical merge starts.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableLayoutEngine : LayoutBase
{
    private void FitCellWidth(int index)
    {
        // The same key is passed to ClipboardData.b when the label is set and when it is compared
        // below, so the two calls must keep the same value.
        int stringKey = 3;
        LayoutElement element = qaw.slk()[index];

        // The cell is taken from the element itself or from the parent of a slice, and stays null
        // for any other kind of element.
        TableCell cell;
        if (element.skh() is TableCell)
        {
            cell = element.skh() as TableCell;
        }
        else if (element.skh() is LayoutSlice && (element.skh() as LayoutSlice).Parent is TableCell)
        {
            cell = (element.skh() as LayoutSlice).Parent as TableCell;
        }
        else
        {
            cell = null;
        }

        RectangleF bounds = element.sli();
        // qat keeps the unshifted column index, because index is shifted by qbg next and the later
        // width and qay lookups need the original column.
        qat = index;
        if (qbg > 0)
        {
            index += qbg;
        }

        // If the shifted index is inside qau, the merged width is added to the column width.
        // Otherwise only the last column gets the plain width (when qbg is positive, index - qbg
        // is the original index), and any other case keeps the width already in bounds.
        if (index < qau.Length)
        {
            bounds.Width = (float)(GetCellLayoutWidth(qbt(), qat) + MeasureMergedWidth());
        }
        else if (index - qbg == qau.Length - 1)
        {
            bounds.Width = GetCellLayoutWidth(qbt(), qat);
        }

        if (cell != null)
        {
            float cellWidth = cell.LayoutWidth;
            // Vertical text is snapped back only when the excess is at most 0.5, for example 100.3
            // against a LayoutWidth of 100 becomes 100, while 101 stays 101. Horizontal text is
            // always capped.
            if (bounds.Width > cellWidth)
            {
                if (cell.CellFormat.TextDirection == TextDirection.TopToBottom
                    || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
                {
                    if (bounds.Width - cellWidth <= 0.5)
                    {
                        bounds.Width = cellWidth;
                    }
                }
                else
                {
                    bounds.Width = cellWidth;
                }
            }

            // Spanning cells are forced to exactly LayoutWidth in both directions, and a narrower
            // slice is widened to it.
            if (cell.GridSpan > 1 && bounds.Width != cellWidth)
            {
                bounds.Width = cellWidth;
            }
            else if (element.skh() is LayoutSlice
                && (bounds.Width < cellWidth || (bounds.Width > cellWidth && cell.GridSpan > 1)))
            {
                bounds.Width = cellWidth;
            }
        }

        // A zero width falls back to the sum of ucp and ucq from both parts of the layout info, so
        // the element never ends up with no width.
        if (bounds.Width == 0f)
        {
            bounds.Width = (float)((element.skh().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucp()
                + (element.skh().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucq()
                + (element.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucp()
                + (element.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucq());
        }

        // Spacing is taken from both sides, so a CellSpacing of 2 narrows the cell by 4.
        if (qbe.TableFormat.CellSpacing > 0f)
        {
            bounds.Width -= qbe.TableFormat.CellSpacing * 2f;
        }

        element.skf(bounds);
        RectangleF columnArea = (LayoutContext as SectionLayouter).LastBounds;
        // Overflow is only handled for tables that are not absolutely positioned, sit in a section
        // body and have more than one column. The cast on the next line assumes the element is a
        // cell or a slice.
        if (columnArea.Right < element.sli().Right)
        {
            TableCell ownerCell = element.skh() is TableCell
                ? element.skh() as TableCell
                : (element.skh() as LayoutSlice).Parent as TableCell;

            if (!((ITableModel)ownerCell.OwnerRow.OwnerTable).Layout().UseAbsolutePosition
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section)
            {
                Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
                if (section.Columns.Count > 1)
                {
                    int columnIndex = GetCurrentColumnIndex(section);
                    RectangleF currentColumnArea = (LayoutContext as SectionLayouter).LastBounds;
                    // When the right edge passes the column's right side plus its gap, the element
                    // is labelled and its RightEdge is clamped to that limit.
                    if (currentColumnArea.Right + section.Columns[columnIndex].Space < element.sli().Right)
                    {
                        element.Label = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
                        RectangleF area = (LayoutContext as SectionLayouter).LastBounds;
                        element.RightEdge = area.Right + section.Columns[columnIndex].Space;
                    }
                }
            }
        }

        // Labelled elements have their text boxes laid out against the right edge minus that
        // side's ucp and ucq.
        if (element.Label == Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
        {
            RectangleF elementBounds = element.sli();
            LayoutTextBoxes(element, (float)(elementBounds.Right
                - ((element.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucp()
                    + (element.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucq())));
        }
    }

    /// <summary>
    /// Returns the first column whose width covers the area's X, measured from the left margin
    /// after the widths and gaps of earlier columns. With a margin of 72, columns 200 wide with
    /// gaps of 20, and X at 350: 278 is more than 200, the offset becomes 220, and 58 fits, so the
    /// result is 1. The result defaults to 0.
    /// </summary>
    private int GetCurrentColumnIndex(Section section)
    {
        ColumnCollection columns = section.Columns;
        int columnIndex = 0;
        float offset = 0f;
        for (int i = 0; i < columns.Count; i++)
        {
            RectangleF area = LayoutMetrics.hva();
            if (area.X - section.PageSetup.Margins.Left - offset <= columns[i].Width)
            {
                columnIndex = i;
                break;
            }

            offset += columns[i].Width + columns[i].Space;
        }

        return columnIndex;
    }

    private void FitCellHeight(int index)
    {
        LayoutElement element = qaw.slk()[index];
        RectangleF bounds = element.sli();
        RectangleF pageBounds = qaw.sli();
        bool verticalMerge = (element.skh().GetLayoutInfo() as CellLayout).IsVerticalMergeContinue;

        if (qbt() != qbs().RowCount() - 1)
        {
            IIndexedCollection nextCell = qbs().GetCell(qbt() + 1, index);
            if (nextCell != null)
            {
                _ = (nextCell.GetLayoutInfo() as CellLayout).IsVerticalMergeContinue;
            }
        }

        // The first time this runs with qbh set, a continuing merge cell is treated as not merged,
        // and qbj records that this has happened.
        if (qbh && !qbj)
        {
            verticalMerge = false;
            qbj = true;
        }

        if (verticalMerge)
        {
            ApplyVerticalMerge(index);
        }

        float spacing = 0f;
        if (qbe.TableFormat.CellSpacing > 0f)
        {
            spacing = qbe.TableFormat.CellSpacing * 2f;
        }

        // Height is the row height minus spacing. Rows other than the last also lose ucs minus the
        // spacing.
        bounds.Height = pageBounds.Height - spacing;
        if (qbt() != qbe.Rows.Count - 1)
        {
            bounds.Height -= (float)((element.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucs() - spacing);
        }

        // Without cell spacing a cell is never shorter than its row, so this undoes any shrink
        // from the step above.
        if (bounds.Height < pageBounds.Height && qbe.TableFormat.CellSpacing <= 0f)
        {
            bounds.Height = pageBounds.Height;
        }

        element.skf(bounds);

        // A cell below the first row that does not start a merge charges its row height to the
        // merge-start cell above it. A merge-start cell instead reduces its own record, clamped at
        // 0, so 30 minus 50 gives 0.
        if (qbt() > 0 && DocumentLayout.slk().Count > 0 && !(element.skh().GetLayoutInfo() as CellLayout).IsVerticalMergeStart)
        {
            RectangleF elementBounds = element.sli();
            ReduceRemainingHeight(elementBounds.X, pageBounds.Height);
        }
        else if ((element.skh().GetLayoutInfo() as CellLayout).IsVerticalMergeStart)
        {
            double remaining = qay[qat] - pageBounds.Height;
            qay[qat] = remaining > 0d ? remaining : 0d;
        }

        // A split row with content in its first child is split at the page bottom.
        if (element.slk()[0].slk().Count > 0 && (qaw.skh().GetLayoutInfo() as CellLayoutInfo).IsSplit())
        {
            SplitRowAtPageBottom(element);
        }
    }

    /// <summary>
    /// Only continuing merge cells are handled. The loop walks up through continuing rows and
    /// shortens the laid-out merge-start cell by this cell's height.
    /// </summary>
    private void ShrinkMergedCellsAbove(int index)
    {
        int rowIndex = qbt() - 1;
        LayoutElement element = qaw.slk()[index];
        RectangleF bounds = element.sli();
        bool verticalMerge = (element.skh().GetLayoutInfo() as CellLayout).IsVerticalMergeContinue;
        bool continued = false;
        bool mergeStart = false;

        if (!verticalMerge || rowIndex == qbs().RowCount() - 1)
        {
            return;
        }

        float height = bounds.Height;
        do
        {
            IIndexedCollection cell = qbs().GetCell(rowIndex, index);
            mergeStart = (cell.GetLayoutInfo() as CellLayout).IsVerticalMergeStart;
            continued = (cell.GetLayoutInfo() as CellLayout).IsVerticalMergeContinue;
            if (continued)
            {
                rowIndex--;
            }

            if (mergeStart && DocumentLayout.slk().Count > rowIndex)
            {
                RectangleF rowBounds = DocumentLayout.slk()[rowIndex].slk()[index].sli();
                DocumentLayout.slk()[rowIndex].slk()[index].skf(new RectangleF(rowBounds.Location, new SizeF(rowBounds.Width, rowBounds.Height - height)));
            }
        }
        while (continued);
    }

    /// <summary>
    /// Scans laid-out rows from the last one back, looking at the first cell whose X is at least x.
    /// A merge start returns its column only if qaz records this row for it. A cell outside any
    /// merge returns defaultColumn, and a continuing cell moves the scan to the row above.
    /// </summary>
    private int FindLayoutMergeColumn(float x, int defaultColumn)
    {
        for (int row = DocumentLayout.slk().Count - 1; row >= 0; row--)
        {
            for (int column = 0; column < DocumentLayout.slk()[row].slk().Count; column++)
            {
                RectangleF cellBounds = DocumentLayout.slk()[row].slk()[column].sli();
                if (x <= cellBounds.X)
                {
                    if ((DocumentLayout.slk()[row].slk()[column].skh().GetLayoutInfo() as CellLayout).IsVerticalMergeStart)
                    {
                        return qaz[column] != row ? defaultColumn : column;
                    }

                    if (!(DocumentLayout.slk()[row].slk()[column].skh().GetLayoutInfo() as CellLayout).IsVerticalMergeContinue)
                    {
                        return defaultColumn;
                    }

                    break;
                }
            }
        }

        return defaultColumn;
    }

    /// <summary>
    /// Looks through model rows above the current one for a merge-start cell whose content left
    /// equals x exactly, and returns its column.
    /// </summary>
    private int FindRowMergeColumn(float x, int defaultColumn)
    {
        for (int row = qbt() - 1; row >= 0; row--)
        {
            for (int column = 0; column < qbe.Rows[row].Cells.Count; column++)
            {
                float cellX = (qbe.Rows[row].Cells[column].aec as CellLayout).GetContentLeft();
                if (x == cellX && (qbe.Rows[row].Cells[column].aec as CellLayout).IsVerticalMergeStart)
                {
                    return column;
                }
            }
        }

        return defaultColumn;
    }

    /// <summary>
    /// Walks up the rows and returns the LayoutWidth of the first cell in this column that starts a
    /// vertical merge. It returns the given width when a row has too few cells or no start is
    /// found.
    /// </summary>
    private float GetMergeStartWidth(int rowIndex, int columnIndex, float width)
    {
        for (int row = rowIndex - 1; row >= 0; row--)
        {
            TableRow tableRow = qbe.Rows[row];
            if (columnIndex >= tableRow.Cells.Count)
            {
                return width;
            }

            TableCell cell = tableRow.Cells[columnIndex];
            if (cell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                return cell.LayoutWidth;
            }
        }

        return width;
    }

    /// <summary>
    /// Uses the same backward scan as FindLayoutMergeColumn. It takes height from the matching
    /// start's remaining record, clamped at 0, and stops at the first cell outside any merge.
    /// </summary>
    private void ReduceRemainingHeight(float x, float height)
    {
        for (int row = DocumentLayout.slk().Count - 1; row >= 0; row--)
        {
            for (int column = 0; column < DocumentLayout.slk()[row].slk().Count; column++)
            {
                RectangleF cellBounds = DocumentLayout.slk()[row].slk()[column].sli();
                if (x <= cellBounds.X)
                {
                    if ((DocumentLayout.slk()[row].slk()[column].skh().GetLayoutInfo() as CellLayout).IsVerticalMergeStart)
                    {
                        if (qaz[column] == row)
                        {
                            double remaining = qay[column] - height;
                            qay[column] = remaining > 0d ? remaining : 0d;
                            return;
                        }
                    }
                    else if (!(DocumentLayout.slk()[row].slk()[column].skh().GetLayoutInfo() as CellLayout).IsVerticalMergeContinue)
                    {
                        return;
                    }

                    break;
                }
            }
        }
    }
}
