/*
 * Sizes the rows of a floating table during layout and re-lays out header rows that repeat on a
 * new page. The methods share the rowNode and contentNode layout nodes, the row counters
 * currentRowIndex and headerRowIndex, the isRepeatingHeader flag and the per-column columnHeights.
 * ResetHeaderRepeat walks the leading header rows and hands each to SplitRowParagraphs, which
 * rebuilds rowNode and arranges and splits that row again. LayoutCellHeights settles the row's
 * final height from padding, merged cells, empty cells and fixed heights, using FindMergedSpanEnd
 * to find the cell below.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Grows the row bounds to enclose the content plus spacing, and never shrinks them: with
    /// content bottom 100, vertical spacing 5 and row bottom 90, bottom becomes 105. Spacing is
    /// zero when ignoreSpacing is set.
    /// </summary>
    private void FitCellFrame(LayoutBase layout)
    {
        RectangleF bounds = rowNode.GetBounds();
        RectangleF contentBounds = contentNode.GetBounds();
        double horizontalSpacing = ignoreSpacing ? 0d : layout.GetHorizontalSpacing();
        double verticalSpacing = ignoreSpacing ? 0d : layout.GetVerticalSpacing();
        double right = Math.Max(contentBounds.Right + horizontalSpacing, (double)bounds.Right);
        double bottom = Math.Max(contentBounds.Bottom + verticalSpacing, (double)bounds.Bottom);

        if (layout.GetOwner() is TableCell)
        {
            Table table = (layout.GetOwner() as TableCell).Owner.Owner as Table;
            if (table.IsFrame
                && table.FrameFormat.FrameHeightRule != default(FrameSizeRule)
                && table.FrameFormat.FrameHeight != 0)
            {
                float frameHeight = table.FrameFormat.FrameHeightEx;
                // AtLeast keeps the computed bottom, Exact pins the height to FrameHeightEx from
                // the row top, and any other rule sets bottom to 0.
                switch (table.FrameFormat.FrameHeightRule)
                {
                    case FrameSizeRule.AtLeast:
                        break;
                    case FrameSizeRule.Exact:
                        bottom = bounds.Top + frameHeight;
                        break;
                    default:
                        bottom = 0d;
                        break;
                }
            }
        }

        SizeF size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));
        rowNode.SetBounds(new RectangleF(bounds.Location, size));
    }

    /// <summary>
    /// When no header is repeating, this only advances to the next row.
    /// </summary>
    private void ResetHeaderRepeat()
    {
        if (!isRepeatingHeader)
        {
            currentRowIndex++;
            return;
        }

        Table table = GetTable() as Table;
        TableRow row = table.Rows[currentRowIndex];
        // A missing row, or a current row that is itself a header, needs no repeated header.
        if (row == null || row.IsHeader)
        {
            isRepeatingHeader = false;
            return;
        }

        // Only the unbroken run of header rows from row 0 is repeated, and the first non-header
        // row ends the run.
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow headerRow = table.Rows[i];
            if (!headerRow.IsHeader)
            {
                isRepeatingHeader = false;
                return;
            }
            SplitRowParagraphs(headerRow);
        }
    }

    /// <summary>
    /// Non-header rows are ignored. headerRowIndex counts the headers seen, and a header that is
    /// the current row is not laid out twice; only the row index advances.
    /// </summary>
    private void SplitRowParagraphs(TableRow row)
    {
        if (!row.IsHeader)
        {
            return;
        }

        headerRowIndex++;
        if (currentRowIndex == headerRowIndex)
        {
            currentRowIndex++;
            return;
        }

        rowNode = new LayoutNode(GetTable().GetRow(GetRowIndex()));
        RectangleF pageBounds = PageMetrics.GetClientBounds();
        // The repeated row starts at the page client origin with zero size, so the following steps
        // size it.
        rowNode.SetBounds(new RectangleF(pageBounds.Location, default(SizeF)));

        TableRow layoutRow = rowNode.GetItem() as TableRow;
        for (int i = 0; i < layoutRow.Cells.Count; i++)
        {
            for (int j = 0; j < layoutRow.Cells[i].Items.Count; j++)
            {
                Paragraph paragraph = layoutRow.Cells[i].Items[j] as Paragraph;
                if (paragraph == null)
                {
                    continue;
                }
                for (int k = 0; k < paragraph.Items.Count; k++)
                {
                    TextRange textRange = paragraph.Items[k] as TextRange;
                    if (textRange != null)
                    {
                        // Resetting TextToSplit to the full Text makes the split start again from
                        // the row's whole text.
                        textRange.TextToSplit = textRange.Text;
                    }
                }
            }
        }

        ArrangeRowCells();
        SplitTableAcrossPages();
        // The column split position is cleared once this header copy is placed.
        splitColumnIndex = -1;

        TableRow nextRow = row.NextSibling as TableRow;
        // Repeating stops when the following row is absent or is not a header.
        if (nextRow == null || !nextRow.IsHeader)
        {
            isRepeatingHeader = false;
        }
    }

    /// <summary>
    /// The height starts from the current row bounds and only rises from merged cells before the
    /// row-level rules below apply.
    /// </summary>
    private void LayoutCellHeights()
    {
        RectangleF bounds = rowNode.GetBounds();
        double padding = 0d;

        for (int i = 0; i < rowNode.GetChildren().Count; i++)
        {
            LayoutNode cellNode = rowNode.GetChildren()[i];
            CellLayout cellLayout = cellNode.GetItem().GetLayoutInfo() as CellLayout;
            bool isMergeStart = cellLayout.IsMergeStart();
            bool nextIsMergeStart = false;
            BoxSpacing spacing = (BoxSpacing)cellNode.GetItem().GetLayoutInfo();
            // The padding kept is the largest top-plus-bottom padding among the row's cells.
            padding = Math.Max(padding, spacing.GetPadding().GetTop() + spacing.GetPadding().GetBottom());

            // The last row has no row below, so its merged cells always count as ending here.
            if (GetRowIndex() != GetTable().GetRowCount() - 1)
            {
                int nextCellIndex = FindMergedSpanEnd(GetRowIndex(), i);
                ElementList nextCell = GetTable().GetCell(GetRowIndex() + 1, nextCellIndex);
                if (nextCell != null)
                {
                    nextIsMergeStart = (((DocumentItem)nextCell).GetLayoutInfo() as CellLayout).IsMergeStart();
                }
            }

            // A merged cell whose merge does not restart in the row below takes at least the
            // height recorded for its column.
            if ((isMergeStart || cellLayout.IsMerged()) && !nextIsMergeStart)
            {
                int columnIndex = i;
                // After the first row, the column is found by X position, since merges can shift
                // cell indices.
                if (GetRowIndex() > 0 && LayoutGeometry.GetChildren().Count > 0)
                {
                    columnIndex = FindCellIndex(cellNode.GetBounds().X, i);
                }
                bounds.Height = (float)Math.Max(columnHeights[columnIndex], (double)bounds.Height);
            }
        }

        CellLayout rowLayout = rowNode.GetItem().GetLayoutInfo() as CellLayout;
        double contentHeight = rowLayout.GetHeight();
        // Padding is added only when the row height is not fixed.
        if (!rowLayout.HasFixedHeight())
        {
            contentHeight += padding;
        }

        RectangleF pageBounds = PageMetrics.GetClientBounds();
        // The row takes the page client width when one is known.
        if (pageBounds.Width > 0f)
        {
            bounds.Width = pageBounds.Width;
        }

        if (rowLayout.HasFixedHeight() && contentHeight > 0d)
        {
            bounds.Height = (float)contentHeight;
        }
        else if (rowLayout.IsEmpty())
        {
            // An empty row keeps its stored height, or with none, padding plus the measured height
            // of an empty string in the break font of the first cell's last paragraph.
            if (rowLayout.GetHeight() != 0d)
            {
                bounds.Height = (float)contentHeight;
            }
            else
            {
                Font font = ownerTable.Rows[GetRowIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font;
                SizeF textSize = GetMeasurer().MeasureString("", font, (StringFormat)null);
                bounds.Height = (float)contentHeight + textSize.Height;
            }
        }
        else
        {
            bool hasEmptyCell = false;
            for (int i = 0; i < rowNode.GetChildren().Count; i++)
            {
                if (rowNode.GetChildren()[i].GetItem().GetLayoutInfo().IsEmpty())
                {
                    hasEmptyCell = true;
                    break;
                }
            }

            if (!hasEmptyCell)
            {
                bounds.Height = (float)Math.Max((double)bounds.Height, contentHeight);
            }
            else
            {
                // With an empty cell present, the tallest non-empty cell that is not vertically
                // merged sets the height, with contentHeight as a minimum.
                float maxHeight = 0f;
                for (int i = 0; i < rowNode.GetChildren().Count; i++)
                {
                    float childHeight = rowNode.GetChildren()[i].GetBounds().Height;
                    DocumentItem item = rowNode.GetChildren()[i].GetItem();
                    TableCell cell = null;
                    if (item is TableCell)
                    {
                        cell = item as TableCell;
                    }
                    else if (item is ParagraphHolder)
                    {
                        cell = (item as ParagraphHolder).GetOwner() as TableCell;
                    }

                    if (!item.GetLayoutInfo().IsEmpty()
                        && maxHeight < childHeight
                        && cell != null
                        && cell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        maxHeight = childHeight;
                    }
                }
                bounds.Height = (float)Math.Max((double)maxHeight, contentHeight);
            }

            // When the text box fits its shape to text, the height is taken from the content node
            // plus padding instead.
            if (ownerTable.TextBoxFormat != null && ownerTable.TextBoxFormat.IsFitShapeToText)
            {
                bounds.Height = contentNode.GetBounds().Height + (float)padding;
            }
        }

        rowNode.SetBounds(bounds);
    }

    /// <summary>
    /// Maps a cell to the cell below by horizontal offset. For row widths 100, 50 and cellIndex 1,
    /// the offset is 100. In a next row of 60, 40, 50 the running widths reach 100 exactly at cell
    /// 1, so cell 2 is returned. An exact match on the last cell returns that cell, and no match
    /// returns 0. The caller must ensure that row rowIndex + 1 exists.
    /// </summary>
    private int FindMergedSpanEnd(int rowIndex, int cellIndex)
    {
        Table table = GetTable() as Table;
        float offset = 0f;
        for (int i = 0; i < cellIndex; i++)
        {
            offset += table.Rows[rowIndex].Cells[i].LayoutWidth;
        }

        TableRow nextRow = table.Rows[rowIndex + 1];
        float width = 0f;
        for (int i = 0; i < nextRow.Cells.Count; i++)
        {
            width += nextRow.Cells[i].LayoutWidth;
            if (offset < width)
            {
                return i;
            }
            if (offset == width)
            {
                return i != nextRow.Cells.Count - 1 ? i + 1 : i;
            }
        }
        return 0;
    }

    private void LayoutRowRange(int index)
    {
        // Indices past the row's child count are ignored. Cells are laid out before heights
        // because the heights are read from the cell layout.
        if (index < rowNode.GetChildren().Count)
        {
            LayoutRowCells(index);
            LayoutRowHeights(index);
        }
    }
}
