/*
 * Computes the rectangles and widths that table cells take up during layout. GetCellRectangle is
 * the main path: it places a cell horizontally by summing the widths of earlier cells from
 * GetCellLayoutWidth, widens it across horizontal merges, takes its height from the cell's layout
 * info, and swaps width and height for the text directions named in its switch. GetCellLayoutWidth
 * falls back to layout-info values when a cell has no stored width, and defers to the start cell
 * of a vertical merge. GetColumnOffset and GetSpannedCellWidth measure a cell's span from
 * differences between table grid entries. IsPrecededByHeaderRow and FindColumnAtOffset walk rows
 * that are already laid out and match them by X position.
 */
using WelriTec;
using WelriTec.Documents;
using System.Collections.Generic;
using System.Drawing;

internal partial class TableLayoutEngine : LayoutBase
{
    private ClientLayoutArea GetCellRectangle(bool handleHorizontalMerge, int rowIndex, int cellIndex)
    {
        RectangleF area = LayoutMetrics.hvb();
        // The offset is the sum of the widths of all cells to the left in the same row, so cell 2
        // with earlier widths 100 and 50 gets an offset of 150.
        float offset = 0f;
        float layoutWidth = qbe.LayoutWidth;
        double width = GetCellLayoutWidth(rowIndex, cellIndex);
        for (int i = 0; i < cellIndex; i++)
        {
            offset += GetCellLayoutWidth(rowIndex, i);
        }

        double x;
        // A zero offset happens for the first cell, or when every earlier width is zero; that case
        // takes its X from qav instead of the running sum.
        if (offset != 0f)
        {
            x = offset + area.X;
            // Only the last cell in the row is trimmed, so that offset plus width does not run
            // past the layout width. For example, with a layout width 400, offset 300 and width
            // 150, the overflow is -50 and the width becomes 100.
            if (qbe.Rows[rowIndex].Cells.Count == cellIndex + 1)
            {
                if (qbe.LayoutWidth < (float)x + (float)width)
                {
                    float overflow = (float)(layoutWidth - (offset + width));
                    if (overflow < 0f)
                    {
                        width += overflow;
                    }
                }

                if (qbe.LayoutWidth > (float)x + (float)width)
                {
                    float remaining = (float)(layoutWidth - (offset + width));
                    if (width > remaining && remaining < 0f)
                    {
                        width -= remaining;
                    }
                }
            }
        }
        else
        {
            x = area.X + qav[cellIndex];
        }

        double y = area.Y;
        double height = area.Height;
        TableRow row = qbe.Rows[rowIndex];

        if (handleHorizontalMerge)
        {
            // Cells that do not start a horizontal merge get their plain layout width back, which
            // discards any trimming done above.
            if (row.Cells[cellIndex].CellFormat.HorizontalMerge != CellMerge.Start)
            {
                width = GetCellLayoutWidth(rowIndex, cellIndex);
            }
            else if (row.Cells.Count == cellIndex + 1)
            {
                // A merge start that is also the last cell stretches to the full bounds width,
                // minus the earlier cells, plus the row's left and right paddings.
                float before = 0f;
                for (int i = 0; i < cellIndex; i++)
                {
                    before += GetCellLayoutWidth(rowIndex, i);
                }

                RectangleF bounds = LayoutMetrics.hvb();
                width = bounds.Width - before + row.RowFormat.Paddings.Left + row.RowFormat.Paddings.Right;
                // Writing the width back to the cell changes what later GetCellLayoutWidth calls
                // return for this cell.
                row.Cells[cellIndex].LayoutWidth = (float)width;
            }
            else if (row.Cells[cellIndex + 1].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                width = GetCellLayoutWidth(rowIndex, cellIndex);
            }
            else
            {
                // The loop adds the start cell and each Continue cell except the last one, and the
                // check after it adds that last Continue cell. For cells Start 100, Continue 50
                // and Continue 30, the total is 180. A Continue cell with a zero LayoutWidth adds
                // nothing, because GetCellLayoutWidth skips the fallback for it.
                int index = cellIndex;
                float merged = 0f;
                while (index + 1 < row.Cells.Count && row.Cells[index + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    merged += GetCellLayoutWidth(rowIndex, index);
                    index++;
                }

                if (index < row.Cells.Count && row.Cells[index].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    merged += GetCellLayoutWidth(rowIndex, index);
                }

                width = merged;
            }
        }

        CellLayoutInfo cellLayout = qaw.skh().GetLayoutInfo() as CellLayoutInfo;
        // A fixed-size cell always takes its layout size. Otherwise the height only changes when
        // the area is too short for the content: it becomes zero if hva and hvb differ in height,
        // or the layout size if they match.
        if (cellLayout.IsFixedSize())
        {
            height = cellLayout.Size();
        }
        else if (height < cellLayout.Size())
        {
            if (LayoutMetrics.hva().Height != LayoutMetrics.hvb().Height)
            {
                height = 0d;
            }
            else
            {
                height = cellLayout.Size();
            }
        }

        TableCell cell = row.Cells[cellIndex];
        if (cell != null)
        {
            switch (cell.CellFormat.TextDirection)
            {
                case TextDirection.LeftToRight:
                case TextDirection.LeftToRightRotated:
                case TextDirection.RightToLeft:
                case TextDirection.RightToLeftRotated:
                {
                    // For these directions the row height becomes the width. Over a vertical merge
                    // it grows by the height of each following row whose cell in this column is
                    // Continue, and it stops at the first row that is too short or not merged.
                    float rotatedWidth = qbe.Rows[qbt()].Height;
                    if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                    {
                        for (int next = rowIndex + 1; next < qbe.Rows.Count; next++)
                        {
                            if (cellIndex >= qbe.Rows[next].Cells.Count
                                || qbe.Rows[next].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
                            {
                                break;
                            }

                            rotatedWidth += qbe.Rows[next].Height;
                        }
                    }

                    // When no row height is available, width and height are swapped: the old
                    // height becomes the width and the old width becomes the height.
                    if (rotatedWidth == 0f)
                    {
                        rotatedWidth = (float)height;
                        height = width;
                    }

                    width = rotatedWidth;
                    break;
                }
            }
        }

        return new ClientLayoutArea(new RectangleF((float)x, (float)y, (float)width, (float)height));
    }

    private float GetRowHeight(TableRow row)
    {
        if (row == null)
        {
            return 0f;
        }

        // The height is capped only when every condition below holds: an Exactly row, in a table
        // that is a frame, with an exact, nonzero frame height.
        float height = row.Height;
        if (row.HeightType != TableRowHeightType.Exactly)
        {
            return height;
        }

        if (!(row.Owner is Table))
        {
            return height;
        }

        Table owner = row.Owner as Table;
        if (!owner.IsFrame)
        {
            return height;
        }

        if (owner.FrameFormat.FrameHeightRule != FrameSizeRule.Exact)
        {
            return height;
        }

        if (owner.FrameFormat.FrameHeight == 0)
        {
            return height;
        }

        ushort rawHeight = (ushort)owner.FrameFormat.FrameHeight;
        // The frame height is cast to ushort, masked with 0x7FFF and divided by 20. A FrameHeight
        // of 2000 gives 100, so a row of 120 is cut to 100.
        float frameHeight = (rawHeight & 0x7FFF) / 20f;
        if (row.Height > frameHeight)
        {
            height = frameHeight;
        }

        return height;
    }

    private float GetCellLayoutWidth(int rowIndex, int cellIndex)
    {
        TableCell cell = qbe.Rows[rowIndex].Cells[cellIndex];
        // A Continue cell counts as merged only when the cell before it is part of a horizontal
        // merge. Such a cell skips the fallback below, so a zero width stays zero.
        bool mergedWithPrevious = false;
        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && cellIndex > 0)
        {
            TableCell previous = qbe.Rows[rowIndex].Cells[cellIndex - 1];
            if (previous != null && previous.CellFormat.HorizontalMerge != CellMerge.None)
            {
                mergedWithPrevious = true;
            }
        }

        float width = cell.LayoutWidth;
        if (width == 0f && !mergedWithPrevious)
        {
            // A cell with no stored width gets the sum of ucp and ucq from each of two layout-info
            // members instead.
            IIndexable indexed = qbe.Rows[rowIndex].Cells[cellIndex];
            width = (float)((indexed.GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucp()
                + (indexed.GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucq()
                + (indexed.GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucp()
                + (indexed.GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucq());
        }

        if (cell.CellFormat.VerticalMerge != CellMerge.Continue)
        {
            return width;
        }

        // This walks upward to the row that starts the vertical merge in this column, skipping
        // rows that are too short to have the column, and uses that start cell's stored width. If
        // no Start is found, the width computed above is kept.
        while (rowIndex >= 0)
        {
            if (qbe.Rows[rowIndex].Cells.Count > cellIndex)
            {
                cell = qbe.Rows[rowIndex].Cells[cellIndex];
                if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                {
                    break;
                }
            }

            rowIndex--;
        }

        if (cell.CellFormat.VerticalMerge == CellMerge.Start && cell.LayoutWidth != width)
        {
            width = cell.LayoutWidth;
        }

        return width;
    }

    private double GetColumnOffset(int rowIndex, int cellIndex)
    {
        // When row 0 needs more grid entries than the table grid holds, the result is zero rather
        // than an index past the grid.
        if (qbe.Rows[0].GetGridColumnCount() + 1 > qbe.TableGrid.Count)
        {
            return 0d;
        }

        double result = 0d;
        int gridStart = 0;
        // A negative value of qat is used as the grid start, and is clamped to zero below. Otherwise
        // the spans of the earlier cells are summed.
        if (qat < 0)
        {
            gridStart = qat;
        }
        else
        {
            for (int i = 0; i < cellIndex; i++)
            {
                gridStart += qbe.Rows[rowIndex].Cells[i].GridSpan;
            }
        }

        gridStart = gridStart < 0 ? 0 : gridStart;

        int gridEnd;
        // The span end is clamped to the last grid index. The result is the distance between two
        // grid entries divided by 20: with grid 0, 1440, 2880, a start of 1 and a span of 1, it
        // gives (2880 - 1440) / 20 = 72.
        if (gridStart + qbe.Rows[rowIndex].Cells[cellIndex].GridSpan >= qbe.TableGrid.Count)
        {
            gridEnd = qbe.TableGrid.Count - 1;
        }
        else
        {
            gridEnd = gridStart + qbe.Rows[rowIndex].Cells[cellIndex].GridSpan;
        }

        int from = gridStart - 1 < 0 ? 0 : gridStart;
        if (from > gridEnd)
        {
            return result;
        }

        if (gridEnd >= qbe.TableGrid.Count)
        {
            return result;
        }

        result = (qbe.TableGrid[gridEnd] - qbe.TableGrid[from]) / 20f;
        return result;
    }

    /// <summary>
    /// This uses the same grid-difference calculation as GetColumnOffset, but on the given table,
    /// without the qat start and without the column-count guard. A null table gives zero.
    /// </summary>
    private float GetSpannedCellWidth(Table table, int rowIndex, int cellIndex)
    {
        if (table == null)
        {
            return 0f;
        }

        float result = 0f;
        int gridStart = 0;
        List<float> grid = table.TableGrid;
        for (int i = 0; i < cellIndex; i++)
        {
            gridStart += table.Rows[rowIndex].Cells[i].GridSpan;
        }

        int gridEnd;
        if (gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpan >= grid.Count)
        {
            gridEnd = grid.Count - 1;
        }
        else
        {
            gridEnd = gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpan;
        }

        int from = gridStart - 1 < 0 ? 0 : gridStart;
        if (from > gridEnd || gridEnd >= grid.Count)
        {
            return result;
        }

        result = (grid[gridEnd] - grid[from]) / 20f;
        return result;
    }

    private void ResizeLayoutArea()
    {
        // The width becomes the bounds width from qaw plus two values from qbs's layout info. The
        // height runs from the area's top to qaw's bottom plus one more such value. The result is
        // stored back with skf.
        RectangleF area = DocumentLayout.sli();
        RectangleF bounds = qaw.sli();
        area.Width = bounds.Width + (float)((qbs().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucp()
            + (qbs().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucq());
        area.Height = qaw.sli().Bottom - area.Top + (float)(qbs().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucs();
        DocumentLayout.skf(area);
    }

    private bool IsPrecededByHeaderRow(int rowIndex, int cellIndex)
    {
        // Row 0, or a walk that reaches the top without a match, gives false.
        int current = rowIndex;
        LayoutElement row = DocumentLayout.slk()[rowIndex];
        bool isHeader = (row.skh() as TableRow).IsHeader;
        // This walks upward through the laid-out rows. It returns true once an earlier row has too
        // few cells to reach this column, or once a matching cell passes the IsVerticalMergeStart check and the
        // header flag agrees with this row's.
        while (current > 0)
        {
            LayoutElement previous = DocumentLayout.slk()[current - 1];
            bool previousIsHeader = (previous.skh() as TableRow).IsHeader;
            // Rows can split columns differently, so the matching cell in the earlier row is found
            // by X position, not by index.
            int column = FindColumnAtOffset(rowIndex, cellIndex, current - 1);
            if (previous.slk().Count <= column)
            {
                return true;
            }

            if ((previous.slk()[column].skh().GetLayoutInfo() as CellLayout).IsVerticalMergeStart && isHeader == previousIsHeader)
            {
                return true;
            }

            current--;
        }

        return false;
    }

    private int FindColumnAtOffset(int rowIndex, int cellIndex, int targetRowIndex)
    {
        // This returns the first cell in the target row whose X is at or right of the source
        // cell's X. For a source X of 150 and target cells at 0, 100 and 200, it returns 2. If no
        // cell qualifies, the source cellIndex is returned unchanged.
        RectangleF source = DocumentLayout.slk()[rowIndex].slk()[cellIndex].sli();
        float x = source.X;
        for (int i = 0; i < DocumentLayout.slk()[targetRowIndex].slk().Count; i++)
        {
            RectangleF target = DocumentLayout.slk()[targetRowIndex].slk()[i].sli();
            if (x <= target.X)
            {
                return i;
            }
        }

        return cellIndex;
    }
}
