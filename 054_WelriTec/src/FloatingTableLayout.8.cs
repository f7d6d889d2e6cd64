/*
 * Lays out the contents of a floating table's cells vertically and measures how tall cell content
 * is once floating pictures are counted. AlignCellContents walks every row's cells from last to
 * first. Cells flagged by td() or sv() are dropped or trimmed, and a right border may be copied
 * onto the left neighbour. Each other cell's first content node is moved down for Middle or Bottom
 * alignment. Cells that start a vertical merge are measured through MeasureCellWithPictures, and
 * MeasureStackedContent applies the same picture rule to stacked items.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Reads each cell's CellLayout and its first content node's CellLayout, then either removes
    /// the cell node or shifts that content node by an offset taken from the cell height, the
    /// content height and fyx().
    /// </summary>
    private void AlignCellContents()
    {
        LayoutNode row;
        int cellIndex;
        LayoutNode cell;
        CellLayout cellLayout;
        bool joinsPrevious;
        CellMerge verticalMerge;
        DocumentItem currentItem;
        DocumentItem previousItem;
        Borders currentBorders;
        Borders previousBorders;
        RectangleF cellBounds;
        LayoutNode content;
        float offset;
        CellLayout contentLayout;
        TableCell tableCell;
        RectangleF contentBounds;
        VerticalAlignment alignment;
        for (int rowIndex = 0; rowIndex < LayoutGeometry.gba().Count; rowIndex++)
        {
            row = LayoutGeometry.gba()[rowIndex];
            // The cell loop runs backward so that RemoveAt below does not move the cells still
            // waiting at lower indexes.
            for (cellIndex = row.gba().Count - 1; cellIndex > -1; cellIndex--)
            {
                cell = row.gba()[cellIndex];
                cellLayout = cell.gbv().__n6b86b273ff34fce19d6b804e() as CellLayout;
                // When this flag is set the cell is always removed below, whatever
                // HasHeaderRowAbove returns.
                joinsPrevious = cellLayout.sv();
                if (cell.gbv() is TableCell)
                {
                    verticalMerge = (cell.gbv() as TableCell).CellFormat.VerticalMerge;
                }
                else
                {
                    // Items that are not a TableCell count as unmerged, so the Continue trim below
                    // never applies to them.
                    verticalMerge = CellMerge.None;
                }
                // Flagged cells never reach the alignment code. They are removed, lose their first
                // child node, or are left as they are.
                if (cellLayout.td() || joinsPrevious)
                {
                    if (HasHeaderRowAbove(rowIndex, cellIndex) || joinsPrevious)
                    {
                        // Copying a border needs a left neighbour, so a flagged cell at index 0 is
                        // removed without copying anything.
                        if (cellIndex - 1 >= 0 && joinsPrevious)
                        {
                            currentItem = LayoutGeometry.gba()[rowIndex].gba()[cellIndex].gbv();
                            previousItem = LayoutGeometry.gba()[rowIndex].gba()[cellIndex - 1].gbv();
                            if (currentItem is ParagraphHolder)
                            {
                                // A ParagraphHolder is expected to have a TableCell as its cdf().
                                // Otherwise the cast gives null and reading CellFormat throws.
                                currentBorders = ((currentItem as ParagraphHolder).cdf() as TableCell).CellFormat.Borders;
                            }
                            else
                            {
                                currentBorders = (currentItem as TableCell).CellFormat.Borders;
                            }
                            if (previousItem is ParagraphHolder)
                            {
                                previousBorders = ((previousItem as ParagraphHolder).cdf() as TableCell).CellFormat.Borders;
                            }
                            else
                            {
                                previousBorders = (previousItem as TableCell).CellFormat.Borders;
                            }
                            // The right border is carried to the previous cell only when this cell
                            // has a real, visible right border and the previous cell's right
                            // border is explicitly set to None or Cleared. Border type, colour,
                            // width and spacing are copied.
                            if (!(currentBorders.IsDefault && currentBorders.NoBorder)
                                && !currentBorders.Right.IsDefault
                                && currentBorders.Right.BorderType != BorderStyle.None
                                && currentBorders.Right.BorderType != BorderStyle.Cleared
                                && !previousBorders.Right.IsDefault
                                && (previousBorders.Right.BorderType == BorderStyle.None || previousBorders.Right.BorderType == BorderStyle.Cleared))
                            {
                                previousBorders.Right.BorderType = currentBorders.Right.BorderType;
                                previousBorders.Right.Color = currentBorders.Right.Color;
                                previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
                                previousBorders.Right.Space = currentBorders.Right.Space;
                            }
                        }
                        LayoutGeometry.gba()[rowIndex].gba().RemoveAt(cellIndex);
                    }
                    else if (verticalMerge == CellMerge.Continue && LayoutGeometry.gba()[rowIndex].gba()[cellIndex].gba().Count > 0)
                    {
                        LayoutGeometry.gba()[rowIndex].gba()[cellIndex].gba().RemoveAt(0);
                    }
                    continue;
                }
                // Cells with no child nodes have nothing to align.
                if (cell.gba().Count <= 0)
                {
                    continue;
                }
                cellBounds = cell.gbu();
                content = cell.gba()[0];
                offset = 0f;
                // Alignment comes from the first content node's layout, not from the cell's own
                // layout.
                contentLayout = content.gbv().__n6b86b273ff34fce19d6b804e() as CellLayout;
                // The TableCell is found directly or through a ParagraphHolder's cdf(), and it is
                // used only to check for a merge start.
                if (cell.gbv() is TableCell)
                {
                    tableCell = cell.gbv() as TableCell;
                }
                else if (cell.gbv() is ParagraphHolder && (cell.gbv() as ParagraphHolder).cdf() is TableCell)
                {
                    tableCell = (cell.gbv() as ParagraphHolder).cdf() as TableCell;
                }
                else
                {
                    tableCell = null;
                }
                // A merge-start cell is measured with its floating pictures added. For example,
                // content 40 high with one qualifying 25-high picture counts as 65.
                if (tableCell != null && tableCell.CellFormat.VerticalMerge == CellMerge.Start)
                {
                    contentBounds = MeasureCellWithPictures(content);
                }
                else
                {
                    contentBounds = content.gbu();
                }
                alignment = contentLayout.tm();
                switch (alignment)
                {
                    case VerticalAlignment.Middle:
                    {
                        // Heights are rounded before comparing. With a cell 100 high, content 40
                        // and fyx() 10, 100 > 50, so the offset is (100 - 40) / 2 = 30. A 50-high
                        // cell fails the test and gets no shift.
                        if (Math.Round((double)cellBounds.Height) > Math.Round(contentBounds.Height + contentLayout.__n5feceb66ffc86f38d952786c().fyx()))
                        {
                            offset = (cellBounds.Height - contentBounds.Height) / 2f;
                            kvg = false;
                        }
                        break;
                    }
                    case VerticalAlignment.Bottom:
                    {
                        // With a cell 100 high, fyx() 10 and content 40, the offset is 50. If the
                        // content is too tall the result is negative and no shift happens. Top and
                        // any other alignment leave the offset at 0.
                        offset = (float)(cellBounds.Height - contentLayout.__n5feceb66ffc86f38d952786c().fyx() - contentBounds.Height);
                        kvg = false;
                        break;
                    }
                }
                // Only a positive offset moves the content node, passing 0 as the first argument
                // and the offset as the second.
                if (offset > 0f)
                {
                    content.gbj(0d, (double)offset, true);
                }
                // This call is made for every content node that gets this far, whether it was
                // shifted or not.
                content.gbj(RectangleF.Empty);
            }
        }
    }

    /// <summary>
    /// Returns Empty for null, or for a node that is neither a TableCell nor a ParagraphHolder over
    /// one. Otherwise it adds to the node's own height the height of each non-inline, LayoutInCell
    /// picture under its Paragraph children. Location and width stay the same. For example, 40 plus
    /// pictures of 20 and 15 gives 75.
    /// </summary>
    private RectangleF MeasureCellWithPictures(LayoutNode node)
    {
        RectangleF bounds;
        if (node == null)
        {
            return RectangleF.Empty;
        }
        if (!(node.gbv() is TableCell))
        {
            if (!(node.gbv() is ParagraphHolder) || !((node.gbv() as ParagraphHolder).cdf() is TableCell))
            {
                return RectangleF.Empty;
            }
        }
        bounds = node.gbu();
        int i = 0;
        int count = node.gba().Count;
        while (i < count)
        {
            LayoutNode item = node.gba()[i];
            if (item.gbv() is Paragraph && item.gba().Count > 0)
            {
                LayoutNode holder;
                // A Paragraph nested as a first child is searched one level down instead of the
                // outer one.
                if (item.gba()[0].gbv() is Paragraph)
                {
                    holder = item.gba()[0];
                }
                else
                {
                    holder = item;
                }
                int j = 0;
                int pictureCount = holder.gba().Count;
                while (j < pictureCount)
                {
                    DocPicture picture = holder.gba()[j].gbv() as DocPicture;
                    if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.LayoutInCell)
                    {
                        PointF location = bounds.Location;
                        float width = bounds.Width;
                        float height = bounds.Height;
                        RectangleF pictureBounds = holder.gba()[j].gbu();
                        bounds = new RectangleF(location, new SizeF(width, height + pictureBounds.Height));
                    }
                    j++;
                }
            }
            i++;
        }
        return bounds;
    }

    /// <summary>
    /// Stacks the grandchildren of a TableCell node. Each item is first made taller by its
    /// qualifying pictures, then heights are added and the widest width is kept. For example,
    /// 100x30 and 80x(20+10) give 100x60 at the first item's location.
    /// </summary>
    private RectangleF MeasureStackedContent(LayoutNode node)
    {
        RectangleF total;
        RectangleF itemBounds;
        if (node == null)
        {
            return RectangleF.Empty;
        }
        // A TableCell wrapped directly in another TableCell is measured through the inner node.
        if (node.gbv() is TableCell && node.gba().Count > 0 && node.gba()[0].gbv() is TableCell)
        {
            node = node.gba()[0];
        }
        total = RectangleF.Empty;
        if (node.gbv() is TableCell || (node.gbv() is ParagraphHolder && (node.gbv() as ParagraphHolder).cdf() is TableCell))
        {
            int i = 0;
            int count = node.gba().Count;
            while (i < count)
            {
                int num = 0;
                int childCount = node.gba()[i].gba().Count;
                while (num < childCount)
                {
                    LayoutNode item = node.gba()[i].gba()[num];
                    itemBounds = item.gbu();
                    int j = 0;
                    int pictureCount = item.gba().Count;
                    while (j < pictureCount)
                    {
                        DocPicture picture = item.gba()[j].gbv() as DocPicture;
                        if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.LayoutInCell)
                        {
                            PointF location = itemBounds.Location;
                            float width = itemBounds.Width;
                            float height = itemBounds.Height;
                            RectangleF pictureBounds = item.gba()[j].gbu();
                            itemBounds = new RectangleF(location, new SizeF(width, height + pictureBounds.Height));
                        }
                        j++;
                    }
                    // RectangleF.IsEmpty is true when width or height is zero or less. So a
                    // zero-height first item does not seed the total, and the next item replaces
                    // it.
                    if (!total.IsEmpty)
                    {
                        total = new RectangleF(total.Location, new SizeF(Math.Max(total.Width, itemBounds.Width), total.Height + itemBounds.Height));
                    }
                    else
                    {
                        total = itemBounds;
                    }
                    num++;
                }
                i++;
            }
        }
        // If no item was summed, or all were empty, the node's own bounds are returned instead.
        if (!total.IsEmpty)
        {
            return total;
        }
        total = node.gbu();
        return total;
    }
}
