/*
 * Sets the widths and heights of the cell blocks in the current table row and keeps the pending
 * heights of vertically merged cells up to date. LayoutRowCells derives each cell block's width
 * from the grid column widths, the cell's own layout width, its insets and the cell spacing, and
 * may relabel and pad a block that runs past the section's last bounds in a multi-column section.
 * SetRowCellHeights fits the block to the row height and reduces pending merge heights, either
 * directly or through SetRowOffsets, which scans the rows already placed in PageBounds from the
 * bottom up. The shared fields tie these steps together: currentColumn is set in LayoutRowCells
 * and later indexes pendingMergeHeights in SetRowCellHeights, and mergeStartRows records the row
 * where each merge starts.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableCellLayout : LayoutBase {
    /// <summary>
    /// Resolves the owning TableCell, either directly or through a ChildWindow parent. When neither
    /// applies, cell is null and the width rules based on the cell are skipped.
    /// </summary>
    private void LayoutRowCells(int column) {
        LayoutBlock cellBlock = rowBlock.Children()[column];
        TableCell cell;
        if (cellBlock.Owner() is TableCell)
        {
            cell = cellBlock.Owner() as TableCell;
        }
        else if (cellBlock.Owner() is ChildWindow && (cellBlock.Owner() as ChildWindow).Parent is TableCell)
        {
            cell = (cellBlock.Owner() as ChildWindow).Parent as TableCell;
        }
        else
        {
            cell = null;
        }
        RectangleF clientRectangle = cellBlock.Bounds();
        // currentColumn keeps the unshifted index, while column is moved by gridBefore only for
        // the range tests. Example: with gridBefore 2 and column 1 the grid index is 3; if there
        // are 5 column widths, the width is GetCellLayoutWidth(row, 1) plus GetExtraWidth().
        currentColumn = column;
        if (gridBefore > 0)
        {
            column += gridBefore;
        }
        if (column < columnWidths.Length)
        {
            clientRectangle.Width = (float)(GetCellLayoutWidth(CurrentRowIndex(), currentColumn) + GetExtraWidth());
        }
        else if (column - gridBefore == columnWidths.Length - 1)
        {
            // This branch is reached only when the shifted index is past the grid but the
            // unshifted one is the last grid column. The width then gets no extra width.
            clientRectangle.Width = GetCellLayoutWidth(CurrentRowIndex(), currentColumn);
        }
        if (cell != null)
        {
            float layoutWidth = cell.LayoutWidth;
            // Horizontal text is always capped at the cell's layout width. Top-to-bottom text is
            // capped only when the excess is at most 0.5. Example: 100.4 against 100 becomes 100,
            // but 101 stays 101.
            if (clientRectangle.Width > layoutWidth)
            {
                if (cell.CellFormat.TextDirection != TextDirection.TopToBottom && cell.CellFormat.TextDirection != TextDirection.TopToBottomRotated)
                {
                    clientRectangle.Width = layoutWidth;
                }
                else if (clientRectangle.Width - layoutWidth <= 0.5)
                {
                    clientRectangle.Width = layoutWidth;
                }
            }
            // A spanning cell takes its layout width even when that is wider. A block owned by a
            // ChildWindow is only ever widened to it.
            if (cell.Colspan > 1 && clientRectangle.Width != layoutWidth)
            {
                clientRectangle.Width = layoutWidth;
            }
            else if (cellBlock.Owner() is ChildWindow && clientRectangle.Width < layoutWidth)
            {
                clientRectangle.Width = layoutWidth;
            }
        }
        // A zero width falls back to the left and right margins plus paddings, so the block at
        // least covers its insets.
        if (clientRectangle.Width == 0f)
        {
            clientRectangle.Width = (float)(cellBlock.Owner().GetLayoutInfo().Margins().Left() + cellBlock.Owner().GetLayoutInfo().Margins().Right() + cellBlock.Owner().GetLayoutInfo().Paddings().Left() + cellBlock.Owner().GetLayoutInfo().Paddings().Right());
        }
        // Spacing is removed on both sides. Example: a spacing of 2 narrows the block by 4.
        if (table.TableFormat.CellSpacing > 0f)
        {
            clientRectangle.Width -= (float)(table.TableFormat.CellSpacing * 2f);
        }
        cellBlock.Bounds(clientRectangle);
        // The overrun handling applies only to tables that are not absolutely positioned, sit
        // directly in a Section and have more than one text column.
        RectangleF lastBounds = (ParentLayouter as SectionLayouter).LastBounds();
        if (lastBounds.Right < cellBlock.Bounds().Right)
        {
            TableCell ownerCell = cellBlock.Owner() is TableCell
                ? cellBlock.Owner() as TableCell
                : (cellBlock.Owner() as ChildWindow).Parent as TableCell;
            if (!((FrameLayoutItem)ownerCell.OwnerRow.OwnerTable).GetPositioning().UseAbsolutePosition
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase != null
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section)
            {
                Section ownerBase = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
                if (ownerBase.Columns.Count > 1)
                {
                    // If the block ends past the edge of the section's last bounds plus that
                    // column's space, it gets the decoded label and a padding at that position.
                    int columnIndex = FindColumnAtEdge(ownerBase);
                    RectangleF sectionBounds = (ParentLayouter as SectionLayouter).LastBounds();
                    if (sectionBounds.Right + ownerBase.Columns[columnIndex].Space < cellBlock.Bounds().Right)
                    {
                        cellBlock.Label(ClipboardData.DecodeString("", 1));
                        RectangleF paddingBounds = (ParentLayouter as SectionLayouter).LastBounds();
                        cellBlock.Padding(paddingBounds.Right + ownerBase.Columns[columnIndex].Space);
                    }
                }
            }
        }
        // This test is separate from the branch above, so any block already carrying this label
        // has its column widths reapplied, using its right edge minus its horizontal paddings.
        if (cellBlock.Label() == ClipboardData.DecodeString("", 1))
        {
            RectangleF blockBounds = cellBlock.Bounds();
            ApplyColumnWidths(cellBlock, (float)(blockBounds.Right - (cellBlock.Owner().GetLayoutInfo().Paddings().Left() + cellBlock.Owner().GetLayoutInfo().Paddings().Right())));
        }
    }

    /// <summary>
    /// Subtracts the left page margin and the running sum of width plus space from the layout X and
    /// returns the first column whose width covers the result. It returns 0 if none does. Example:
    /// X 400, margin 72, columns 200 wide with space 20: 328 does not fit column 0, 108 fits column
    /// 1.
    /// </summary>
    private int FindColumnAtEdge(Section A_0) {
        ColumnCollection columns = A_0.Columns;
        int num = 0;
        float num2 = 0f;
        for (int i = 0; i < columns.Count; i++)
        {
            if (LayoutGeometry.GetBounds().X - A_0.PageSetup.Margins.Left - num2 <= (float)columns[i].Width)
            {
                num = i;
                break;
            }
            num2 += (float)columns[i].Width + (float)columns[i].Space;
        }
        return num;
    }

    private void SetRowCellHeights(int column) {
        LayoutBlock cellBlock = rowBlock.Children()[column];
        RectangleF cellBounds = cellBlock.Bounds();
        RectangleF rowBounds = rowBlock.Bounds();
        bool isContinuation = (cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo).IsMergeContinuation();
        // One-shot switch: only the first call after suppressFirstMerge is set treats a merge
        // continuation as ordinary, then firstMergeSuppressed stops it.
        if (suppressFirstMerge && !firstMergeSuppressed)
        {
            isContinuation = false;
            firstMergeSuppressed = true;
        }
        if (isContinuation)
        {
            FormatMergedCells(column);
        }
        float spacing = 0f;
        if (table.TableFormat.CellSpacing > 0f)
        {
            spacing = table.TableFormat.CellSpacing * 2f;
        }
        // Example: row height 20, no spacing, bottom padding 3 gives 17 on a non-last row, which
        // the next check restores to 20. So without spacing a cell is never shorter than its row.
        cellBounds.Height = rowBounds.Height - spacing;
        if (CurrentRowIndex() != table.Rows.Count - 1)
        {
            cellBounds.Height -= (float)(cellBlock.Owner().GetLayoutInfo().Paddings().Bottom() - spacing);
        }
        if (cellBounds.Height < rowBounds.Height && table.TableFormat.CellSpacing <= 0f)
        {
            cellBounds.Height = rowBounds.Height;
        }
        cellBlock.Bounds(cellBounds);
        // A plain cell charges the row height to the merged cell at or right of its X in an
        // earlier row. A vertically merged cell reduces its own pending height, clamped at zero.
        // Example: 50 then 30 then 10 then 0 for rows 20 high.
        if (CurrentRowIndex() > 0 && PageBounds.Children().Count > 0 && !(cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo).IsVerticallyMerged())
        {
            RectangleF blockBounds = cellBlock.Bounds();
            SetRowOffsets(blockBounds.X, rowBounds.Height);
        }
        else if ((cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo).IsVerticallyMerged())
        {
            double remaining = pendingMergeHeights[currentColumn] - rowBounds.Height;
            pendingMergeHeights[currentColumn] = remaining > 0d ? remaining : 0d;
        }
        // Runs only when the cell's first child holds content and the row owner's layout info
        // requests it.
        if (cellBlock.Children()[0].Children().Count > 0 && (rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo).NeedsHeightAdjust())
        {
            AdjustCellHeights(cellBlock);
        }
    }

    /// <summary>
    /// Starting from a merge continuation cell, walks up the grid in the same column and subtracts
    /// this block's height from each vertically merged cell found in a row already present in
    /// PageBounds.
    /// </summary>
    private void ExtendCellHeightsUpward(int column) {
        int rowIndex = CurrentRowIndex() - 1;
        LayoutBlock cellBlock = rowBlock.Children()[column];
        RectangleF rectangleF = cellBlock.Bounds();
        bool isContinuation = (cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo).IsMergeContinuation();
        bool continues = false;
        bool merged = false;
        // Nothing is done for a cell that is not a continuation, or when rowIndex is the grid's
        // last row.
        if (!isContinuation || rowIndex == CellGrid().RowCount() - 1)
        {
            return;
        }
        float height = rectangleF.Height;
        do
        {
            DocumentSource cellSource = CellGrid().GetCell(rowIndex, column);
            merged = (((LayoutItem)cellSource).GetLayoutInfo() as CellLayoutInfo).IsVerticallyMerged();
            continues = (((LayoutItem)cellSource).GetLayoutInfo() as CellLayoutInfo).IsMergeContinuation();
            if (continues)
            {
                // The loop runs up the column while cells continue a merge and ends at the first
                // cell that does not.
                rowIndex--;
            }
            if (merged && PageBounds.Children().Count > rowIndex)
            {
                RectangleF previous = PageBounds.Children()[rowIndex].Children()[column].Bounds();
                PageBounds.Children()[rowIndex].Children()[column].Bounds(new RectangleF(previous.Location, new SizeF(previous.Width, previous.Height - height)));
            }
        }
        while (continues);
    }

    /// <summary>
    /// Scans placed rows bottom up, looking only at the first cell at or right of A_0. A merged
    /// cell returns its index if its merge starts in that row, otherwise A_1. A cell that is
    /// neither merged nor a continuation returns A_1. A continuation moves the scan to the row
    /// above.
    /// </summary>
    private int FindRowIndex(float A_0, int A_1) {
        int num = A_1;
        for (int row = PageBounds.Children().Count - 1; row >= 0; row--)
        {
            for (int i = 0; i < PageBounds.Children()[row].Children().Count; i++)
            {
                float x = PageBounds.Children()[row].Children()[i].Bounds().X;
                if (A_0 <= x)
                {
                    if ((PageBounds.Children()[row].Children()[i].Owner().GetLayoutInfo() as CellLayoutInfo).IsVerticallyMerged())
                    {
                        if (mergeStartRows[i] != row)
                        {
                            return num;
                        }
                        return i;
                    }
                    if (!(PageBounds.Children()[row].Children()[i].Owner().GetLayoutInfo() as CellLayoutInfo).IsMergeContinuation())
                    {
                        return num;
                    }
                    break;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the index of the first vertically merged cell, searching upward from the row above,
    /// whose stored offset exactly equals A_0. Otherwise it returns A_1.
    /// </summary>
    private int FindCellIndexAtOffset(float A_0, int A_1) {
        int num = CurrentRowIndex() - 1;
        while (num >= 0)
        {
            for (int i = 0; i < table.Rows[num].Cells.Count; i++)
            {
                if (A_0 == (table.Rows[num].Cells[i].LayoutInfo as CellLayoutInfo).GetOffset() && (table.Rows[num].Cells[i].LayoutInfo as CellLayoutInfo).IsVerticallyMerged())
                {
                    return i;
                }
            }
            num--;
        }
        return A_1;
    }

    /// <summary>
    /// Returns the layout width of the nearest cell above row A_0 at index A_1 that starts a
    /// vertical merge. The search stops at a row with too few cells, and A_2 is returned when
    /// nothing matches.
    /// </summary>
    private float GetMergedCellWidth(int A_0, int A_1, float A_2) {
        for (int num = A_0 - 1; num >= 0; num--)
        {
            TableRow tableRow = table.Rows[num];
            if (A_1 >= tableRow.Cells.Count)
            {
                break;
            }
            TableCell adn = tableRow.Cells[A_1];
            if (adn.CellFormat.VerticalMerge != CellMerge.Start)
            {
                continue;
            }
            return adn.LayoutWidth;
        }
        return A_2;
    }

    /// <summary>
    /// Uses the same bottom-up scan as FindRowIndex. Only a merged cell whose merge starts in the
    /// scanned row loses A_1 from its pending height, clamped at zero. A merged cell that starts
    /// elsewhere, or a continuation, moves the scan upward, and any other cell ends it.
    /// </summary>
    private void SetRowOffsets(float A_0, float A_1) {
        for (int num = PageBounds.Children().Count - 1; num >= 0; num--)
        {
            for (int i = 0; i < PageBounds.Children()[num].Children().Count; i++)
            {
                float x = PageBounds.Children()[num].Children()[i].Bounds().X;
                if (A_0 <= x)
                {
                    if ((PageBounds.Children()[num].Children()[i].Owner().GetLayoutInfo() as CellLayoutInfo).IsVerticallyMerged())
                    {
                        if (mergeStartRows[i] == num)
                        {
                            double num2 = pendingMergeHeights[i] - A_1;
                            pendingMergeHeights[i] = num2 > 0d ? num2 : 0d;
                            return;
                        }
                    }
                    else if (!(PageBounds.Children()[num].Children()[i].Owner().GetLayoutInfo() as CellLayoutInfo).IsMergeContinuation())
                    {
                        return;
                    }
                    break;
                }
            }
        }
    }
}
