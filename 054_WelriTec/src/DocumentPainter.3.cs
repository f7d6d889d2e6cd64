/*
 * Computes the rectangle in which a paragraph's border is painted, and provides two helpers: one
 * finds the section or table cell that contains an object, the other inspects the first line of a
 * layout block. ComputeBorderedRect starts from the layout block's bounds and widens them to the
 * paragraph's right edge in the cell or on the page. It then reshapes them for frames and extends
 * them outward by the border line widths. Finally it merges with neighbouring paragraphs that have
 * matching borders by clearing drawTop or drawBottom and stretching the box over the spacing
 * between them.
 */
using System;
using System.Drawing;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns the border box for the paragraph laid out in block; drawTop and drawBottom start
    /// true and are cleared when the previous or next sibling paragraph has matching borders, so
    /// the shared edge is not drawn.
    /// </summary>
    private RectangleF ComputeBorderedRect(WelriTec.Documents.Paragraph paragraph, LayoutBlock block, out bool drawBottom, out bool drawTop)
    {
        drawBottom = true;
        drawTop = true;
        WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
        WelriTec.Documents.Borders borders = format.Borders;
        WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;

        // Each side uses the paragraph's own border when it is set or marked changed, otherwise
        // the border from the paragraph style.
        WelriTec.Formatting.Border leftBorder = (borders.Left.BorderType != WelriTec.Documents.BorderStyle.None || borders.Left.IsChanged) ? borders.Left : styleBorders.Left;
        WelriTec.Formatting.Border rightBorder = (borders.Right.BorderType != WelriTec.Documents.BorderStyle.None || borders.Right.IsChanged) ? borders.Right : styleBorders.Right;
        WelriTec.Formatting.Border topBorder = (borders.Top.BorderType != WelriTec.Documents.BorderStyle.None || borders.Top.IsChanged) ? borders.Top : styleBorders.Top;
        WelriTec.Formatting.Border bottomBorder = (borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None || borders.Bottom.IsChanged) ? borders.Bottom : styleBorders.Bottom;

        RectangleF bounds = block.Bounds();
        LineSpacingInfo spacing = block.Owner().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90();

        // When the single child paragraph starts left of the block, the left edge moves to it and
        // the right edge stays put: block X 72 and child X 60 give shift 12, X 60 and width plus
        // 12.
        if (block.Children().Count == 1 && block.Children()[0].Owner() is WelriTec.Documents.Paragraph)
        {
            RectangleF firstBounds = block.Children()[0].Bounds();
            if (firstBounds.X < bounds.X)
            {
                float shift = bounds.X - block.Children()[0].Bounds().X;
                bounds = new RectangleF(new PointF(bounds.X - shift, bounds.Y), new SizeF(bounds.Width + shift, bounds.Height));
            }
        }

        bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
        float rightEdge = bounds.Right;

        if (paragraph.IsInCell)
        {
            WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
            if (tableCell != null)
            {
                WelriTec.TableRow ownerRow = tableCell.OwnerRow;
                WelriTec.Table ownerTable = ownerRow.OwnerTable;
                float left = tableCell.Bounds.Left;
                float layoutWidth = tableCell.LayoutWidth;
                float padding = 0f;
                // A row cell spacing of -1 falls back to the table's value, and a negative result
                // is clamped to 0.
                float cellSpacing = (ownerRow.RowFormat != null && ownerRow.RowFormat.CellSpacing != -1f)
                    ? ownerRow.RowFormat.CellSpacing
                    : ownerTable.TableFormat.CellSpacing;
                cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

                // Padding comes from the row, else the table, else 5.4 when both are default; if
                // none of these apply it stays 0.
                if (tableCell.CellFormat.SamePaddingsAsTable)
                {
                    if (!ownerRow.RowFormat.Paddings.IsEmpty)
                    {
                        padding = ownerRow.RowFormat.Paddings.Right;
                    }
                    else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                    {
                        padding = ownerTable.TableFormat.Paddings.Right;
                    }
                    else if (ownerRow.RowFormat.Paddings.IsDefault && ownerTable.TableFormat.Paddings.IsDefault)
                    {
                        padding = 5.4f;
                    }
                }
                else
                {
                    padding = tableCell.CellFormat.Paddings.Right;
                }
                // Example: cell left 100, layout width 200, spacing 0, padding 5.4 and right
                // indent 0 give a right edge of 294.6.
                rightEdge = left + layoutWidth - cellSpacing - padding - format.RightIndent;
            }
        }
        else
        {
            // Only sections with at most one column take the right edge from the page width;
            // otherwise the block's own right edge is kept.
            WelriTec.Section section = paragraph.cbc();
            if (section != null && section.Columns.Count <= 1)
            {
                SizeF pageSize = section.PageSetup.PageSize;
                rightEdge = pageSize.Width - section.PageSetup.Margins.Right - format.RightIndent;
            }
        }

        // Comparing at two decimals keeps tiny float differences from resizing the box; when they
        // differ, the width is rebuilt from the current X.
        if (Math.Round((double)bounds.Right, 2) != Math.Round((double)rightEdge, 2))
        {
            bounds.Width = rightEdge - bounds.X;
        }

        // The top moves to the value from GetContentBottom while the bottom stays fixed: Y 100 and
        // content top 90 give delta 10, so Y becomes 90 and the height grows by 10.
        float contentTop = GetContentBottom(block);
        if (contentTop != bounds.Top)
        {
            float delta = bounds.Y - contentTop;
            bounds.Y = contentTop;
            bounds.Height += delta;
        }

        // For frames, the width runs from bounds.X to the first child's right, and the height is
        // the sum of all child heights. Exact replaces the width with FrameWidthEx, and AtLeast
        // keeps the widest child.
        if (format.IsFrame && block.Children().Count > 0 && block.Children()[0].Owner() is WelriTec.Documents.Paragraph)
        {
            RectangleF firstBounds = block.Children()[0].Bounds();
            SizeF size = new SizeF(firstBounds.Right - bounds.X, block.Children()[0].Bounds().Height);
            if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
            {
                size.Width = format.FrameWidthEx;
            }
            int index = 1;
            int count = block.Children().Count;
            while (index < count)
            {
                RectangleF childBounds = block.Children()[index].Bounds();
                if (format.FrameWidthRule == WelriTec.FrameSizeRule.AtLeast)
                {
                    size.Width = Math.Max(size.Width, childBounds.Right - bounds.X);
                }
                size.Height += childBounds.Height;
                index++;
            }
            if (format.LeftIndent != 0f)
            {
                size.Width -= format.LeftIndent;
            }
            if (format.RightIndent != 0f)
            {
                size.Width -= format.RightIndent;
            }
            bounds = new RectangleF(bounds.Location, size);
        }

        // A border reaches half its line width plus its spacing beyond the text. On the left this
        // moves X outward; on the right it only adds width.
        if (leftBorder.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            float leftExtent = leftBorder.LineWidth * 0.5f + leftBorder.Space;
            bounds.X -= leftExtent;
            bounds.Width += leftExtent;
        }
        if (rightBorder.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            float rightExtent = rightBorder.LineWidth * 0.5f + rightBorder.Space;
            bounds.Width += rightExtent;
        }

        // The neighbour's borders come from its direct format, or from its style when it has no
        // direct borders.
        WelriTec.Documents.Paragraph nextParagraph = paragraph.NextSibling as WelriTec.Documents.Paragraph;
        if (nextParagraph != null)
        {
            WelriTec.Documents.Borders nextBorders;
            if (!nextParagraph.Format.Borders.NoBorder)
            {
                nextBorders = nextParagraph.Format.Borders;
            }
            else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null)
            {
                nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
            }
            else
            {
                nextBorders = null;
            }

            if (nextBorders != null && !nextBorders.NoBorder)
            {
                // The bottom edge is skipped when the next paragraph's top matches this bottom, or
                // when both its top and bottom match this paragraph's. The box then grows over the
                // after spacing plus the line spacing value, unless contextual spacing is on.
                if ((nextBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && AreBordersEqual(nextBorders.Top, bottomBorder))
                    || (AreBordersEqual(nextBorders.Bottom, bottomBorder) && AreBordersEqual(nextBorders.Top, topBorder)))
                {
                    drawBottom = false;
                }
                if (!drawBottom && !format.IsContextualSpacing)
                {
                    bounds.Height += format.AfterSpacing + (float)spacing.udh();
                }
            }
        }

        WelriTec.Documents.Paragraph previousParagraph = paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
        if (previousParagraph != null)
        {
            WelriTec.Documents.Borders previousBorders;
            if (!previousParagraph.Format.Borders.NoBorder)
            {
                previousBorders = previousParagraph.Format.Borders;
            }
            else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null)
            {
                previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;
            }
            else
            {
                previousBorders = null;
            }

            if (previousBorders != null && !previousBorders.NoBorder)
            {
                // This mirrors the next-paragraph check: a matching previous border suppresses the
                // top edge.
                if ((previousBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None && AreBordersEqual(previousBorders.Bottom, topBorder))
                    || (AreBordersEqual(previousBorders.Bottom, bottomBorder) && AreBordersEqual(previousBorders.Top, topBorder)))
                {
                    drawTop = false;
                }
                if (!drawTop && !format.IsContextualSpacing)
                {
                    // The box extends upward over the before spacing so that it meets the previous
                    // paragraph's box.
                    bounds.Y -= format.BeforeSpacing;
                    bounds.Height += format.BeforeSpacing;
                }
            }
        }

        // When the owner layout reports a nonzero left position, the left edge moves there and the
        // right edge is kept: X 80 and position 70 give offset 10, X 70 and width plus 10.
        WelriTec.Documents.Paragraph.k ownerLayout = block.Owner().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.k;
        if (ownerLayout != null && ownerLayout.cdp() != 0f)
        {
            float ownerLeft = ownerLayout.cdp();
            float offset = bounds.X - ownerLeft;
            bounds.X -= offset;
            bounds.Width += offset;
        }
        return bounds;
    }

    /// <summary>
    /// Walks up the Owner chain and returns the nearest Section or TableCell, the object itself
    /// when it is a Section, or null when the chain ends first.
    /// </summary>
    private WelriTec.DocumentObject FindContainerOwner(WelriTec.DocumentObject obj)
    {
        if (obj is WelriTec.Section)
        {
            return obj;
        }
        while (obj != null && !(obj is WelriTec.Section) && !(obj is WelriTec.TableCell))
        {
            obj = obj.Owner;
        }
        return obj;
    }

    /// <summary>
    /// Checks only the first line of the block. It returns true when a break other than a line
    /// break appears before any non-break child of nonzero width; it returns false for a null
    /// block, no lines, an empty line, or when such a child comes first.
    /// </summary>
    internal bool HasVisibleContent(LayoutBlock block)
    {
        if (block == null || block.Children().Count <= 0)
        {
            return false;
        }
        LayoutBlock line = block.Children()[0];
        if (line.Children().Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < line.Children().Count; i++)
        {
            LayoutBlock child = line.Children()[i];
            WelriTec.Break docBreak = child.Owner() as WelriTec.Break;
            if (docBreak != null && docBreak.BreakType != WelriTec.Documents.BreakType.LineBreak)
            {
                return true;
            }
            RectangleF childBounds = child.Bounds();
            // Widths are rounded to two decimals, so a child 0.004 wide counts as zero width and
            // the scan continues.
            if (Math.Round((double)childBounds.Width, 2) > 0.0 && child.Owner() != null && !(child.Owner() is WelriTec.Break))
            {
                return false;
            }
        }
        return false;
    }
}
