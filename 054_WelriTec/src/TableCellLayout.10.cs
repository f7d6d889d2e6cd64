/*
 * Builds the rectangle for one table cell during layout, and supplies the width, height and
 * grid-span figures that rectangle needs. CreateCellLayout places a cell by adding up the widths
 * GetCellLayoutWidth gives for the cells before it. It then widens the cell across horizontal
 * merges, takes its height from the owner's CellLayoutInfo and, for vertical text, uses row
 * heights as the width. The grid helpers turn the difference between two table grid entries into a
 * width. The header-row helpers work on row blocks already laid out under PageBounds, pairing
 * cells between rows by their X position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;


internal partial class TableCellLayout : LayoutBase
{

    /// <summary>
    /// Returns a BoundsLayout whose X is the layout origin plus the widths of the preceding cells
    /// in the row. When handleMerge is set, a merge start cell widens to cover its continuing
    /// neighbours.
    /// </summary>
    private BoundsLayout CreateCellLayout(bool handleMerge, int rowIndex, int cellIndex)
    {
        RectangleF layoutBounds = LayoutGeometry.LayoutBounds;
        float offset = 0f;
        float tableWidth = table.LayoutWidth;
        double width = GetCellLayoutWidth(rowIndex, cellIndex);

        for (int i = 0; i < cellIndex; i++)
        {
            offset += GetCellLayoutWidth(rowIndex, i);
        }

        double x;
        // A zero offset means the cell is first in its row, or all cells before it have zero
        // width; the X then comes from columnOffsets instead.
        if (offset != 0f)
        {
            x = offset + layoutBounds.X;
            // Only the last cell in the row is clamped to the table width. For example, with table
            // width 500, offset 400 and width 120, overflow is -20, so the width becomes 100.
            if (table.Rows[rowIndex].Cells.Count == cellIndex + 1)
            {
                if (table.LayoutWidth < Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float overflow = Convert.ToSingle(tableWidth - (offset + width));
                    if (overflow < 0f)
                    {
                        width += overflow;
                    }
                }
                if (table.LayoutWidth > Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float remaining = Convert.ToSingle(tableWidth - (offset + width));
                    if (width > remaining && remaining < 0f)
                    {
                        width -= remaining;
                    }
                }
            }
        }
        else
        {
            x = layoutBounds.X + columnOffsets[cellIndex];
        }

        double y = layoutBounds.Y;
        double height = layoutBounds.Height;
        TableRow row = table.Rows[rowIndex];

        if (handleMerge)
        {
            // Any cell that does not start a horizontal merge gets its unclamped width back here,
            // so this overrides the last-cell clamp above.
            if (row.Cells[cellIndex].CellFormat.HorizontalMerge != CellMerge.Start)
            {
                width = GetCellLayoutWidth(rowIndex, cellIndex);
            }
            else if (row.Cells.Count != cellIndex + 1)
            {
                if (row.Cells[cellIndex + 1].CellFormat.HorizontalMerge != CellMerge.Continue)
                {
                    width = GetCellLayoutWidth(rowIndex, cellIndex);
                }
                else
                {
                    int index = cellIndex;
                    float mergedWidth = 0f;
                    // Adds up the start cell and each continuing cell but the last, then adds the
                    // last Continue cell after the loop. For Start, Continue, Continue, None at
                    // index 0 the width is w0+w1+w2.
                    while (index + 1 < row.Cells.Count && row.Cells[index + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellLayoutWidth(rowIndex, index);
                        index++;
                    }
                    if (row.Cells.Count > index && row.Cells[index].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellLayoutWidth(rowIndex, index);
                    }
                    width = mergedWidth;
                }
            }
            else
            {
                // A merge start in the last cell fills the rest of the layout width, plus the
                // row's left and right paddings. The result is also stored on the cell, so later
                // GetCellLayoutWidth calls for this cell see it.
                float precedingWidth = 0f;
                for (int i = 0; i < cellIndex; i++)
                {
                    precedingWidth += GetCellLayoutWidth(rowIndex, i);
                }
                RectangleF bounds = LayoutGeometry.LayoutBounds;
                width = bounds.Width - precedingWidth + row.RowFormat.Paddings.Left + row.RowFormat.Paddings.Right;
                row.Cells[cellIndex].LayoutWidth = Convert.ToSingle(width);
            }
        }

        CellLayoutInfo layoutInfo = cellLayout.Owner.GetLayoutInfo() as CellLayoutInfo;
        // A fixed height always wins. Otherwise a cell taller than the space left gets its full
        // height only when the current bounds still have the whole layout height, and zero height
        // when they do not.
        if (layoutInfo.HasFixedHeight())
        {
            height = layoutInfo.GetHeight();
        }
        else if (height < layoutInfo.GetHeight())
        {
            RectangleF current = LayoutGeometry.CurrentBounds;
            RectangleF available = LayoutGeometry.LayoutBounds;
            if (current.Height != available.Height)
            {
                height = 0d;
            }
            else
            {
                height = layoutInfo.GetHeight();
            }
        }

        if (row.Cells[cellIndex] != null)
        {
            switch (row.Cells[cellIndex].CellFormat.TextDirection)
            {
                case TextDirection.TopToBottom:
                case TextDirection.LeftToRightRotated:
                case TextDirection.RightToLeft:
                case TextDirection.RightToLeftRotated:
                    {
                        // Vertical text swaps the axes: the width becomes the height of the
                        // current row, plus the height of each following row where this cell's
                        // column continues a vertical merge. For example, rows of 20 and 15 give a
                        // width of 35.
                        float rotatedHeight = table.Rows[GetCurrentRowIndex()].Height;
                        if (row.Cells[cellIndex].CellFormat.VerticalMerge == CellMerge.Start)
                        {
                            for (int i = rowIndex + 1; i < table.Rows.Count; i++)
                            {
                                if (cellIndex >= table.Rows[i].Cells.Count)
                                {
                                    break;
                                }
                                if (table.Rows[i].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
                                {
                                    break;
                                }
                                rotatedHeight += table.Rows[i].Height;
                            }
                        }
                        // When the rows have no height yet, the cell's height and width are
                        // exchanged instead.
                        if (rotatedHeight == 0f)
                        {
                            rotatedHeight = (float)height;
                            height = width;
                        }
                        width = rotatedHeight;
                        break;
                    }
            }
        }

        RectangleF cellBounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
        return new BoundsLayout(cellBounds);
    }

    /// <summary>
    /// Returns the row height, capped by the owning table's frame height only when the row height
    /// is exact, the table is a frame with an exact nonzero height rule. Every other case returns
    /// row.Height unchanged; a null row gives 0.
    /// </summary>
    private float GetRowFixedHeight(TableRow row)
    {
        if (row == null)
        {
            return 0f;
        }
        float height = row.Height;
        if (row.HeightType != TableRowHeightType.Exactly)
        {
            return height;
        }
        if (!(row.Owner is Table))
        {
            return height;
        }
        Table ownerTable = row.Owner as Table;
        if (!ownerTable.IsFrame)
        {
            return height;
        }
        if (ownerTable.FrameFormat.FrameHeightRule != FrameSizeRule.Exact)
        {
            return height;
        }
        if (ownerTable.FrameFormat.FrameHeight == 0)
        {
            return height;
        }
        ushort rawHeight = (ushort)ownerTable.FrameFormat.FrameHeight;
        // Keeps the low 15 bits of the frame height and divides by 20. For example, 2400 becomes
        // 120, and 34768 also becomes 100 because its top bit is dropped.
        float frameHeight = (rawHeight & 32767) / 20f;
        if (row.Height > frameHeight)
        {
            height = frameHeight;
        }
        return height;
    }

    /// <summary>
    /// Returns the stored LayoutWidth of a cell. A vertically continued cell uses the LayoutWidth
    /// of the cell that starts its vertical merge.
    /// </summary>
    private float GetCellLayoutWidth(int rowIndex, int cellIndex)
    {
        TableCell cell = table.Rows[rowIndex].Cells[cellIndex];
        bool followsMergedCell = false;
        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && cellIndex > 0)
        {
            TableCell previous = table.Rows[rowIndex].Cells[cellIndex - 1];
            if (previous != null && previous.CellFormat.HorizontalMerge != CellMerge.None)
            {
                followsMergedCell = true;
            }
        }

        float width = cell.LayoutWidth;
        // A zero width falls back to the cell's paddings plus margins, unless the cell continues a
        // horizontal merge begun by the previous cell. Such a cell keeps zero, so the merge total
        // in CreateCellLayout does not count extra padding.
        if (width == 0f && !followsMergedCell)
        {
            LayoutItem item = (LayoutItem)table.Rows[rowIndex].Cells[cellIndex];
            width = (float)(item.GetLayoutInfo().GetPaddings().GetLeft()
                + item.GetLayoutInfo().GetPaddings().GetRight()
                + item.GetLayoutInfo().GetMargins().GetLeft()
                + item.GetLayoutInfo().GetMargins().GetRight());
        }

        if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
        {
            // Walks up the rows until it finds a Start at the same column. It skips rows too short
            // to have that cell; if no Start is found, the width found above is kept.
            while (rowIndex >= 0)
            {
                if (table.Rows[rowIndex].Cells.Count > cellIndex)
                {
                    cell = table.Rows[rowIndex].Cells[cellIndex];
                    if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                    {
                        break;
                    }
                }
                rowIndex--;
            }
            if (cell.CellFormat.VerticalMerge == CellMerge.Start)
            {
                width = cell.LayoutWidth;
            }
        }
        return width;
    }

    /// <summary>
    /// Returns 0 when the first row spans more grid columns than the grid has. Otherwise the width
    /// is the gap between two grid positions divided by 20, for example grid [0, 1440, 2880] with
    /// index 1 and span 1 gives 72.
    /// </summary>
    private double GetGridSpanWidth(int rowIndex, int cellIndex)
    {
        if (table.Rows[0].GetLastGridIndex() + 1 > table.TableGrid.Count)
        {
            return 0d;
        }
        double width = 0d;
        int gridIndex = 0;
        // Preceding spans are summed only when gridStartIndex is positive. Otherwise
        // gridStartIndex itself is used, raised to 0 if it is negative.
        if (gridStartIndex > 0)
        {
            for (int i = 0; i < cellIndex; i++)
            {
                gridIndex += table.Rows[rowIndex].Cells[i].GridSpan;
            }
        }
        else
        {
            gridIndex = gridStartIndex;
        }
        if (gridIndex < 0)
        {
            gridIndex = 0;
        }

        // The end index is clamped to the last grid entry, so a span reaching past the grid is
        // measured only up to its end.
        int endIndex = gridIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpan >= table.TableGrid.Count
            ? table.TableGrid.Count - 1
            : gridIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpan;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (startIndex <= endIndex && endIndex < table.TableGrid.Count)
        {
            width = (table.TableGrid[endIndex] - table.TableGrid[startIndex]) / 20f;
        }
        return width;
    }

    /// <summary>
    /// Works like GetGridSpanWidth on the given table, but always sums the spans of the preceding
    /// cells in that table's row and returns 0 for a null table.
    /// </summary>
    private float GetSpanWidth(Table targetTable, int rowIndex, int cellIndex)
    {
        if (targetTable == null)
        {
            return 0f;
        }
        float width = 0f;
        int gridIndex = 0;
        List<float> grid = targetTable.TableGrid;
        for (int i = 0; i < cellIndex; i++)
        {
            gridIndex += targetTable.Rows[rowIndex].Cells[i].GridSpan;
        }

        int endIndex = gridIndex + targetTable.Rows[rowIndex].Cells[cellIndex].GridSpan >= grid.Count
            ? grid.Count - 1
            : gridIndex + targetTable.Rows[rowIndex].Cells[cellIndex].GridSpan;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (startIndex <= endIndex && endIndex < grid.Count)
        {
            width = (grid[endIndex] - grid[startIndex]) / 20f;
        }
        return width;
    }

    /// <summary>
    /// Resizes the page block around the current cell: its width becomes the cell width plus the
    /// cell's left and right paddings. Its height reaches from its own top to the cell's bottom,
    /// plus the bottom padding.
    /// </summary>
    private void ApplyFrameBounds()
    {
        RectangleF bounds = PageBounds.Bounds;
        RectangleF cellBounds = cellLayout.Bounds;
        bounds.Width = cellBounds.Width + (float)(((LayoutItem)GetCurrentCell()).GetLayoutInfo().GetPaddings().GetLeft() + ((LayoutItem)GetCurrentCell()).GetLayoutInfo().GetPaddings().GetRight());
        bounds.Height = cellLayout.Bounds.Bottom - bounds.Top + (float)((LayoutItem)GetCurrentCell()).GetLayoutInfo().GetPaddings().GetBottom();
        // RectangleF is a struct, so the edited copy must be assigned back for the change to take
        // effect.
        PageBounds.Bounds = bounds;
    }

    /// <summary>
    /// The first row is never treated as repeated, because the loop needs a row above it.
    /// </summary>
    private bool IsRepeatedHeaderRow(int rowIndex, int cellIndex)
    {
        int index = rowIndex;
        LayoutBlock rowLayout = PageBounds.Children[rowIndex];
        bool isHeader = (rowLayout.Owner as TableRow).IsHeader;
        // Walks upward row by row. A row is treated as repeated when a row above has no cell at
        // the matching position, or its matching cell is merged with the same header state.
        while (index > 0)
        {
            LayoutBlock previousRow = PageBounds.Children[index - 1];
            bool previousIsHeader = (previousRow.Owner as TableRow).IsHeader;
            int previousCellIndex = FindCellIndexAtX(rowIndex, cellIndex, index - 1);
            if (previousRow.Children.Count <= previousCellIndex)
            {
                return true;
            }
            if ((previousRow.Children[previousCellIndex].Owner.GetLayoutInfo() as CellLayoutInfo).IsMerged() && isHeader == previousIsHeader)
            {
                return true;
            }
            index--;
        }
        return false;
    }

    /// <summary>
    /// Returns the first cell in the target row whose X is at or right of the source cell's X. For
    /// example, a source X of 100 against cells at 0, 80 and 150 gives 2.
    /// </summary>
    private int FindCellIndexAtX(int rowIndex, int cellIndex, int targetRowIndex)
    {
        RectangleF cellBounds = PageBounds.Children[rowIndex].Children[cellIndex].Bounds;
        float x = cellBounds.X;
        for (int i = 0; i < PageBounds.Children[targetRowIndex].Children.Count; i++)
        {
            RectangleF targetBounds = PageBounds.Children[targetRowIndex].Children[i].Bounds;
            if (x <= targetBounds.X)
            {
                return i;
            }
        }
        // If no cell qualifies, the source index is returned, which may be past the end of the
        // target row; IsRepeatedHeaderRow then treats the row as repeated.
        return cellIndex;
    }
}
