/*
 * Fits cell layout elements to column widths and row heights during table layout, working on the
 * element list from sdp.cvr() and on shared fields such as sdm, sdr, sds and RectangleHelper.
 * FitCellWidths sets a cell's width from merged column widths and clamps it to the cell's
 * LayoutWidth. It then removes cell spacing and, in multi-column sections, may cap the width at a
 * column edge before handing off to LayoutColumns. SetRowHeights stretches a cell element to its
 * row's height, lowers the remaining heights tracked in sdr, and may reflow the cell.
 * AdjustRowHeight and the search helpers walk earlier rows by cell index or horizontal position.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Records the unshifted index in sdm before shifting it by sdz. With sdn.Length 4 and sdz 1,
    /// index 2 becomes 3 and takes the first branch; index 3 becomes 4 and takes the second branch
    /// because its unshifted value is the last slot. Any other case keeps the element's current
    /// width.
    /// </summary>
    private void FitCellWidths(int index)
    {
        LayoutElement element = sdp.cvr()[index];
        TableCell cell = null;
        // The content is either a TableCell or a CellWrapper that yields one through lzc();
        // otherwise cell stays null and the clamping below is skipped.
        if (element.cwv() is TableCell)
        {
            cell = element.cwv() as TableCell;
        }
        else if (element.cwv() is CellWrapper)
        {
            cell = (element.cwv() as CellWrapper).lzc() as TableCell;
        }

        RectangleF bounds = element.cwu();
        float cellWidth = 0f;
        sdm = index;
        if (sdz > 0)
        {
            index += sdz;
        }

        if (index < sdn.Length)
        {
            bounds.Width = (float)(GetMergedCellWidth(sem(), sdm) + ComputeMergedWidth());
        }
        else if (index - sdz == sdn.Length - 1)
        {
            bounds.Width = GetMergedCellWidth(sem(), sdm);
        }

        if (cell != null)
        {
            cellWidth = cell.LayoutWidth;
            if (bounds.Width > cellWidth)
            {
                // For these text directions a wider width is snapped back only when the excess is
                // at most 0.5. With LayoutWidth 100, a width of 100.4 becomes 100 but 101 is kept.
                if (cell.CellFormat.TextDirection == TextDirection.TopToBottom
                    || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
                {
                    if (bounds.Width - cellWidth <= 0.5)
                    {
                        bounds.Width = cellWidth;
                    }
                }
                else
                {
                    bounds.Width = cellWidth;
                }
            }

            // Cells spanning several columns always end at LayoutWidth; wrapped cells are snapped
            // even when narrower.
            if (cell.Colspan > 1 && bounds.Width != cellWidth)
            {
                bounds.Width = cellWidth;
            }
            else if (element.cwv() is CellWrapper
                && (bounds.Width < cellWidth || (bounds.Width > cellWidth && cell.Colspan > 1)))
            {
                bounds.Width = cellWidth;
            }
        }

        // A zero width falls back to the sum of mvd() and mvi() from both sub-objects of the
        // content's layout info.
        if (bounds.Width == 0f)
        {
            bounds.Width = (float)(element.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvd()
                + element.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvi()
                + element.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvd()
                + element.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvi());
        }

        // Spacing is removed from both sides, so spacing 2 narrows the cell by 4.
        if (sdx.TableFormat.CellSpacing > 0f)
        {
            bounds.Width -= sdx.TableFormat.CellSpacing * 2f;
        }

        // Written back first because the overflow check below reads element.cwu().
        element.cwj(bounds);

        RectangleF contextBounds = (ctd as LayoutContext).hbi();
        // Capping applies only when the element passes the context's right edge, the table is not
        // absolutely positioned, and its text body belongs to a Section with more than one column.
        if (contextBounds.Right < element.cwu().Right)
        {
            TableCell ownerCell = element.cwv() is TableCell
                ? element.cwv() as TableCell
                : (element.cwv() as CellWrapper).lzc() as TableCell;
            if (!((FloatingObject)ownerCell.OwnerRow.OwnerTable).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition
                && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null)
            {
                Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
                if (section != null && section.Columns.Count > 1)
                {
                    int columnIndex = FindColumnIndexAtPosition(section);
                    // The limit is the context's right edge plus the space after the column found
                    // at the current position.
                    float columnEnd = (ctd as LayoutContext).hbi().Right + section.Columns[columnIndex].Space;
                    if (columnEnd < element.cwu().Right)
                    {
                        element.cwj(ColumnCollection.b("", 7));
                        element.cvz(columnEnd);
                    }
                }
            }
        }

        if (element.cwr() == ColumnCollection.b("", 7))
        {
            RectangleF elementBounds = element.cwu();
            // The element's right edge, minus mvd() and mvi() of its second layout sub-object, is
            // passed on.
            LayoutColumns(element, (float)(elementBounds.Right
                - (element.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvd()
                + element.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvi())));
        }
    }

    /// <summary>
    /// Returns the first column whose width covers the X offset measured from that column's start.
    /// With left margin 72, columns 200 wide and 20 apart, X 372 gives 300 for column 0, which is
    /// too far, then 80 for column 1, so 1 is returned. Returns 0 when X lies past every column.
    /// </summary>
    private int FindColumnIndexAtPosition(Section section)
    {
        ColumnCollection columns = section.Columns;
        float offset = 0f;
        for (int i = 0; i < columns.Count; i++)
        {
            RectangleF bounds = ColumnBounds.sng();
            if (bounds.X - section.PageSetup.Margins.Left - offset <= columns[i].Width)
            {
                return i;
            }
            offset += columns[i].Width + columns[i].Space;
        }
        return 0;
    }

    private void SetRowHeights(int cellIndex)
    {
        LayoutElement element = sdp.cvr()[cellIndex];
        RectangleF bounds = element.cwu();
        RectangleF rowBounds = sdp.cwu();
        bool isMerged = (element.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn();

        if (sem() != sel().__n4e07408562bedb8b60ce05c1() - 1)
        {
            DocumentNode next = sel().__n5feceb66ffc86f38d952786c(sem() + 1, cellIndex);
            if (next != null)
            {
                (((LayoutItem2)next).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn();
            }
        }

        // While sea is set and sec is not, the cell is treated as unmerged once and sec is set, so
        // later calls skip this override.
        if (sea && !sec)
        {
            isMerged = false;
            sec = true;
        }

        if (isMerged)
        {
            LayoutMergedCells(cellIndex);
        }

        float spacing = 0f;
        if (sdx.TableFormat.CellSpacing > 0f)
        {
            spacing = sdx.TableFormat.CellSpacing * 2f;
        }

        // Height is the row height minus both spacings, and for every row but the last also minus
        // mvj() less the spacing. Without spacing it is raised back, so row 30 with mvj 2 gives 28
        // and then 30 again.
        bounds.Height = rowBounds.Height - spacing;
        if (sem() != sdx.Rows.Count - 1)
        {
            bounds.Height -= (float)(element.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvj() - spacing);
        }

        if (bounds.Height < rowBounds.Height && sdx.TableFormat.CellSpacing <= 0f)
        {
            bounds.Height = rowBounds.Height;
        }

        element.cwj(bounds);

        // For a cell where bkl() is false and rows lie above it, DistributeRowHeightDeficit looks
        // up the matching tracked height. When bkl() is true, the row height is subtracted from
        // sdr[sdm] directly, clamped at zero: 50 then row 30 leaves 20, and a second row of 30
        // leaves 0.
        if (sem() > 0
            && RectangleHelper.cvr().Count > 0
            && !(element.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkl())
        {
            RectangleF elementBounds = element.cwu();
            DistributeRowHeightDeficit(elementBounds.X, rowBounds.Height);
        }
        else if ((element.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkl())
        {
            double remaining = sdr[sdm] - rowBounds.Height;
            sdr[sdm] = remaining > 0d ? remaining : 0d;
        }

        // Reflow runs only when the element's first child has children and the row content's info
        // reports bkh().
        if (element.cvr()[0].cvr().Count > 0
            && (sdp.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkh())
        {
            ReflowRowCells(element);
        }
    }

    /// <summary>
    /// Starts at the row above the current one and returns early unless bkn() holds and that row is
    /// not the last one counted by sel().
    /// </summary>
    private void AdjustRowHeight(int cellIndex)
    {
        int rowIndex = sem() - 1;
        LayoutElement element = sdp.cvr()[cellIndex];
        RectangleF bounds = element.cwu();
        bool isMerged = (element.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn();
        if (!isMerged || rowIndex == sel().__n4e07408562bedb8b60ce05c1() - 1)
        {
            return;
        }

        float height = bounds.Height;
        bool continues;
        do
        {
            DocumentNode node = sel().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex);
            bool isMergeEnd = (((LayoutItem2)node).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkl();
            continues = (((LayoutItem2)node).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn();
            // rowIndex moves up before the bounds update, so the shrink hits the row above the
            // node just examined, by this element's height.
            if (continues)
            {
                rowIndex--;
            }

            if (isMergeEnd && RectangleHelper.cvr().Count > rowIndex)
            {
                RectangleF cellBounds = RectangleHelper.cvr()[rowIndex].cvr()[cellIndex].cwu();
                RectangleHelper.cvr()[rowIndex].cvr()[cellIndex].cwj(
                    new RectangleF(cellBounds.Location, new SizeF(cellBounds.Width, cellBounds.Height - height)));
            }
        }
        while (continues);
    }

    /// <summary>
    /// Takes an x position and returns a cell index. Rows are scanned bottom-up, and in each row
    /// the first element at or right of x decides. If bkl() is true, it returns i when sds[i] names
    /// this row. If bkn() is false, it returns defaultIndex. Otherwise the scan moves up a row.
    /// </summary>
    private int FindRowAtY(float x, int defaultIndex)
    {
        for (int row = RectangleHelper.cvr().Count - 1; row >= 0; row--)
        {
            for (int i = 0; i < RectangleHelper.cvr()[row].cvr().Count; i++)
            {
                RectangleF bounds = RectangleHelper.cvr()[row].cvr()[i].cwu();
                if (!(x <= bounds.X))
                {
                    continue;
                }

                CellLayoutInfo2 info = RectangleHelper.cvr()[row].cvr()[i].cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
                if (info.bkl())
                {
                    return sds[i] == row ? i : defaultIndex;
                }
                if (!info.bkn())
                {
                    return defaultIndex;
                }
                break;
            }
        }
        return defaultIndex;
    }

    /// <summary>
    /// Compares x with bkp() by exact float equality, so x must match the stored value exactly.
    /// </summary>
    private int FindCellIndex(float x, int defaultIndex)
    {
        for (int row = sem() - 1; row >= 0; row--)
        {
            for (int i = 0; i < sdx.Rows[row].Cells.Count; i++)
            {
                CellLayoutInfo2 info = sdx.Rows[row].Cells[i].fp as CellLayoutInfo2;
                if (x == info.bkp() && info.bkl())
                {
                    return i;
                }
            }
        }
        return defaultIndex;
    }

    /// <summary>
    /// Walks up from the row above and returns the LayoutWidth of the first cell at cellIndex whose
    /// merge starts there. A row with too few cells stops the walk and returns width unchanged.
    /// </summary>
    private float ResolveMergedCellWidth(int rowIndex, int cellIndex, float width)
    {
        for (int row = rowIndex - 1; row >= 0; row--)
        {
            TableRow tableRow = sdx.Rows[row];
            if (cellIndex >= tableRow.Cells.Count)
            {
                break;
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
    /// Uses the same scan as FindRowAtY but lowers sdr[i] by height, clamped at zero, instead of
    /// returning an index.
    /// </summary>
    private void DistributeRowHeightDeficit(float x, float height)
    {
        for (int row = RectangleHelper.cvr().Count - 1; row >= 0; row--)
        {
            for (int i = 0; i < RectangleHelper.cvr()[row].cvr().Count; i++)
            {
                RectangleF bounds = RectangleHelper.cvr()[row].cvr()[i].cwu();
                if (!(x <= bounds.X))
                {
                    continue;
                }

                CellLayoutInfo2 info = RectangleHelper.cvr()[row].cvr()[i].cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
                if (info.bkl())
                {
                    if (sds[i] == row)
                    {
                        double remaining = sdr[i] - height;
                        sdr[i] = remaining > 0d ? remaining : 0d;
                        return;
                    }
                }
                else if (!info.bkn())
                {
                    return;
                }
                break;
            }
        }
    }
}
