/*
 * Draws the border lines of one laid-out paragraph. Each side's border is resolved from the
 * paragraph's own format or its style, and a rectangle is built from the layout block. The
 * rectangle's right edge is then fitted to the enclosing table cell or page margin, and it is
 * widened for frames and border spacing. Top and bottom edges are left out when a neighbouring
 * paragraph, looked up across structured document tag boundaries, has matching borders. The sides
 * are finally stroked through DrawBorderLine, with DrawColoredBorderLine adding black shadows.
 */
using System;
using System.Drawing;
using WelriTec.Interface;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    private void DrawParagraphBorders(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format, LayoutBlock block)
    {
        WelriTec.Documents.Borders borders = format.Borders;
        WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
        // A side comes from the direct format when it has a visible type or IsChanged is set, so
        // an explicitly cleared border still overrides the style; otherwise the style's border for
        // that side is used.
        WelriTec.Formatting.Border left = (borders.Left.BorderType != WelriTec.Documents.BorderStyle.None || borders.Left.IsChanged) ? borders.Left : styleBorders.Left;
        WelriTec.Formatting.Border right = (borders.Right.BorderType != WelriTec.Documents.BorderStyle.None || borders.Right.IsChanged) ? borders.Right : styleBorders.Right;
        WelriTec.Formatting.Border top = (borders.Top.BorderType != WelriTec.Documents.BorderStyle.None || borders.Top.IsChanged) ? borders.Top : styleBorders.Top;
        WelriTec.Formatting.Border bottom = (borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None || borders.Bottom.IsChanged) ? borders.Bottom : styleBorders.Bottom;
        // With all four resolved sides set to None there is nothing to paint, so no bounds are
        // computed.
        if (left.BorderType == WelriTec.Documents.BorderStyle.None && right.BorderType == WelriTec.Documents.BorderStyle.None && top.BorderType == WelriTec.Documents.BorderStyle.None && bottom.BorderType == WelriTec.Documents.BorderStyle.None)
        {
            return;
        }
        RectangleF bounds = block.Bounds();
        // These flags start true and are cleared only by the neighbour checks below, which let
        // stacked paragraphs share one border box.
        bool drawBottom = true;
        bool drawTop = true;
        LineSpacingInfo spacing = block.Owner().GetLayoutInfo().GetLineSpacing();
        // When the block holds a single paragraph child that starts left of the block, the block
        // is widened leftward to the child. For example, block X 72 and child X 60 give a shift of
        // 12, so X becomes 60 and Width grows by 12.
        if (block.Children().Count == 1 && block.Children()[0].Owner() is WelriTec.Documents.Paragraph)
        {
            RectangleF childBounds = block.Children()[0].Bounds();
            if (childBounds.X < bounds.X)
            {
                float shift = bounds.X - block.Children()[0].Bounds().X;
                bounds = new RectangleF(new PointF(bounds.X - shift, bounds.Y), new SizeF(bounds.Width + shift, bounds.Height));
            }
        }
        bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
        float rightEdge = bounds.Right;
        // Inside a table cell, the right edge is rebuilt from the cell geometry rather than taken
        // from the block.
        if (paragraph.IsInCell)
        {
            WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
            if (cell != null)
            {
                WelriTec.TableRow row = cell.OwnerRow;
                WelriTec.Table table = row.OwnerTable;
                float cellLeft = cell.Bounds.Left;
                float cellWidth = cell.LayoutWidth;
                float rightPadding = 0f;
                // A row spacing of -1 means the row sets none, so the table's value is used;
                // negative results are then clamped to zero.
                float cellSpacing = (row.RowFormat != null && row.RowFormat.CellSpacing != -1f) ? row.RowFormat.CellSpacing : table.TableFormat.CellSpacing;
                cellSpacing = (cellSpacing > 0f) ? cellSpacing : 0f;
                // Right padding comes from the cell if it overrides the table, else from the row,
                // else from the table. When both of those are default, a fixed 5.4 is used, and
                // otherwise it stays 0.
                if (!cell.CellFormat.SamePaddingsAsTable)
                {
                    rightPadding = cell.CellFormat.Paddings.Right;
                }
                else if (!row.RowFormat.Paddings.IsEmpty)
                {
                    rightPadding = row.RowFormat.Paddings.Right;
                }
                else if (!table.TableFormat.Paddings.IsEmpty)
                {
                    rightPadding = table.TableFormat.Paddings.Right;
                }
                else if (row.RowFormat.Paddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                {
                    rightPadding = 5.4f;
                }
                // Example: cell left 100, width 200, spacing 0, padding 5.4 and right indent 0
                // give a right edge of 294.6.
                rightEdge = cellLeft + cellWidth - cellSpacing - rightPadding - format.RightIndent;
            }
        }
        else
        {
            WelriTec.Section section = paragraph.GetOwnerSection();
            // Outside tables, the page's right margin sets the edge, but only for sections with at
            // most one column; multi-column sections keep the block's width.
            if (section != null && section.Columns.Count <= 1)
            {
                SizeF pageSize = section.PageSetup.PageSize;
                rightEdge = pageSize.Width - section.PageSetup.Margins.Right - format.RightIndent;
            }
        }
        // Both values are rounded to two decimals so that tiny float differences do not trigger a
        // resize.
        if (Math.Round((double)bounds.Right, 2) != Math.Round((double)rightEdge, 2))
        {
            bounds.Width = rightEdge - bounds.X;
        }
        // The top is moved to the content bottom while the bottom edge stays fixed. For example, Y
        // 100 and a content bottom of 90 give an offset of 10, so Y becomes 90 and Height grows by
        // 10.
        float contentBottom = this.GetContentBottom(block);
        if (contentBottom != bounds.Top)
        {
            float offset = bounds.Y - contentBottom;
            bounds.Y = contentBottom;
            bounds.Height += offset;
        }
        // For framed paragraphs the size is rebuilt from the children. Width starts at the first
        // child's right edge, becomes FrameWidthEx under the Exact rule, or grows to the widest
        // child under AtLeast. Height sums all child heights, and both indents are subtracted at
        // the end.
        if (format.IsFrame && block.Children().Count > 0 && block.Children()[0].Owner() is WelriTec.Documents.Paragraph)
        {
            float firstWidth = block.Children()[0].Bounds().Right - bounds.X;
            SizeF frameSize = new SizeF(firstWidth, block.Children()[0].Bounds().Height);
            if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
            {
                frameSize.Width = format.FrameWidthEx;
            }
            int count = block.Children().Count;
            for (int i = 1; i < count; i++)
            {
                RectangleF childBounds = block.Children()[i].Bounds();
                if (format.FrameWidthRule == WelriTec.FrameSizeRule.AtLeast)
                {
                    frameSize.Width = Math.Max(frameSize.Width, childBounds.Right - bounds.X);
                }
                frameSize.Height += childBounds.Height;
            }
            if (format.LeftIndent != 0f)
            {
                frameSize.Width -= format.LeftIndent;
            }
            if (format.RightIndent != 0f)
            {
                frameSize.Width -= format.RightIndent;
            }
            bounds = new RectangleF(bounds.Location, frameSize);
        }
        // Border spacing widens the rectangle outward: the left space moves X left, and the right
        // space only adds width.
        if (left.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            float leftSpace = left.Space;
            bounds.X -= leftSpace;
            bounds.Width += leftSpace;
        }
        if (right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            float rightSpace = right.Space;
            bounds.Width += rightSpace;
        }
        // If this paragraph is the last item inside a structured document tag's content, the real
        // next item is the one after the tag in the tag's own container.
        IDocumentObject next = paragraph.NextSibling;
        if (!(next is WelriTec.Documents.Paragraph) && paragraph.Owner is WelriTec.Documents.SDTContent && paragraph.Owner.Owner is WelriTec.Documents.StructureDocumentTag)
        {
            ICompositeObject container = paragraph.Owner.Owner.Owner as ICompositeObject;
            int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
            // The index must be at most Count - 2 so that index + 1 stays in range; otherwise no
            // next neighbour exists.
            if (index >= 0 && index <= container.ChildObjects.Count - 2)
            {
                next = container.ChildObjects[index + 1];
            }
            else
            {
                next = null;
            }
        }
        // A following tag is replaced by its first child, so a paragraph inside it can still be
        // compared.
        if (next is WelriTec.Documents.StructureDocumentTag)
        {
            next = (next as WelriTec.Documents.StructureDocumentTag).ChildObjects.FirstItem;
        }
        if (next is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph nextParagraph = next as WelriTec.Documents.Paragraph;
            WelriTec.Documents.Borders nextBorders;
            // The neighbour's borders come from its direct format unless that has none, then from
            // its style, and otherwise no comparison is made.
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
            // The bottom is left out when the next paragraph's visible top equals this bottom, or
            // when the next paragraph has the same bottom and top as this one.
            if (nextBorders != null && !nextBorders.NoBorder && ((nextBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && this.AreBordersEqual(nextBorders.Top, bottom)) || (this.AreBordersEqual(nextBorders.Bottom, bottom) && this.AreBordersEqual(nextBorders.Top, top))))
            {
                drawBottom = false;
            }
            // With the shared edge left out and no contextual spacing, the box is stretched down
            // over the after-spacing so it meets the next paragraph's box.
            if (!drawBottom && !format.IsContextualSpacing)
            {
                bounds.Height += format.AfterSpacing;
                bounds.Height += (float)spacing.GetSpacingAfter();
            }
        }
        IDocumentObject previous = paragraph.PreviousSibling;
        // This mirrors the lookup above for the item before the tag; index must be at least 1 for
        // index - 1 to be valid.
        if (!(previous is WelriTec.Documents.Paragraph) && paragraph.Owner is WelriTec.Documents.SDTContent && paragraph.Owner.Owner is WelriTec.Documents.StructureDocumentTag)
        {
            ICompositeObject container = paragraph.Owner.Owner.Owner as ICompositeObject;
            int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
            if (index >= 1 && index <= container.ChildObjects.Count - 1)
            {
                previous = container.ChildObjects[index - 1];
            }
            else
            {
                previous = null;
            }
        }
        if (previous is WelriTec.Documents.StructureDocumentTag)
        {
            previous = (previous as WelriTec.Documents.StructureDocumentTag).ChildObjects.LastItem;
        }
        if (previous is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph previousParagraph = previous as WelriTec.Documents.Paragraph;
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
            if (previousBorders != null && !previousBorders.NoBorder && ((previousBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None && this.AreBordersEqual(previousBorders.Bottom, top)) || (this.AreBordersEqual(previousBorders.Bottom, bottom) && this.AreBordersEqual(previousBorders.Top, top))))
            {
                drawTop = false;
            }
            // The box is stretched up by the before-spacing in two parts, moving Y and growing
            // Height equally so the bottom edge does not move.
            if (!drawTop && !format.IsContextualSpacing)
            {
                bounds.Y -= format.BeforeSpacing;
                bounds.Height += format.BeforeSpacing;
                bounds.Y -= (float)spacing.GetSpacingBefore();
                bounds.Height += (float)spacing.GetSpacingBefore();
            }
        }
        WelriTec.Documents.Paragraph.ParagraphLayoutInfo layoutInfo = block.Owner().GetLayoutInfo() as WelriTec.Documents.Paragraph.ParagraphLayoutInfo;
        // A nonzero left from the layout info overrides the rectangle's left edge while keeping
        // its right edge in place.
        if (layoutInfo != null && layoutInfo.GetLeft() != 0f)
        {
            float layoutLeft = layoutInfo.GetLeft();
            float shift = bounds.X - layoutLeft;
            bounds.X -= shift;
            bounds.Width += shift;
        }
        float leftWidth = left.LineWidth;
        float rightWidth = right.LineWidth;
        float topWidth = top.LineWidth;
        float bottomWidth = bottom.LineWidth;
        if (left.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            // Each line is drawn 0.6 of its own width outside the rectangle. The ends are offset
            // by half the width difference from the adjoining sides so that the corners meet.
            this.DrawBorderLine(left, new PointF(bounds.Left - leftWidth * 0.6f, bounds.Top + (leftWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(bounds.Left - leftWidth * 0.6f, bounds.Bottom - (leftWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
        }
        if (top.BorderType != WelriTec.Documents.BorderStyle.None && drawTop)
        {
            this.DrawBorderLine(top, new PointF(bounds.Left + (topWidth - leftWidth) / 2f, bounds.Top - topWidth * 0.6f), new PointF(bounds.Right - (topWidth - rightWidth) / 2f, bounds.Top - topWidth * 0.6f));
        }
        if (right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            // The shadow is drawn first, in black, one line width further out and shifted down by
            // the adjoining widths, so the main line paints over any overlap.
            if (right.Shadow)
            {
                this.DrawColoredBorderLine(right, new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Top - (rightWidth - topWidth) / 2f - topWidth * 0.6f + topWidth), new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Bottom + (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f + bottomWidth), Color.Black);
            }
            this.DrawBorderLine(right, new PointF(bounds.Right + rightWidth * 0.6f, bounds.Top + (rightWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(bounds.Right + rightWidth * 0.6f, bounds.Bottom - (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
        }
        if (bottom.BorderType != WelriTec.Documents.BorderStyle.None && drawBottom)
        {
            if (bottom.Shadow)
            {
                this.DrawColoredBorderLine(bottom, new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f + leftWidth, bounds.Bottom + bottomWidth * 0.6f + bottomWidth), new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f + leftWidth, bounds.Bottom + bottomWidth * 0.6f + bottomWidth), Color.Black);
            }
            this.DrawBorderLine(bottom, new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bounds.Bottom + bottomWidth * 0.6f), new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bounds.Bottom + bottomWidth * 0.6f));
        }
    }
}
