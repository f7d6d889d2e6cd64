/*
 * Paints the four edges and two diagonals of one table cell's laid-out box. Each border comes from
 * the cell's own format, falling back to the row's exception borders or the table's borders. The
 * method may first clip drawing to the section's captured margin edges. It then scans along the
 * row and down the table to find how far the cell's horizontal and vertical merges reach, and
 * those results decide which edges are skipped and which bottom a merged block uses. Each visible
 * edge goes through DrawBorderLine, its width is recorded on the owner's layout when that layout
 * is a CellBorderFormat, and any clip set at the start is undone at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Expects a cell and its own layout item. The item's Box is the rectangle every edge is drawn
    /// on, and the item's owner supplies the skip flags and receives the recorded border widths.
    /// </summary>
    internal virtual void PaintCellBorders(WelriTec.TableCell cell, LayoutItem item)
    {
        RectangleF bounds = item.Box();
        // An empty box has nothing to draw, so the method returns before any clip is set and the
        // graphics state is left untouched.
        if (bounds.IsEmpty)
        {
            return;
        }

        WelriTec.Documents.Borders cellBorders = cell.CellFormat.Borders;
        WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
        WelriTec.Documents.Borders rowBorders;
        // Row exception borders replace the table's borders only when the row has them and they
        // are either not all empty or carry an explicit border type. Otherwise the table format's
        // borders are the fallback for every edge below.
        if (cell.OwnerRow.HasTblPrEx
            && (!cell.OwnerRow.RowFormat.Borders.NoBorder || cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue))
        {
            rowBorders = cell.OwnerRow.RowFormat.Borders;
        }
        else
        {
            rowBorders = tableFormat.Borders;
        }

        LayoutItem rowItem = FindContainingRow(item);
        LayoutItem rowParent = rowItem.Parent();
        WelriTec.Section section = cell.apd();
        bool alignToEdges = section.PageSetup.AlignBordersAndEdges;
        GraphicsState savedState = null;

        // Drawing is clipped horizontally to the leftBorderX and rightBorderX fields read after
        // CaptureMarginEdges. float.MinValue marks an uncaptured side, which widens that side to
        // one unit past the page. For example, an uncaptured left and a right of 500 give a clip
        // from -1 with width 501.
        if (alignToEdges)
        {
            CaptureMarginEdges(section, item);
            float clipLeft = leftBorderX == float.MinValue ? -1f : leftBorderX;
            float clipRight = rightBorderX == float.MinValue ? emq().Width + 1f : rightBorderX;
            RectangleF clip = new RectangleF(clipLeft, -1f, clipRight - clipLeft, emq().Height);
            // On the eic() path the clip is handed to emk(). Otherwise the Graphics returned by
            // enb() saves its state first, so the state can be restored at the end.
            if (eic())
            {
                emk().hgi();
                emk().hgh(clip);
            }
            else
            {
                savedState = enb().Save();
                enb().SetClip(clip);
            }
        }

        // These values are filled by the row scan below. mergedBottom and mergedBelow describe the
        // bottom of a vertical merge, and leftNeighbourCleared and rightSideOpen record cleared or
        // missing borders beside the merged rows.
        WelriTec.Formatting.Border mergedBottom = null;
        bool mergedBelow = false;
        bool leftNeighbourCleared = false;
        bool rightSideOpen = false;
        bool hasSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f;
        int columnIndex = ((object)((DocumentElement2)cell).__n6b86b273ff34fce19d6b804e() as CellBorderFormat).agza();
        int rowIndex = ((object)((DocumentElement2)cell.OwnerRow).__n6b86b273ff34fce19d6b804e() as CellLayout).pfb();
        int lastColumn = cell.OwnerRow.Cells.Count - 1;

        // Trailing cells that continue a horizontal merge are not counted as columns, so
        // lastColumn is pulled back past them. With five cells whose last two are Continue,
        // lastColumn goes 4, 3, 2 and stops at 2.
        if (cell.OwnerRow.Cells[lastColumn].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
        {
            for (int i = lastColumn; i >= 0; i--)
            {
                if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
                {
                    break;
                }
                lastColumn--;
            }
        }

        int lastRow = cell.OwnerRow.OwnerTable.Rows.Count - 1;
        int nextColumn = columnIndex;
        int endRow = rowIndex;

        // nextColumn becomes the first cell to the right that is not a merge continuation. If
        // there is none up to lastColumn it stays equal to columnIndex, which later forces the
        // right edge to be drawn.
        for (int i = columnIndex + 1; i < lastColumn + 1; i++)
        {
            if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                nextColumn = i;
                break;
            }
        }

        // Walks down while the matching cell in each lower row continues a vertical merge. endRow
        // stops at the first row that does not, or whose column is out of range. If the merge runs
        // to the last row, endRow stays at rowIndex.
        for (int rowNo = rowIndex + 1; rowNo < lastRow + 1; rowNo++)
        {
            // The column is looked up again for each row with FindColumnIndexByWidth rather than
            // reusing columnIndex.
            int col = FindColumnIndexByWidth(cell, columnIndex, rowNo);
            WelriTec.TableRow currentRow = cell.OwnerRow.OwnerTable.Rows[rowNo];
            if (col >= currentRow.Cells.Count
                || currentRow.Cells[col].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                endRow = rowNo;
                break;
            }

            if (col > 0
                && currentRow.Cells[col - 1].CellFormat.Borders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared)
            {
                leftNeighbourCleared = true;
            }

            if (col < currentRow.Cells.Count - 1)
            {
                WelriTec.Documents.BorderStyle ownRight = currentRow.Cells[col].CellFormat.Borders.Right.BorderType;
                if (ownRight == WelriTec.Documents.BorderStyle.None || ownRight == WelriTec.Documents.BorderStyle.Cleared)
                {
                    WelriTec.Documents.BorderStyle nextLeft = currentRow.Cells[col + 1].CellFormat.Borders.Left.BorderType;
                    if (nextLeft == WelriTec.Documents.BorderStyle.None || nextLeft == WelriTec.Documents.BorderStyle.Cleared)
                    {
                        rightSideOpen = true;
                    }
                }
            }

            // On the last row, a continuation cell with no bottom border takes the row or table
            // bottom. Each pass overwrites mergedBottom, so the lowest continuing row wins.
            if (currentRow.Cells[col].CellFormat.Borders.Bottom.BorderType == WelriTec.Documents.BorderStyle.None
                && rowNo == lastRow)
            {
                mergedBottom = rowBorders.Bottom;
            }
            else
            {
                mergedBottom = currentRow.Cells[col].CellFormat.Borders.Bottom;
            }
            mergedBelow = true;
        }

        WelriTec.Formatting.Border nextLeftBorder = cell.OwnerRow.Cells[nextColumn].CellFormat.Borders.Left;
        CellLayout cellLayout = (object)item.Owner().__n6b86b273ff34fce19d6b804e() as CellLayout;
        CellBorderFormat borderFormat = (object)item.Owner().__n6b86b273ff34fce19d6b804e() as CellBorderFormat;
        bool isSplit = ((object)rowParent.Owner() as PositionedObject).__n4e07408562bedb8b60ce05c1().IsSplitted;
        bool startsOnPage = ((object)rowItem.Owner().__n6b86b273ff34fce19d6b804e() as CellLayout).pfx();
        bool endsOnPage = ((object)rowItem.Owner().__n6b86b273ff34fce19d6b804e() as CellLayout).pfz();

        // A top skip from the owner holds unless isSplit and startsOnPage are both true. With both
        // true, (!startsOnPage || !isSplit) is false, so the top is drawn even when agzc() is
        // true.
        bool skipTop = borderFormat.agzc() && (!startsOnPage || !isSplit);
        // A bottom skip holds unless isSplit and endsOnPage are true while startsOnPage is false.
        bool skipBottom = borderFormat.agzd() && (!endsOnPage || startsOnPage || !isSplit);
        bool skipLeft = borderFormat.agze();
        bool skipRight = borderFormat.agzg();
        // The right skip is dropped when the next real cell's left border is Cleared, and also
        // when there is no next real cell.
        skipRight &= !(nextLeftBorder.BorderType == WelriTec.Documents.BorderStyle.Cleared);
        if (nextColumn == columnIndex)
        {
            skipRight = false;
        }

        // In a vertical merge, the bottom skip is cancelled in two cases. The first is when the
        // merge reaches the table end, where endRow still equals rowIndex. The second is when the
        // row ending the merge has a Cleared top in the matching column and the merged bottom is
        // not None.
        if (skipBottom && mergedBelow)
        {
            if (endRow == rowIndex)
            {
                skipBottom = false;
            }
            else
            {
                int endColumn = FindColumnIndexByWidth(cell, columnIndex, endRow);
                if (cell.OwnerRow.OwnerTable.Rows[endRow].Cells[endColumn].CellFormat.Borders.Top.BorderType == WelriTec.Documents.BorderStyle.Cleared
                    && mergedBottom.BorderType != WelriTec.Documents.BorderStyle.None)
                {
                    skipBottom = false;
                }
            }
        }

        // A surviving skip, on a cell whose own bottom is None or Cleared, is kept only if the
        // merged bottom is also None or Cleared. A visible merged bottom is therefore still drawn.
        if (skipBottom && mergedBelow
            && (cellBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.None
                || cellBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.Cleared))
        {
            skipBottom &= mergedBottom.BorderType == WelriTec.Documents.BorderStyle.None
                || mergedBottom.BorderType == WelriTec.Documents.BorderStyle.Cleared;
        }

        // When the label equals the string from that call and the width is positive, the box is
        // trimmed on the right to the item's LeftEdge and the right edge is suppressed. For
        // example, Left 10 and Width 100 with LeftEdge 80 gives a Width of 100 - (110 - 80) = 70.
        if (item.Label() == WelriTec.BookmarkStart.b("", 4) && bounds.Width > 0f)
        {
            bounds.Width = bounds.Width - (bounds.Right - item.LeftEdge());
            skipRight = true;
        }

        if (!skipLeft)
        {
            WelriTec.Formatting.Border left;
            // The same choice order is used for every side. The cell's own border is taken if it
            // has a type or is not EqualsDefined. Otherwise the outer border applies at the table
            // edge, using Vertical when cell spacing is set. Failing that, the cell's inside
            // Vertical border is used, or else the row or table one.
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None || !cellBorders.Left.EqualsDefined)
            {
                left = cellBorders.Left;
            }
            else if (columnIndex == 0)
            {
                left = hasSpacing ? rowBorders.Vertical : rowBorders.Left;
            }
            else
            {
                left = cellBorders.Vertical.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
            }

            if (left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                // When a vertical merge starts here and a lower merged row's left neighbour has a
                // Cleared right border, the left line is drawn once per segment of the item.
                // Otherwise it is drawn as one line down the box.
                if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start
                    && leftNeighbourCleared && columnIndex > 0 && item.Segments().Count > 0)
                {
                    int segmentCount = item.Segments().Count;
                    for (int i = 0; i < segmentCount; i++)
                    {
                        RectangleF segment = item.Segments()[i];
                        DrawBorderLine(left, new PointF(segment.Left, segment.Top), new PointF(segment.Left, segment.Bottom));
                    }
                }
                else
                {
                    DrawBorderLine(left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                }

                // The drawn width and a flag are recorded only when the owner's layout is a
                // CellBorderFormat, and each later side does the same.
                if ((object)cellLayout is CellBorderFormat)
                {
                    ((object)cellLayout as CellBorderFormat).agzb(left.LineWidth);
                    ((object)cellLayout as CellBorderFormat).agzb(true);
                }
            }
        }

        if (!skipTop)
        {
            WelriTec.Formatting.Border top;
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None || !cellBorders.Top.EqualsDefined)
            {
                top = cellBorders.Top;
            }
            else if (rowIndex == 0 || (isSplit && startsOnPage))
            {
                top = hasSpacing ? rowBorders.Horizontal : rowBorders.Top;
            }
            else
            {
                top = cellBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
            }

            if (top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                DrawBorderLine(top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
                if ((object)cellLayout is CellBorderFormat)
                {
                    ((object)cellLayout as CellBorderFormat).agyx(top.LineWidth);
                    ((object)cellLayout as CellBorderFormat).agzi(true);
                }
            }
        }

        if (!skipRight)
        {
            WelriTec.Formatting.Border right;
            if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None || !cellBorders.Right.EqualsDefined)
            {
                right = cellBorders.Right;
            }
            else if (columnIndex == lastColumn)
            {
                right = hasSpacing ? rowBorders.Vertical : rowBorders.Right;
            }
            else
            {
                right = cellBorders.Vertical.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
            }

            if (right.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                // Per-segment drawing steps one table row per segment, starting at rowIndex. A
                // segment's right line is drawn only where the next cell in that row has a left
                // border other than Cleared or None, or where the chosen border's position is
                // Vertical.
                if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start
                    && rightSideOpen && columnIndex != lastColumn && item.Segments().Count > 0)
                {
                    int segmentRowNo = rowIndex;
                    int segmentCount = item.Segments().Count;
                    for (int i = 0; i < segmentCount; i++, segmentRowNo++)
                    {
                        int segmentColumn = FindColumnIndexByWidth(cell, columnIndex, segmentRowNo);
                        WelriTec.TableRow segmentRow = cell.OwnerRow.OwnerTable.Rows[segmentRowNo];
                        WelriTec.Documents.BorderStyle nextLeft = segmentRow.Cells[segmentColumn + 1].CellFormat.Borders.Left.BorderType;
                        bool nextHasLeft = nextLeft != WelriTec.Documents.BorderStyle.Cleared
                            && nextLeft != WelriTec.Documents.BorderStyle.None;
                        if (nextHasLeft || right.BorderPosition == WelriTec.Formatting.Border.ef.Vertical)
                        {
                            RectangleF segment = item.Segments()[i];
                            DrawBorderLine(right, new PointF(segment.Right, segment.Top), new PointF(segment.Right, segment.Bottom));
                        }
                    }
                }
                else
                {
                    DrawBorderLine(right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
                }

                if ((object)cellLayout is CellBorderFormat)
                {
                    ((object)cellLayout as CellBorderFormat).agzh(right.LineWidth);
                    ((object)cellLayout as CellBorderFormat).agzr(true);
                }
            }
        }

        if (!skipBottom)
        {
            // A merged block uses the bottom from its lowest continuing row. A bottom that is None
            // and EqualsDefined falls back to the outer border in three cases: the last row,
            // isSplit and endsOnPage true with startsOnPage false, or IsVerticallyMerged holding.
            // Otherwise it falls back to the inside Horizontal border.
            WelriTec.Formatting.Border bottom = mergedBelow ? mergedBottom : cellBorders.Bottom;
            if (bottom.BorderType == WelriTec.Documents.BorderStyle.None && bottom.EqualsDefined)
            {
                if (rowIndex == lastRow || (isSplit && !startsOnPage && endsOnPage) || IsVerticallyMerged(cell, rowIndex))
                {
                    bottom = hasSpacing ? rowBorders.Horizontal : rowBorders.Bottom;
                }
                else
                {
                    bottom = cellBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
                }
            }

            if (bottom.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                DrawBorderLine(bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
                if ((object)cellLayout is CellBorderFormat)
                {
                    ((object)cellLayout as CellBorderFormat).agzf(bottom.LineWidth);
                    ((object)cellLayout as CellBorderFormat).agzo(true);
                }
            }
        }

        // Diagonals ignore the skip flags and use the cell's own diagonal if it has a type, else
        // the row or table one. The down diagonal runs from top-left to bottom-right, and the up
        // diagonal from bottom-left to top-right.
        WelriTec.Formatting.Border diagonalDown = cellBorders.DiagonalDown.BorderType != WelriTec.Documents.BorderStyle.None
            ? cellBorders.DiagonalDown
            : rowBorders.DiagonalDown;
        if (diagonalDown.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            DrawBorderLine(diagonalDown, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        }

        WelriTec.Formatting.Border diagonalUp = cellBorders.DiagonalUp.BorderType != WelriTec.Documents.BorderStyle.None
            ? cellBorders.DiagonalUp
            : rowBorders.DiagonalUp;
        if (diagonalUp.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            DrawBorderLine(diagonalUp, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
        }

        // Only the aligned-edges path set a clip, so the other path returns here. The eic() branch
        // undoes the clip through emk(), and the Graphics branch resets the clip and restores the
        // saved state.
        if (!alignToEdges)
        {
            return;
        }

        if (eic())
        {
            emk().hgk();
            emk().hgj();
            return;
        }

        if (savedState != null)
        {
            enb().ResetClip();
            enb().Restore(savedState);
        }
    }
}
