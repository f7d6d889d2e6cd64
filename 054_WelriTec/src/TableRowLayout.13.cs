/*
 * Computes layout geometry for the cells of a table row. GetCellBounds places a cell by summing
 * the widths from GetCellWidth for the cells to its left, widens it across horizontal merges, and
 * takes its height from the layout area or the cell layout. For the listed text directions it then
 * swaps in the summed height of vertically merged rows. The helpers cap an exact row height by a
 * frame's height, derive widths from TableGrid span positions, resize a frame or rectangle, and
 * search earlier rows for a matching header cell by horizontal position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Returns the cell rectangle in float coordinates. y and the starting height come from the
    /// area returned by oxb.tmv(), and x is that area's X plus the widths of the preceding cells.
    /// </summary>
    private CellBounds GetCellBounds(bool useMergedWidth, int rowIndex, int cellIndex)
    {
        RectangleF area = oxb.tmv();
        float offset = 0f;
        float tableWidth = grid.LayoutWidth;
        double width = GetCellWidth(rowIndex, cellIndex);
        double x;

        // Example: preceding widths 50 and 70 with cellIndex 2 give an offset of 120, so x is
        // area.X + 120.
        for (int i = 0; i < cellIndex; i++)
        {
            offset += GetCellWidth(rowIndex, i);
        }

        // A zero offset (first cell, or all preceding widths zero) takes x from rhe at cellIndex
        // instead.
        if (offset != 0f)
        {
            x = offset + area.X;
            // The overflow correction applies only to the last cell of the row. With area.X 0,
            // tableWidth 500, offset 420 and width 100, diff is -20 and the width shrinks to 80.
            if (grid.Rows[rowIndex].Cells.Count == cellIndex + 1)
            {
                if (grid.LayoutWidth < Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float diff = Convert.ToSingle(tableWidth - (offset + width));
                    if (diff < 0f)
                    {
                        width += diff;
                    }
                }

                if (grid.LayoutWidth > Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float rest = Convert.ToSingle(tableWidth - (offset + width));
                    if (width > rest && rest < 0f)
                    {
                        width -= rest;
                    }
                }
            }
        }
        else
        {
            x = area.X + rhe[cellIndex];
        }

        double y = area.Y;
        double height = area.Height;

        if (useMergedWidth)
        {
            TableRow row = grid.Rows[rowIndex];
            // A cell that does not start a horizontal merge keeps its own width, as does a Start
            // cell whose next cell does not continue the merge.
            if (row.Cells[cellIndex].CellFormat.HorizontalMerge != CellMerge.Start)
            {
                width = GetCellWidth(rowIndex, cellIndex);
            }
            else if (row.Cells.Count != cellIndex + 1)
            {
                if (row.Cells[cellIndex + 1].CellFormat.HorizontalMerge != CellMerge.Continue)
                {
                    width = GetCellWidth(rowIndex, cellIndex);
                }
                else
                {
                    // Adds the start cell and each Continue cell except the last, then adds the
                    // final Continue cell after the loop. With layout widths 40, 30 and 30, the
                    // sum is 100.
                    int current = cellIndex;
                    float mergedWidth = 0f;
                    while (current + 1 < row.Cells.Count
                        && row.Cells[current + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowIndex, current);
                        current++;
                    }
                    if (current < row.Cells.Count
                        && row.Cells[current].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowIndex, current);
                    }
                    width = mergedWidth;
                }
            }
            else
            {
                // A Start cell at the end of the row takes the rest of the area's width plus the
                // row's left and right paddings. The result is stored in LayoutWidth so later
                // GetCellWidth calls return it.
                float before = 0f;
                for (int i = 0; i < cellIndex; i++)
                {
                    before += GetCellWidth(rowIndex, i);
                }
                RectangleF pageArea = oxb.tmv();
                width = pageArea.Width - before + row.RowFormat.Paddings.Left + row.RowFormat.Paddings.Right;
                row.Cells[cellIndex].LayoutWidth = Convert.ToSingle(width);
            }
        }

        CellLayout2 cellLayout = rhf.iua().Identity() as CellLayout2;
        // When pem() is true the height is pfa(). Otherwise the height changes only when it is
        // below pfa(): it becomes pfa() when the tmu() and tmv() heights match, or else may drop
        // to zero.
        if (cellLayout.pem())
        {
            height = cellLayout.pfa();
        }
        else if (height < cellLayout.pfa())
        {
            RectangleF bodyArea = oxb.tmu();
            if (bodyArea.Height == oxb.tmv().Height)
            {
                height = cellLayout.pfa();
            }
            else
            {
                // The count is zero when owx is null, so a missing owx or more children than rgz
                // sets the height to 0.
                int count = owx != null ? owx.iub().Count : 0;
                if (count <= 0 || count - rgz > 0)
                {
                    height = 0d;
                }
            }
        }

        TableCell cell = grid.Rows[rowIndex].Cells[cellIndex];
        if (cell != null)
        {
            switch (cell.CellFormat.TextDirection)
            {
                case TextDirection.RightToLeft:
                case TextDirection.LeftToRightRotated:
                case TextDirection.LeftToRight:
                case TextDirection.RightToLeftRotated:
                    {
                        // Starts from the height of the row at SelectedIndex(). For a vertical
                        // merge start, it adds each following row whose cell at this index
                        // continues the merge, stopping at a row that is too short or breaks the
                        // chain.
                        float rotatedWidth = grid.Rows[SelectedIndex()].Height;
                        if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                        {
                            for (int next = rowIndex + 1; next < grid.Rows.Count; next++)
                            {
                                if (cellIndex >= grid.Rows[next].Cells.Count
                                    || grid.Rows[next].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
                                {
                                    break;
                                }
                                rotatedWidth += grid.Rows[next].Height;
                            }
                        }

                        // When cnf reports rotatedWidth equal to 0 within 0.005, or width above
                        // height, the old height becomes the width and the width becomes the
                        // height. Otherwise the summed row height replaces the width and the
                        // height is kept.
                        if (FloatComparer.cnf((double)rotatedWidth, 0d, 0.005) == 0
                            || FloatComparer.cnf(width, height, 0.005) > 0)
                        {
                            rotatedWidth = (float)height;
                            height = width;
                        }
                        width = rotatedWidth;
                        break;
                    }
            }
        }

        RectangleF bmp = new RectangleF((float)x, (float)y, (float)width, (float)height);
        return new CellBounds(bmp);
    }

    /// <summary>
    /// A null row yields 0. The frame cap applies only to an Exactly row in a framed table whose
    /// frame rule is AtLeast with a nonzero FrameHeight.
    /// </summary>
    private float GetRowHeight(TableRow row)
    {
        if (row == null)
        {
            return 0;
        }

        float height = row.Height;

        if (row.HeightType != TableRowHeightType.Exactly)
            return height;

        Table table = row.Owner as Table;
        if (table == null || !table.IsFrame)
            return height;

        if (table.FrameFormat.FrameHeightRule != ScanMode.AtLeast
            || table.FrameFormat.FrameHeight == 0)
            return height;

        ushort tableFrameHeight = (ushort)table.FrameFormat.FrameHeight;
        // The mask clears the highest bit of the 16-bit value before dividing by 20. For example,
        // 400 gives 20, so a row of height 30 is cut to 20.
        float frameHeight = (tableFrameHeight & 0x7fff) / 20F;

        if (row.Height > frameHeight)
            height = frameHeight;

        return height;
    }

    /// <summary>
    /// Prefers the cell's LayoutWidth. If that is zero, it sums four identity values, or for an
    /// empty vertically continued cell it uses the width of the cell where the merge starts.
    /// </summary>
    private float GetCellWidth(int row, int cellIndex)
    {
        TableCell cell = grid.Rows[row].Cells[cellIndex];
        bool merged = false;
        // A Continue cell whose left neighbour is in any horizontal merge skips the identity sum,
        // so with a zero LayoutWidth it adds 0 to the sums in GetCellBounds.
        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && cellIndex > 0)
        {
            TableCell previousCell = grid.Rows[row].Cells[cellIndex - 1];
            if (previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
            {
                merged = true;
            }
        }

        float width = cell.LayoutWidth;
        if (width == 0f && !merged)
        {
            width = (float)(((IHasIdentity)grid.Rows[row].Cells[cellIndex]).Identity().__ne29c9c180c6279b0b02abd6a().ipq()
                + ((IHasIdentity)grid.Rows[row].Cells[cellIndex]).Identity().__ne29c9c180c6279b0b02abd6a().ipv()
                + ((IHasIdentity)grid.Rows[row].Cells[cellIndex]).Identity().__nc6f3ac57944a531490cd3990().ipq()
                + ((IHasIdentity)grid.Rows[row].Cells[cellIndex]).Identity().__nc6f3ac57944a531490cd3990().ipv());
        }

        if (cell.CellFormat.VerticalMerge != CellMerge.Continue || width != 0f)
        {
            return width;
        }

        // Walks upward, skipping rows with too few cells, until it finds a cell at this index that
        // is not Continue. If row reaches -1, the last cell checked remains.
        while (row >= 0)
        {
            if (grid.Rows[row].Cells.Count <= cellIndex)
            {
                row--;
                continue;
            }
            cell = grid.Rows[row].Cells[cellIndex];
            if (cell.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                break;
            }
            row--;
        }

        // Only a Start cell found above replaces the width; otherwise the zero width is returned.
        if (cell.CellFormat.VerticalMerge == CellMerge.Start && cell.LayoutWidth != width)
        {
            width = cell.LayoutWidth;
        }
        return width;
    }

    /// <summary>
    /// Returns the TableGrid distance across the cell's span divided by 20. It returns 0 when awr()
    /// + 1 exceeds the grid count or the clamped start passes the end.
    /// </summary>
    private double GetSpanWidth(int row, int cell)
    {
        if (grid.Rows[0].awr() + 1 > grid.TableGrid.Count)
        {
            return 0;
        }

        double width = 0;
        int start = 0;
        // Start is the sum of GridSpanEx over the preceding cells when hoverIndex is positive,
        // else hoverIndex itself floored at 0. With spans 1 and 2, cell 1 and grid values 0, 1440,
        // 2880 and 4320, start is 1 and end is 3, giving (4320 - 1440) / 20 = 144.
        if (hoverIndex > 0)
        {
            for (int i = 0; i < cell; i++)
            {
                start += grid.Rows[row].Cells[i].GridSpanEx;
            }
        }
        else
        {
            start = hoverIndex;
        }

        if (start < 0)
        {
            start = 0;
        }

        int end = start + grid.Rows[row].Cells[cell].GridSpanEx;
        if (end >= grid.TableGrid.Count)
        {
            end = grid.TableGrid.Count - 1;
        }

        if (start > end)
        {
            return width;
        }

        width = (grid.TableGrid[end] - grid.TableGrid[start]) / 20f;
        return width;
    }

    /// <summary>
    /// Like GetSpanWidth, but it always sums the preceding spans of the given table and returns 0
    /// for a null table.
    /// </summary>
    private float GetColumnWidth(Table table, int row, int cell)
    {
        if (table == null)
        {
            return 0f;
        }

        float width = 0;
        int start = 0;
        List<float> tableGrid = table.TableGrid;
        for (int i = 0; i < cell; i++)
        {
            start += table.Rows[row].Cells[i].GridSpanEx;
        }

        int end = start + table.Rows[row].Cells[cell].GridSpanEx;
        // Clamping keeps end at the last grid index, so a span that runs past the grid measures
        // only to its final entry.
        if (end >= tableGrid.Count)
        {
            end = tableGrid.Count - 1;
        }

        int first = start - 1 < 0 ? 0 : start;
        if (end >= tableGrid.Count)
        {
            return width;
        }

        width = (tableGrid[end] - tableGrid[first]) / 20f;
        return width;
    }

    /// <summary>
    /// The width becomes the frame area's width plus two parent identity values. The height
    /// stretches from the rectangle's top to the frame area's bottom plus ipx(), and the result is
    /// written back through isl.
    /// </summary>
    private void UpdateFrameSize()
    {
        RectangleF rectangle = owx.itw();

        RectangleF frameArea = rhf.itw();

        rectangle.Width = frameArea.Width + (float)(((IHasIdentity)ParentControl()).Identity().__ne29c9c180c6279b0b02abd6a().ipq() + ((IHasIdentity)ParentControl()).Identity().__ne29c9c180c6279b0b02abd6a().ipv());
        rectangle.Height = rhf.itw().Bottom - rectangle.Top + (float)((IHasIdentity)ParentControl()).Identity().__ne29c9c180c6279b0b02abd6a().ipx();
        owx.isl(rectangle);
    }

    /// <summary>
    /// Runs only when evf() is true. It keeps the location and width of oxb.tmj(), reduces the
    /// height by evj(), and stores the result through tmk.
    /// </summary>
    private void AdjustRectangle()
    {
        if (!(rhf.iua().Identity() as BlockSpacing).evf())
        {
            return;
        }

        RectangleF rec = oxb.tmj();
        float width = oxb.tmj().Width;
        float height = oxb.tmj().Height - (rhf.iua().Identity() as BlockSpacing).evj();
        RectangleF currentRectangle = new RectangleF(rec.Location, new SizeF(width, height));
        oxb.tmk(currentRectangle);
    }

    /// <summary>
    /// Row 0 returns false at once. Otherwise it walks upward and returns true at the first earlier
    /// row whose header flag equals this row's and whose matching column is absent or reports
    /// peq().
    /// </summary>
    private bool HasHeaderRowAbove(int row, int cell)
    {
        int currentRow = row;
        bool hasPrevious = row > 0;
        LayoutNode rowNode = owx.iub().iuu(row);
        bool isHeader = (rowNode.iua() as TableRow).IsHeader;

        while (hasPrevious)
        {
            LayoutNode lastRow = owx.iub().iuu(currentRow - 1);
            bool lastIsHeader = (lastRow.iua() as TableRow).IsHeader;
            // The matching column in the earlier row is found by horizontal position, not by
            // index.
            int column = FindGridColumn(row, cell, currentRow - 1);

            bool matches = lastRow.iub().Count <= column
                || (lastRow.iub().iuu(column).iua().Identity() as CellLayout2).peq();
            if (matches && isHeader == lastIsHeader)
            {
                return true;
            }

            currentRow--;
            hasPrevious = currentRow > 0;
        }

        return false;
    }

    /// <summary>
    /// Returns the first cell in targetRow whose left edge is at or right of this cell's left edge,
    /// or the cell's own index if none is. A left edge of 100 against targets at 0, 80 and 120
    /// gives index 2.
    /// </summary>
    private int FindGridColumn(int row, int cell, int targetRow)
    {
        int result = cell;
        RectangleF cellArea = owx.iub().iuu(row).iub().iuu(cell).itw();
        float left = cellArea.X;
        for (int i = 0; i < owx.iub().iuu(targetRow).iub().Count; ++i)
        {
            RectangleF candidate = owx.iub().iuu(targetRow).iub().iuu(i).itw();
            if (left <= candidate.X)
            {
                return i;
            }
        }
        return result;
    }
}
