/*
 * Builds the rectangles that a table row's cells occupy during layout and the helper widths and
 * heights they depend on. CreateCellBounds takes x from the summed widths of the cells before it,
 * or from columnOffsets for a first cell, and takes width from GetCellWidth, widened for
 * horizontal merges. Height comes from the content area and the cell's own layout, and width and
 * height are exchanged for rotated text directions. The grid helpers turn TableGrid entries into
 * widths by dividing a difference of entries by 20, and the remaining methods clamp row heights,
 * adjust page bounds and compare cell boxes of already laid out rows held in CurrentLayoutContext.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Computes the bounds of a cell from its row, its preceding cells and the current page area.
    /// </summary>
    private CellBounds CreateCellBounds(bool isMergeAware, int rowNumber, int cellNumber)
    {
        RectangleF area = PageMetrics.GetContentArea();
        float precedingWidth = 0f;
        float tableWidth = table.LayoutWidth;
        double width = GetCellWidth(rowNumber, cellNumber);
        double x;

        // The sum of every earlier cell's width in the row gives this cell's offset from the left
        // of the content area.
        for (int p = 0; p < cellNumber; p++)
        {
            precedingWidth += GetCellWidth(rowNumber, p);
        }

        if (precedingWidth != 0f)
        {
            x = precedingWidth + area.X;
            // The width correction applies only to the last cell of a row; other cells keep their
            // measured width here.
            if (table.Rows[rowNumber].Cells.Count == cellNumber + 1)
            {
                // x already includes area.X, but the overflow is measured from the table width
                // alone. Example: table width 400, preceding 300, width 150, area.X 50 gives x +
                // width = 500 > 400, overflow 400 - 450 = -50, so width becomes 100.
                if (table.LayoutWidth < Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float overflow = Convert.ToSingle(tableWidth - (precedingWidth + width));
                    if (overflow < 0f)
                    {
                        width += overflow;
                    }
                }
                if (table.LayoutWidth > Convert.ToSingle(x) + Convert.ToSingle(width))
                {
                    float remaining = Convert.ToSingle(tableWidth - (precedingWidth + width));
                    // Subtracting a negative remainder adds its size to the width.
                    if (width > remaining && remaining < 0f)
                    {
                        width -= remaining;
                    }
                }
            }
        }
        else
        {
            // A zero preceding width (the first cell, or earlier cells all zero wide) takes its x
            // from the precomputed column offsets instead.
            x = area.X + columnOffsets[cellNumber];
        }

        double y = area.Y;
        double height = area.Height;

        if (isMergeAware)
        {
            TableRow row = table.Rows[rowNumber];
            if (row.Cells[cellNumber].CellFormat.HorizontalMerge != CellMerge.Start)
            {
                // Recomputing here discards the last-cell adjustment made above for cells that do
                // not start a horizontal merge.
                width = GetCellWidth(rowNumber, cellNumber);
            }
            else if (row.Cells.Count != cellNumber + 1)
            {
                if (row.Cells[cellNumber + 1].CellFormat.HorizontalMerge != CellMerge.Continue)
                {
                    width = GetCellWidth(rowNumber, cellNumber);
                }
                else
                {
                    // Sums the start cell and every Continue cell after it. For [Start, Continue,
                    // Continue] the loop adds cells 0 and 1, stops with index 2, and the check
                    // below adds cell 2.
                    int index = cellNumber;
                    float mergedWidth = 0f;
                    while (index + 1 < row.Cells.Count
                        && row.Cells[index + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowNumber, index);
                        index++;
                    }
                    if (row.Cells.Count > index
                        && row.Cells[index].CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        mergedWidth += GetCellWidth(rowNumber, index);
                    }
                    width = mergedWidth;
                }
            }
            else
            {
                // A merge start that is the last cell takes the rest of the content width plus the
                // row's left and right paddings, and the result is stored on the cell so later
                // GetCellWidth calls return it.
                float precedingTotal = 0f;
                for (int i = 0; i < cellNumber; i++)
                {
                    precedingTotal += GetCellWidth(rowNumber, i);
                }
                RectangleF fullArea = PageMetrics.GetContentArea();
                width = fullArea.Width - precedingTotal + row.RowFormat.Paddings.Left + row.RowFormat.Paddings.Right;
                row.Cells[cellNumber].LayoutWidth = Convert.ToSingle(width);
            }
        }

        CellLayout cellLayout = ownerItem.Owner().GetLayoutInfo() as CellLayout;
        // An exact cell height always wins; otherwise the content area height is kept unless it is
        // smaller than the cell needs.
        if (cellLayout.IsExactHeight())
        {
            height = cellLayout.GetHeight();
        }
        else if (height < cellLayout.GetHeight())
        {
            RectangleF pageArea = PageMetrics.GetPageArea();
            float pageHeight = pageArea.Height;
            RectangleF contentArea = PageMetrics.GetContentArea();
            // When the page and content areas are equally tall the cell gets its full height;
            // otherwise the height drops to zero while there are no laid out rows or more rows
            // than processedRowCount.
            if (pageHeight == contentArea.Height)
            {
                height = cellLayout.GetHeight();
            }
            else
            {
                int itemCount = CurrentLayoutContext != null ? CurrentLayoutContext.Children().Count : 0;
                if (itemCount <= 0 || itemCount - processedRowCount > 0)
                {
                    height = 0d;
                }
            }
        }

        TableCell current = table.Rows[rowNumber].Cells[cellNumber];
        if (current != null)
        {
            switch (current.CellFormat.TextDirection)
            {
                case TextDirection.RightToLeft:
                case TextDirection.LeftToRightRotated:
                case TextDirection.LeftToRight:
                case TextDirection.RightToLeftRotated:
                    // The row height is read from GetCurrentRowIndex(), which need not be
                    // rowNumber, and then grows by the height of each following row that continues
                    // a vertical merge in this column.
                    float rotatedWidth = table.Rows[GetCurrentRowIndex()].Height;
                    if (table.Rows[rowNumber].Cells[cellNumber].CellFormat.VerticalMerge == CellMerge.Start)
                    {
                        for (int next = rowNumber + 1; next < table.Rows.Count; next++)
                        {
                            // The walk stops at the first row that is too short to have this
                            // column or whose cell does not continue the merge.
                            if (cellNumber >= table.Rows[next].Cells.Count
                                || table.Rows[next].Cells[cellNumber].CellFormat.VerticalMerge != CellMerge.Continue)
                            {
                                break;
                            }
                            rotatedWidth += table.Rows[next].Height;
                        }
                    }
                    // With no usable row height, or a width larger than the height, width and
                    // height are exchanged. Example: width 100, height 30 becomes width 30, height
                    // 100. Otherwise the summed row height becomes the width and the height is
                    // unchanged.
                    if (FloatComparer.Compare((double)rotatedWidth, 0d, 0.005) == 0
                        || FloatComparer.Compare(width, height, 0.005) > 0)
                    {
                        rotatedWidth = (float)height;
                        height = width;
                    }
                    width = rotatedWidth;
                    break;
            }
        }

        RectangleF rect = new RectangleF((float)x, (float)y, (float)width, (float)height);
        return new CellBounds(rect);
    }

    /// <summary>
    /// Gets the row height, limited by the height of an exactly sized frame.
    /// </summary>
    private float GetRowHeight(TableRow row)
    {
        if (row == null)
        {
            return 0f;
        }
        float height = row.Height;
        // Only an exactly sized row inside a frame table whose height rule is exact and whose
        // frame height is nonzero gets clamped.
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
        if (owner.FrameFormat.FrameHeightRule != FrameHeightRule2.Exact)
        {
            return height;
        }
        if (owner.FrameFormat.FrameHeight == 0)
        {
            return height;
        }
        ushort frameHeight = (ushort)owner.FrameFormat.FrameHeight;
        // Masking with 32767 keeps the low 15 bits before dividing by 20. Example: a frame height
        // of 2880 gives a limit of 144, so a row height of 200 becomes 144.
        float limit = (frameHeight & 32767) / 20f;
        if (row.Height > limit)
        {
            height = limit;
        }
        return height;
    }

    /// <summary>
    /// Gets the layout width of a cell, taking horizontal and vertical merges into account.
    /// </summary>
    private float GetCellWidth(int rowNumber, int cellNumber)
    {
        TableCell cell = table.Rows[rowNumber].Cells[cellNumber];
        bool continuesMerge = false;
        // A Continue cell whose left neighbour is part of any horizontal merge keeps a zero width
        // rather than falling back to paddings.
        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && cellNumber > 0)
        {
            TableCell previous = table.Rows[rowNumber].Cells[cellNumber - 1];
            if (previous != null && previous.CellFormat.HorizontalMerge != CellMerge.None)
            {
                continuesMerge = true;
            }
        }

        float width = cell.LayoutWidth;
        // A cell without a layout width falls back to its left and right paddings and margins.
        if (width == 0f && !continuesMerge)
        {
            DocumentElement2 element = (DocumentElement2)table.Rows[rowNumber].Cells[cellNumber];
            width = (float)(element.GetLayoutInfo().GetPaddings().GetLeft()
                + element.GetLayoutInfo().GetPaddings().GetRight()
                + element.GetLayoutInfo().GetMargins().GetLeft()
                + element.GetLayoutInfo().GetMargins().GetRight());
        }

        // The walk up the rows runs only for a vertical Continue cell whose width is still zero.
        if (cell.CellFormat.VerticalMerge != CellMerge.Continue || width != 0f)
        {
            return width;
        }

        // Moves up in the same column, skipping rows that are too short, until it reaches a cell
        // that starts or is outside a vertical merge; if none is found the width stays as it was.
        while (rowNumber >= 0)
        {
            if (table.Rows[rowNumber].Cells.Count > cellNumber)
            {
                cell = table.Rows[rowNumber].Cells[cellNumber];
                if (cell.CellFormat.VerticalMerge == CellMerge.Start
                    || cell.CellFormat.VerticalMerge == CellMerge.None)
                {
                    break;
                }
            }
            rowNumber--;
        }

        if (cell.CellFormat.VerticalMerge == CellMerge.Start && cell.LayoutWidth != width)
        {
            width = cell.LayoutWidth;
        }
        return width;
    }

    /// <summary>
    /// Gets the width that the table grid gives a cell of the current table.
    /// </summary>
    private double GetColumnStartOffset(int rowNumber, int cellNumber)
    {
        // A first row whose grid-before count points past the grid yields a width of zero.
        if (table.Rows[0].GetGridBefore() + 1 > table.TableGrid.Count)
        {
            return 0d;
        }

        double width = 0d;
        int gridIndex = 0;
        // A non-negative gridBefore field starts the grid index at the summed spans of the
        // preceding cells; a negative one is used as is and then raised to zero.
        if (gridBefore >= 0)
        {
            for (int i = 0; i < cellNumber; i++)
            {
                gridIndex += table.Rows[rowNumber].Cells[i].GridSpanEx;
            }
        }
        else
        {
            gridIndex = gridBefore;
        }

        if (gridIndex < 0)
        {
            gridIndex = 0;
        }

        // The end index is the grid entry after the cell's span, capped at the last entry.
        // Example: grid [0, 1440, 2880, 4320], preceding spans 1, span 2 gives start 1 and end 3,
        // so the width is (4320 - 1440) / 20 = 144.
        int endIndex = gridIndex + table.Rows[rowNumber].Cells[cellNumber].GridSpanEx >= table.TableGrid.Count
            ? table.TableGrid.Count - 1
            : gridIndex + table.Rows[rowNumber].Cells[cellNumber].GridSpanEx;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (startIndex > endIndex)
        {
            return width;
        }
        if (endIndex >= table.TableGrid.Count)
        {
            return width;
        }
        width = (table.TableGrid[endIndex] - table.TableGrid[startIndex]) / 20f;
        return width;
    }

    /// <summary>
    /// Gets the width that the table grid gives a cell, including its grid span.
    /// </summary>
    private float GetMergedCellWidth(Table source, int rowNumber, int cellNumber)
    {
        if (source == null)
        {
            return 0f;
        }

        float width = 0f;
        int gridIndex = 0;
        List<float> grid = source.TableGrid;
        // Same grid lookup as GetColumnStartOffset, but for any table and without the gridBefore
        // handling.
        for (int i = 0; i < cellNumber; i++)
        {
            gridIndex += source.Rows[rowNumber].Cells[i].GridSpanEx;
        }

        int endIndex = gridIndex + source.Rows[rowNumber].Cells[cellNumber].GridSpanEx >= grid.Count
            ? grid.Count - 1
            : gridIndex + source.Rows[rowNumber].Cells[cellNumber].GridSpanEx;
        int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;

        if (endIndex >= grid.Count)
        {
            return width;
        }
        width = (grid[endIndex] - grid[startIndex]) / 20f;
        return width;
    }

    /// <summary>
    /// Resizes the current layout bounds to the owning item, including paddings.
    /// </summary>
    private void ResizeCurrentBounds()
    {
        RectangleF bounds = CurrentLayoutContext.Box();
        RectangleF parentBounds = ownerItem.Box();
        // Width grows by the owner element's left and right paddings, and height runs from the
        // current top down to the owner's bottom plus its bottom padding.
        bounds.Width = parentBounds.Width + (float)(((DocumentElement2)GetOwnerElement()).GetLayoutInfo().GetPaddings().GetLeft()
            + ((DocumentElement2)GetOwnerElement()).GetLayoutInfo().GetPaddings().GetRight());
        bounds.Height = ownerItem.Box().Bottom - bounds.Top
            + (float)((DocumentElement2)GetOwnerElement()).GetLayoutInfo().GetPaddings().GetBottom();
        CurrentLayoutContext.Box(bounds);
    }

    /// <summary>
    /// Reduces the available page bounds by the bottom spacing of the owner's break style.
    /// </summary>
    private void UpdateSectionBounds()
    {
        // Owners without bottom spacing leave the page bounds unchanged.
        if (!(ownerItem.Owner().GetLayoutInfo() as BreakStyleInfo).HasBottomSpacing())
        {
            return;
        }
        RectangleF locationBounds = PageMetrics.GetBounds();
        PointF location = locationBounds.Location;
        RectangleF widthBounds = PageMetrics.GetBounds();
        float width = widthBounds.Width;
        RectangleF heightBounds = PageMetrics.GetBounds();
        // Keeps the bounds' location and width and takes only the bottom spacing off the height.
        RectangleF bounds = new RectangleF(location, new SizeF(width,
            heightBounds.Height - (ownerItem.Owner().GetLayoutInfo() as BreakStyleInfo).GetBottomSpacing()));
        PageMetrics.SetBounds(bounds);
    }

    /// <summary>
    /// Determines whether an earlier row with the same header state lines up with the given cell.
    /// </summary>
    private bool IsRepeatedHeaderRow(int rowNumber, int cellNumber)
    {
        int index = rowNumber;
        LayoutItem row = CurrentLayoutContext.Children().GetItem(rowNumber);
        bool isHeader = (row.Owner() as TableRow).IsHeader;
        // Walks back from the row just above rowNumber to the first row and stops at the first
        // match.
        while (index > 0)
        {
            LayoutItem previous = CurrentLayoutContext.Children().GetItem(index - 1);
            bool previousIsHeader = (previous.Owner() as TableRow).IsHeader;
            int column = FindColumnIndex(rowNumber, cellNumber, index - 1);
            // A previous row counts as aligned when the found column is at or past its last cell,
            // or when that cell continues a vertical merge; the cell is only looked up in the
            // first case's absence.
            bool aligned = previous.Children().Count - 1 <= column
                || (previous.Children().GetItem(column).Owner().GetLayoutInfo() as CellLayout).IsVerticalContinuation();
            if (aligned && isHeader == previousIsHeader)
            {
                return true;
            }
            index--;
        }
        return false;
    }

    /// <summary>
    /// Finds the first cell in the target row that starts at or after the given cell.
    /// </summary>
    private int FindColumnIndex(int rowNumber, int cellNumber, int targetRow)
    {
        RectangleF cellBox = CurrentLayoutContext.Children().GetItem(rowNumber).Children().GetItem(cellNumber).Box();
        float x = cellBox.X;
        // Compares left edges only: the first cell in the target row whose box starts at or to the
        // right of the given cell's x is returned.
        for (int i = 0; i < CurrentLayoutContext.Children().GetItem(targetRow).Children().Count; i++)
        {
            RectangleF candidate = CurrentLayoutContext.Children().GetItem(targetRow).Children().GetItem(i).Box();
            if (x <= candidate.X)
            {
                return i;
            }
        }
        // If every cell in the target row starts further left, the caller's own cell index is
        // returned unchanged.
        return cellNumber;
    }
}
