/*
 * Sets the bounds of table rows and cells during layout and trims content that runs past a cell's
 * bottom. LayoutRow sizes one child of LayoutContext from the context height and cell spacing. It
 * then either passes that height to SyncRowHeights or reduces rgh[rgc], and may call ArrangeCells.
 * The helpers read the shared arrays rgh and rgi, the offset rfz, the table rgn and the
 * CellContext flags pdq() and pds(). Most of them walk rows upward from the last or current row.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : LayoutBase2
{
    private void LayoutRow(int index)
    {
        LayoutItem item = LayoutContext.itl().iue(index);
        RectangleF bounds = item.itg();
        RectangleF contextBounds = LayoutContext.itg();
        CellContext cellContext = item.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
        bool adjustRows = cellContext.pds();
        cellContext.pdq();

        if (rhh() != rhg().__nef2d127de37b942baad06145() - 1)
        {
            BodyElement nextElement = rhg().__n5feceb66ffc86f38d952786c(rhh() + 1, index);
            if (nextElement != null)
            {
                (((LayoutItem2)nextElement).__n6b86b273ff34fce19d6b804e() as CellContext).pds();
            }
        }

        // The first call made while rgq is set skips LayoutPageRows, and rgs records that this
        // happened, so later calls with rgq still set do the row layout.
        if (rgq && !rgs)
        {
            adjustRows = false;
            rgs = true;
        }

        if (adjustRows)
        {
            LayoutPageRows(index);
        }

        // Spacing covers both sides of the cell, so a CellSpacingEx of 1.5 gives 3; zero or a
        // negative value gives 0.
        float spacing = 0f;
        if (rgn.TableFormat.CellSpacingEx > 0f)
        {
            spacing = rgn.TableFormat.CellSpacingEx * 2f;
        }

        bounds.Height = contextBounds.Height - spacing;
        // For any row but the last of rgn.Rows, iph() minus spacing is also taken off: height 100,
        // spacing 3 and iph 10 give 97 - 7 = 90.
        if (rhh() != rgn.Rows.Count - 1)
        {
            bounds.Height -= (float)(item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iph() - spacing);
        }

        // With no cell spacing the height never stays below the context height, so the
        // subtractions above only last when CellSpacingEx is positive.
        if (bounds.Height < contextBounds.Height && rgn.TableFormat.CellSpacingEx <= 0f)
        {
            bounds.Height = contextBounds.Height;
        }

        item.irv(bounds);

        if (rhh() > 0 && GeometryHelper.itl().Count > 0 && !cellContext.pdq())
        {
            SyncRowHeights(item.itg().X, contextBounds.Height);
        }
        else if (cellContext.pdq())
        {
            // The remainder is clamped at zero, so 30 - 100 stores 0, not -70.
            double remaining = rgh[rgc] - contextBounds.Height;
            rgh[rgc] = remaining > 0d ? remaining : 0d;
        }

        // Nested content is only clipped when the item's first child has children and
        // LayoutContext's CellContext reports pdm().
        if (item.itl().iue(0).itl().Count > 0
            && (LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pdm())
        {
            ArrangeCells(item);
        }
    }

    /// <summary>
    /// Walks upward from row rhh() - 1 while cells report pds(), shrinking merged cells in
    /// GeometryHelper by this item's height.
    /// </summary>
    private void AdjustRowHeights(int index)
    {
        int row = rhh() - 1;
        LayoutItem item = LayoutContext.itl().iue(index);
        RectangleF bounds = item.itg();
        if (!(item.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pds())
        {
            return;
        }

        if (row == rhg().__nef2d127de37b942baad06145() - 1)
        {
            return;
        }

        float height = bounds.Height;
        bool continues;
        do
        {
            BodyElement element = rhg().__n5feceb66ffc86f38d952786c(row, index);
            CellContext context = ((LayoutItem2)element).__n6b86b273ff34fce19d6b804e() as CellContext;
            bool merged = context.pdq();
            continues = context.pds();
            if (continues)
            {
                // The row is stepped up before the shrink below, so a cell that continues shrinks
                // the cell in the row above it.
                row--;
            }

            if (merged && GeometryHelper.itl().Count > row)
            {
                RectangleF cellBounds = GeometryHelper.itl().iue(row).itl().iue(index).itg();
                // Location and width stay the same; only the height loses the item's height.
                GeometryHelper.itl().iue(row).itl().iue(index).irv(
                    new RectangleF(cellBounds.Location, new SizeF(cellBounds.Width, cellBounds.Height - height)));
            }
        }
        while (continues);
    }

    /// <summary>
    /// Returns a cell index, not a row. Scanning rows from last to first, it takes the first cell
    /// whose X is at or past position. A pdq() cell gives its index only when rgi[cell] + rfz
    /// equals the row. A cell with neither flag ends the search, and a pds()-only cell sends the
    /// scan to the row above.
    /// </summary>
    private int FindRowAtPosition(float position, int fallback)
    {
        for (int row = GeometryHelper.itl().Count - 1; row >= 0; row--)
        {
            for (int cell = 0; cell < GeometryHelper.itl().iue(row).itl().Count; cell++)
            {
                float x = GeometryHelper.itl().iue(row).itl().iue(cell).itg().X;
                if (position <= x)
                {
                    CellContext context = GeometryHelper.itl().iue(row).itl().iue(cell).itk().__n6b86b273ff34fce19d6b804e() as CellContext;
                    if (context.pdq())
                    {
                        return rgi[cell] + rfz == row ? cell : fallback;
                    }

                    if (!context.pds())
                    {
                        return fallback;
                    }

                    break;
                }
            }
        }

        return fallback;
    }

    private int FindCellIndexByWidth(float width, int fallback)
    {
        for (int row = rhh() - 1; row >= 0; row--)
        {
            for (int cell = 0; cell < rgn.Rows[row].Cells.Count; cell++)
            {
                CellContext context = rgn.Rows[row].Cells[cell].hj as CellContext;
                // Exact float equality, so a pdu() of 10.0001 does not match a width of 10.
                if (width == context.pdu() && context.pdq())
                {
                    return cell;
                }
            }
        }

        return fallback;
    }

    /// <summary>
    /// Returns the LayoutWidth of the nearest cell above, in the same column, whose VerticalMerge
    /// is Start. It falls back to width when a row above has too few cells or no such cell exists.
    /// </summary>
    private float GetCellLayoutWidth(int rowIndex, int cellIndex, float width)
    {
        for (int row = rowIndex - 1; row >= 0; row--)
        {
            TableRow tableRow = rgn.Rows[row];
            if (cellIndex >= tableRow.Cells.Count)
            {
                return width;
            }

            TableCell cell = tableRow.Cells[cellIndex];
            if (cell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                return cell.LayoutWidth;
            }
        }

        return width;
    }

    /// <summary>
    /// Uses the same scan as FindRowAtPosition, but on a match it reduces rgh at the cell index
    /// rather than at rgc. It keeps the remainder only when belsarel279.taldaren(remaining, 0,
    /// 0.005) is above 1, otherwise it stores 0.
    /// </summary>
    private void SyncRowHeights(float position, float height)
    {
        for (int row = GeometryHelper.itl().Count - 1; row >= 0; row--)
        {
            for (int cell = 0; cell < GeometryHelper.itl().iue(row).itl().Count; cell++)
            {
                float x = GeometryHelper.itl().iue(row).itl().iue(cell).itg().X;
                if (position <= x)
                {
                    CellContext context = GeometryHelper.itl().iue(row).itl().iue(cell).itk().__n6b86b273ff34fce19d6b804e() as CellContext;
                    if (context.pdq())
                    {
                        if (rgi[cell] + rfz == row)
                        {
                            double remaining = rgh[cell] - height;
                            rgh[cell] = belsarel279.taldaren(remaining, 0d, 0.005) > 1 ? remaining : 0d;
                            return;
                        }
                    }
                    else if (!context.pds())
                    {
                        return;
                    }

                    break;
                }
            }
        }
    }

    private void ArrangeCells(LayoutItem item)
    {
        if (item.itk() is TableCell && (item.itk() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
        {
            return;
        }

        // Only a Table as the last child of the item's first child is clipped, and only when that
        // table's bottom reaches the item's bottom.
        if (!(item.itl().iue(0).itl().iue(item.itl().iue(0).itl().Count - 1).itk() is Table))
        {
            return;
        }

        LayoutItem lastItem = item.itl().iue(0).itl().iue(item.itl().iue(0).itl().Count - 1);
        if (!(lastItem.itg().Bottom >= item.itg().Bottom))
        {
            return;
        }

        for (int rowIndex = 0; rowIndex < lastItem.itl().Count; rowIndex++)
        {
            LayoutItem row = lastItem.itl().iue(rowIndex);
            for (int cellIndex = 0; cellIndex < row.itl().Count; cellIndex++)
            {
                if (!(row.itg().Bottom >= item.itg().Bottom))
                {
                    break;
                }

                // Rows lying fully below the bottom lose their cells one by one, and the decrement
                // keeps the loop on the slot that the removal shifted into.
                if (row.itg().Top >= item.itg().Bottom)
                {
                    row.itl().iub(cellIndex);
                    cellIndex--;
                }
                else
                {
                    (row.itl().iue(cellIndex).itk().__n6b86b273ff34fce19d6b804e() as CellLayout).agwy(true);
                    // The limit is the item's bottom minus iph() and ipd(): bottom 200, iph 5 and
                    // ipd 3 give 192, so a cell at Y 180 is passed 12.
                    float limit = (float)(item.itg().Bottom
                        - (item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iph()
                           + item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipd()));
                    row.irt(0f, limit - row.itl().iue(cellIndex).itg().Y, 0f, limit - row.itl().iue(cellIndex).itg().Y);
                }
            }
        }
    }

    /// <summary>
    /// Finds where, in row rowIndex, the running LayoutWidth first reaches the width of the first
    /// spanStart cells of row rhh(). Widths are compared rounded to one decimal.
    /// </summary>
    private int ComputeSpanEnd(int rowIndex, int spanStart)
    {
        if (spanStart == 0)
        {
            return spanStart;
        }

        float targetWidth = 0f;
        for (int i = 0; i < spanStart; i++)
        {
            targetWidth += rgn.Rows[rhh()].Cells[i].LayoutWidth;
        }

        int count = rgn.Rows[rowIndex].Cells.Count;
        float width = 0f;
        for (int i = 0; i < count; i++)
        {
            width += rgn.Rows[rowIndex].Cells[i].LayoutWidth;
            double rounded = Math.Round(width, 1);
            double roundedTarget = Math.Round(targetWidth, 1);
            if (rounded != roundedTarget)
            {
                if (!(rounded > roundedTarget))
                {
                    continue;
                }

                // An overshoot whose ceiling differs returns i: a target of 100 with sums 30 and
                // 105 returns 1.
                if (Math.Ceiling(width) != Math.Ceiling(targetWidth))
                {
                    return i;
                }
            }

            // On a match the next index is returned, clamped to the last cell: a target of 100
            // with 30 + 70 gives 2, or 1 if the row has only two cells.
            return i + 1 < count ? i + 1 : count - 1;
        }

        return spanStart;
    }
}
