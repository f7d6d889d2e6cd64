/*
 * Sizes the cells of the row at SelectedIndex() and keeps running heights for cells in earlier
 * rows in step with it. ApplyRowHeight fits one cell to the row bounds held in rhf, less cell
 * spacing. It then subtracts the row height from an entry of rhh, either through SetRowHeights or
 * directly, and trims a trailing nested table. AdjustPreviousRowHeights walks upward through
 * earlier rows in owx and shrinks their cell bounds. The remaining helpers find a column index or
 * width in earlier rows by x position, by width or by summing cell widths. The methods share rhf,
 * owx, rhh, rhi, rgz, grid and the current row index.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    private void ApplyRowHeight(int A_0)
    {
        LayoutNode cell = rhf.iub().iuu(A_0);
        RectangleF cellBounds = cell.itw();
        RectangleF rowBounds = rhf.itw();
        bool isMergeStart = (cell.iua().Identity() as CellLayout2).pes();
        (cell.iua().Identity() as CellLayout2).peq();

        // The next row's cell is only looked up when the current row is not the last one counted
        // by __nef2d127de37b942baad06145(), so SelectedIndex() + 1 stays in range.
        if (SelectedIndex() != ParentControl().__nef2d127de37b942baad06145() - 1)
        {
            IIndexedCollection nextCell = ParentControl().__n5feceb66ffc86f38d952786c(SelectedIndex() + 1, A_0);
            if (nextCell != null)
            {
                (((IHasIdentity)nextCell).Identity() as CellLayout2).pes();
            }
        }

        // When rhq is set and rhs is not, isMergeStart is forced false once. Setting rhs keeps
        // this override from repeating while rhs stays true.
        if (rhq && !rhs)
        {
            isMergeStart = false;
            rhs = true;
        }

        if (isMergeStart)
        {
            LayoutRow(A_0);
        }

        // Spacing counts twice. A CellSpacingEx of 1.5 gives 3, so a 20-high row leaves 17 for the
        // cell.
        float spacing = 0f;
        if (grid.TableFormat.CellSpacingEx > 0f)
        {
            spacing = grid.TableFormat.CellSpacingEx * 2f;
        }

        cellBounds.Height = rowBounds.Height - spacing;
        // Rows other than the grid's last also lose ipx() minus spacing. With ipx 5 and spacing 3,
        // the 17 becomes 15.
        if (SelectedIndex() != grid.Rows.Count - 1)
        {
            cellBounds.Height -= (float)(cell.iua().Identity().__nc6f3ac57944a531490cd3990().ipx() - spacing);
        }

        // Without cell spacing the cell is never left shorter than its row.
        if (cellBounds.Height < rowBounds.Height && grid.TableFormat.CellSpacingEx <= 0f)
        {
            cellBounds.Height = rowBounds.Height;
        }

        cell.isl(cellBounds);

        // After the first row, with earlier rows in owx and peq() false, the row height is charged
        // through SetRowHeights at the cell's X. When peq() is true, rhh[hoverIndex] is reduced
        // directly and clamped at zero: 30 - 20 gives 10, 15 - 20 gives 0.
        if (SelectedIndex() > 0 && owx.iub().Count > 0 && !(cell.iua().Identity() as CellLayout2).peq())
        {
            RectangleF current = cell.itw();
            SetRowHeights(current.X, rowBounds.Height);
        }
        else if ((cell.iua().Identity() as CellLayout2).peq())
        {
            double remaining = rhh[hoverIndex] - rowBounds.Height;
            rhh[hoverIndex] = remaining > 0d ? remaining : 0d;
        }

        // Nested-table trimming needs the cell's first child to have children and rhf's pem() to
        // hold.
        if (cell.iub().iuu(0).iub().Count > 0 && (rhf.iua().Identity() as CellLayout2).pem())
        {
            LayoutNestedTable(cell);
        }
    }

    private void AdjustPreviousRowHeights(int A_0)
    {
        int rowIndex = SelectedIndex() - 1;
        LayoutNode cell = rhf.iub().iuu(A_0);
        RectangleF cellBounds = cell.itw();
        bool isMergeStart = (cell.iua().Identity() as CellLayout2).pes();
        // Nothing changes unless pes() holds and rowIndex is not the last counted row.
        if (!isMergeStart || rowIndex == ParentControl().__nef2d127de37b942baad06145() - 1)
        {
            return;
        }

        float height = cellBounds.Height;
        bool continues;
        // When pes() is true for the cell in column A_0, rowIndex moves up before the resize, so
        // the shrink lands on the row above the one tested. The loop stops at the first cell where
        // pes() is false.
        do
        {
            IIndexedCollection previous = ParentControl().__n5feceb66ffc86f38d952786c(rowIndex, A_0);
            bool isMergeContinue = (((IHasIdentity)previous).Identity() as CellLayout2).peq();
            continues = (((IHasIdentity)previous).Identity() as CellLayout2).pes();
            if (continues)
            {
                rowIndex--;
            }

            if (isMergeContinue && owx.iub().Count > rowIndex)
            {
                RectangleF bounds = owx.iub().iuu(rowIndex).iub().iuu(A_0).itw();
                // Location and width are kept and the height drops by this cell's height: 40 - 15
                // gives 25.
                owx.iub().iuu(rowIndex).iub().iuu(A_0).isl(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height - height)));
            }
        }
        while (continues);
    }

    /// <summary>
    /// Scans owx rows from the bottom up, taking in each row the first cell whose X is at or past
    /// A_0. If peq() holds, cellIndex is returned only when rhi[cellIndex] + rgz equals that row.
    /// If neither peq() nor pes() holds, A_1 is returned. If only pes() holds, the scan moves to
    /// the row above. A_1 is the fallback in every other case.
    /// </summary>
    private int FindCellIndexAtX(float A_0, int A_1)
    {
        for (int row = owx.iub().Count - 1; row >= 0; row--)
        {
            for (int cellIndex = 0; cellIndex < owx.iub().iuu(row).iub().Count; cellIndex++)
            {
                RectangleF bounds = owx.iub().iuu(row).iub().iuu(cellIndex).itw();
                if (A_0 <= bounds.X)
                {
                    CellLayout2 layout = owx.iub().iuu(row).iub().iuu(cellIndex).iua().Identity() as CellLayout2;
                    if (layout.peq())
                    {
                        return rhi[cellIndex] + rgz == row ? cellIndex : A_1;
                    }

                    if (!layout.pes())
                    {
                        return A_1;
                    }

                    break;
                }
            }
        }

        return A_1;
    }

    /// <summary>
    /// Returns the column of the nearest earlier grid row whose peu() equals A_0 exactly, as a
    /// float equality test, and whose peq() holds.
    /// </summary>
    private int FindCellIndexByWidth(float A_0, int A_1)
    {
        for (int row = SelectedIndex() - 1; row >= 0; row--)
        {
            for (int cellIndex = 0; cellIndex < grid.Rows[row].Cells.Count; cellIndex++)
            {
                CellLayout2 layout = grid.Rows[row].Cells[cellIndex].hk as CellLayout2;
                if (A_0 == layout.peu() && layout.peq())
                {
                    return cellIndex;
                }
            }
        }

        return A_1;
    }

    /// <summary>
    /// Walks up column A_1 and returns the LayoutWidth of the first cell marked VerticalMerge
    /// Start. It keeps A_2 if a row is too short or no start is found.
    /// </summary>
    private float GetMergedCellWidth(int A_0, int A_1, float A_2)
    {
        for (int row = A_0 - 1; row >= 0; row--)
        {
            TableRow tableRow = grid.Rows[row];
            if (A_1 >= tableRow.Cells.Count)
            {
                return A_2;
            }

            TableCell cell = tableRow.Cells[A_1];
            if (cell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                A_2 = cell.LayoutWidth;
                return A_2;
            }
        }

        return A_2;
    }

    /// <summary>
    /// Uses the same scan as FindCellIndexAtX. On a match it subtracts A_1 from rhh[cellIndex] and
    /// sets the entry to zero unless FloatComparer.cnf, given 0.005, returns a positive result.
    /// </summary>
    private void SetRowHeights(float A_0, float A_1)
    {
        for (int row = owx.iub().Count - 1; row >= 0; row--)
        {
            for (int cellIndex = 0; cellIndex < owx.iub().iuu(row).iub().Count; cellIndex++)
            {
                RectangleF bounds = owx.iub().iuu(row).iub().iuu(cellIndex).itw();
                if (A_0 <= bounds.X)
                {
                    CellLayout2 layout = owx.iub().iuu(row).iub().iuu(cellIndex).iua().Identity() as CellLayout2;
                    if (layout.peq())
                    {
                        if (rhi[cellIndex] + rgz == row)
                        {
                            double remaining = rhh[cellIndex] - A_1;
                            rhh[cellIndex] = FloatComparer.cnf(remaining, 0d, 0.005) > 0 ? remaining : 0d;
                            return;
                        }
                    }
                    else if (!layout.pes())
                    {
                        return;
                    }

                    break;
                }
            }
        }
    }

    private void LayoutNestedTable(LayoutNode A_0)
    {
        // Cells whose owning table has a TextBoxFormat are left alone.
        if (A_0.iua() is TableCell && (A_0.iua() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
        {
            return;
        }

        // Only acts when the last child of the cell's first child is a Table whose bottom reaches
        // the cell's bottom.
        if (!(A_0.iub().iuu(0).iub().iuu(A_0.iub().iuu(0).iub().Count - 1).iua() is Table))
        {
            return;
        }

        LayoutNode nestedTable = A_0.iub().iuu(0).iub().iuu(A_0.iub().iuu(0).iub().Count - 1);
        RectangleF tableBounds = nestedTable.itw();
        if (!(tableBounds.Bottom >= A_0.itw().Bottom))
        {
            return;
        }

        for (int rowIndex = 0; rowIndex < nestedTable.iub().Count; rowIndex++)
        {
            LayoutNode row = nestedTable.iub().iuu(rowIndex);
            for (int cellIndex = 0; cellIndex < row.iub().Count; cellIndex++)
            {
                // Rows ending above the cell's bottom stay as they are. Rows starting at or below
                // it lose cells one by one, and cellIndex-- revisits the shifted slot. Rows
                // straddling it are fitted.
                if (!(row.itw().Bottom >= A_0.itw().Bottom))
                {
                    break;
                }

                if (row.itw().Top >= A_0.itw().Bottom)
                {
                    row.iub().iur(cellIndex);
                    cellIndex--;
                }
                else
                {
                    (row.iub().iuu(cellIndex).iua().Identity() as CellPropertyHolder).agyb(true);
                    // With a cell bottom of 100, ipx 4 and ipt 2, the bottom is 94, so a cell at Y
                    // 80 is fitted to 14.
                    float bottom = (float)(A_0.itw().Bottom - (A_0.iua().Identity().__nc6f3ac57944a531490cd3990().ipx() + A_0.iua().Identity().__nc6f3ac57944a531490cd3990().ipt()));
                    row.FitCellContent(0f, bottom - row.iub().iuu(cellIndex).itw().Y, 0f, bottom - row.iub().iuu(cellIndex).itw().Y);
                }
            }
        }
    }

    /// <summary>
    /// Sums the widths of the first A_1 cells of the current row, then accumulates widths in row
    /// A_0 until they match to one decimal or share a ceiling. For widths 30 and 40 the target is
    /// 70. A row of 30, 40, 50 returns 2, while a row of 50, 25 overshoots to 75 and returns 1.
    /// </summary>
    private int CalculateRowSpan(int A_0, int A_1)
    {
        float width = 0f;
        float targetWidth = 0f;
        if (A_1 == 0)
        {
            return A_1;
        }

        for (int i = 0; i < A_1; i++)
        {
            targetWidth += grid.Rows[SelectedIndex()].Cells[i].LayoutWidth;
        }

        int count = grid.Rows[A_0].Cells.Count;
        for (int index = 0; index < count; index++)
        {
            width += grid.Rows[A_0].Cells[index].LayoutWidth;
            double rounded = Math.Round((double)width, 1);
            double targetRounded = Math.Round((double)targetWidth, 1);
            if (rounded == targetRounded
                || (rounded > targetRounded && Math.Ceiling((double)width) == Math.Ceiling((double)targetWidth)))
            {
                return index + 1 < count ? index + 1 : count - 1;
            }

            if (rounded > targetRounded)
            {
                return index;
            }
        }

        return A_1;
    }
}
