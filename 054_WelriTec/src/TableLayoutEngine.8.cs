/*
 * Lays out table rows: it re-lays a repeated header row, works out a row's height from its cells,
 * and sizes and places each cell's width. SplitRowTextRanges, ComputeRowHeight and ApplyCellWidths
 * all work on the shared LayoutContext item, whose children are the cell items of the current row.
 * LayoutAllRows sizes one cell with ApplyCellWidths before LayoutRow lays it out. The fields
 * headerRepeatCount, layoutHeaderCount, currentCellIndex, cellIndexOffset and isSplitting carry
 * state between calls. FindCellIndexAtOffset and FindColumnIndexByX turn horizontal offsets into
 * cell or section column indexes.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase2
{
    /// <summary>
    /// Acts only on header rows, and only when the header info is valid. Note that the rebuilt
    /// layout item wraps the row at GetRowIndex(), not the row argument.
    /// </summary>
    private void SplitRowTextRanges(TableRow row)
    {
        if (!row.IsHeader || !GetHeaderInfo().IsHeaderValid)
        {
            return;
        }

        // Each call counts one repeat. When the count catches up with layoutHeaderCount,
        // layoutHeaderCount moves one ahead and this call lays nothing out.
        headerRepeatCount++;
        if (layoutHeaderCount == headerRepeatCount)
        {
            layoutHeaderCount++;
            return;
        }

        // The new item starts at the top-left of the client bounds with zero size, so the later
        // cell and row layout sets its real extent.
        LayoutContext = new LayoutItem(GetTable().GetRow(GetRowIndex()));
        LayoutContext.SetBounds(new RectangleF(LayoutHelper.GetClientBounds().Location, default(SizeF)));

        TableRow layoutRow = LayoutContext.GetElement() as TableRow;
        for (int cellIndex = 0; cellIndex < layoutRow.Cells.Count; cellIndex++)
        {
            for (int itemIndex = 0; itemIndex < layoutRow.Cells[cellIndex].Items.Count; itemIndex++)
            {
                if (!(layoutRow.Cells[cellIndex].Items[itemIndex] is Paragraph))
                {
                    continue;
                }

                Paragraph paragraph = layoutRow.Cells[cellIndex].Items[itemIndex] as Paragraph;
                if (paragraph == null)
                {
                    continue;
                }

                for (int i = 0; i < paragraph.Items.Count; i++)
                {
                    if (paragraph.Items[i] is TextRange)
                    {
                        TextRange textRange = paragraph.Items[i] as TextRange;
                        // Copying Text into TextToSplit resets each text range's split text, so
                        // the relayout starts from the full text of every paragraph in every cell.
                        textRange.TextToSplit = textRange.Text;
                    }
                }
            }
        }

        // Cells are laid out before rows, and currentCellIndex is reset to -1 afterwards so no
        // cell counts as current.
        LayoutRowCells();
        LayoutRows();
        currentCellIndex = -1;

        // isSplitting stays as it is while the next sibling is another header row, and is cleared
        // only after the last header row.
        if (row.NextSibling is TableRow && (row.NextSibling as TableRow).IsHeader)
        {
            return;
        }

        isSplitting = false;
    }

    /// <summary>
    /// Starts from LayoutContext's current bounds and raises the height for spanned or pending
    /// cells from rowHeights. It then chooses the final height by fixed, continued or other cases
    /// and writes the bounds back.
    /// </summary>
    private void ComputeRowHeight()
    {
        double maxMargins = 0d;
        double maxTopPadding = 0d;
        double maxBottomPadding = 0d;
        RectangleF bounds = LayoutContext.GetBounds();
        CellContext rowContext = LayoutContext.GetElement().GetLayoutInfo() as CellContext;

        for (int i = 0; i < LayoutContext.GetChildren().Count; i++)
        {
            LayoutItem child = LayoutContext.GetChildren().GetItem(i);
            CellContext cellContext = child.GetElement().GetLayoutInfo() as CellContext;
            // Every child overwrites the row's split state, so after the loop the row holds the
            // last cell's state.
            rowContext.SetSplitState(cellContext.GetSplitState());
            bool isRowSpanned = cellContext.IsRowSpanned();
            bool nextIsRowSpanned = false;

            // Each maximum is taken on its own, so top and bottom padding can come from different
            // cells. Example: a cell with paddings 2/1 and another with 1/3 give 2 and 3.
            maxMargins = Math.Max(maxMargins, child.GetElement().GetLayoutInfo().GetMargins().GetTop() + child.GetElement().GetLayoutInfo().GetMargins().GetBottom());
            maxTopPadding = Math.Max(maxTopPadding, child.GetElement().GetLayoutInfo().GetPaddings().GetTop());
            maxBottomPadding = Math.Max(maxBottomPadding, child.GetElement().GetLayoutInfo().GetPaddings().GetBottom());

            // On the last row there is no next row, so nextIsRowSpanned stays false.
            if (GetRowIndex() != GetTable().GetRowCount() - 1)
            {
                int nextCellIndex = FindCellIndexAtOffset(GetRowIndex(), i);
                BodyElement nextCell = GetTable().GetCell(GetRowIndex() + 1, nextCellIndex);
                if (nextCell != null)
                {
                    nextIsRowSpanned = (((LayoutItem2)nextCell).GetLayoutInfo() as CellContext).IsRowSpanned();
                }
            }

            // A spanned or pending cell applies its stored height only when the cell below does
            // not continue the span, or when the status is Split. Math.Max means this step only
            // ever grows the height.
            if ((isRowSpanned || cellContext.IsHeightPending()) && (!nextIsRowSpanned || layoutStatus == LayoutStatus.Split))
            {
                int heightIndex = i;
                // After the first row, when GeometryHelper has children, the rowHeights slot is
                // found by the cell's X position instead of its position in the row.
                if (GetRowIndex() > 0 && GeometryHelper.GetChildren().Count > 0)
                {
                    heightIndex = FindRowAtPosition(child.GetBounds().X, i);
                }
                bounds.Height = (float)Math.Max(rowHeights[heightIndex], (double)bounds.Height);
            }
        }

        // A fixed height is used as is; otherwise the maxima are added. Example: a height of 20
        // with margins 4, top padding 2 and bottom padding 3 gives 29.
        double contentHeight;
        if (rowContext.HasFixedHeight())
        {
            contentHeight = rowContext.GetHeight();
        }
        else
        {
            contentHeight = rowContext.GetHeight() + (float)maxMargins + (float)maxTopPadding + (float)maxBottomPadding;
        }

        // The width is replaced only when the client width is positive.
        if (LayoutHelper.GetClientBounds().Width > 0f)
        {
            bounds.Width = LayoutHelper.GetClientBounds().Width;
        }

        // A positive fixed height wins outright, even over a larger height gathered from spanned
        // cells.
        if (rowContext.HasFixedHeight() && contentHeight > 0d)
        {
            bounds.Height = (float)contentHeight;
        }
        else if (rowContext.IsContinued())
        {
            // A continued row with zero height gets contentHeight plus the measured height of a
            // string from BookmarkStart.b, using the break-character font of the first cell's last
            // paragraph. Compatibility mode measures with MeasureString and GetFont, and other
            // modes use MeasureText.
            if (rowContext.GetHeight() != 0d)
            {
                bounds.Height = (float)contentHeight;
            }
            else
            {
                float textHeight;
                if (GetRenderer().IsCompatibilityMode())
                {
                    SizeF measured = GetRenderer().MeasureString(BookmarkStart.b("", 14), GetRenderer().GetFont(table.Rows[GetRowIndex()].Cells[0].LastParagraph.BreakCharacterFormat), (StringFormat)null);
                    textHeight = measured.Height;
                }
                else
                {
                    SizeF measured = GetRenderer().MeasureText(BookmarkStart.b("", 14), table.Rows[GetRowIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null);
                    textHeight = measured.Height;
                }
                bounds.Height = (float)contentHeight + textHeight;
            }
        }
        else
        {
            bool hasContinuedCell = false;
            for (int i = 0; i < LayoutContext.GetChildren().Count; i++)
            {
                if (LayoutContext.GetChildren().GetItem(i).GetElement().GetLayoutInfo().IsContinued())
                {
                    hasContinuedCell = true;
                    break;
                }
            }

            // If no cell is continued, the larger of the gathered height and contentHeight is
            // kept.
            if (!hasContinuedCell)
            {
                bounds.Height = (float)Math.Max((double)bounds.Height, contentHeight);
            }
            else
            {
                // If any cell is continued, the gathered height is discarded. The row takes the
                // tallest cell that is neither continued nor vertically merged, or contentHeight
                // if that is larger.
                float maxCellHeight = 0f;
                for (int i = 0; i < LayoutContext.GetChildren().Count; i++)
                {
                    float cellHeight = LayoutContext.GetChildren().GetItem(i).GetBounds().Height;
                    LayoutItem2 element = LayoutContext.GetChildren().GetItem(i).GetElement();

                    TableCell cell;
                    // The element is either the cell itself or a LayoutNode owned by the cell;
                    // anything else gives null and is skipped.
                    if (element is TableCell)
                    {
                        cell = element as TableCell;
                    }
                    else if (element is LayoutNode && (element as LayoutNode).GetOwner() is TableCell)
                    {
                        cell = (element as LayoutNode).GetOwner() as TableCell;
                    }
                    else
                    {
                        cell = null;
                    }

                    if (!element.GetLayoutInfo().IsContinued() && maxCellHeight < cellHeight && cell != null && cell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        maxCellHeight = cellHeight;
                    }
                }
                bounds.Height = (float)Math.Max((double)maxCellHeight, contentHeight);
            }

            // A table in a fit-to-text text box overrides the height with the LayoutMetrics height
            // plus the box's bottom internal margin.
            if (table.TextBoxFormat != null && table.TextBoxFormat.IsFitShapeToText)
            {
                bounds.Height = LayoutMetrics.GetBounds().Height + table.TextBoxFormat.InternalMargin.Bottom;
            }
        }

        LayoutContext.SetBounds(bounds);
    }

    /// <summary>
    /// Requires a row after rowIndex. It sums the LayoutWidth of the cells left of cellIndex, then
    /// adds up widths in the next row until Compare with tolerance 0.5 ranks the offset below the
    /// running total. Example: widths 50,50 with cellIndex 1 give offset 50; next-row widths 30,40
    /// give totals 30 then 70, so index 1 is returned.
    /// </summary>
    private int FindCellIndexAtOffset(int rowIndex, int cellIndex)
    {
        Table layoutTable = GetTable() as Table;

        float offset = 0f;
        for (int i = 0; i < cellIndex; i++)
        {
            offset += layoutTable.Rows[rowIndex].Cells[i].LayoutWidth;
        }

        float nextOffset = 0f;
        for (int i = 0; i < layoutTable.Rows[rowIndex + 1].Cells.Count; i++)
        {
            nextOffset += layoutTable.Rows[rowIndex + 1].Cells[i].LayoutWidth;
            if (FloatComparer.Compare(offset, nextOffset, 0.5f) < 0)
            {
                return i;
            }
            // An exact match on a cell boundary picks the following cell, or the last cell at the
            // row's end; 0 is returned when nothing matches.
            if (offset == nextOffset)
            {
                if (i == layoutTable.Rows[rowIndex + 1].Cells.Count - 1)
                {
                    return i;
                }
                return i + 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sizes and lays out the single child at index; indexes past the last child are ignored.
    /// </summary>
    private void LayoutAllRows(int index)
    {
        if (index < LayoutContext.GetChildren().Count)
        {
            ApplyCellWidths(index);
            LayoutRow(index);
        }
    }

    private void ApplyCellWidths(int index)
    {
        LayoutItem item = LayoutContext.GetChildren().GetItem(index);

        TableCell cell;
        if (item.GetElement() is TableCell)
        {
            cell = item.GetElement() as TableCell;
        }
        else if (item.GetElement() is LayoutNode && (item.GetElement() as LayoutNode).GetOwner() is TableCell)
        {
            cell = (item.GetElement() as LayoutNode).GetOwner() as TableCell;
        }
        else
        {
            cell = null;
        }

        RectangleF bounds = item.GetBounds();
        // currentCellIndex keeps the unshifted index, while cellIndexOffset shifts only the index
        // checked against columnWidths. Example: index 2 with offset 1 checks 3, but GetCellWidth
        // still uses 2.
        currentCellIndex = index;
        if (cellIndexOffset > 0)
        {
            index += cellIndexOffset;
        }

        // Inside columnWidths, the width is the cell width plus the merged width. Past it, only
        // the last column gets the plain cell width, and other cells keep their existing width.
        if (index < columnWidths.Length)
        {
            bounds.Width = (float)(GetCellWidth(GetRowIndex(), currentCellIndex) + MeasureMergedCellWidth());
        }
        else if (index - cellIndexOffset == columnWidths.Length - 1)
        {
            bounds.Width = GetCellWidth(GetRowIndex(), currentCellIndex);
        }

        if (cell != null)
        {
            float layoutWidth = cell.LayoutWidth;
            // A width wider than LayoutWidth snaps back unless the text direction is TopToBottom
            // or TopToBottomRotated and the overshoot exceeds 0.5. Example: with LayoutWidth 100,
            // a width of 100.4 becomes 100, while 102 with TopToBottom stays 102.
            if (bounds.Width > layoutWidth)
            {
                TextDirection direction = cell.CellFormat.TextDirection;
                bool isHorizontal = direction == TextDirection.TopToBottom || direction == TextDirection.TopToBottomRotated;
                if (!isHorizontal || bounds.Width - layoutWidth <= 0.5)
                {
                    bounds.Width = layoutWidth;
                }
            }

            // Cells spanning several columns always take LayoutWidth. LayoutNode items take it
            // when narrower, or when wider with a column span.
            if (cell.Colspan > 1 && bounds.Width != layoutWidth)
            {
                bounds.Width = layoutWidth;
            }
            else if (item.GetElement() is LayoutNode && (bounds.Width < layoutWidth || (bounds.Width > layoutWidth && cell.Colspan > 1)))
            {
                bounds.Width = layoutWidth;
            }
        }

        // A zero width falls back to the sum of horizontal margins and paddings.
        if (bounds.Width == 0f)
        {
            bounds.Width = (float)(item.GetElement().GetLayoutInfo().GetMargins().GetLeft() + item.GetElement().GetLayoutInfo().GetMargins().GetRight() + item.GetElement().GetLayoutInfo().GetPaddings().GetLeft() + item.GetElement().GetLayoutInfo().GetPaddings().GetRight());
        }

        // Positive cell spacing is removed from both sides. Example: spacing 2 narrows the cell by
        // 4.
        if (table.TableFormat.CellSpacingEx > 0f)
        {
            bounds.Width -= (float)(table.TableFormat.CellSpacingEx * 2f);
        }

        item.SetBounds(bounds);

        RectangleF contentArea = (currentTableCell as PageLayoutItem).GetContentArea();
        // A cell that overruns the current content area is moved only when its table is not
        // absolutely positioned and sits directly in a section body with more than one column.
        if (contentArea.Right < item.GetBounds().Right)
        {
            TableCell ownerCell;
            if (item.GetElement() is TableCell)
            {
                ownerCell = item.GetElement() as TableCell;
            }
            else
            {
                ownerCell = (item.GetElement() as LayoutNode).GetOwner() as TableCell;
            }

            Table ownerTable = ownerCell.OwnerRow.OwnerTable;
            if (!((FloatingObject)ownerTable).GetPositioning().UseAbsolutePosition
                && ownerTable.OwnerTextBody != null
                && ownerTable.OwnerTextBody.OwnerBase is Section)
            {
                Section section = ownerTable.OwnerTextBody.OwnerBase as Section;
                if (section.Columns.Count > 1)
                {
                    int columnIndex = FindColumnIndexByX(section);
                    RectangleF pageArea = (currentTableCell as PageLayoutItem).GetContentArea();
                    // The cell is tagged with a BookmarkStart.b value and moved past the content
                    // area's right edge by the column gap.
                    if (pageArea.Right + section.Columns[columnIndex].Space < item.GetBounds().Right)
                    {
                        item.SetTag(BookmarkStart.b("", 13));
                        item.SetLeft((currentTableCell as PageLayoutItem).GetContentArea().Right + section.Columns[columnIndex].Space);
                    }
                }
            }
        }

        // Any item carrying that tag, including one tagged on an earlier pass, is placed via
        // PlaceTableCells at its right edge minus its horizontal paddings.
        if (item.GetTag() == BookmarkStart.b("", 13))
        {
            PlaceTableCells(item, (float)(item.GetBounds().Right - (item.GetElement().GetLayoutInfo().GetPaddings().GetLeft() + item.GetElement().GetLayoutInfo().GetPaddings().GetRight())));
        }
    }

    /// <summary>
    /// Subtracts the left page margin from the current X, then steps through the columns, adding
    /// each width and gap. Example: margin 72, X 400, columns 200 wide with a gap of 20: 328
    /// exceeds 200, then 328−220=108 fits, so 1 is returned; 0 is returned when no column fits.
    /// </summary>
    private int FindColumnIndexByX(Section section)
    {
        WelriTec.Collections.ColumnCollection columns = section.Columns;
        float offset = 0f;
        for (int i = 0; i < columns.Count; i++)
        {
            RectangleF currentBounds = LayoutHelper.GetCurrentBounds();
            if (currentBounds.X - section.PageSetup.Margins.Left - offset <= columns[i].Width)
            {
                return i;
            }
            offset += columns[i].Width + columns[i].Space;
        }
        return 0;
    }
}
