/*
 * Runs over the laid-out rows in PageBounds after a table has been placed. It shifts the content
 * of cells that are not merged to match their vertical alignment, and it removes the blocks of
 * merged cells while walking each row from right to left. When a horizontally merged cell is
 * removed, its explicit right border can be copied onto the cell to its left. Content height for
 * vertical-merge start cells comes from MeasureContentWithPictures, which adds the heights of
 * floating pictures. MeasureCellContentBounds builds a line-by-line height total in the same way.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class TableCellLayout : LayoutBase
    {
        private void ResolveCellBorders()
        {
            // Only cell blocks inside a row are removed here, never the rows themselves, so this
            // count stays valid for the whole loop.
            int rowCount = PageBounds.Children().Count;
            for (int i = 0; i < rowCount; i++)
            {
                LayoutBlock row = PageBounds.Children()[i];
                // Walking right to left lets RemoveAt(j) run safely: removing an item shifts only
                // cells that have already been visited, so index j - 1 still points at the next
                // cell.
                for (int j = row.Children().Count - 1; j > -1; j--)
                {
                    LayoutBlock cellBlock = row.Children()[j];
                    CellLayoutInfo cellInfo = cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo;
                    bool isHorizontallyMerged = cellInfo.IsHorizontallyMerged();
                    CellMerge cellMerge = (cellBlock.Owner() is TableCell) ? (cellBlock.Owner() as TableCell).CellFormat.VerticalMerge : CellMerge.None;
                    if (!cellInfo.IsVerticallyMerged() && !isHorizontallyMerged)
                    {
                        // An unmerged cell with no content block has nothing to align.
                        if (cellBlock.Children().Count <= 0)
                        {
                            continue;
                        }
                        RectangleF cellBounds = cellBlock.Bounds();
                        LayoutBlock content = cellBlock.Children()[0];
                        float offset = 0f;
                        CellLayoutInfo contentInfo = content.Owner().GetLayoutInfo() as CellLayoutInfo;
                        TableCell tableCell = (cellBlock.Owner() as TableCell) ?? ((cellBlock.Owner() as ChildWindow)?.Parent as TableCell);
                        // Floating pictures inside a vertical-merge start cell add to the measured
                        // height, so the cell is centred or bottomed on the taller extent.
                        RectangleF contentBounds = (tableCell != null && tableCell.CellFormat.VerticalMerge == CellMerge.Start) ? MeasureContentWithPictures(content) : content.Bounds();
                        switch (contentInfo.GetVerticalAlignment())
                        {
                            case VerticalAlignment.Middle:
                                // Rounding keeps a near-equal fit from producing a tiny shift. For
                                // example, a cell 40 high with content 20 and padding 6 gives 40 >
                                // 26, so the offset is (40 - 20) / 2 = 10; the padding is not part
                                // of the offset.
                                if (Math.Round((double)cellBounds.Height) > Math.Round(contentBounds.Height + contentInfo.GetPaddings().Vertical()))
                                {
                                    offset = (cellBounds.Height - contentBounds.Height) / 2f;
                                    isContentAtTop = false;
                                }
                                break;
                            case VerticalAlignment.Bottom:
                                // For example, a cell 40 high with padding 6 and content 20 gives
                                // an offset of 14. An oversized cell gives a negative value, which
                                // the check below ignores.
                                offset = (float)(cellBounds.Height - contentInfo.GetPaddings().Vertical() - contentBounds.Height);
                                isContentAtTop = false;
                                break;
                        }
                        // Top alignment, or a zero or negative offset, leaves the content where it
                        // is.
                        if (offset > 0f)
                        {
                            content.Shift(0d, (double)offset, true);
                        }
                        content.Bounds(RectangleF.Empty);
                        continue;
                    }
                    // A vertically merged cell outside a repeated header row keeps its block. For
                    // a Continue cell, its first child is dropped so the merged content is not
                    // drawn twice.
                    if (!IsRepeatedHeaderRow(i, j) && !isHorizontallyMerged)
                    {
                        if (cellMerge == CellMerge.Continue && cellBlock.Children().Count > 0)
                        {
                            cellBlock.Children().RemoveAt(0);
                        }
                        continue;
                    }
                    // Horizontally merged cells, and vertically merged cells in repeated header
                    // rows, end up removed at the bottom of this loop. Before that, the right
                    // border is handed to the cell on the left.
                    if (j - 1 >= 0 && isHorizontallyMerged)
                    {
                        LayoutItem currentItem = PageBounds.Children()[i].Children()[j].Owner();
                        LayoutItem previousItem = PageBounds.Children()[i].Children()[j - 1].Owner();
                        // An owner can be a ChildWindow whose Parent is the TableCell; the borders
                        // are read from that cell either way.
                        Borders borders = (currentItem is ChildWindow) ? ((currentItem as ChildWindow).Parent as TableCell).CellFormat.Borders : (currentItem as TableCell).CellFormat.Borders;
                        Borders previousBorders = (previousItem is ChildWindow) ? ((previousItem as ChildWindow).Parent as TableCell).CellFormat.Borders : (previousItem as TableCell).CellFormat.Borders;
                        // The border is copied only when this cell's right border is explicit and
                        // visible, and the left neighbour's right border is explicitly None or
                        // Cleared.
                        if (!(borders.IsDefault && borders.NoBorder)
                            && !borders.Right.IsDefault
                            && borders.Right.BorderType != BorderStyle.None
                            && borders.Right.BorderType != BorderStyle.Cleared
                            && !previousBorders.Right.IsDefault
                            && (previousBorders.Right.BorderType == BorderStyle.None || previousBorders.Right.BorderType == BorderStyle.Cleared))
                        {
                            previousBorders.Right.BorderType = borders.Right.BorderType;
                            previousBorders.Right.Color = borders.Right.Color;
                            previousBorders.Right.LineWidth = borders.Right.LineWidth;
                            previousBorders.Right.Space = borders.Right.Space;
                        }
                    }
                    PageBounds.Children()[i].Children().RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// Returns the block's bounds, grown by the height of each floating picture laid out in the
        /// cell. For example, a height of 30 plus one 12-high picture gives 42. A null block, or
        /// one that does not belong to a cell, gives an empty rectangle.
        /// </summary>
        private RectangleF MeasureContentWithPictures(LayoutBlock block)
        {
            if (block == null)
            {
                return default(RectangleF);
            }
            if (!(block.Owner() is TableCell))
            {
                if (!(block.Owner() is ChildWindow) || !((block.Owner() as ChildWindow).Parent is TableCell))
                {
                    return default(RectangleF);
                }
            }
            RectangleF rectangleF = block.Bounds();
            int count = block.Children().Count;
            for (int i = 0; i < count; i++)
            {
                LayoutBlock child = block.Children()[i];
                if (!(child.Owner() is Paragraph) || child.Children().Count <= 0)
                {
                    continue;
                }
                // When the first child is itself owned by a Paragraph, that child is the line
                // whose items are scanned; otherwise the paragraph block's own children are
                // scanned.
                LayoutBlock line = (child.Children()[0].Owner() is Paragraph) ? child.Children()[0] : child;
                int lineCount = line.Children().Count;
                for (int j = 0; j < lineCount; j++)
                {
                    DocPicture picture = line.Children()[j].Owner() as DocPicture;
                    if (picture == null || picture.TextWrappingStyle == TextWrappingStyle.Inline || !picture.LayoutInCell)
                    {
                        continue;
                    }
                    rectangleF = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, rectangleF.Height + line.Children()[j].Bounds().Height));
                }
            }
            return rectangleF;
        }

        /// <summary>
        /// Stacks the bounds of every line in a cell: the width is the widest line, the height is
        /// the sum, and the location is taken from the first line. If the block's first child is
        /// another cell block, that child is measured instead.
        /// </summary>
        private RectangleF MeasureCellContentBounds(LayoutBlock block)
        {
            if (block == null)
            {
                return default(RectangleF);
            }
            if (block.Owner() is TableCell && block.Children().Count > 0 && block.Children()[0].Owner() is TableCell)
            {
                block = block.Children()[0];
            }
            RectangleF rectangleF = default(RectangleF);
            if (block.Owner() is TableCell || (block.Owner() is ChildWindow && (block.Owner() as ChildWindow).Parent is TableCell))
            {
                int count = block.Children().Count;
                for (int i = 0; i < count; i++)
                {
                    int lineCount = block.Children()[i].Children().Count;
                    for (int j = 0; j < lineCount; j++)
                    {
                        LayoutBlock line = block.Children()[i].Children()[j];
                        RectangleF lineBounds = line.Bounds();
                        int itemCount = line.Children().Count;
                        for (int k = 0; k < itemCount; k++)
                        {
                            DocPicture picture = line.Children()[k].Owner() as DocPicture;
                            if (picture == null || picture.TextWrappingStyle == TextWrappingStyle.Inline || !picture.LayoutInCell)
                            {
                                continue;
                            }
                            // Floating pictures make a line taller, just as in
                            // MeasureContentWithPictures.
                            lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, lineBounds.Height + line.Children()[k].Bounds().Height));
                        }
                        if (rectangleF.IsEmpty)
                        {
                            rectangleF = lineBounds;
                        }
                        else
                        {
                            rectangleF = new RectangleF(rectangleF.Location, new SizeF(Math.Max(rectangleF.Width, lineBounds.Width), rectangleF.Height + lineBounds.Height));
                        }
                    }
                }
            }
            // When no usable lines were found, the block's own bounds are returned.
            if (rectangleF.IsEmpty)
            {
                rectangleF = block.Bounds();
            }
            return rectangleF;
        }
    }
