/*
 * Works out and applies widths for table cells during layout, and places and clips cell content.
 * MeasureTableWidth builds a TableLayout2 grid with one CellGrid per table row and one Cell per
 * table cell. Narrow cells are sized from their content: nested tables are measured recursively,
 * and text boxes, pictures and measured text are added in. It then writes the resolved column
 * widths back into the table and the shared CellsWidth and returns the grid's total width.
 * FitCellBounds adjusts a rectangle and then lays it out, CopyRowCells lays out one cell into
 * cellBlock with a continuation pass on page overflow, and ApplyColumnWidths trims nested tables
 * that extend past a given x position.
 */
using System;
using System.Drawing;
using System.Resources;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using sl = Spire.CompoundFile.Doc.ClipboardData;

internal partial class TableCellLayout : LayoutBase
{
    /// <summary>
    /// Returns 0 when the table's LayoutWidth is 11 or less, and A_1 unchanged when the shortcut
    /// below applies; otherwise it returns the total width of the grid it builds.
    /// </summary>
    private float MeasureTableWidth(WelriTec.Table A_0, float A_1)
    {
        if (A_0.LayoutWidth <= 11f)
        {
            return 0;
        }
        // Only the first cell of the first row decides this shortcut for the whole table, so the
        // indexing needs at least one row that has a cell.
        if (A_0.Rows[0].Cells[0].WidthType == WelriTec.FtsWidth.Percentage)
        {
            return A_1;
        }
        // Both paddings are read once here and shared by every cell of every row in the loops
        // below.
        float paddingLeft = A_0.TableFormat.Paddings.Left;
        float paddingRight = A_0.TableFormat.Paddings.Right;
        // The layout is disposed when this block is left, after TotalWidth has been read.
        using (TableLayout2 layout = new TableLayout2())
        {
            int rowIndex = 0;
            int rowCount = A_0.Rows.Count;
            for (; rowIndex < rowCount; rowIndex++)
            {
                CellGrid grid = new CellGrid(layout);
                WelriTec.TableRow row = A_0.Rows[rowIndex];
                // gridIndex is the grid column where the current cell starts; only the
                // content-sizing path below updates it.
                int gridIndex = 0;
                int cellIndex = 0;
                int cellCount = row.Cells.Count;
                for (; cellIndex < cellCount; cellIndex++)
                {
                    WelriTec.TableCell tableCell = row.Cells[cellIndex];
                    // minWidth is the sum of both paddings but at least 10: paddings of 3 and 4
                    // give 10, paddings of 6 and 7 give 13.
                    float minWidth = paddingRight + paddingLeft < 10f ? 10f : paddingRight + paddingLeft;
                    Cell cell = new Cell(grid);
                    if (tableCell.WidthType != WelriTec.FtsWidth.Percentage)
                    {
                        cell.SetWidth(tableCell.LayoutWidth);
                    }
                    else
                    {
                        float tableWidth = A_0.LayoutWidth;
                        // When the table's preferred width is itself a percentage, GetTableWidth
                        // replaces LayoutWidth as the base; for a base of 400 and Scaling 25 the
                        // cell gets 100.
                        if (A_0.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
                        {
                            tableWidth = A_0.GetTableWidth();
                        }
                        cell.SetWidth(tableWidth * tableCell.Scaling / 100f);
                    }
                    cell.SetHorizontalMerge(tableCell.CellFormat.HorizontalMerge);
                    cell.SetGridSpan(tableCell.GridSpan);
                    // Cells wider than minWidth, or with no paragraphs, keep the width set above
                    // and skip content measurement, and no grid index is set for them.
                    if (tableCell.LayoutWidth > minWidth || tableCell.Paragraphs.Count <= 0)
                    {
                        grid.SetCell(cellIndex, cell);
                        continue;
                    }
                    // contentWidth keeps adding across all paragraphs of the cell, and maxWidth
                    // takes the largest running total seen after each paragraph.
                    float contentWidth = 0f;
                    float maxWidth = 0f;
                    float width;
                    // If the first paragraph has no items, nothing is measured and the cell gets
                    // width 2.
                    if (tableCell.Paragraphs[0].Items.Count > 0)
                    {
                        int paragraphIndex = 0;
                        for (; paragraphIndex < tableCell.Paragraphs.Count; paragraphIndex++)
                        {
                            foreach (object item in tableCell.Paragraphs[paragraphIndex].Items)
                            {
                                if (item is WelriTec.Table)
                                {
                                    // A nested table is measured with the same A_1 fallback, and
                                    // this can write widths into that nested table.
                                    contentWidth += this.MeasureTableWidth(item as WelriTec.Table, A_1);
                                    continue;
                                }
                                if (item is WelriTec.Fields.TextBox)
                                {
                                    contentWidth += (item as WelriTec.Fields.TextBox).Format.Width;
                                    continue;
                                }
                                if (item is WelriTec.Fields.DocPicture)
                                {
                                    contentWidth += (item as WelriTec.Fields.DocPicture).Width;
                                    continue;
                                }
                                if (item is WelriTec.Fields.TextRange)
                                {
                                    WelriTec.Fields.TextRange textRange = item as WelriTec.Fields.TextRange;
                                    System.Drawing.Font font = this.GetContext().GetFont(textRange.CharacterFormat);
                                    string text = textRange.Text;
                                    SizeF textSize = this.GetContext().MeasureString(text, font, (System.Drawing.StringFormat)null);
                                    // The usable width comes from the first section's page width
                                    // minus its left and right margins, whichever section holds
                                    // the text.
                                    SizeF pageSize = textRange.Document.Sections[0].PageSetup.PageSize;
                                    float availableWidth = pageSize.Width - textRange.Document.Sections[0].PageSetup.Margins.Left - textRange.Document.Sections[0].PageSetup.Margins.Right;
                                    contentWidth += textSize.Width;
                                    // Once the running width exceeds the usable width, it is
                                    // replaced by an equal share per cell: a usable width of 468
                                    // with 4 cells gives 117.
                                    if (contentWidth > availableWidth)
                                    {
                                        contentWidth = availableWidth / row.Cells.Count;
                                    }
                                    continue;
                                }
                            }
                            maxWidth = Math.Max(maxWidth, contentWidth);
                        }
                    }
                    // Item types other than the four above add nothing, so a cell holding only
                    // such items also ends with width 2.
                    if (maxWidth == 0f)
                    {
                        width = 2f;
                    }
                    else
                    {
                        // Paddings of 1 or less become 5.5 each, so content of 40 with zero
                        // paddings gives 51. Because these variables are shared, the new values
                        // also raise minWidth for later cells.
                        paddingLeft = paddingLeft <= 1f ? 5.5f : paddingLeft;
                        paddingRight = paddingRight <= 1f ? 5.5f : paddingRight;
                        width = maxWidth + paddingLeft + paddingRight;
                    }
                    cell.SetWidth(width);
                    cell.SetHorizontalMerge(row.Cells[cellIndex].CellFormat.HorizontalMerge);
                    cell.SetGridSpan(row.Cells[cellIndex].GridSpan);
                    // The start column moves on by the previous cell's span when that span is
                    // above 1, otherwise by one for every cell after the first: a previous
                    // GridSpan of 3 moves it from 0 to 3.
                    if (cellIndex - 1 >= 0 && row.Cells[cellIndex - 1].GridSpan > 1)
                    {
                        gridIndex += row.Cells[cellIndex - 1].GridSpan;
                    }
                    else if (cellIndex != 0)
                    {
                        gridIndex++;
                    }
                    cell.SetGridIndex(gridIndex);
                    grid.SetCell(cellIndex, cell);
                }
                // A row whose grid has no cells is not added, so RowCount then falls short of the
                // table's row count and the write-back below is skipped.
                if (grid.CellCount() > 0)
                {
                    layout.UpdateRow(rowIndex, grid);
                }
            }
            if (layout.RowCount() > 0 && layout.RowCount() == A_0.Rows.Count)
            {
                int layoutRowIndex = 0;
                for (; layoutRowIndex < layout.RowCount(); layoutRowIndex++)
                {
                    CellGrid layoutRow = layout.RowAt(layoutRowIndex);
                    int layoutCellIndex = 0;
                    for (; layoutCellIndex < layoutRow.CellCount(); layoutCellIndex++)
                    {
                        Cell layoutCell = layoutRow.GetCell(layoutCellIndex);
                        float columnWidth = layout.GetColumnWidth(layoutCell.GetGridIndex());
                        // Each cell takes the width of the grid column at its start index and
                        // becomes a fixed point width, so later passes no longer treat it as a
                        // percentage.
                        A_0.Rows[layoutRowIndex].Cells[layoutCellIndex].LayoutWidth = columnWidth;
                        A_0.Rows[layoutRowIndex].Cells[layoutCellIndex].WidthType = WelriTec.FtsWidth.Point;
                        // CellsWidth is indexed by cell position only, so each row overwrites the
                        // values from earlier rows and the last row's widths remain.
                        this.GetTableLayout().CellsWidth[layoutCellIndex] = columnWidth;
                    }
                }
            }
            float totalWidth = layout.TotalWidth();
            return totalWidth;
        }
    }
    /// <summary>
    /// Changes the rectangle in place: width resolution, optional positioning when A_1 is true, a
    /// height clamp and a spacing inset, then Layout with default Paddings.
    /// </summary>
    private void FitCellBounds(ref System.Drawing.RectangleF A_0, bool A_1)
    {
        ITableLayout tableLayout = this.GetTableLayout();
        // Width resolution runs only while the table has not yet marked its cell widths as
        // calculated, using the incoming rectangle's width.
        if (!this.table.IsHasCaculatedCellWidth)
        {
            ResolveTableWidth(this.table, A_0.Width);
        }
        WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
        if (A_1)
        {
            PositionTableRect(ref A_0);
        }
        // Height is clamped only when the table layout's height is positive and smaller than the
        // rectangle's height.
        if (this.GetTableLayout().Height > 0f && tableLayout.Height < A_0.Height)
        {
            A_0.Height = tableLayout.Height;
        }
        ApplyCellSpacingInset(ref A_0);
        this.Layout(A_0, paddings);
    }
    private void CopyRowCells(LayoutBase A_0, System.Drawing.RectangleF A_1)
    {
        WelriTec.TableCell cell = null, previousCell = null;
        LayoutBlock block = null;
        bool overflows = false;
        // The item is either the cell itself or a ChildWindow whose Parent is taken as the cell.
        if (A_0.GetItem() is WelriTec.TableCell)
        {
            cell = A_0.GetItem() as WelriTec.TableCell;
        }
        else
        {
            cell = (A_0.GetItem() as ChildWindow).Parent as WelriTec.TableCell;
        }
        if (this.cellIndex > 0)
        {
            previousCell = this.table.Rows[this.GetRowIndex()].Cells[this.cellIndex - 1];
        }
        else
        {
            previousCell = null;
        }
        // A cell that continues a horizontal merge after a merged previous cell gets an empty
        // block with the given bounds and is not laid out.
        if (cell != null
            && cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
            && previousCell != null
            && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
        {
            block = new LayoutBlock(cell);
            block.Bounds(A_1);
        }
        else
        {
            // The anchor comes from the row owner's layout info, and left and top are offset by
            // this layout's own margins and paddings.
            CellLayoutInfo info = A_0.LayoutInfo() as CellLayoutInfo;
            info.SetAnchor((this.rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo).GetAnchor());
            info.SetLeft((float)(A_1.X + A_0.LayoutInfo().Margins().Left() + A_0.LayoutInfo().Paddings().Left()));
            info.SetTop((float)(A_1.Y + A_0.LayoutInfo().Margins().Top() + A_0.LayoutInfo().Paddings().Top()));
            block = A_0.Layout(A_1);
            // The scan stops at the first child whose bounds overflow the current page region.
            for (int childIndex = 0; childIndex < block.Children().Count; childIndex++)
            {
                overflows = this.GetContext().GetPageRegion().Overflows(block.Children()[childIndex].Bounds(), true);
                if (overflows)
                {
                    break;
                }
            }
            // On overflow, floating wrap is applied to the current cellBlock, and the cell is laid
            // out again by a continuation layout marked for relayout, whose result replaces the
            // block.
            if (overflows)
            {
                this.ApplyFloatingWrap(this.cellBlock);
                LayoutBase continuation = this.CreateContinuationLayout();
                continuation.SetRelayout(true);
                block = continuation.Layout(A_1);
            }
        }
        this.UpdateCellBlock(block);
        // UpdateCellBlock sees the inner block first, and then cellBlock is replaced by a wrapper
        // with the same item, location, visibility and bounds.
        LayoutBlock wrapper = new LayoutBlock(A_0.GetItem(), block.Bounds().Location);
        wrapper.Children().Add(block);
        wrapper.IsVisible(block.IsVisible());
        wrapper.Bounds(block.Bounds());
        this.cellBlock = wrapper;
        System.Drawing.RectangleF blockBounds = block.Bounds();
        // The right edges are rounded before comparing, so overshoot that rounds away does not
        // trigger the label; the allowed edge is A_1's right plus the right margin.
        if (System.Math.Round(blockBounds.Right) > System.Math.Round(A_1.Right + A_0.LayoutInfo().Margins().Right()))
        {
            this.cellBlock.Label(sl.b("", 17));
        }
    }
    /// <summary>
    /// Only the children of A_0's first child are inspected, so A_0 needs at least one child.
    /// </summary>
    private void ApplyColumnWidths(LayoutBlock A_0, float A_1)
    {
        for (int childIndex = 0; childIndex < A_0.Children()[0].Children().Count; childIndex++)
        {
            LayoutBlock child = A_0.Children()[0].Children()[childIndex];
            if (!(child.Owner() is WelriTec.Table))
            {
                continue;
            }
            // Only nested tables whose right edge lies beyond A_0's right edge are handled.
            if (!(A_0.Bounds().Right < child.Bounds().Right))
            {
                continue;
            }
            WelriTec.Table nestedTable = child.Owner() as WelriTec.Table;
            bool wraps;
            // Text box tables set in front of or behind text are skipped, and every other table is
            // processed.
            if (nestedTable.IsTextBox)
            {
                wraps = nestedTable.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && nestedTable.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind;
            }
            else
            {
                wraps = true;
            }
            if (!wraps)
            {
                continue;
            }
            child.Label(sl.b("", 5));
            child.Padding(A_1);
            for (int lineIndex = 0; lineIndex < child.Children().Count; lineIndex++)
            {
                LayoutBlock line = child.Children()[lineIndex];
                line.Label(sl.b("", 5));
                line.Padding(A_1);
                for (int itemIndex = 0; itemIndex < line.Children().Count; itemIndex++)
                {
                    System.Drawing.RectangleF itemBounds = line.Children()[itemIndex].Bounds();
                    // An item that crosses A_1 is labelled and padded, and its line is shifted by
                    // A_1 minus A_0's X; an item lying wholly right of A_1 gets empty bounds and
                    // loses its first child.
                    if (itemBounds.Right > A_1 && itemBounds.Left < A_1)
                    {
                        line.Children()[itemIndex].Label(sl.b("", 5));
                        line.Children()[itemIndex].Padding(A_1);
                        line.Arrange(A_1 - A_0.Bounds().X, 0f, A_1 - A_0.Bounds().X, 0f);
                    }
                    else if (itemBounds.Left > A_1)
                    {
                        line.Children()[itemIndex].Bounds(default(System.Drawing.RectangleF));
                        line.Children()[itemIndex].Children().RemoveAt(0);
                    }
                }
            }
        }
    }
}
