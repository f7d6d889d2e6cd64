/*
 * Works out and emits the four edge borders and two diagonals of one table cell during rendering.
 * The cell's own borders are resolved against row-exception or table borders, and its neighbours
 * in the row and in the vertically merged rows below. Flags read from the cell's layout info and
 * its owner's layout info decide which edges are skipped, for example where the owner is split.
 * When the section aligns borders with page edges, a clip is set up before any border is emitted
 * and undone at the end, on whichever of two paths bya() selects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class spr᪺ : RendererBase, IDisposable
{
    internal virtual void ᜁ(TableCell cell, spr᪁ cellLayout)
    {
        // An empty rectangle from the layout means nothing is emitted, and no clip state is
        // touched.
        RectangleF bounds = cellLayout.dpe();
        if (bounds.IsEmpty)
        {
            return;
        }

        Borders cellBorders = cell.CellFormat.Borders;
        RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
        Borders rowBorders;
        // Row-level exception borders replace the table's borders only when they carry something:
        // either not NoBorder or an explicit border type. Otherwise the table format's borders
        // serve as the fallback for every edge below.
        if (cell.OwnerRow.HasTblPrEx && (!cell.OwnerRow.RowFormat.Borders.NoBorder || cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue))
        {
            rowBorders = cell.OwnerRow.RowFormat.Borders;
        }
        else
        {
            rowBorders = tableFormat.Borders;
        }

        spr᪁ ownerLayout = ᜀ(cellLayout);
        spr᪁ previousLayout = ownerLayout.ᜃ();
        Section section = cell.ᝎ();
        bool alignBorders = section.PageSetup.AlignBordersAndEdges;
        GraphicsState graphicsState = null;
        if (alignBorders)
        {
            ᜀ(section, cellLayout);
            // float.MinValue in lastPageWidth or lastPageHeight acts as "unset". The clip then
            // extends one unit past the page on that side. For example, with both unset and ᜂ()
            // giving width 600, the clip runs from x = -1 with width 602.
            float clipLeft = lastPageWidth == float.MinValue ? -1f : lastPageWidth;
            float clipRight;
            if (lastPageHeight == float.MinValue)
            {
                SizeF pageSize = ᜂ();
                clipRight = pageSize.Width + 1f;
            }
            else
            {
                clipRight = lastPageHeight;
            }
            RectangleF clip = new RectangleF(clipLeft, -1f, clipRight - clipLeft, ᜂ().Height);
            // The state saved here is the one restored at the end on the same bya() path;
            // graphicsState stays null on the other path.
            if (!bya())
            {
                graphicsState = ᜐ().Save();
                ᜐ().SetClip(clip);
            }
            else
            {
                ᜍ().ᜀ();
                ᜍ().ᜀ(clip);
            }
        }

        Border mergedBottom = null;
        bool mergedBelow = false;
        bool previousRightCleared = false;
        bool innerRightCleared = false;
        bool hasCellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f;
        int column = (((sprᯊ)cell).ᜁ() as sprᯖ).ᜑ();
        int rowIndex = (((sprᯊ)cell.OwnerRow).ᜁ() as ng).ᜣ();
        // Trailing horizontally merged cells are dropped so lastColumn lands on the cell that
        // starts the final merged group. With 4 cells where cells 2 and 3 are Continue, lastColumn
        // goes 3 → 2 → 1 and stops at cell 1.
        int lastColumn = cell.OwnerRow.Cells.Count - 1;
        if (cell.OwnerRow.Cells[lastColumn].CellFormat.HorizontalMerge == CellMerge.Continue)
        {
            for (int i = lastColumn; i >= 0; i--)
            {
                if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
                {
                    break;
                }
                lastColumn--;
            }
        }

        int lastRow = cell.OwnerRow.OwnerTable.Rows.Count - 1;
        int nextColumn = column;
        int nextRow = rowIndex;
        // nextColumn becomes the first cell to the right that is not a horizontal continuation of
        // this one. If none exists before lastColumn, it stays equal to column.
        for (int i = column + 1; i < lastColumn + 1; i++)
        {
            if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                nextColumn = i;
                break;
            }
        }

        // Walks down the rows that vertically continue this cell, using ᜀ(cell, column, r) to map
        // the column onto row r's cell index. nextRow is the first row that is not a continuation;
        // it stays rowIndex when the merge reaches the table's last row or there are no rows
        // below.
        for (int r = rowIndex + 1; r < lastRow + 1; r++)
        {
            TableRow row = cell.OwnerRow.OwnerTable.Rows[r];
            int index = ᜀ(cell, column, r);
            if (index >= row.Cells.Count || row.Cells[index].CellFormat.VerticalMerge != CellMerge.Continue)
            {
                nextRow = r;
                break;
            }
            // These two flags record whether any continued row has a cleared neighbour on the
            // left, or an empty boundary on the right. They later switch the left and right edges
            // to per-segment output.
            if (index > 0 && row.Cells[index - 1].CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
            {
                previousRightCleared = true;
            }
            if (index < row.Cells.Count - 1)
            {
                BorderStyle rightStyle = row.Cells[index].CellFormat.Borders.Right.BorderType;
                BorderStyle nextLeftStyle = row.Cells[index + 1].CellFormat.Borders.Left.BorderType;
                if ((rightStyle == BorderStyle.None || rightStyle == BorderStyle.Cleared)
                    && (nextLeftStyle == BorderStyle.None || nextLeftStyle == BorderStyle.Cleared))
                {
                    innerRightCleared = true;
                }
            }
            // The bottom edge of a merge comes from the last continued row. Only in the last table
            // row, when that cell's bottom is None, does it fall back to the row/table bottom.
            if (row.Cells[index].CellFormat.Borders.Bottom.BorderType != BorderStyle.None || r != lastRow)
            {
                mergedBottom = row.Cells[index].CellFormat.Borders.Bottom;
            }
            else
            {
                mergedBottom = rowBorders.Bottom;
            }
            mergedBelow = true;
        }

        Border nextLeft = cell.OwnerRow.Cells[nextColumn].CellFormat.Borders.Left;
        ng layoutInfo = cellLayout.dph().GetLayoutInfo() as ng;
        sprᯖ cellInfo = cellLayout.dph().GetLayoutInfo() as sprᯖ;
        bool isSplitted = (previousLayout.dph() as i).ᜁ().IsSplitted;
        bool ownerFirstFlag = (ownerLayout.dph().GetLayoutInfo() as ng).gbf();
        bool ownerSecondFlag = (ownerLayout.dph().GetLayoutInfo() as ng).ᜠ();

        // skipTop is false when cellInfo.ᜏ() is false, true when ownerFirstFlag is false, and
        // otherwise true only if the previous layout is not split. skipBottom below follows the
        // same pattern, using lse() and both owner flags.
        bool skipTop;
        if (!cellInfo.ᜏ())
        {
            skipTop = cellInfo.ᜏ();
        }
        else if (!ownerFirstFlag)
        {
            skipTop = true;
        }
        else
        {
            skipTop = !isSplitted;
        }

        bool skipBottom;
        if (!cellInfo.lse())
        {
            skipBottom = cellInfo.lse();
        }
        else if (!ownerSecondFlag || ownerFirstFlag)
        {
            skipBottom = true;
        }
        else
        {
            skipBottom = !isSplitted;
        }

        bool skipLeft = cellInfo.ᜌ();
        bool skipRight = cellInfo.ᜎ();
        // A cleared left border on the next cell forces this cell's right edge to be emitted. So
        // does having no following cell (nextColumn == column).
        skipRight &= nextLeft.BorderType != BorderStyle.Cleared;
        if (nextColumn == column)
        {
            skipRight = false;
        }

        // A skipped bottom on a merged cell is restored in two cases. One is when the merge ends
        // at a row whose matching cell has a cleared top while the merged bottom has a style. The
        // other is when the merge runs to the end of the table.
        if (skipBottom && mergedBelow)
        {
            if (nextRow != rowIndex)
            {
                int index = ᜀ(cell, column, nextRow);
                if (cell.OwnerRow.OwnerTable.Rows[nextRow].Cells[index].CellFormat.Borders.Top.BorderType == BorderStyle.Cleared
                    && mergedBottom.BorderType != BorderStyle.None)
                {
                    skipBottom = false;
                }
            }
            else
            {
                skipBottom = false;
            }
        }

        // If the cell's own bottom is None or Cleared, the skip holds only when the merged bottom
        // is also None or Cleared.
        if (skipBottom && mergedBelow
            && (cellBorders.Bottom.BorderType == BorderStyle.None || cellBorders.Bottom.BorderType == BorderStyle.Cleared))
        {
            skipBottom &= mergedBottom.BorderType == BorderStyle.None || mergedBottom.BorderType == BorderStyle.Cleared;
        }

        // In this case the right side is cut back to cellLayout.ᜍ(), and the right edge is
        // suppressed. For example, Left 10, Width 100 and ᜍ() = 90 give Width 80.
        if (cellLayout.dpc() == BookmarkStart.b("", 18) && bounds.Width > 0f)
        {
            bounds.Width = bounds.Width - (bounds.Right - cellLayout.ᜍ());
            skipRight = true;
        }

        if (!skipLeft)
        {
            Border left;
            // Each edge follows the same precedence. A styled or not-EqualsDefined cell border
            // wins. Next, outer edges of the table take the row/table outer border, or its
            // Vertical/Horizontal one when cell spacing is positive. Inner edges take the cell's
            // Vertical/Horizontal, then the row/table one.
            if (cellBorders.Left.BorderType != BorderStyle.None || !cellBorders.Left.EqualsDefined)
            {
                left = cellBorders.Left;
            }
            else if (column == 0)
            {
                left = hasCellSpacing ? rowBorders.Vertical : rowBorders.Left;
            }
            else
            {
                left = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
            }

            if (left.BorderType != BorderStyle.None)
            {
                // For a vertical merge start with a cleared neighbour in some continued row, the
                // left edge is sent per layout segment from ᜐ() instead of along the whole bounds.
                if (cell.CellFormat.VerticalMerge == CellMerge.Start && previousRightCleared && column > 0 && cellLayout.ᜐ().Count > 0)
                {
                    for (int i = 0, count = cellLayout.ᜐ().Count; i < count; i++)
                    {
                        RectangleF segment = cellLayout.ᜐ()[i];
                        ᜀ(left, new PointF(segment.Left, segment.Top), new PointF(segment.Left, segment.Bottom));
                    }
                }
                else
                {
                    ᜀ(left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                }

                // When the layout info is an sprᯖ, the emitted line width and true are passed to
                // it, once per edge, through a different pair of members for each edge.
                sprᯖ lineInfo = layoutInfo as sprᯖ;
                if (lineInfo != null)
                {
                    lineInfo.ᜄ(left.LineWidth);
                    lineInfo.ᜅ(true);
                }
            }
        }

        if (!skipTop)
        {
            Border top;
            if (cellBorders.Top.BorderType != BorderStyle.None || !cellBorders.Top.EqualsDefined)
            {
                top = cellBorders.Top;
            }
            else if (rowIndex == 0 || (isSplitted && ownerFirstFlag))
            {
                top = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Top;
            }
            else
            {
                top = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
            }

            if (top.BorderType != BorderStyle.None)
            {
                ᜀ(top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
                sprᯖ lineInfo = layoutInfo as sprᯖ;
                if (lineInfo != null)
                {
                    lineInfo.ᜃ(top.LineWidth);
                    lineInfo.ᜃ(true);
                }
            }
        }

        if (!skipRight)
        {
            Border right;
            if (cellBorders.Right.BorderType != BorderStyle.None || !cellBorders.Right.EqualsDefined)
            {
                right = cellBorders.Right;
            }
            else if (column == lastColumn)
            {
                right = hasCellSpacing ? rowBorders.Vertical : rowBorders.Right;
            }
            else
            {
                right = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
            }

            if (right.BorderType != BorderStyle.None)
            {
                if (cell.CellFormat.VerticalMerge == CellMerge.Start && innerRightCleared && column != lastColumn && cellLayout.ᜐ().Count > 0)
                {
                    // Segment i is paired with row rowIndex + i. A segment is emitted only if the
                    // next cell in that row has a real left border, unless this border's position
                    // is Vertical.
                    int r = rowIndex;
                    for (int i = 0, count = cellLayout.ᜐ().Count; i < count; i++, r++)
                    {
                        int index = ᜀ(cell, column, r);
                        TableRow row = cell.OwnerRow.OwnerTable.Rows[r];
                        BorderStyle nextLeftStyle = row.Cells[index + 1].CellFormat.Borders.Left.BorderType;
                        bool drawSegment = nextLeftStyle != BorderStyle.Cleared && nextLeftStyle != BorderStyle.None;
                        if (drawSegment || right.BorderPosition == Border.BorderPositions.Vertical)
                        {
                            RectangleF segment = cellLayout.ᜐ()[i];
                            ᜀ(right, new PointF(segment.Right, segment.Top), new PointF(segment.Right, segment.Bottom));
                        }
                    }
                }
                else
                {
                    ᜀ(right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
                }

                sprᯖ lineInfo = layoutInfo as sprᯖ;
                if (lineInfo != null)
                {
                    lineInfo.ᜀ(right.LineWidth);
                    lineInfo.ᜄ(true);
                }
            }
        }

        if (!skipBottom)
        {
            // For a merged cell, the bottom resolved during the row scan replaces the cell's own
            // bottom before precedence is applied.
            Border bottomSource = mergedBelow ? mergedBottom : cellBorders.Bottom;
            Border bottom;
            if (bottomSource.BorderType != BorderStyle.None || !bottomSource.EqualsDefined)
            {
                bottom = bottomSource;
            }
            else if (rowIndex == lastRow || (isSplitted && !ownerFirstFlag && ownerSecondFlag) || ᜀ(cell, rowIndex))
            {
                bottom = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Bottom;
            }
            else
            {
                bottom = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
            }

            if (bottom.BorderType != BorderStyle.None)
            {
                ᜀ(bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
                sprᯖ lineInfo = layoutInfo as sprᯖ;
                if (lineInfo != null)
                {
                    lineInfo.ᜁ(bottom.LineWidth);
                    lineInfo.ᜂ(true);
                }
            }
        }

        // Diagonals ignore the skip flags. A styled cell diagonal wins over the row/table one.
        // They run corner to corner across the (possibly trimmed) bounds.
        Border diagonalDown = cellBorders.DiagonalDown.BorderType != BorderStyle.None ? cellBorders.DiagonalDown : rowBorders.DiagonalDown;
        if (diagonalDown.BorderType != BorderStyle.None)
        {
            ᜀ(diagonalDown, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        }

        Border diagonalUp = cellBorders.DiagonalUp.BorderType != BorderStyle.None ? cellBorders.DiagonalUp : rowBorders.DiagonalUp;
        if (diagonalUp.BorderType != BorderStyle.None)
        {
            ᜀ(diagonalUp, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
        }

        // Undoes the clip on the same path used to set it. The GDI+ path restores the state saved
        // earlier, so nested clips set by callers come back intact.
        if (alignBorders)
        {
            if (bya())
            {
                ᜍ().ᜄ();
                ᜍ().ᜃ();
            }
            else if (graphicsState != null)
            {
                ᜐ().ResetClip();
                ᜐ().Restore(graphicsState);
            }
        }
    }
}
