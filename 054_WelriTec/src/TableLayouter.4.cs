/*
 * Computes the heights of one table row and the widths and heights of its cells, including cells
 * that take part in vertical merges and rows split across pages. ArrangeRowHeights sets the height
 * of the row held in rowNode from its cell margins and paddings, the remaining merged heights and
 * the empty-row rules. LayoutRow then lays out one cell, width before height. Several fields link
 * the steps. mergedHeights holds how much of each vertical merge is still to be placed.
 * mergeStartRows and rowOffset locate where each merge began among the laid-out rows in tableNode.
 * LayoutCellWidth sets currentCellIndex, which LayoutCellHeight then uses to index mergedHeights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableLayouter : LayoutBase {
    /// <summary>
    /// Sets the final height of rowNode. Cell margins and paddings are folded into the row's stated
    /// height, and the row is grown to fit vertical merges that end in it. An exact height wins
    /// when positive; empty rows and rows with empty cells have their own rules.
    /// </summary>
    private void ArrangeRowHeights() {
        double marginHeight = 0d;
        double topPadding = 0d;
        double bottomPadding = 0d;
        RectangleF rowBounds = rowNode.GetBounds();
        CellFormatting rowInfo = rowNode.GetEntity().GetLayoutInfo() as CellFormatting;
        // One pass over the laid-out cells gathers the largest vertical margin sum, top padding
        // and bottom padding found in any cell, plus the merge state of each cell.
        for (int i = 0; i < rowNode.GetChildren().Count; i++) {
            LayoutNode cellNode = rowNode.GetChildren().Get(i);
            CellFormatting cellInfo = cellNode.GetEntity().GetLayoutInfo() as CellFormatting;
            // Each cell's layout flags are handed to the row formatting in turn, so the row's
            // flags are set from the cells before the height checks below.
            rowInfo.SetLayoutFlags(cellInfo.GetLayoutFlags());
            bool isMergeContinue = cellInfo.IsMergeContinue();
            bool nextContinues = false;
            marginHeight = Math.Max(marginHeight, cellNode.GetEntity().GetLayoutInfo().GetMargins().GetTop() + cellNode.GetEntity().GetLayoutInfo().GetMargins().GetBottom());
            topPadding = Math.Max(topPadding, cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetTop());
            bottomPadding = Math.Max(bottomPadding, cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetBottom());
            // The last row has no next row, so nextContinues stays false there and any merge
            // through this cell is treated as ending here.
            if (GetCurrentIndex() != GetDocument().GetRowCount() - 1) {
                // The next row may be split into different cells, so the cell below is found by
                // horizontal position (summed widths), not by the same index.
                int nextIndex = MatchNextRowCell(GetCurrentIndex(), i);
                CellReference nextCell = GetDocument().GetCell(GetCurrentIndex() + 1, nextIndex);
                if (nextCell != null) {
                    nextContinues = (((ChildObjectRef)nextCell).GetLayoutInfo() as CellFormatting).IsMergeContinue();
                }
            }
            // Only merged cells can stretch the row. The stretch happens where the merge ends, or
            // on every row while the layout state is Split, because a split merge must fit on the
            // current page.
            if (isMergeContinue || cellInfo.IsMergeStart()) {
                if (!nextContinues || nextContinues && layoutState == LayoutState.Split) {
                    int mergeIndex = i;
                    // Once earlier rows are laid out, the merge entry is looked up by X position
                    // among them. This lets a merge that started in a differently split row still
                    // find its mergedHeights slot.
                    if (GetCurrentIndex() > 0 && tableNode.GetChildren().Count > 0) {
                        RectangleF cellBounds = cellNode.GetBounds();
                        mergeIndex = FindCellIndexAtX(cellBounds.X, i);
                    }
                    // The row grows to the height still owed by the merge; it never shrinks here.
                    rowBounds.Height = (float)Math.Max(mergedHeights[mergeIndex], (double)rowBounds.Height);
                }
            }
        }
        // A non-exact row adds spacing to its stated height. For example, height 20 with largest
        // margins 4, top padding 2 and bottom padding 3 gives 29. An exact row keeps its stated
        // 20.
        double height = rowInfo.IsExactHeight() ? rowInfo.GetHeight() : rowInfo.GetHeight() + (float)marginHeight + (float)topPadding + (float)bottomPadding;
        RectangleF fixedBounds = LayoutContext.GetFixedBounds();
        // A positive fixed width from the layout context overrides the row width.
        if (fixedBounds.Width > 0f) {
            rowBounds.Width = LayoutContext.GetFixedBounds().Width;
        }
        // An exact height of zero or less falls through to the other rules instead of collapsing
        // the row.
        if (rowInfo.IsExactHeight() && height > 0d) {
            rowBounds.Height = (float)height;
        } else if (rowInfo.IsEmpty()) {
            // An empty row with no stated height still needs room for one line. The height of a
            // space in the font of the first cell's last paragraph mark is added.
            if (rowInfo.GetHeight() == 0d) {
                float spaceHeight;
                // The space is measured with the same font path the drawing context uses, so the
                // line height matches the text renderer.
                if (!GetDrawingContext().UsesTrueTypeFonts()) {
                    spaceHeight = GetDrawingContext().MeasureString(" ", table.Rows[GetCurrentIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null).Height;
                } else {
                    SizeF spaceSize = GetDrawingContext().MeasureTrueTypeString(" ", GetDrawingContext().CreateTrueTypeFont(table.Rows[GetCurrentIndex()].Cells[0].LastParagraph.BreakCharacterFormat), (StringFormat)null);
                    spaceHeight = spaceSize.Height;
                }
                rowBounds.Height = (float)height + spaceHeight;
            } else {
                rowBounds.Height = (float)height;
            }
        } else {
            // When any cell is empty, the current row bounds may be unreliable. The height is then
            // rebuilt from the tallest non-empty cell that is not part of a vertical merge.
            bool hasEmptyCell = false;
            for (int i = 0; i < rowNode.GetChildren().Count; i++) {
                if (rowNode.GetChildren().Get(i).GetEntity().GetLayoutInfo().IsEmpty()) {
                    hasEmptyCell = true;
                    break;
                }
            }
            if (hasEmptyCell) {
                float maxHeight = 0f;
                for (int i = 0; i < rowNode.GetChildren().Count; i++) {
                    float cellHeight = rowNode.GetChildren().Get(i).GetBounds().Height;
                    ChildObjectRef entity = rowNode.GetChildren().Get(i).GetEntity();
                    // A cell node's entity is either the TableCell itself or a CellAnchor whose
                    // owner cell is the TableCell. Anything else yields null and is skipped.
                    TableCell cell = entity is TableCell ? entity as TableCell : !(entity is CellAnchor) || !((entity as CellAnchor).GetOwnerCell() is TableCell) ? null : (entity as CellAnchor).GetOwnerCell() as TableCell;
                    // Vertically merged cells are left out because their height spans several rows
                    // and would overstate this one.
                    if (!entity.GetLayoutInfo().IsEmpty() && maxHeight < cellHeight && cell != null && cell.CellFormat.VerticalMerge == CellMerge.None) {
                        maxHeight = cellHeight;
                    }
                }
                rowBounds.Height = (float)Math.Max((double)maxHeight, height);
            } else {
                rowBounds.Height = (float)Math.Max((double)rowBounds.Height, height);
            }
            // For a table inside a text box that fits its shape to text, the row takes the owner's
            // height plus the bottom internal margin. This replaces every value computed above.
            if (table.TextBoxFormat != null && table.TextBoxFormat.IsFitShapeToText) {
                RectangleF ownerBounds = ownerNode.GetBounds();
                rowBounds.Height = ownerBounds.Height + table.TextBoxFormat.InternalMargin.Bottom;
            }
        }
        rowNode.SetBounds(rowBounds);
    }

    /// <summary>
    /// Returns the index of the cell in row rowIndex + 1 that sits under cell cellIndex of row
    /// rowIndex. It matches the left edge, the summed LayoutWidth of the preceding cells, against
    /// running totals in the next row. Example: the left edge is 100 and the next row has widths
    /// 60, 40, 50. The total reaches 100 at index 1, so index 2, the cell starting at 100, is
    /// returned.
    /// </summary>
    private int MatchNextRowCell(int rowIndex, int cellIndex) {
        int result = 0;
        float width = 0f;
        for (int c = 0; c < cellIndex; c++) {
            width += (GetDocument() as Table).Rows[rowIndex].Cells[c].LayoutWidth;
        }
        float nextWidth = 0f;
        for (int e = 0; e < (GetDocument() as Table).Rows[rowIndex + 1].Cells.Count; e++) {
            nextWidth += (GetDocument() as Table).Rows[rowIndex + 1].Cells[e].LayoutWidth;
            // FloatComparer with tolerance 0.5 decides whether the running total has passed the
            // left edge. The cell whose span covers that edge is returned; for cellIndex 0 this is
            // the first cell.
            if (FloatComparer.Compare(width, nextWidth, 0.5f) < 0) {
                return e;
            }
            // On an exact match the next cell starts at the edge, so e + 1 is returned, clamped to
            // the last index so the caller can still look up a cell.
            if (width == nextWidth) {
                if (e == (GetDocument() as Table).Rows[rowIndex + 1].Cells.Count - 1) {
                    return e;
                }
                return e + 1;
            }
        }
        // If the next row is narrower than the left edge, 0 is returned.
        return result;
    }

    /// <summary>
    /// An index past the laid-out children is ignored. Width must come first because
    /// LayoutCellHeight relies on currentCellIndex set by LayoutCellWidth.
    /// </summary>
    private void LayoutRow(int cellIndex) {
        if (cellIndex < rowNode.GetChildren().Count) {
            LayoutCellWidth(cellIndex);
            LayoutCellHeight(cellIndex);
        }
    }

    /// <summary>
    /// Sets a cell's width from the grid. The width is snapped to the cell's own LayoutWidth in
    /// several cases, shrunk for cell spacing, and clipped when it runs past the client area in
    /// multi-column sections.
    /// </summary>
    private void LayoutCellWidth(int cellIndex) {
        LayoutNode cellNode = rowNode.GetChildren().Get(cellIndex);
        TableCell cell = cellNode.GetEntity() is TableCell ? cellNode.GetEntity() as TableCell : !(cellNode.GetEntity() is CellAnchor) || !((cellNode.GetEntity() as CellAnchor).GetOwnerCell() is TableCell) ? null : (cellNode.GetEntity() as CellAnchor).GetOwnerCell() as TableCell;
        RectangleF bounds = cellNode.GetBounds();
        // currentCellIndex keeps the unshifted index; LayoutCellHeight later uses it to read and
        // update mergedHeights.
        currentCellIndex = cellIndex;
        // cellOffset shifts the index into gridColumns, so a row that starts after skipped grid
        // columns lines up with the grid.
        if (cellOffset > 0) {
            cellIndex += cellOffset;
        }
        if (cellIndex >= gridColumns.Length) {
            // Past the grid, a width is only assigned when the unshifted index is the last grid
            // column. Otherwise the node keeps its existing width.
            if (cellIndex - cellOffset == gridColumns.Length - 1) {
                bounds.Width = GetCellWidth(GetCurrentIndex(), currentCellIndex);
            }
        } else {
            // Inside the grid, the widths of cells merged into this one are added to its own grid
            // width.
            bounds.Width = (float)(GetCellWidth(GetCurrentIndex(), currentCellIndex) + SumMergedCellWidths());
        }
        if (cell != null) {
            float layoutWidth = cell.LayoutWidth;
            if (bounds.Width > layoutWidth) {
                // An overshoot of 0.5 or less is rounding and is snapped back to LayoutWidth.
                // Rotated directions other than the default and TopToBottomRotated are always
                // snapped back.
                if (cell.CellFormat.TextDirection != default(TextDirection) && cell.CellFormat.TextDirection != TextDirection.TopToBottomRotated || bounds.Width - layoutWidth <= 0.5) {
                    bounds.Width = layoutWidth;
                }
            }
            // Column-spanning cells always take their LayoutWidth. Anchor cells take it when
            // narrower, or when wider and spanning columns.
            if (cell.Colspan > 1 && bounds.Width != layoutWidth || cellNode.GetEntity() is CellAnchor && (bounds.Width < layoutWidth || bounds.Width > layoutWidth && cell.Colspan > 1)) {
                bounds.Width = layoutWidth;
            }
        }
        // A zero width falls back to the horizontal margins plus paddings, so the cell still has
        // room for its spacing.
        if (bounds.Width == 0f) {
            bounds.Width = (float)(cellNode.GetEntity().GetLayoutInfo().GetMargins().GetLeft() + cellNode.GetEntity().GetLayoutInfo().GetMargins().GetRight() + cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetLeft() + cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetRight());
        }
        // Cell spacing is taken from both sides, hence twice.
        if (table.TableFormat.CellSpacingEx > 0f) {
            bounds.Width -= (float)(table.TableFormat.CellSpacingEx * 2f);
        }
        cellNode.SetBounds(bounds);
        RectangleF clientBounds = (layoutArea as LayoutSettings).GetClientBounds();
        float clientRight = clientBounds.Right;
        RectangleF cellBounds = cellNode.GetBounds();
        // Overflow past the client right edge is clipped only for tables that are not absolutely
        // positioned and sit in a Section body with more than one column.
        if (clientRight < cellBounds.Right) {
            TableCell ownerCell = cellNode.GetEntity() is TableCell ? cellNode.GetEntity() as TableCell : (cellNode.GetEntity() as CellAnchor).GetOwnerCell() as TableCell;
            if (!((TableLayoutInfo)ownerCell.OwnerRow.OwnerTable).GetPositioning().UseAbsolutePosition && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase != null && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section) {
                Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
                if (section.Columns.Count > 1) {
                    int columnIndex = FindColumnIndexForPage(section);
                    RectangleF areaBounds = (layoutArea as LayoutSettings).GetClientBounds();
                    // The gap after the current text column is allowed before clipping, so the
                    // cell may reach into the column spacing but no further.
                    if (areaBounds.Right + section.Columns[columnIndex].Space < cellNode.GetBounds().Right) {
                        cellNode.SetTag("Clipped");
                        RectangleF limitBounds = (layoutArea as LayoutSettings).GetClientBounds();
                        cellNode.ClipRight(limitBounds.Right + section.Columns[columnIndex].Space);
                    }
                }
            }
        }
        // Cells tagged SkipRight pass their right edge minus horizontal paddings to
        // ClipOverflowingTables.
        if (cellNode.GetTag() == "SkipRight") {
            ClipOverflowingTables(cellNode, (float)(cellNode.GetBounds().Right - (cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetLeft() + cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetRight())));
        }
    }

    /// <summary>
    /// Finds the section column that holds the current layout X. Each column's width plus spacing
    /// is subtracted from the position in turn. If the position lies past every column, it returns
    /// 0.
    /// </summary>
    private int FindColumnIndexForPage(Section section) {
        ColumnCollection columns = section.Columns;
        int index = 0;
        float offset = 0f;
        for (int i = 0; i < columns.Count; i++) {
            // Example: left margin 72, columns 200 wide with 20 spacing, X = 372. Column 0 sees
            // 300 > 200, so the offset becomes 220. Column 1 sees 80, which fits, so index 1 is
            // returned.
            if (!(LayoutContext.GetPosition().X - section.PageSetup.Margins.Left - offset > columns[i].Width)) {
                index = i;
                break;
            }
            offset += columns[i].Width + columns[i].Space;
        }
        return index;
    }

    /// <summary>
    /// Gives the cell the row's height, hands merged cells to SplitRowAcrossPages, and updates the
    /// remaining merged heights.
    /// </summary>
    private void LayoutCellHeight(int cellIndex) {
        LayoutNode cellNode = rowNode.GetChildren().Get(cellIndex);
        RectangleF cellBounds = cellNode.GetBounds();
        RectangleF rowBounds = rowNode.GetBounds();
        bool isMergeContinue = (cellNode.GetEntity().GetLayoutInfo() as CellFormatting).IsMergeContinue();
        // On a split row the first cell handled is treated as not continuing a merge, and
        // splitHandled makes this happen once only.
        if (isSplitRow && !splitHandled) {
            isMergeContinue = false;
            splitHandled = true;
        }
        if (isMergeContinue) {
            SplitRowAcrossPages(cellIndex);
        }
        float spacing = 0f;
        if (table.TableFormat.CellSpacingEx > 0f) {
            spacing = table.TableFormat.CellSpacingEx * 2f;
        }
        // With spacing s, a non-last row gets row height minus s minus top padding. For example,
        // row 50, s 2 and top padding 5 give 43.
        cellBounds.Height = rowBounds.Height - spacing;
        if (GetCurrentIndex() != table.Rows.Count - 1) {
            cellBounds.Height -= (float)(cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetTop() - spacing);
        }
        // Without cell spacing the padding cut is undone, so every cell fills the full row height.
        if (cellBounds.Height < rowBounds.Height && table.TableFormat.CellSpacingEx <= 0f) {
            cellBounds.Height = rowBounds.Height;
        }
        cellNode.SetBounds(cellBounds);
        // A cell below earlier rows that does not start a merge may still continue one above. That
        // merge's remaining height is reduced by this row's height.
        if (GetCurrentIndex() > 0 && tableNode.GetChildren().Count > 0 && !(cellNode.GetEntity().GetLayoutInfo() as CellFormatting).IsMergeStart()) {
            TrimOverflowingHeights(cellNode.GetBounds().X, rowBounds.Height);
        } else if ((cellNode.GetEntity().GetLayoutInfo() as CellFormatting).IsMergeStart()) {
            // A merge starting here has this row's height taken off what it still needs, floored
            // at zero. For example, 50 owed and a 20 row leave 30, while 15 owed leaves 0.
            double remaining = mergedHeights[currentCellIndex] - rowBounds.Height;
            mergedHeights[currentCellIndex] = remaining > 0d ? remaining : 0d;
        }
        // Only exact-height rows with content in the cell's first child can cut off a nested
        // table, so only they trigger the nested-row pass.
        if (cellNode.GetChildren().Get(0).GetChildren().Count > 0 && (rowNode.GetEntity().GetLayoutInfo() as CellFormatting).IsExactHeight()) {
            ExpandNestedTableRows(cellNode);
        }
    }

    /// <summary>
    /// For a cell continuing a merge, walks up the rows at the same cell index to the merge start.
    /// That laid-out start cell's height is then reduced by this cell's height.
    /// </summary>
    private void AdjustPreviousCellHeights(int cellIndex) {
        int rowIndex = GetCurrentIndex() - 1;
        LayoutNode cellNode = rowNode.GetChildren().Get(cellIndex);
        RectangleF cellBounds = cellNode.GetBounds();
        bool isMergeContinue = (cellNode.GetEntity().GetLayoutInfo() as CellFormatting).IsMergeContinue();
        if (isMergeContinue && rowIndex != GetDocument().GetRowCount() - 1) {
            float cellHeight = cellBounds.Height;
            bool continues;
            // rowIndex moves up while cells continue the merge. The start cell is only shrunk if
            // its row exists among the laid-out rows.
            do {
                CellReference cellRef = GetDocument().GetCell(rowIndex, cellIndex);
                bool isStart = (((ChildObjectRef)cellRef).GetLayoutInfo() as CellFormatting).IsMergeStart();
                continues = (((ChildObjectRef)cellRef).GetLayoutInfo() as CellFormatting).IsMergeContinue();
                if (continues) {
                    rowIndex--;
                }
                if (isStart && tableNode.GetChildren().Count > rowIndex) {
                    RectangleF bounds = tableNode.GetChildren().Get(rowIndex).GetChildren().Get(cellIndex).GetBounds();
                    tableNode.GetChildren().Get(rowIndex).GetChildren().Get(cellIndex).SetBounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height - cellHeight)));
                }
            } while (continues);
        }
    }

    /// <summary>
    /// Searches the laid-out rows bottom-up for the cell at or right of x. It returns that cell's
    /// index if it is a merge start recorded for that row, or defaultIndex otherwise.
    /// </summary>
    private int FindCellIndexAtX(float x, int defaultIndex) {
        int result = defaultIndex;
        for (int row = tableNode.GetChildren().Count - 1; row >= 0; row--) {
            int cell = 0;
            // The first cell whose X is not left of x is taken; a row with no such cell is
            // skipped.
            for (; cell < tableNode.GetChildren().Get(row).GetChildren().Count; cell++) {
                RectangleF cellBounds = tableNode.GetChildren().Get(row).GetChildren().Get(cell).GetBounds();
                if (!(x > cellBounds.X)) {
                    break;
                }
            }
            if (cell == tableNode.GetChildren().Get(row).GetChildren().Count) {
                continue;
            }
            CellFormatting info = tableNode.GetChildren().Get(row).GetChildren().Get(cell).GetEntity().GetLayoutInfo() as CellFormatting;
            // A start cell counts only if mergeStartRows, shifted by rowOffset, points at this
            // row; otherwise the default is returned.
            if (info.IsMergeStart()) {
                if (mergeStartRows[cell] + rowOffset == row) {
                    return cell;
                }
                return result;
            }
            // A cell outside any merge ends the search; a continuing cell sends it one row higher.
            if (!info.IsMergeContinue()) {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the index of the first merge-start cell in an earlier document row whose stored X
    /// equals x exactly, searching from the row above upward. It returns defaultIndex if none
    /// matches.
    /// </summary>
    private int FindMatchingCellRow(float x, int defaultIndex) {
        for (int row = GetCurrentIndex() - 1; row >= 0; row--) {
            for (int cell = 0; cell < table.Rows[row].Cells.Count; cell++) {
                float cellX = (table.Rows[row].Cells[cell].LayoutInfo as CellFormatting).GetX();
                if (x == cellX && (table.Rows[row].Cells[cell].LayoutInfo as CellFormatting).IsMergeStart()) {
                    return cell;
                }
            }
        }
        return defaultIndex;
    }

    /// <summary>
    /// Walks up the same column to the nearest vertical merge start and returns its LayoutWidth. A
    /// row too short to have that column ends the search with the given width.
    /// </summary>
    private float GetMergedCellWidth(int rowIndex, int cellIndex, float width) {
        for (int row = rowIndex - 1; row >= 0; row--) {
            TableRow tableRow = table.Rows[row];
            if (cellIndex >= tableRow.Cells.Count) {
                return width;
            }
            TableCell cell = tableRow.Cells[cellIndex];
            if (cell.CellFormat.VerticalMerge == CellMerge.Start) {
                return cell.LayoutWidth;
            }
        }
        return width;
    }

    /// <summary>
    /// Same upward search as FindCellIndexAtX, but it takes height off the merge found. A result is
    /// kept only when it is above zero by more than the 0.005 tolerance; anything else zeroes the entry.
    /// </summary>
    private void TrimOverflowingHeights(float x, float height) {
        for (int row = tableNode.GetChildren().Count - 1; row >= 0; row--) {
            int cell = 0;
            for (; cell < tableNode.GetChildren().Get(row).GetChildren().Count; cell++) {
                RectangleF cellBounds = tableNode.GetChildren().Get(row).GetChildren().Get(cell).GetBounds();
                if (!(x > cellBounds.X)) {
                    break;
                }
            }
            if (cell == tableNode.GetChildren().Get(row).GetChildren().Count) {
                continue;
            }
            CellFormatting info = tableNode.GetChildren().Get(row).GetChildren().Get(cell).GetEntity().GetLayoutInfo() as CellFormatting;
            if (info.IsMergeStart()) {
                // Unlike FindCellIndexAtX, a start cell recorded for another row does not end the
                // search; it carries on upward.
                if (mergeStartRows[cell] + rowOffset != row) {
                    continue;
                }
                double remaining = mergedHeights[cell] - height;
                mergedHeights[cell] = FloatComparer.Compare(remaining, 0d, 0.005) > 0 ? remaining : 0d;
                return;
            }
            // Reaching a cell outside any merge stops without changing mergedHeights.
            if (!info.IsMergeContinue()) {
                return;
            }
        }
    }

    /// <summary>
    /// Handles a nested table that is the last item in a cell's content and reaches past the cell's
    /// bottom. Cells in rows entirely below the bottom are removed. Cells in rows crossing it are
    /// marked overflowed and their row is shifted.
    /// </summary>
    private void ExpandNestedTableRows(LayoutNode cellNode) {
        // Cells of tables inside a text box are left unchanged.
        if (cellNode.GetEntity() is TableCell && (cellNode.GetEntity() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null) {
            return;
        }
        if (cellNode.GetChildren().Get(0).GetChildren().Get(cellNode.GetChildren().Get(0).GetChildren().Count - 1).GetEntity() is Table) {
            LayoutNode nestedTable = cellNode.GetChildren().Get(0).GetChildren().Get(cellNode.GetChildren().Get(0).GetChildren().Count - 1);
            RectangleF nestedBounds = nestedTable.GetBounds();
            if (nestedBounds.Bottom >= cellNode.GetBounds().Bottom) {
                for (int row = 0; row < nestedTable.GetChildren().Count; row++) {
                    LayoutNode nestedRow = nestedTable.GetChildren().Get(row);
                    for (int cell = 0; cell < nestedRow.GetChildren().Count; cell++) {
                        RectangleF rowBounds = nestedRow.GetBounds();
                        RectangleF cellBounds = cellNode.GetBounds();
                        // A row ending above the cell's bottom fits and needs no change.
                        if (rowBounds.Bottom < cellBounds.Bottom) {
                            break;
                        }
                        RectangleF rowTopBounds = nestedRow.GetBounds();
                        // The cell is removed from the row and the index is stepped back so the
                        // next cell, now at this index, is not skipped.
                        if (rowTopBounds.Top >= cellNode.GetBounds().Bottom) {
                            nestedRow.GetChildren().RemoveAt(cell);
                            cell--;
                        } else {
                            (nestedRow.GetChildren().Get(cell).GetEntity().GetLayoutInfo() as CellBox).SetOverflowed(true);
                            RectangleF outerBounds = cellNode.GetBounds();
                            // The content bottom is the cell bottom minus both vertical paddings.
                            // The row is shifted by the distance from this cell's top to that
                            // line.
                            float contentBottom = (float)(outerBounds.Bottom - (cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetTop() + cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetBottom()));
                            nestedRow.ShiftBounds(0f, contentBottom - nestedRow.GetChildren().Get(cell).GetBounds().Y, 0f, contentBottom - nestedRow.GetChildren().Get(cell).GetBounds().Y);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a cell of the current row to the cell in row rowIndex covering the same left edge,
    /// using widths rounded to 0.1. Index 0 always maps to 0.
    /// </summary>
    private int FindSplitCellIndex(int rowIndex, int cellIndex) {
        float width = 0f;
        float targetWidth = 0f;
        if (cellIndex == 0) {
            return cellIndex;
        }
        // The target edge is the summed LayoutWidth of the current row's cells left of cellIndex.
        for (int d = 0; d < cellIndex; d++) {
            targetWidth += table.Rows[GetCurrentIndex()].Cells[d].LayoutWidth;
        }
        int count = table.Rows[rowIndex].Cells.Count;
        for (int e = 0; e < count; e++) {
            width += table.Rows[rowIndex].Cells[e].LayoutWidth;
            // An edge match selects the next cell, clamped to the last. Example: target 100,
            // widths 60, 40, 50. The match comes at e = 1, giving 2.
            if (Math.Round((double)width, 1) == Math.Round((double)targetWidth, 1)) {
                cellIndex = e + 1;
                if (cellIndex >= count) {
                    cellIndex = count - 1;
                }
                return cellIndex;
            }
            // Once past the target, equal ceilings count as a near match and give the next cell;
            // otherwise the cell spanning the edge is chosen. For target 100 and widths 60, 50
            // this gives 1.
            if (!(Math.Round((double)width, 1) <= Math.Round((double)targetWidth, 1))) {
                if (Math.Ceiling((double)width) == Math.Ceiling((double)targetWidth)) {
                    cellIndex = e + 1;
                    if (cellIndex >= count) {
                        cellIndex = count - 1;
                    }
                } else {
                    cellIndex = e;
                }
                return cellIndex;
            }
        }
        // If the row is narrower than the target, the original index is returned unchanged.
        return cellIndex;
    }

    /// <summary>
    /// Walks up from the row above the current one to the start of the vertical merge this cell
    /// continues. The laid-out start cell is stretched down to the current row's bottom, its
    /// per-page band is recorded, and its content is laid out again. It may first be grown to fit
    /// its content.
    /// </summary>
    private void SplitRowAcrossPages(int cellIndex) {
        int originalIndex = cellIndex;
        int rowIndex = GetCurrentIndex() - 1;
        int splitRow = 0;
        RectangleF rowBounds = rowNode.GetBounds();
        float mergedHeight = 0f;
        // Header rows are not mixed with body rows: a merge start whose header state differs from
        // the current row's is left alone.
        bool isHeader = (rowNode.GetEntity() as TableRow).IsHeader;
        int bodyRowCount = tableNode.GetChildren().Count;
        // bodyRowCount is the number of laid-out rows after the leading header rows repeated at
        // the top.
        foreach (LayoutNode node in tableNode.GetChildren()) {
            if (!(node.GetEntity() is TableRow) || !(node.GetEntity() as TableRow).IsHeader) {
                break;
            }
            bodyRowCount--;
        }
        for (; rowIndex > -1; rowIndex--) {
            // Each earlier row may be split differently, so the cell index is remapped by width
            // for every row visited.
            cellIndex = FindSplitCellIndex(rowIndex, originalIndex);
            CellFormatting info = ((ChildObjectRef)GetDocument().GetCell(rowIndex, cellIndex)).GetLayoutInfo() as CellFormatting;
            // Reaching a cell outside any merge means there is nothing to stretch.
            if (!info.IsMergeStart() && !info.IsMergeContinue()) {
                return;
            }
            // A continuing cell whose cell above is not merged has no start. It is promoted to a
            // start here.
            if (rowIndex > 0 && info.IsMergeContinue()) {
                cellIndex = FindSplitCellIndex(rowIndex - 1, originalIndex);
                CellReference previousCell = GetDocument().GetCell(rowIndex - 1, cellIndex);
                if (previousCell != null) {
                    CellFormatting previousInfo = ((ChildObjectRef)previousCell).GetLayoutInfo() as CellFormatting;
                    if (!previousInfo.IsMergeStart() && !previousInfo.IsMergeContinue()) {
                        info.SetMergeStart(true);
                    }
                }
            }
            // In split handling, the continuing cell in the first body row on this page becomes
            // the start for this page. splitRow and splitRowIndex record the split.
            if (splitHandled || splitRowIndex == rowIndex && isSplitRow) {
                if (info.IsMergeContinue()) {
                    info.SetMergeStart(bodyRowCount == GetCurrentIndex() - rowIndex);
                }
                splitRow = GetCurrentIndex();
                splitRowIndex = rowIndex;
            }
            // After a split, laid-out rows are indexed from the end of tableNode, because earlier
            // document rows are not in it.
            int layoutedIndex = splitRow != 0 ? tableNode.GetChildren().Count - (GetCurrentIndex() - rowIndex) : rowIndex;
            if (layoutedIndex >= 0 && layoutedIndex < tableNode.GetChildren().Count) {
                RectangleF layoutedBounds = tableNode.GetChildren().Get(layoutedIndex).GetBounds();
                mergedHeight += layoutedBounds.Height;
            }
            // The start cell is stretched only if its row has been laid out.
            if (info.IsMergeStart() && tableNode.GetChildren().Count + splitRow > rowIndex) {
                int layoutIndex = tableNode.GetChildren().Count - (GetCurrentIndex() - rowIndex);
                if (tableNode.GetChildren().Count == 0) {
                    return;
                }
                if (splitRow != 0) {
                    if (layoutIndex < 0 || layoutIndex > tableNode.GetChildren().Count) {
                        return;
                    }
                    if (cellIndex >= tableNode.GetChildren().Get(layoutIndex).GetChildren().Count) {
                        return;
                    }
                }
                LayoutNode mergedNode;
                if (splitRow != 0) {
                    mergedNode = tableNode.GetChildren().Get(layoutIndex).GetChildren().Get(cellIndex);
                } else {
                    mergedNode = tableNode.GetChildren().Get(rowIndex).GetChildren().Get(cellIndex);
                }
                bool mergedIsHeader = false;
                if (mergedNode.GetEntity() is TableCell) {
                    mergedIsHeader = ((mergedNode.GetEntity() as TableCell).Owner as TableRow).IsHeader;
                } else if (mergedNode.GetEntity() is CellAnchor && (mergedNode.GetEntity() as CellAnchor).GetOwnerCell() is TableCell) {
                    mergedIsHeader = (((mergedNode.GetEntity() as CellAnchor).GetOwnerCell() as TableCell).Owner as TableRow).IsHeader;
                }
                if (isHeader != mergedIsHeader) {
                    return;
                }
                RectangleF mergedBounds = mergedNode.GetBounds();
                if (mergedNode.GetSplitBounds().Count == 0) {
                    mergedNode.GetSplitBounds().Add(mergedNode.GetBounds());
                }
                // The start cell now reaches the current row's bottom, and the current row's band
                // is merged into its split bounds. The original bounds are stored first if the
                // list is empty.
                mergedBounds.Height = rowBounds.Bottom - mergedNode.GetBounds().Top;
                MergeRectangleIntoList(mergedNode.GetSplitBounds(), new RectangleF(mergedBounds.X, rowBounds.Y, mergedBounds.Width, rowBounds.Height));
                mergedNode.SetBounds(mergedBounds);
                // The stretched node is registered once per entity in the cell style map.
                if (!GetOrCreateCellStyles().ContainsKey(mergedNode.GetEntity())) {
                    GetOrCreateCellStyles().Add(mergedNode.GetEntity(), mergedNode);
                }
                // Further growth and relayout happen only when the current cell continues the
                // merge and the merge ends here: the current row is the last, or the cell below
                // does not continue.
                if (!(rowNode.GetChildren().Get(originalIndex).GetEntity().GetLayoutInfo() as CellFormatting).IsMergeContinue() || GetCurrentIndex() != table.Rows.Count - 1 && (GetCurrentIndex() >= table.Rows.Count - 1 || table.Rows[GetCurrentIndex() + 1].Cells[MatchNextRowCell(GetCurrentIndex(), originalIndex)].CellFormat.VerticalMerge == CellMerge.Continue)) {
                    return;
                }
                // Rows with an exact height are not grown to fit merged content.
                if (table.Rows[GetCurrentIndex()].HeightType != TableRowHeightType.Exactly && mergedNode.GetChildren().Get(0).GetChildren().Count > 0) {
                    TableCell mergedCell = mergedNode.GetEntity() is TableCell ? mergedNode.GetEntity() as TableCell : !(mergedNode.GetEntity() is CellAnchor) || !((mergedNode.GetEntity() as CellAnchor).GetOwnerCell() is TableCell) ? null : (mergedNode.GetEntity() as CellAnchor).GetOwnerCell() as TableCell;
                    if (mergedCell != null && mergedCell.CellFormat.VerticalMerge != CellMerge.Continue) {
                        // For a non-default text direction, the row takes the larger of its stated
                        // height and its text height. The merged cell spans the gathered heights
                        // plus that row, and the cells to the left are resized to match.
                        if (mergedCell.CellFormat.TextDirection != default(TextDirection)) {
                            float textHeight = rowNode.GetTextHeight();
                            float rowHeight = Math.Max(table.Rows[GetCurrentIndex()].Height, textHeight);
                            mergedHeight += rowHeight;
                            mergedNode.SetBounds(new RectangleF(mergedNode.GetBounds().Location, new SizeF(mergedNode.GetBounds().Width, mergedHeight)));
                            rowNode.SetBounds(new RectangleF(rowNode.GetBounds().Location, new SizeF(rowNode.GetBounds().Width, rowHeight)));
                            for (int i = 0; i < originalIndex; i++) {
                                LayoutCellHeight(i);
                            }
                        } else if (mergedCell.CellFormat.TextDirection != TextDirection.TopToBottomRotated && mergedCell.CellFormat.TextDirection != TextDirection.LeftToRightRotated && mergedCell.CellFormat.TextDirection != TextDirection.RightToLeftRotated && mergedCell.CellFormat.TextDirection != TextDirection.LeftToRight) {
                            float mergedNodeHeight = mergedNode.GetBounds().Height;
                            RectangleF contentBounds = mergedNode.GetChildren().Get(0).GetBounds();
                            // If the merged cell is shorter than its content by more than 0.5, it
                            // grows to the content height. The row grows to the cell's new bottom,
                            // and the cells to the left are resized.
                            if (FloatComparer.Compare(mergedNodeHeight, contentBounds.Height, 0.5f) < 0) {
                                mergedNode.SetBounds(new RectangleF(mergedNode.GetBounds().Location, new SizeF(mergedNode.GetBounds().Width, mergedNode.GetChildren().Get(0).GetBounds().Height)));
                                rowNode.SetBounds(new RectangleF(rowNode.GetBounds().Location, new SizeF(rowNode.GetBounds().Width, mergedNode.GetBounds().Bottom - rowNode.GetBounds().Top)));
                                for (int i = 0; i < originalIndex; i++) {
                                    LayoutCellHeight(i);
                                }
                            }
                        }
                    }
                }
                // Wrapped floating objects and footnotes are removed before the cell is laid out
                // again, between the begin and end calls.
                RemoveWrappedFloatingObjects(mergedNode);
                RemoveFootnotes(mergedNode);
                BeginCellLayout();
                ArrangeCell(mergedNode);
                EndCellLayout();
                return;
            }
            if (info.IsMergeStart() && tableNode.GetChildren().Count <= rowIndex) {
                // A start cell not yet laid out gets a fresh node. Its height is set to reach the
                // current row's bottom, less its top padding, when its header state matches.
                LayoutNode cellNode = new LayoutNode((ChildObjectRef)GetDocument().GetCell(rowIndex, cellIndex));
                bool cellIsHeader = false;
                if (cellNode.GetEntity() is TableCell) {
                    cellIsHeader = ((cellNode.GetEntity() as TableCell).Owner as TableRow).IsHeader;
                } else if (cellNode.GetEntity() is CellAnchor && (cellNode.GetEntity() as CellAnchor).GetOwnerCell() is TableCell) {
                    cellIsHeader = (((cellNode.GetEntity() as CellAnchor).GetOwnerCell() as TableCell).Owner as TableRow).IsHeader;
                }
                if (isHeader == cellIsHeader) {
                    RectangleF cellBounds = cellNode.GetBounds();
                    cellBounds.Height = rowBounds.Bottom - cellNode.GetBounds().Top;
                    cellBounds.Height -= (float)cellNode.GetEntity().GetLayoutInfo().GetPaddings().GetTop();
                    cellNode.SetBounds(cellBounds);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Adds a rectangle to a split-bounds list and merges any entries with the same top, within
    /// 0.005, into it. Only the lowest bottom among them is kept.
    /// </summary>
    private void MergeRectangleIntoList(List<RectangleF> rectangles, RectangleF rectangle) {
        float bottom = rectangle.Bottom;
        for (int i = 0; i < rectangles.Count; i++) {
            RectangleF existing = rectangles[i];
            if (FloatComparer.Compare((double)rectangle.Top, (double)existing.Top, 0.005) == 0) {
                bottom = Math.Max(bottom, existing.Bottom);
                rectangles.Remove(existing);
                i--;
            }
        }
        // Example: the list has top 100, bottom 150, and the new rectangle has top 100, bottom
        // 130. The old entry is removed and one entry with top 100, bottom 150 is appended.
        rectangle.Height = bottom - rectangle.Top;
        rectangles.Add(rectangle);
    }
}
