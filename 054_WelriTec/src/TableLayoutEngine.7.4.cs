using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : TableLayoutBase
{
    private void AdjustCellBorders()
    {
        int rowCount = this.csy.cvr().Count;

        for (int i = 0; i < rowCount; i++)
        {
            LayoutElement row = this.csy.cvr()[i];

            // Cells are walked from last to first so that RemoveAt on the current index leaves the
            // indices of cells still to be visited unchanged.
            for (int cellIndex = row.cvr().Count - 1; cellIndex > -1; cellIndex--)
            {
                LayoutElement cellElement = row.cvr()[cellIndex];
                CellLayoutInfo2 cellInfo = cellElement.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
                bool isSkipped = cellInfo.bkf();
                TableCell ownerCell = cellElement.cwv() as TableCell;
                CellMerge verticalMerge = ownerCell != null ? ownerCell.CellFormat.VerticalMerge : CellMerge.None;

                if (cellInfo.bkn() || isSkipped)
                {
                    if (this.HasRepeatedHeaderAbove(i, cellIndex) || isSkipped)
                    {
                        // A skipped cell in the first column has no left neighbour, so it is
                        // removed without any border copy.
                        if (cellIndex - 1 >= 0 && isSkipped)
                        {
                            LayoutItem2 current = this.csy.cvr()[i].cvr()[cellIndex].cwv();
                            LayoutItem2 previous = this.csy.cvr()[i].cvr()[cellIndex - 1].cwv();

                            Borders source = current is CellWrapper
                                ? ((TableCell)((CellWrapper)current).lzc()).CellFormat.Borders
                                : ((TableCell)current).CellFormat.Borders;
                            Borders target = previous is CellWrapper
                                ? ((TableCell)((CellWrapper)previous).lzc()).CellFormat.Borders
                                : ((TableCell)previous).CellFormat.Borders;

                            // The right border is copied only when the skipped cell has an
                            // explicit, visible right border and the previous cell's right border
                            // is explicitly set to None or Cleared; a previous border that is
                            // default or already visible is left alone.
                            if (!(source.IsDefault && source.NoBorder)
                                && !source.Right.IsDefault
                                && source.Right.BorderType != BorderStyle.None
                                && source.Right.BorderType != BorderStyle.Cleared
                                && !target.Right.IsDefault
                                && (target.Right.BorderType == BorderStyle.None || target.Right.BorderType == BorderStyle.Cleared))
                            {
                                // Border type, color, width and spacing are copied across.
                                target.Right.BorderType = source.Right.BorderType;
                                target.Right.Color = source.Right.Color;
                                target.Right.LineWidth = source.Right.LineWidth;
                                target.Right.Space = source.Right.Space;
                            }
                        }

                        // The cell is dropped from the row's layout; a skipped cell leaves its
                        // right border carried over to the cell before it, so the row still shows
                        // that edge.
                        this.csy.cvr()[i].cvr().RemoveAt(cellIndex);
                    }
                    else if (verticalMerge == CellMerge.Continue && this.csy.cvr()[i].cvr()[cellIndex].cvr().Count > 0)
                    {
                        this.csy.cvr()[i].cvr()[cellIndex].cvr().RemoveAt(0);
                    }
                }
                else if (cellElement.cvr().Count > 0)
                {
                    RectangleF cellBounds = cellElement.cwu();
                    LayoutElement content = cellElement.cvr()[0];
                    float offset = 0f;
                    CellLayoutInfo2 contentInfo = content.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;

                    TableCell cell = ownerCell;
                    if (cell == null && cellElement.cwv() is CellWrapper)
                    {
                        cell = ((CellWrapper)cellElement.cwv()).lzc() as TableCell;
                    }

                    // The first cell of a vertical merge is measured with floating in-cell
                    // pictures counted, so alignment accounts for pictures that extend past the
                    // text.
                    RectangleF contentBounds = cell != null && cell.CellFormat.VerticalMerge == CellMerge.Start
                        ? this.MeasureContentBounds(content)
                        : content.cwu();
                    VerticalAlignment alignment = contentInfo.bkw();

                    if (alignment == VerticalAlignment.Middle)
                    {
                        // Heights are rounded before comparing, so content within about half a
                        // unit of the cell height is not centred; the same spacing value is then
                        // used for the shift only in top-to-bottom directions.
                        if (Math.Round(cellBounds.Height) > Math.Round(contentBounds.Height + contentInfo.__n4a44dc15364204a80fe80e90().mvj()))
                        {
                            // Both alignment branches read the text direction from the cell, so
                            // they assume a TableCell was found for the cell element.
                            TextDirection direction = cell.CellFormat.TextDirection;
                            if (direction == TextDirection.TopToBottom || direction == TextDirection.TopToBottomRotated)
                            {
                                // Example: a cell 40 high with content 20 high gives an offset of
                                // 10 in top-to-bottom directions.
                                offset = (cellBounds.Height - contentBounds.Height) / 2f;
                            }
                            else
                            {
                                offset = (float)(cellBounds.Height - contentInfo.__n4a44dc15364204a80fe80e90().mvd() - contentBounds.Height) / 2f;
                            }
                            sea = false;
                        }
                    }
                    else if (alignment == VerticalAlignment.Bottom)
                    {
                        TextDirection direction = cell.CellFormat.TextDirection;
                        if (direction == TextDirection.TopToBottom || direction == TextDirection.TopToBottomRotated)
                        {
                            // Bottom alignment has no size check; an offset of zero or less leaves
                            // the content where it is.
                            offset = (float)(cellBounds.Height - contentInfo.__n4a44dc15364204a80fe80e90().mvj() - contentBounds.Height);
                        }
                        else
                        {
                            offset = (float)(cellBounds.Height - contentInfo.__n4a44dc15364204a80fe80e90().mvd() - contentBounds.Height);
                        }
                        sea = false;
                    }

                    // Content is moved only downward; a negative offset from content taller than
                    // the cell is ignored.
                    if (offset > 0f)
                    {
                        content.cwj(0.0, offset, true);
                    }
                    content.cwj(RectangleF.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty rectangle unless the element belongs to a table cell, either directly or
    /// through a CellWrapper.
    /// </summary>
    private RectangleF MeasureContentBounds(LayoutElement element)
    {
        if (element == null)
        {
            return default(RectangleF);
        }

        if (!(element.cwv() is TableCell)
            && !(element.cwv() is CellWrapper && ((CellWrapper)element.cwv()).lzc() is TableCell))
        {
            return default(RectangleF);
        }

        RectangleF bounds = element.cwu();
        int count = element.cvr().Count;

        for (int i = 0; i < count; i++)
        {
            LayoutElement child = element.cvr()[i];
            // Only paragraphs with children are inspected; when a paragraph's first child is
            // itself a paragraph, the pictures are taken from that inner level.
            if (!(child.cwv() is Paragraph) || child.cvr().Count <= 0)
            {
                continue;
            }

            if (child.cvr()[0].cwv() is Paragraph)
            {
                child = child.cvr()[0];
            }

            int itemCount = child.cvr().Count;
            for (int j = 0; j < itemCount; j++)
            {
                DocPicture picture = child.cvr()[j].cwv() as DocPicture;
                // Inline pictures and pictures not laid out in the cell are already part of the
                // text flow or lie outside the cell, so they add no height.
                if (picture == null || picture.TextWrappingStyle == TextWrappingStyle.Inline || !picture.LayoutInCell)
                {
                    continue;
                }

                LayoutElement pictureElement = child.cvr()[j];
                RectangleF pictureBounds = pictureElement.cwu();

                // A picture starting at or below the bounds' top adds its full height; one
                // starting above adds only the part that extends past the current bottom.
                if (pictureBounds.Top >= bounds.Top)
                {
                    bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + pictureElement.cwu().Height));
                }
                else if (pictureElement.cwu().Bottom >= bounds.Bottom)
                {
                    bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + pictureElement.cwu().Bottom - bounds.Bottom));
                }
            }
        }

        return bounds;
    }

    private RectangleF MeasureRowContentBounds(LayoutElement element)
    {
        if (element == null)
        {
            return default(RectangleF);
        }

        // A cell whose first child is also a cell is measured through that child.
        if (element.cwv() is TableCell && element.cvr().Count > 0 && element.cvr()[0].cwv() is TableCell)
        {
            element = element.cvr()[0];
        }

        RectangleF bounds = default(RectangleF);

        if (element.cwv() is TableCell
            || (element.cwv() is CellWrapper && ((CellWrapper)element.cwv()).lzc() is TableCell))
        {
            int count = element.cvr().Count;
            for (int i = 0; i < count; i++)
            {
                int itemCount = element.cvr()[i].cvr().Count;
                for (int j = 0; j < itemCount; j++)
                {
                    LayoutElement item = element.cvr()[i].cvr()[j];
                    RectangleF itemBounds = item.cwu();
                    int childCount = item.cvr().Count;

                    for (int k = 0; k < childCount; k++)
                    {
                        DocPicture picture = item.cvr()[k].cwv() as DocPicture;
                        if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.LayoutInCell)
                        {
                            itemBounds = new RectangleF(itemBounds.Location, new SizeF(itemBounds.Width, itemBounds.Height + item.cvr()[k].cwu().Height));
                        }
                    }

                    if (bounds.IsEmpty)
                    {
                        bounds = itemBounds;
                    }
                    else
                    {
                        // Item heights are stacked and the widest width is kept, with the location
                        // of the first item. Example: items 30×10 and 50×12 give 50×22.
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, itemBounds.Width), bounds.Height + itemBounds.Height));
                    }
                }
            }
        }

        // If nothing was measured, the element's own bounds are used.
        if (bounds.IsEmpty)
        {
            bounds = element.cwu();
        }

        return bounds;
    }
}
