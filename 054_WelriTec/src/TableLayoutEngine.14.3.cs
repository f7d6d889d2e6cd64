/*
 * Works out table-cell geometry for layout: the rectangle a cell occupies, cell and grid-span
 * widths, capped row heights and frame sizes, and whether a row's cell continues a merge from an
 * earlier row. GetCellBounds is the main path; it calls GetCellWidth for the cell and for every
 * cell before it, then adjusts the result for horizontal merges, fixed or too-small heights and
 * rotated text directions. Every method reads shared layout state (LayoutTable, PageGeometry,
 * GeometryHelper, ContentBox) instead of taking it as arguments. IsRepeatHeaderRow and
 * FindMatchingColumn work on row and cell boxes that must already hold their bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Builds the rectangle for one cell from the resolved page bounds. X comes from the widths of
    /// the cells before it. Height starts as the full area height and may be replaced by the cell
    /// format's height.
    /// </summary>
    private LayoutBox2 GetCellBounds(bool applyMerge, int rowIndex, int cellIndex)
    {
        RectangleF area = PageGeometry.ResolvedBounds();
        float precedingWidth = 0f;
        float layoutWidth = LayoutTable.LayoutWidth;
        double width = GetCellWidth(rowIndex, cellIndex);
        double x;

        // Each earlier cell's width is summed, so this costs one GetCellWidth call per preceding
        // cell.
        for (int i = 0; i < cellIndex; i++)
        {
            precedingWidth += GetCellWidth(rowIndex, i);
        }

        // A zero sum (the first cell, or earlier cells of zero width) falls back to the
        // precomputed column offset.
        if (precedingWidth != 0f)
        {
            x = precedingWidth + area.X;
            // Only the last cell of the row is trimmed. Example: layout width 500, preceding 300,
            // width 250, area.X 10 gives x 310, and 560 exceeds 500. Overflow is 500 - 550 = -50,
            // so the width becomes 200.
            if (LayoutTable.Rows[rowIndex].Cells.Count == cellIndex + 1)
            {
                if (LayoutTable.LayoutWidth < Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float overflow = Convert.ToSingle(layoutWidth - (precedingWidth + width));
                    if (overflow < 0f)
                    {
                        width += overflow;
                    }
                }

                if (LayoutTable.LayoutWidth > Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float remaining = Convert.ToSingle(layoutWidth - (precedingWidth + width));
                    if (width > remaining && remaining < 0f)
                    {
                        width -= remaining;
                    }
                }
            }
        }
        else
        {
            x = area.X + ColumnOffsets[cellIndex];
        }

        double y = area.Y;
        double height = area.Height;
        TableRow row = LayoutTable.Rows[rowIndex];

        if (applyMerge)
        {
            // A merge start spans its following Continue cells. If it is the last cell, it instead
            // takes the rest of the resolved width plus the row's left and right padding, and that
            // width is stored back on the cell.
            if (row.Cells[cellIndex].CellFormat.HorizontalMerge == CellMerge.Start)
            {
                if (row.Cells.Count == cellIndex + 1)
                {
                    float usedWidth = 0f;
                    for (int i = 0; i < cellIndex; i++)
                    {
                        usedWidth += GetCellWidth(rowIndex, i);
                    }

                    width = PageGeometry.ResolvedBounds().Width - usedWidth + row.RowFormat.Paddings.Left + row.RowFormat.Paddings.Right;
                    row.Cells[cellIndex].LayoutWidth = Convert.ToSingle(width);
                }
                else if (row.Cells[cellIndex + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    // Example: cell 2 is Start, cells 3 and 4 are Continue and cell 5 is not. The
                    // loop adds cells 2 and 3 and stops at 4, and the check after the loop adds
                    // cell 4.
                    int mergeIndex = cellIndex;
                    float mergedWidth = 0f;
                    while (mergeIndex + 1 < row.Cells.Count && row.Cells[mergeIndex + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowIndex, mergeIndex);
                        mergeIndex++;
                    }

                    if (row.Cells.Count > mergeIndex && row.Cells[mergeIndex].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowIndex, mergeIndex);
                    }

                    width = mergedWidth;
                }
                else
                {
                    width = GetCellWidth(rowIndex, cellIndex);
                }
            }
            else
            {
                width = GetCellWidth(rowIndex, cellIndex);
            }
        }

        CellFormat3 format = ContentBox.Container().LayoutFormat as CellFormat3;
        // A fixed height always wins. Otherwise the format height is used only when the area is
        // too short for it and the content area fills the whole resolved height.
        if (format.HasFixedHeight())
        {
            height = format.GetHeight();
        }
        else if (height < format.GetHeight())
        {
            RectangleF contentBounds = PageGeometry.ContentBounds();
            if (contentBounds.Height == PageGeometry.ResolvedBounds().Height)
            {
                height = format.GetHeight();
            }
            else
            {
                // When the area is too short and rows are still pending (or there are none), the
                // height becomes 0.
                int childCount = GeometryHelper != null ? GeometryHelper.Children().Count : 0;
                if (childCount <= 0 || childCount - ProcessedRowCount > 0)
                {
                    height = 0d;
                }
            }
        }

        TableCell cell = row.Cells[cellIndex];
        if (cell != null)
        {
            TextDirection direction = cell.CellFormat.TextDirection;
            // For these directions the cell is laid out turned on its side, so the width becomes
            // the height of the selected row plus the rows it spans downward.
            if (direction == TextDirection.RightToLeft
                || direction == TextDirection.LeftToRightRotated
                || direction == TextDirection.LeftToRight
                || direction == TextDirection.RightToLeftRotated)
            {
                float mergedHeight = LayoutTable.Rows[GetSelectedIndex()].Height;
                if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                {
                    // Scans down the same cell index and stops at a row that is too short or whose
                    // cell is not a vertical Continue.
                    for (int nextRow = rowIndex + 1; nextRow < LayoutTable.Rows.Count; nextRow++)
                    {
                        if (cellIndex >= LayoutTable.Rows[nextRow].Cells.Count
                            || LayoutTable.Rows[nextRow].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
                        {
                            break;
                        }

                        mergedHeight += LayoutTable.Rows[nextRow].Height;
                    }
                }

                // With no row height, the computed height and width swap instead.
                if (mergedHeight == 0f)
                {
                    mergedHeight = (float)height;
                    height = width;
                }

                width = mergedHeight;
            }
        }

        RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
        return new LayoutBox2(bounds);
    }

    private float GetRowHeight(TableRow row)
    {
        // A null row measures 0. Otherwise the row's own height is returned unless it is an
        // exact-height row in a frame table with a non-zero exact frame height.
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

        Table table = row.Owner as Table;
        if (!table.IsFrame
            || table.FrameFormat.FrameHeightRule != FrameSizeRule.Exact
            || table.FrameFormat.FrameHeight == 0)
        {
            return height;
        }

        ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;
        // Clears the top bit of the 16-bit value and divides by 20. For example, 1440 gives a cap
        // of 72.
        float frameLimit = (frameHeight & 32767) / 20f;
        if (row.Height > frameLimit)
        {
            height = frameLimit;
        }

        return height;
    }

    /// <summary>
    /// Returns the cell's stored layout width. If that is 0 and the cell does not follow a merged
    /// cell, the sum of its leading and trailing spacer insets is used instead.
    /// </summary>
    private float GetCellWidth(int rowIndex, int cellIndex)
    {
        TableCell cell = LayoutTable.Rows[rowIndex].Cells[cellIndex];
        bool followsMergedCell = false;

        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && cellIndex > 0)
        {
            TableCell previous = LayoutTable.Rows[rowIndex].Cells[cellIndex - 1];
            if (previous != null && previous.CellFormat.HorizontalMerge != CellMerge.None)
            {
                followsMergedCell = true;
            }
        }

        float width = cell.LayoutWidth;
        if (width == 0f && !followsMergedCell)
        {
            LayoutItem item = (LayoutItem)cell;
            width = (float)(item.LayoutFormat.LeadingSpacer.GetLeft() + item.LayoutFormat.LeadingSpacer.GetRight() + item.LayoutFormat.TrailingSpacer.GetLeft() + item.LayoutFormat.TrailingSpacer.GetRight());
        }

        // A vertical Continue cell that still has no width borrows the width of the Start cell
        // above it.
        if (cell.CellFormat.VerticalMerge != CellMerge.Continue || width != 0f)
        {
            return width;
        }

        // Walks upward through rows that have a cell at this index until it finds a Start or
        // unmerged cell. If none is found, the last cell seen is kept.
        while (rowIndex >= 0)
        {
            if (LayoutTable.Rows[rowIndex].Cells.Count > cellIndex)
            {
                cell = LayoutTable.Rows[rowIndex].Cells[cellIndex];
                if (cell.CellFormat.VerticalMerge == CellMerge.Start || cell.CellFormat.VerticalMerge == CellMerge.None)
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

    /// <summary>
    /// Measures a cell from the table grid, which holds cumulative positions, and returns 0 when
    /// the grid has fewer entries than the first row's column count plus one.
    /// </summary>
    private double GetGridSpanWidth(int rowIndex, int cellIndex)
    {
        if (LayoutTable.Rows[0].GetGridColumnCount() + 1 > LayoutTable.TableGrid.Count)
        {
            return 0d;
        }

        double width = 0d;
        int gridIndex = 0;
        // Any negative GridStartIndex ends up as grid index 0 after the clamp below. Otherwise the
        // index is the sum of the earlier cells' spans.
        if (GridStartIndex < 0)
        {
            gridIndex = GridStartIndex;
        }
        else
        {
            for (int i = 0; i < cellIndex; i++)
            {
                gridIndex += LayoutTable.Rows[rowIndex].Cells[i].GridSpanEx;
            }
        }

        gridIndex = gridIndex < 0 ? 0 : gridIndex;

        // Example: grid 0, 1440, 2880, 4320 with start index 1 and span 2 gives end 3 and a width
        // of (4320 - 1440) / 20 = 144.
        int endIndex = gridIndex + LayoutTable.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= LayoutTable.TableGrid.Count
            ? LayoutTable.TableGrid.Count - 1
            : gridIndex + LayoutTable.Rows[rowIndex].Cells[cellIndex].GridSpanEx;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (startIndex > endIndex || endIndex >= LayoutTable.TableGrid.Count)
        {
            return width;
        }

        width = (LayoutTable.TableGrid[endIndex] - LayoutTable.TableGrid[startIndex]) / 20f;
        return width;
    }

    /// <summary>
    /// Uses the same grid arithmetic as GetGridSpanWidth on a given table, without the column-count
    /// check; a null table gives 0.
    /// </summary>
    private float GetSpanWidth(Table table, int rowIndex, int cellIndex)
    {
        if (table == null)
        {
            return 0f;
        }

        float width = 0f;
        int gridIndex = 0;
        List<float> grid = table.TableGrid;
        for (int i = 0; i < cellIndex; i++)
        {
            gridIndex += table.Rows[rowIndex].Cells[i].GridSpanEx;
        }

        int endIndex = gridIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= grid.Count
            ? grid.Count - 1
            : gridIndex + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (startIndex > endIndex || endIndex >= grid.Count)
        {
            return width;
        }

        width = (grid[endIndex] - grid[startIndex]) / 20f;
        return width;
    }

    /// <summary>
    /// The frame becomes as wide as the content plus the host's leading left and right spacing, and
    /// reaches from its own top to the content bottom plus the leading bottom spacing.
    /// </summary>
    private void ResizeFrameToContent()
    {
        RectangleF frameBounds = GeometryHelper.Bounds();
        RectangleF contentBounds = ContentBox.Bounds();
        frameBounds.Width = contentBounds.Width + Convert.ToSingle(((LayoutItem)GetHost()).LayoutFormat.LeadingSpacer.GetLeft() + ((LayoutItem)GetHost()).LayoutFormat.LeadingSpacer.GetRight());
        frameBounds.Height = ContentBox.Bounds().Bottom - frameBounds.Top + Convert.ToSingle(((LayoutItem)GetHost()).LayoutFormat.LeadingSpacer.GetBottom());
        GeometryHelper.Bounds(frameBounds);
    }

    private void ApplyFrameBounds()
    {
        // Only a container marked break-before changes anything; the page bounds lose the
        // container's padding from their height and keep their position and width.
        if ((ContentBox.Container().LayoutFormat as LayoutContainer2).IsBreakBefore)
        {
            RectangleF bounds = new RectangleF(PageGeometry.Bounds().Location, new SizeF(PageGeometry.Bounds().Width, PageGeometry.Bounds().Height - Convert.ToSingle((ContentBox.Container().LayoutFormat as LayoutContainer2).Padding)));
            PageGeometry.Bounds(bounds);
        }
    }

    /// <summary>
    /// Looks back from row rowIndex to row 0 for a cell in the same horizontal position. Row 0
    /// returns false at once.
    /// </summary>
    private bool IsRepeatHeaderRow(int rowIndex, int cellIndex)
    {
        bool hasPrevious = rowIndex > 0;
        int index = rowIndex;
        LayoutBox3 current = GeometryHelper.Children()[rowIndex];
        bool isHeader = (current.Container() as TableRow).IsHeader;

        while (hasPrevious)
        {
            LayoutBox3 previous = GeometryHelper.Children()[index - 1];
            bool previousIsHeader = (previous.Container() as TableRow).IsHeader;
            int column = FindMatchingColumn(rowIndex, cellIndex, index - 1);

            // An earlier row with no cell at the matched column counts as a repeat at once.
            if (previous.Children().Count <= column)
            {
                return true;
            }

            // A merged cell counts only if the earlier row has the same header status as the
            // current row.
            if ((previous.Children()[column].Container().LayoutFormat as CellFormat3).IsMergedCell()
                && isHeader == previousIsHeader)
            {
                return true;
            }

            index--;
            hasPrevious = index > 0;
        }

        return false;
    }

    /// <summary>
    /// Returns the first cell in the other row whose left edge is at or right of this cell's left
    /// edge. Example: X 120 against 0, 100 and 150 gives 2. If no cell qualifies, cellIndex is
    /// returned unchanged.
    /// </summary>
    private int FindMatchingColumn(int rowIndex, int cellIndex, int otherRowIndex)
    {
        RectangleF cellBounds = GeometryHelper.Children()[rowIndex].Children()[cellIndex].Bounds();
        float cellX = cellBounds.X;
        float otherX = 0f;
        for (int i = 0; i < GeometryHelper.Children()[otherRowIndex].Children().Count; i++)
        {
            RectangleF otherBounds = GeometryHelper.Children()[otherRowIndex].Children()[i].Bounds();
            otherX = otherBounds.X;
            if (cellX <= otherX)
            {
                return i;
            }
        }

        return cellIndex;
    }
}
