/*
 * Places the content of each table cell vertically after layout and settles cells that take part
 * in merges, using the table layout box held by the engine. The main pass walks every row and
 * visits its cells from last to first. Merged cells are dropped from the row or lose their first
 * child. Other cells get a Middle or Bottom offset computed from the cell height, the padding and
 * a measured content height. The helpers measure content height by walking leaf boxes or by adding
 * the heights of wrapped pictures laid out in the cell.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine
{
    /// <summary>
    /// Cells are visited from right to left so that removing a cell box at the current index leaves
    /// the indices of the cells still to be visited unchanged. A cell that is merged either way is
    /// handled and then skipped by the alignment code below.
    /// </summary>
    private void AdjustVerticalMergeBorders()
    {
        for (int rowIndex = 0, rowCount = tableBox.Children.Count; rowIndex < rowCount; rowIndex++)
        {
            LayoutBox3 row = tableBox.Children[rowIndex];
            for (int cellIndex = row.Children.Count - 1; cellIndex > -1; cellIndex--)
            {
                LayoutBox3 cellBox = row.Children[cellIndex];
                CellFormat3 format = cellBox.Container.GetFormat() as CellFormat3;
                bool isHorizontallyMerged = format.IsHorizontallyMerged();
                CellMerge verticalMerge = cellBox.Container is TableCell
                    ? ((TableCell)cellBox.Container).CellFormat.VerticalMerge
                    : CellMerge.None;

                if (format.IsVerticallyMerged() || isHorizontallyMerged)
                {
                    if (IsRepeatHeaderRow(rowIndex, cellIndex) || isHorizontallyMerged)
                    {
                        // A horizontally merged cell passes its right border to the cell on its
                        // left. The copy happens only when this cell has a real, non-cleared right
                        // border and the neighbour's right border is set explicitly but has no
                        // style or is cleared. This is done before the box is removed from the
                        // row.
                        if (cellIndex - 1 >= 0 && isHorizontallyMerged)
                        {
                            LayoutItem current = row.Children[cellIndex].Container;
                            LayoutItem previous = row.Children[cellIndex - 1].Container;
                            Borders currentBorders = current is LayoutContainer
                                ? (((LayoutContainer)current).GetOwner() as TableCell).CellFormat.Borders
                                : (current as TableCell).CellFormat.Borders;
                            Borders previousBorders = previous is LayoutContainer
                                ? (((LayoutContainer)previous).GetOwner() as TableCell).CellFormat.Borders
                                : (previous as TableCell).CellFormat.Borders;

                            if (!(currentBorders.IsDefault && currentBorders.NoBorder)
                                && !currentBorders.Right.IsDefault
                                && currentBorders.Right.BorderType != default(BorderStyle)
                                && currentBorders.Right.BorderType != BorderStyle.Cleared
                                && !previousBorders.Right.IsDefault
                                && (previousBorders.Right.BorderType == default(BorderStyle) || previousBorders.Right.BorderType == BorderStyle.Cleared))
                            {
                                // Border type, colour, width and spacing are copied to the
                                // neighbour.
                                previousBorders.Right.BorderType = currentBorders.Right.BorderType;
                                previousBorders.Right.Color = currentBorders.Right.Color;
                                previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
                                previousBorders.Right.Space = currentBorders.Right.Space;
                            }
                        }
                        // Repeated header cells and horizontally merged cells are taken out of the
                        // row's layout entirely.
                        tableBox.Children[rowIndex].Children.RemoveChildAt(cellIndex);
                    }
                    else if (verticalMerge == CellMerge.Continue && row.Children[cellIndex].Children.Count > 0)
                    {
                        // For a cell that continues a vertical merge, only its first child box is
                        // removed and the cell box itself stays in the row.
                        row.Children[cellIndex].Children.RemoveChildAt(0);
                    }
                    continue;
                }

                // A cell box with no children has no content to position.
                if (cellBox.Children.Count <= 0)
                {
                    continue;
                }

                RectangleF cellBounds = cellBox.Bounds;
                LayoutBox3 content = cellBox.Children[0];
                float offset = 0f;
                CellFormat3 contentFormat = content.Container.GetFormat() as CellFormat3;

                TableCell cell;
                if (cellBox.Container is TableCell)
                {
                    cell = cellBox.Container as TableCell;
                }
                else if (cellBox.Container is LayoutContainer && ((LayoutContainer)cellBox.Container).GetOwner() is TableCell)
                {
                    cell = ((LayoutContainer)cellBox.Container).GetOwner() as TableCell;
                }
                else
                {
                    cell = null;
                }

                // A cell that starts a vertical merge is measured with GetContentBounds, which
                // adds the height of in-cell wrapped pictures. Every other cell uses the bounds of
                // its first child as they are.
                RectangleF contentBounds = cell != null && cell.CellFormat.VerticalMerge == CellMerge.Start
                    ? GetContentBounds(content)
                    : content.Bounds;

                // When the cell holds a shape, the lowest and highest leaf box edges are gathered,
                // with both edges seeded at the cell's top. The content height becomes the larger
                // of that span and the measured height.
                if (cell.HasShape)
                {
                    float top = cellBounds.Top;
                    float bottom = cellBounds.Top;
                    CollectVerticalBounds(cellBox, ref top, ref bottom);
                    contentBounds.Height = Math.Max(bottom - top, contentBounds.Height);
                }

                bool keepsTextFlow = cell.CellFormat.TextDirection == default(TextDirection)
                    || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated;

                // Only Middle and Bottom produce an offset. Any other alignment leaves the offset
                // at 0, so the content is not moved.
                switch (contentFormat.GetVerticalAlignment())
                {
                    case VerticalAlignment.Middle:
                        // Both heights are rounded before comparing, so sub-point differences do
                        // not trigger centring. Example: a cell 100 high, content 40 and a padding
                        // value of 10 gives 100 > 50, so the content is centred.
                        if (Math.Round(cellBounds.Height) > Math.Round(contentBounds.Height + contentFormat.GetCellPadding().GetHorizontalPadding()))
                        {
                            if (cell.CellFormat.TextDirection == default(TextDirection)
                                || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
                            {
                                // For the same numbers this gives (100 - 40) / 2 = 30. With any
                                // other text direction the vertical padding is subtracted from the
                                // cell height first.
                                offset = (cellBounds.Height - contentBounds.Height) / 2f;
                            }
                            else
                            {
                                offset = (float)(cellBounds.Height - contentFormat.GetCellPadding().GetVerticalPadding() - contentBounds.Height) / 2f;
                            }
                            alignmentPending = false;
                        }
                        break;
                    case VerticalAlignment.Bottom:
                        if (keepsTextFlow)
                        {
                            // Example: a cell 100 high with padding 10 and content 40 gives an
                            // offset of 100 - 10 - 40 = 50. The result can be negative, and then
                            // the content is not moved.
                            offset = (float)(cellBounds.Height - contentFormat.GetCellPadding().GetHorizontalPadding() - contentBounds.Height);
                        }
                        else
                        {
                            offset = (float)(cellBounds.Height - contentFormat.GetCellPadding().GetVerticalPadding() - contentBounds.Height);
                        }
                        alignmentPending = false;
                        break;
                }

                bool dontAlign = cell.DontVertAlignCellWithSp;
                // Only a positive offset is applied. A cell with a shape that is flagged
                // DontVertAlignCellWithSp keeps its content where it is.
                if (offset > 0f && (!dontAlign || !cell.HasShape))
                {
                    content.OffsetBy(0d, (double)offset, true);
                }
                // The first child's bounds are reset once alignment has been handled for this
                // cell.
                content.Bounds = RectangleF.Empty;
            }
        }
    }

    /// <summary>
    /// Recursion descends to leaf boxes only. Their top and bottom edges widen the running range,
    /// while boxes that have children add nothing themselves.
    /// </summary>
    private void CollectVerticalBounds(LayoutBox3 box, ref float top, ref float bottom)
    {
        foreach (LayoutBox3 child in box.Children)
        {
            if (child.Children.Count != 0)
            {
                CollectVerticalBounds(child, ref top, ref bottom);
            }
            else
            {
                top = Math.Min(top, child.Bounds.Top);
                bottom = Math.Max(bottom, child.Bounds.Bottom);
            }
        }
    }

    /// <summary>
    /// Returns an empty rectangle for a null box or one that does not belong to a table cell.
    /// Otherwise it starts from the box's own bounds and adds height only. Width and location are
    /// kept.
    /// </summary>
    private RectangleF GetContentBounds(LayoutBox3 box)
    {
        if (box == null)
        {
            return RectangleF.Empty;
        }
        if (!(box.Container is TableCell))
        {
            if (!(box.Container is LayoutContainer) || !(((LayoutContainer)box.Container).GetOwner() is TableCell))
            {
                return RectangleF.Empty;
            }
        }

        RectangleF bounds = box.Bounds;
        for (int i = 0, count = box.Children.Count; i < count; i++)
        {
            LayoutBox3 child = box.Children[i];
            if (!(child.Container is Paragraph) || child.Children.Count <= 0)
            {
                continue;
            }

            // A paragraph box whose first child is again a paragraph is scanned one level down.
            // Otherwise its own children are treated as the line items.
            LayoutBox3 line = child.Children[0].Container is Paragraph ? child.Children[0] : child;
            for (int j = 0, itemCount = line.Children.Count; j < itemCount; j++)
            {
                DocPicture picture = line.Children[j].Container as DocPicture;
                // Each picture with a non-default wrapping style that is laid out in the cell adds
                // its box height. For example, a 60-high box holding two such 20-high pictures
                // measures 100.
                if (picture != null && picture.TextWrappingStyle != default(TextWrappingStyle) && picture.LayoutInCell)
                {
                    bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + line.Children[j].Bounds.Height));
                }
            }
        }
        return bounds;
    }

    private RectangleF GetNestedContentBounds(LayoutBox3 box)
    {
        if (box == null)
        {
            return RectangleF.Empty;
        }
        // When a cell box wraps another cell box as its first child, the inner box is measured
        // instead.
        if (box.Container is TableCell && box.Children.Count > 0 && box.Children[0].Container is TableCell)
        {
            box = box.Children[0];
        }

        RectangleF bounds = RectangleF.Empty;
        if (box.Container is TableCell
            || (box.Container is LayoutContainer && ((LayoutContainer)box.Container).GetOwner() is TableCell))
        {
            for (int i = 0, count = box.Children.Count; i < count; i++)
            {
                for (int j = 0, lineCount = box.Children[i].Children.Count; j < lineCount; j++)
                {
                    LayoutBox3 line = box.Children[i].Children[j];
                    RectangleF lineBounds = line.Bounds;
                    for (int k = 0, itemCount = line.Children.Count; k < itemCount; k++)
                    {
                        DocPicture picture = line.Children[k].Container as DocPicture;
                        if (picture != null && picture.TextWrappingStyle != default(TextWrappingStyle) && picture.LayoutInCell)
                        {
                            lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, lineBounds.Height + line.Children[k].Bounds.Height));
                        }
                    }

                    // RectangleF.IsEmpty is true when the width or height is zero or less. A line
                    // with no height is therefore replaced by the next line rather than added to
                    // it. Later lines add their heights and keep the widest width.
                    if (bounds.IsEmpty)
                    {
                        bounds = lineBounds;
                    }
                    else
                    {
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, lineBounds.Width), bounds.Height + lineBounds.Height));
                    }
                }
            }
        }

        // If no line was measured, the box's own bounds are returned as the result.
        if (bounds.IsEmpty)
        {
            bounds = box.Bounds;
        }
        return bounds;
    }
}
