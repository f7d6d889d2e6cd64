/*
 * Lays out one table row: it computes the row node's rectangle from its child nodes, sets each
 * cell node's width, and limits cells that run past the frame in multi-column sections. LayoutRow
 * walks the children and gathers edge maxima and height values from rhh, then chooses the final
 * height in one of three branches and writes the rectangle back. LayoutRowRange sets one cell's
 * width before calling ApplyRowHeight. FindSpanEnd and FindColumnAt turn summed widths into an
 * index of a next-row cell or a section column. The fields hoverIndex, rhp and rhd carry state
 * between these steps.
 */
using System;
using System.Drawing;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    private void LayoutRow()
    {
        double topParaMaxHeight = 0;
        double maxLeft = 0;
        double maxBottom = 0;
        // Starts from the row node's current rectangle; the loop below can only raise its height.
        RectangleF bounds = rhf.itw();
        CellLayout2 rowLayout = rhf.iua().Identity() as CellLayout2;
        for (int i = 0; i < rhf.iub().Count; i++)
        {
            LayoutNode obj = rhf.iub().iuu(i);
            CellLayout2 para = obj.iua().Identity() as CellLayout2;
            rowLayout.__nf5ca38f748a1d6eaf726b8a4(para.__n535fa30d7e25dd8a49f15367());
            bool spansRows = para.pes();
            bool nextSpansRows = false;
            // These maxima are gathered before the skip checks below, so every child contributes
            // to them, even a child whose height is skipped. The first sum uses ipx() plus ipt()
            // of the first edge object; maxLeft and maxBottom track those two values of the second
            // edge object separately.
            topParaMaxHeight = Math.Max(topParaMaxHeight, obj.iua().Identity().__ne29c9c180c6279b0b02abd6a().ipx()
                + obj.iua().Identity().__ne29c9c180c6279b0b02abd6a().ipt());
            maxLeft = Math.Max(maxLeft, obj.iua().Identity().__nc6f3ac57944a531490cd3990().ipx());
            maxBottom = Math.Max(maxBottom, obj.iua().Identity().__nc6f3ac57944a531490cd3990().ipt());

            // Skipped on the last row, because FindSpanEnd reads Rows[index + 1] and would go out
            // of range there.
            if (SelectedIndex() != ParentControl().__nef2d127de37b942baad06145() - 1)
            {
                int nextIndex = FindSpanEnd(SelectedIndex(), i);
                IIndexedCollection nextCell = ParentControl().__n5feceb66ffc86f38d952786c(SelectedIndex() + 1, nextIndex);
                // A null lookup leaves nextSpansRows false.
                if (nextCell != null)
                {
                    nextSpansRows = (((IHasIdentity)nextCell).Identity() as CellLayout2).pes();
                }
            }

            // Children for which neither pes() nor peq() holds add no height.
            if (!spansRows && !para.peq())
            {
                continue;
            }
            // When the cell below also reports pes(), this child's height is left out unless the
            // state is Split.
            if (nextSpansRows && rhl != LayoutState.Split)
            {
                continue;
            }

            int heightIndex = i;
            // On rows after the first, when the context has children, the rhh index is found from
            // the node's X position rather than its position in the list.
            if (SelectedIndex() > 0 && LayoutContext.iub().Count > 0)
            {
                heightIndex = FindCellIndexAtX(obj.itw().X, i);
            }
            bounds.Height = (float)Math.Max(rhh[heightIndex], (double)bounds.Height);
        }

        double contentHeight;
        // Example: pfa() 20 with maxima 3, 1 and 2 gives 26 when pem() is false, but only 20 when
        // it is true.
        if (rowLayout.pem())
        {
            contentHeight = rowLayout.pfa();
        }
        else
        {
            contentHeight = rowLayout.pfa() + (float)topParaMaxHeight + (float)maxLeft + (float)maxBottom;
        }

        // A positive page-geometry width replaces the row width in every branch.
        if (PageGeometry.tmv().Width > 0f)
        {
            bounds.Width = PageGeometry.tmv().Width;
        }

        if (rowLayout.pem() && contentHeight > 0d)
        {
            bounds.Height = (float)contentHeight;
        }
        else if (rowLayout.__n4ec9599fc203d176a301536c())
        {
            // A zero pfa() makes the height contentHeight plus one line height. That line is
            // measured in the break-character format of the last paragraph in the row's first
            // cell, using one of two measuring calls depending on ehm().
            if (rowLayout.pfa() != 0d)
            {
                bounds.Height = (float)contentHeight;
            }
            else
            {
                float lineHeight;
                if (oxl().ehm())
                {
                    lineHeight = oxl().elx(WelriTec.BookmarkStart.b("", 10),
                        oxl().ema(grid.Rows[SelectedIndex()].Cells[0].LastParagraph.BreakCharacterFormat), (StringFormat)null).Height;
                }
                else
                {
                    lineHeight = oxl().emg(WelriTec.BookmarkStart.b("", 10),
                        grid.Rows[SelectedIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null).Height;
                }
                bounds.Height = (float)contentHeight + lineHeight;
            }
        }
        else
        {
            bool hasSpecialCell = false;
            for (int j = 0; j < rhf.iub().Count; j++)
            {
                if (rhf.iub().iuu(j).iua().Identity().__n4ec9599fc203d176a301536c())
                {
                    hasSpecialCell = true;
                    break;
                }
            }

            // When no child has the flag, the height only grows to contentHeight.
            if (!hasSpecialCell)
            {
                bounds.Height = (float)Math.Max((double)bounds.Height, contentHeight);
            }
            else
            {
                // When a child has the flag, the height is replaced, not grown. It comes from the
                // tallest unflagged child whose cell has VerticalMerge None. Example: heights 30
                // (flagged), 18 and 25 (vertically merged) give 18, and with contentHeight 12 the
                // result is 18.
                float maxCellHeight = 0f;
                for (int j = 0; j < rhf.iub().Count; j++)
                {
                    float cellHeight = rhf.iub().iuu(j).itw().Height;
                    IHasIdentity cellObject = rhf.iub().iuu(j).iua();
                    WelriTec.TableCell ownerCell;
                    if (cellObject is WelriTec.TableCell)
                    {
                        ownerCell = cellObject as WelriTec.TableCell;
                    }
                    else if (cellObject is ParagraphHolder && (cellObject as ParagraphHolder).cqq() is WelriTec.TableCell)
                    {
                        ownerCell = (cellObject as ParagraphHolder).cqq() as WelriTec.TableCell;
                    }
                    else
                    {
                        ownerCell = null;
                    }

                    if (cellObject.Identity().__n4ec9599fc203d176a301536c())
                    {
                        continue;
                    }
                    if (maxCellHeight < cellHeight && ownerCell != null
                        && ownerCell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        maxCellHeight = cellHeight;
                    }
                }
                bounds.Height = (float)Math.Max((double)maxCellHeight, contentHeight);
            }

            // Fit-shape-to-text overrides the height in this branch with rhg's height plus the
            // bottom internal margin.
            if (grid.TextBoxFormat != null && grid.TextBoxFormat.IsFitShapeToText)
            {
                bounds.Height = rhg.itw().Height + grid.TextBoxFormat.InternalMargin.Bottom;
            }
        }
        rhf.isl(bounds);
    }

    /// <summary>
    /// Adds the LayoutWidth of cells 0 to column-1 in row index to find the column's left edge. It
    /// then adds up next-row widths and returns the first cell m where the 0.5 tolerance comparison
    /// puts that edge below the running total. An exact match returns m + 1, or m when m is the
    /// last cell. If nothing matches, it returns 0.
    /// </summary>
    private int FindSpanEnd(int index, int column)
    {
        int cellIndex = 0;
        float cellWidth = 0;
        for (int m = 0; m < column; m++)
        {
            cellWidth += ((WelriTec.Table)ParentControl()).Rows[index].Cells[m].LayoutWidth;
        }

        float nextRowWidth = 0;
        for (int m = 0; m < ((WelriTec.Table)ParentControl()).Rows[index + 1].Cells.Count; m++)
        {
            nextRowWidth += ((WelriTec.Table)ParentControl()).Rows[index + 1].Cells[m].LayoutWidth;
            if (FloatComparer.cnf(cellWidth, nextRowWidth, 0.5f) < 0)
            {
                return m;
            }
            if (cellWidth == nextRowWidth)
            {
                if (m == ((WelriTec.Table)ParentControl()).Rows[index + 1].Cells.Count - 1)
                {
                    return m;
                }
                return m + 1;
            }
        }
        return cellIndex;
    }

    private void LayoutRowRange(int cellIndex)
    {
        // An index past the child count is ignored. The width must be set before ApplyRowHeight
        // runs.
        if (cellIndex >= rhf.iub().Count)
        {
            return;
        }
        LayoutCellWidths(cellIndex);
        ApplyRowHeight(cellIndex);
    }

    private void LayoutCellWidths(int index)
    {
        LayoutNode node = rhf.iub().iuu(index);
        WelriTec.TableCell currentFirstCell;
        if (node.iua() is WelriTec.TableCell)
        {
            currentFirstCell = node.iua() as WelriTec.TableCell;
        }
        else if (node.iua() is ParagraphHolder && (node.iua() as ParagraphHolder).cqq() is WelriTec.TableCell)
        {
            currentFirstCell = (node.iua() as ParagraphHolder).cqq() as WelriTec.TableCell;
        }
        else
        {
            currentFirstCell = null;
        }

        RectangleF column = node.itw();
        // hoverIndex keeps the unshifted index for GetCellWidth. Only the copy compared with
        // rhd.Length is shifted by rhp.
        hoverIndex = index;
        if (rhp > 0)
        {
            index += rhp;
        }
        // When the shifted index is beyond rhd but the unshifted one is its last slot, the merged
        // width is left out. Any other out-of-range index keeps the node's existing width.
        if (index < rhd.Length)
        {
            column.Width = (float)(GetCellWidth(SelectedIndex(), hoverIndex) + GetMergedCellWidth());
        }
        else if (index - rhp == rhd.Length - 1)
        {
            column.Width = GetCellWidth(SelectedIndex(), hoverIndex);
        }

        if (currentFirstCell != null)
        {
            float cellWidth = currentFirstCell.LayoutWidth;
            if (column.Width > cellWidth)
            {
                // For default or TopToBottomRotated text, a width above LayoutWidth is snapped
                // back only when it exceeds by 0.5 or less. For example, 100.4 against 100 becomes
                // 100, but 101 stays. Other directions always clamp to LayoutWidth.
                if (currentFirstCell.CellFormat.TextDirection == default(TextDirection)
                    || currentFirstCell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
                {
                    if (column.Width - cellWidth <= 0.5)
                    {
                        column.Width = cellWidth;
                    }
                }
                else
                {
                    column.Width = cellWidth;
                }
            }

            // Spanning cells get exactly LayoutWidth. A single-span ParagraphHolder node is
            // widened to at least LayoutWidth.
            if (currentFirstCell.Colspan > 1)
            {
                if (column.Width != cellWidth)
                {
                    column.Width = cellWidth;
                }
            }
            else if (node.iua() is ParagraphHolder && column.Width < cellWidth)
            {
                column.Width = cellWidth;
            }
        }

        // A zero width falls back to the sum of ipq() and ipv() of both edge objects.
        if (column.Width == 0f)
        {
            column.Width = (float)(node.iua().Identity().__ne29c9c180c6279b0b02abd6a().ipq()
                + node.iua().Identity().__ne29c9c180c6279b0b02abd6a().ipv()
                + node.iua().Identity().__nc6f3ac57944a531490cd3990().ipq()
                + node.iua().Identity().__nc6f3ac57944a531490cd3990().ipv());
        }
        if (grid.TableFormat.CellSpacingEx > 0f)
        {
            // Spacing is subtracted twice, once for each side of the cell.
            column.Width -= (float)(grid.TableFormat.CellSpacingEx * 2f);
        }
        node.isl(column);

        RectangleF frame = (oxc as LayoutContext2).gno();
        // Only a node that extends past the frame's right edge is checked, and only in a
        // multi-column section of a table without absolute positioning. It is cut back when it
        // also passes the frame edge plus the current column's spacing.
        if (frame.Right < node.itw().Right)
        {
            WelriTec.TableCell ownerCell;
            if (node.iua() is WelriTec.TableCell)
            {
                ownerCell = node.iua() as WelriTec.TableCell;
            }
            else
            {
                ownerCell = (node.iua() as ParagraphHolder).cqq() as WelriTec.TableCell;
            }

            if (!((TableModel)ownerCell.OwnerRow.OwnerTable).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is WelriTec.Section)
            {
                WelriTec.Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as WelriTec.Section;
                if (section.Columns.Count > 1)
                {
                    int col = FindColumnAt(section);
                    if ((oxc as LayoutContext2).gno().Right + section.Columns[col].Space < node.itw().Right)
                    {
                        node.isj(WelriTec.BookmarkStart.b("", 13));
                        node.isl((oxc as LayoutContext2).gno().Right + section.Columns[col].Space);
                    }
                }
            }
        }

        if (node.itu() == WelriTec.BookmarkStart.b("", 13))
        {
            // The position passed is the node's right edge minus ipq() and ipv() of the second
            // edge object.
            AlignCellContents(node, (float)(node.itw().Right
                - (node.iua().Identity().__nc6f3ac57944a531490cd3990().ipq()
                + node.iua().Identity().__nc6f3ac57944a531490cd3990().ipv())));
        }
    }

    private int FindColumnAt(WelriTec.Section section)
    {
        float num = 0;
        int m = 0;
        while (m < section.Columns.Count)
        {
            RectangleF gno = PageGeometry.tmu();
            // num holds the widths plus spacings of earlier columns, so the test measures the page
            // rectangle's X from the left margin against column m. Example: margin 72, X 300,
            // columns 200 wide with 20 spacing: column 0 gives 228 > 200, column 1 gives 8 ≤ 200,
            // so the result is 1.
            if (gno.X - section.PageSetup.Margins.Left - num <= section.Columns[m].Width)
            {
                return m;
            }
            num += section.Columns[m].Width + section.Columns[m].Space;
            m++;
        }
        // If no column matches, the first column is used.
        return 0;
    }
}
