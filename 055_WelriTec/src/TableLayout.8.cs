/*
 * Measures a table's cell widths and lays out its cells within a layout pass. MeasureTableWidth2
 * builds a grid of cell widths row by row, sizing narrow cells from their text, pictures, text
 * boxes and nested tables. When every row gives a grid row, it writes the grid's column widths
 * back into the cells and LayoutResult. FitTableBounds shrinks a bounds rectangle through width
 * resolution, optional positioning, spacing and paddings. LayoutCells lays out one cell and stores
 * the wrapped result in RowLayout, which DistributeColumnWidths then uses to move nested tables
 * that overrun the row.
 */
using System;
using System.Drawing;

internal partial class TableLayout : LayoutBase
{
    /// <summary>
    /// Calls itself for tables nested in cell paragraphs, adding their result to the enclosing
    /// cell's content width.
    /// </summary>
    private float MeasureTableWidth2(WelriTec.Table source, float availableWidth)
    {
        float leftPadding = source.TableFormat.Paddings.Left;
        float rightPadding = source.TableFormat.Paddings.Right;
        // Tables whose LayoutWidth is above 11 report 0, so a nested table of that kind adds
        // nothing to its parent cell.
        if (source.LayoutWidth > 11f)
            return 0f;
        // Only the first cell of the first row is checked, so the table needs at least one row
        // with at least one cell.
        if (source.Rows[0].Cells[0].WidthType == WelriTec.FtsWidth.Percentage)
            return availableWidth;

        // The grid is disposed when the block ends, so its total width is read inside it.
        using (TableGrid2 grid = new TableGrid2())
        {
            int rowCount = source.Rows.Count;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                GridRow gridRow = new GridRow(grid);
                WelriTec.TableRow row = source.Rows[rowIndex];
                int columnIndex = 0;
                int cellCount = row.Cells.Count;
                for (int index = 0; index < cellCount; index++)
                {
                    WelriTec.TableCell cell = row.Cells[index];
                    // minWidth is the combined horizontal padding with a floor of 10: paddings 3
                    // and 4 give 10, paddings 6 and 7 give 13.
                    float minWidth = rightPadding + leftPadding < 10f ? 10f : rightPadding + leftPadding;
                    GridCell gridCell = new GridCell(gridRow);
                    if (cell.WidthType == WelriTec.FtsWidth.Percentage)
                    {
                        // A percentage cell takes Scaling percent of the table's layout width, or
                        // of its available width when the preferred table width is itself a
                        // percentage: a base of 400 with Scaling 25 gives 100.
                        float baseWidth = source.LayoutWidth;
                        if (source.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
                            baseWidth = source.GetAvailableWidth();
                        gridCell.SetWidth(baseWidth * cell.Scaling / 100f);
                    }
                    else
                        gridCell.SetWidth(cell.LayoutWidth);
                    gridCell.SetHorizontalMerge(cell.CellFormat.HorizontalMerge);
                    gridCell.SetGridSpan((int)cell.GridSpan);

                    // Cells no wider than minWidth get their width rebuilt from their content
                    // below, replacing the width set above.
                    if (cell.LayoutWidth <= minWidth && cell.Paragraphs.Count > 0)
                    {
                        float contentWidth = 0f;
                        float maxWidth = 0f;
                        // Content is measured only when the first paragraph has items; otherwise
                        // maxWidth stays 0.
                        if (cell.Paragraphs[0].Items.Count > 0)
                        {
                            for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++)
                            {
                                foreach (object item in cell.Paragraphs[paragraphIndex].Items)
                                {
                                    if (item is WelriTec.Fields.TextRange)
                                    {
                                        WelriTec.Fields.TextRange textRange = item as WelriTec.Fields.TextRange;
                                        System.Drawing.Font font = GetRenderer().GetFont(textRange.CharacterFormat);
                                        string text = textRange.Text;
                                        System.Drawing.SizeF textSize = GetRenderer().MeasureString(text, font, (System.Drawing.StringFormat)null);
                                        System.Drawing.SizeF pageSize = textRange.Document.Sections[0].PageSetup.PageSize;
                                        float pageWidth = pageSize.Width - textRange.Document.Sections[0].PageSetup.Margins.Left - textRange.Document.Sections[0].PageSetup.Margins.Right;
                                        // Widths add up across items. Once the sum passes the
                                        // first section's printable width, it drops to that width
                                        // split over the row's cells: a 612 page with margins of
                                        // 72 and 72 gives 468, and 4 cells give 117.
                                        contentWidth += textSize.Width;
                                        if (contentWidth > pageWidth)
                                            contentWidth = pageWidth / row.Cells.Count;
                                    }
                                    else if (item is WelriTec.Fields.DocPicture)
                                        contentWidth += (item as WelriTec.Fields.DocPicture).Width;
                                    else if (item is WelriTec.Table)
                                        contentWidth += MeasureTableWidth2(item as WelriTec.Table, availableWidth);
                                    else if (item is WelriTec.Fields.TextBox)
                                        contentWidth += (item as WelriTec.Fields.TextBox).Format.Width;
                                }
                                // maxWidth keeps the largest running total seen at the end of any
                                // paragraph.
                                maxWidth = System.Math.Max(maxWidth, contentWidth);
                            }
                        }

                        // Empty content gives a 2 point cell. Otherwise paddings of 1 or less
                        // become 5.5 on each side: content of 80 with zero paddings gives 91.
                        // Because the padding variables are overwritten, later cells then see a
                        // minWidth of 11.
                        float width = maxWidth == 0f ? 2f : maxWidth;
                        if (maxWidth != 0f)
                        {
                            if (leftPadding <= 1f)
                                leftPadding = 5.5f;
                            if (rightPadding <= 1f)
                                rightPadding = 5.5f;
                            width = maxWidth + leftPadding + rightPadding;
                        }
                        gridCell.SetWidth(width);
                        gridCell.SetHorizontalMerge(row.Cells[index].CellFormat.HorizontalMerge);
                        gridCell.SetGridSpan((int)row.Cells[index].GridSpan);

                        // The column index moves by the previous cell's GridSpan when it spans
                        // more than one column, and by one otherwise. The first cell stays at 0,
                        // so spans of 2 then 1 put the second cell in column 2.
                        if (index - 1 >= 0 && row.Cells[index - 1].GridSpan > 1)
                            columnIndex += row.Cells[index - 1].GridSpan;
                        else if (index != 0)
                            columnIndex++;
                        gridCell.SetColumnIndex(columnIndex);
                    }
                    gridRow.SetCell(index, gridCell);
                }
                // Rows that produced no cells are not added, which then blocks the write-back
                // below.
                if (gridRow.GetCellCount() > 0)
                    grid.SetRow(rowIndex, gridRow);
            }

            // Widths are written back only when every source row has a grid row. Each cell takes
            // its grid column's width and becomes a Point width, so a later pass sizes it from
            // LayoutWidth instead of Scaling.
            if (grid.GetRowCount() > 0 && grid.GetRowCount() == source.Rows.Count)
            {
                for (int rowIndex = 0; rowIndex < grid.GetRowCount(); rowIndex++)
                {
                    GridRow gridRow = grid.GetRow(rowIndex);
                    for (int index = 0; index < gridRow.GetCellCount(); index++)
                    {
                        GridCell gridCell = gridRow.GetCell(index);
                        float width = grid.GetColumnWidth(gridCell.GetColumnIndex());
                        source.Rows[rowIndex].Cells[index].LayoutWidth = width;
                        source.Rows[rowIndex].Cells[index].WidthType = WelriTec.FtsWidth.Point;
                        // CellsWidth is indexed by cell position, so each row overwrites the one
                        // before it and the last row's widths remain.
                        LayoutResult.CellsWidth[index] = width;
                    }
                }
            }

            float totalWidth = grid.GetTotalWidth();
            return totalWidth;
        }
    }

    private void FitTableBounds(ref System.Drawing.RectangleF bounds, bool positionHorizontally)
    {
        BoxSize size = LayoutResult;
        // Cell widths are resolved once and guarded by the table's calculated flag, using the
        // incoming bounds width.
        if (!table.IsHasCaculatedCellWidth)
            ResolveLayoutWidth(table, bounds.Width);
        WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
        if (positionHorizontally)
            PositionHorizontally(ref bounds);
        // Height is clamped to the earlier result only when a positive height exists and is
        // smaller than the bounds.
        if (LayoutResult.Height > 0f && size.Height < bounds.Height)
            bounds.Height = size.Height;
        // Spacing is applied before paddings, and the paddings passed are a fresh instance.
        ApplyCellSpacing(ref bounds);
        ApplyPaddings(bounds, paddings);
    }

    private void LayoutCells(LayoutBase layout, System.Drawing.RectangleF bounds)
    {
        LayoutBox box = null;
        WelriTec.TableCell cell;
        // The element is either a TableCell itself or a CellLayout that wraps one.
        if (layout.GetElement() is WelriTec.TableCell)
            cell = layout.GetElement() as WelriTec.TableCell;
        else
            cell = (layout.GetElement() as CellLayout).GetCell() as WelriTec.TableCell;

        WelriTec.TableCell previousCell = null;
        if (cellIndex > 0)
            previousCell = table.Rows[CellIndex].Cells[cellIndex - 1];

        // A cell that continues a horizontal merge after a merged neighbour is not laid out; it
        // gets an empty box at the given bounds.
        if (cell != null
            && cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
            && previousCell != null
            && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
        {
            box = new LayoutBox((LayoutKey)cell);
            box.SetBounds(bounds);
        }
        else
        {
            ((object)layout.GetFormat() as FrameFormat).SetAnchor(((object)ContentContainer.GetElement().GetFormat() as FrameFormat).GetAnchor());
            ((object)layout.GetFormat() as FrameFormat).SetX((float)(bounds.X + ((BoxFormat)layout.GetFormat()).GetMargins().GetLeft() + ((BoxFormat)layout.GetFormat()).GetPaddings().GetLeft()));
            ((object)layout.GetFormat() as FrameFormat).SetY((float)(bounds.Y + ((BoxFormat)layout.GetFormat()).GetMargins().GetTop() + ((BoxFormat)layout.GetFormat()).GetPaddings().GetTop()));
            // The frame's anchor and X and Y, offset by its margins and paddings, are set before
            // layout so children are placed from them.
            box = layout.Layout(bounds);

            bool intersects = false;
            // The search stops at the first child that overlaps a floating region.
            for (int index = 0; index < box.GetChildren().Count; index++)
            {
                intersects = GetRenderer().GetFloatingRegions().Intersects(box.GetChildren()[index].GetBounds(), true);
                if (intersects)
                    break;
            }
            // On an overlap, floating objects are rearranged against the current RowLayout. The
            // previous element is then forced and laid out again, and its box replaces this one.
            if (intersects)
            {
                ArrangeFloatingObjects(RowLayout);
                LayoutBase previous = GetPreviousElement();
                previous.SetForced(true);
                box = previous.Layout(bounds);
            }
        }

        LayoutCell(box);
        LayoutKey element = layout.GetElement();
        System.Drawing.RectangleF boxBounds = box.GetBounds();
        // The cell box is wrapped in a row box with the same bounds and fit state;
        // DistributeColumnWidths reads it through its first child.
        LayoutBox rowBox = new LayoutBox(element, boxBounds.Location);
        rowBox.GetChildren().Add(box);
        rowBox.SetFitState(box.GetFitState());
        rowBox.SetBounds(box.GetBounds());
        RowLayout = rowBox;

        System.Drawing.RectangleF resultBounds = box.GetBounds();
        // Right edges are compared after rounding, with the right margin allowed past the bounds,
        // so fractional overruns are ignored.
        if (System.Math.Round((double)resultBounds.Right) > System.Math.Round(bounds.Right + ((BoxFormat)layout.GetFormat()).GetMargins().GetRight()))
            RowLayout.SetBounds(WelriTec.Collections.ColumnCollection.b("", 8));
    }

    private void DistributeColumnWidths(LayoutBox rowBox, float offset)
    {
        // Only tables under the first child whose right edge passes the row box's right edge are
        // handled.
        for (int index = 0; index < rowBox.GetChildren()[0].GetChildren().Count; index++)
        {
            LayoutBox child = rowBox.GetChildren()[0].GetChildren()[index];
            if (!(child.GetElement() is WelriTec.Table))
                continue;
            if (!(rowBox.GetBounds().Right < child.GetBounds().Right))
                continue;

            WelriTec.Table nested = child.GetElement() as WelriTec.Table;
            bool shift;
            // Tables in text boxes placed in front of or behind text are left where they are; all
            // other tables are moved.
            if (nested.IsTextBox)
                shift = nested.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && nested.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind;
            else
                shift = true;
            if (!shift)
                continue;

            // The table and each of its lines get new bounds and the given offset before their
            // items are checked.
            child.SetBounds(WelriTec.Collections.ColumnCollection.b("", 19));
            child.SetOffset(offset);
            for (int lineIndex = 0; lineIndex < child.GetChildren().Count; lineIndex++)
            {
                LayoutBox line = child.GetChildren()[lineIndex];
                line.SetBounds(WelriTec.Collections.ColumnCollection.b("", 19));
                line.SetOffset(offset);
                for (int itemIndex = 0; itemIndex < line.GetChildren().Count; itemIndex++)
                {
                    System.Drawing.RectangleF itemBounds = line.GetChildren()[itemIndex].GetBounds();
                    // An item that straddles the offset shifts its whole line by the offset minus
                    // the row's X. An item that starts past the offset gets empty bounds and loses
                    // its first child.
                    if (itemBounds.Right > offset && itemBounds.Left < offset)
                    {
                        line.GetChildren()[itemIndex].SetBounds(WelriTec.Collections.ColumnCollection.b("", 19));
                        line.GetChildren()[itemIndex].SetOffset(offset);
                        float shiftX = offset - rowBox.GetBounds().X;
                        line.Shift(shiftX, 0f, offset - rowBox.GetBounds().X, 0f);
                    }
                    else if (itemBounds.Left > offset)
                    {
                        line.GetChildren()[itemIndex].SetBounds(default(System.Drawing.RectangleF));
                        // RemoveAt(0) needs the item to have at least one child.
                        line.GetChildren()[itemIndex].GetChildren().RemoveAt(0);
                    }
                }
            }
        }
    }
}
