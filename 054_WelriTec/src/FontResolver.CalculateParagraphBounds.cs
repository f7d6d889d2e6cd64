/*
 * Computes the rectangle that a paragraph's borders and shading cover, and reports through two out
 * flags whether its top and bottom borders should be drawn. It starts from the layout node's
 * bounds and reshapes that rectangle in place, step by step, so the order of the steps matters.
 * First it fits the box to the first line, the indents and the cell or page right edge. It then
 * snaps the top, sizes frames and clips overlap with the next body item. Finally it widens the box
 * for border spacing and joins it to bordered or shaded neighbours by clearing shared borders and
 * covering the spacing between them.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Both flags start true. Only the neighbour checks further down can clear them; every other
    /// step changes only the returned rectangle.
    /// </summary>
    private RectangleF CalculateParagraphBounds(WelriTec.Documents.Paragraph paragraph, LayoutBlock node, out bool drawBottomBorder, out bool drawTopBorder)
    {
        drawBottomBorder = true;
        drawTopBorder = true;

        ParagraphFormat format;
        ParagraphFormat resolvedFormat;
        WelriTec.Documents.Borders borders;
        WelriTec.Documents.Borders styleBorders;
        WelriTec.Formatting.Border leftBorder;
        WelriTec.Formatting.Border rightBorder;
        WelriTec.Formatting.Border topBorder;
        WelriTec.Formatting.Border bottomBorder;

        format = paragraph.Format;
        resolvedFormat = paragraph.GetEffectiveFormat();
        borders = format.Borders;
        styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;

        // Each side uses the paragraph's own border when that border has a type other than None or
        // is marked changed. Otherwise it falls back to the same side of the style's borders, so
        // an explicitly changed None still overrides a style border.
        if (borders.Left.BorderType != BorderStyle.None || borders.Left.IsChanged)
            leftBorder = borders.Left;
        else
            leftBorder = styleBorders.Left;
        if (borders.Right.BorderType != BorderStyle.None || borders.Right.IsChanged)
            rightBorder = borders.Right;
        else
            rightBorder = styleBorders.Right;
        if (borders.Top.BorderType != BorderStyle.None || borders.Top.IsChanged)
            topBorder = borders.Top;
        else
            topBorder = styleBorders.Top;
        if (borders.Bottom.BorderType != BorderStyle.None || borders.Bottom.IsChanged)
            bottomBorder = borders.Bottom;
        else
            bottomBorder = styleBorders.Bottom;

        // The metrics come from the owner's layout info and supply the ipt and ipx values used
        // later for the top snap and the after-spacing extension.
        RectangleF b = node.Bounds();
        SpacingMetrics metrics = (node.Owner().GetLayoutInfo() as LayoutInfo).GetMargins();

        // A single child line that starts left of the block pulls the left edge out to it and
        // keeps the right edge. For example, block X=72, W=400 and line X=54 give X=54, W=418.
        if (node.Children().Count == 1 && node.Children().ItemAt(0).Owner() is Paragraph)
        {
            RectangleF firstLine = node.Children().ItemAt(0).Bounds();
            if (firstLine.X < b.X)
            {
                float shift = b.X - firstLine.X;
                b = new RectangleF(new PointF(b.X - shift, b.Y), new SizeF(b.Width + shift, b.Height));
            }
        }

        // Only the width shrinks by both indents while X stays put. The resulting right edge is
        // the default limit unless the cell or page branch replaces it.
        b.Width = b.Width - format.LeftIndent - format.RightIndent;
        float rightLimit = b.Right;

        if (paragraph.IsInCell)
        {
            WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
            if (cell != null)
            {
                WelriTec.TableRow row = cell.OwnerRow;
                WelriTec.Table table = row.OwnerTable;
                float cellLeft = cell.Bounds.Left;
                float cellWidth = cell.LayoutWidth;
                float rightPadding = 0.0f;
                float cellSpacing;
                // The row's spacing is used unless it is -1, in which case the table's spacing is
                // used. A negative result is clamped to zero.
                if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1.0f)
                {
                    cellSpacing = row.RowFormat.CellSpacingEx;
                }
                else
                {
                    cellSpacing = table.TableFormat.CellSpacingEx;
                }
                cellSpacing = cellSpacing > 0.0f ? cellSpacing : 0.0f;

                // Right padding is taken from the cell's own paddings, then non-empty row
                // paddings, then non-empty table paddings, then the constant 5.4 when both row and
                // table paddings are default. In any other case it stays zero.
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
                // For example, cell left 100, width 200, spacing 2, padding 5.4 and right indent 0
                // give a limit of 292.6.
                rightLimit = cellLeft + cellWidth - cellSpacing - rightPadding - format.RightIndent;
            }
        }
        else
        {
            WelriTec.Section section;
            // The section comes from lih when that yields a Section; otherwise it is the
            // paragraph's owner section. The page-based limit is applied only when the section has
            // at most one column.
            if (node.Section != null && node.Section.lih() != null)
            {
                section = node.Section.lih() as WelriTec.Section;
            }
            else
            {
                section = paragraph.GetOwnerSection();
            }
            if (section != null && section.Columns.Count <= 1)
            {
                SizeF pageSize = section.PageSetup.PageSize;
                rightLimit = pageSize.Width - section.PageSetup.Margins.Right - format.RightIndent;
            }
        }

        // Comparing values rounded to two decimals keeps tiny float differences from resizing the
        // box. When they do differ, only the width changes, so the right edge lands exactly on
        // rightLimit.
        if (Math.Round((double)b.Right, 2) != Math.Round((double)rightLimit, 2))
        {
            b.Width = rightLimit - b.X;
        }

        // The top moves to emg's value unless it already matches the top, or the top plus ipt,
        // within 0.005. Height changes by the same amount so the bottom stays fixed. For example,
        // Y=100 and contentTop=96 give Y=96 and height +4.
        float contentTop = emg(node);
        if (FloatComparer.cnf(contentTop, b.Top, 0.005f) != 0
            && FloatComparer.cnf((float)(b.Top + metrics.ipt()), contentTop, 0.005f) != 0)
        {
            float offset = b.Y - contentTop;
            b.Y = contentTop;
            b.Height = b.Height + offset;
        }

        // A frame paragraph gets a size built from its lines, while keeping the current origin.
        if (format.IsFrame && node.Children().Count > 0 && node.Children().ItemAt(0).Owner() is Paragraph)
        {
            RectangleF firstLine = node.Children().ItemAt(0).Bounds();
            SizeF frameSize = new SizeF(firstLine.Right - b.X, firstLine.Height);
            // An exact frame width overrides the measured first line; with an at-least rule each later
            // line can widen the frame to its right edge. Height is always the sum of the line
            // heights.
            if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
            {
                frameSize.Width = format.FrameWidthEx;
            }
            int count = node.Children().Count;
            for (int i = 1; i < count; i++)
            {
                RectangleF lineBounds = node.Children().ItemAt(i).Bounds();
                if (format.FrameWidthRule == WelriTec.FrameSizeRule.AtLeast)
                {
                    frameSize.Width = Math.Max(frameSize.Width, lineBounds.Right - b.X);
                }
                frameSize.Height = frameSize.Height + lineBounds.Height;
            }
            // Both indents are taken off the frame width after the lines have been measured.
            if (format.LeftIndent != 0.0f)
            {
                frameSize.Width = frameSize.Width - format.LeftIndent;
            }
            if (format.RightIndent != 0.0f)
            {
                frameSize.Width = frameSize.Width - format.RightIndent;
            }
            b = new RectangleF(b.Location, frameSize);
        }

        // While the body is being drawn, with more than two lhn items and outside a text box, the
        // bottom is trimmed so it does not run past the top of the item at index 1.
        if (node.Section != null && node.Section.lhk() == WelriTec.Documents.Rendering.DrawPageState.DrawBody
            && node.Section.lhn().Count > 2 && !paragraph.IsInTextBox())
        {
            RectangleF nextBounds = node.Section.lhn().ItemAt(1).Bounds();
            if (b.Bottom > nextBounds.Top)
            {
                float overlap = b.Bottom - nextBounds.Top;
                b = new RectangleF(b.Location, new SizeF(b.Width, b.Height - overlap));
            }
        }

        // Each side border widens the box by its Space plus 1.4 minus 0.6 times LineWidth, floored
        // at zero. For example, Space 4 and LineWidth 0.5 give 5.1. The left side also shifts X;
        // the right side only adds width.
        if (leftBorder != null)
        {
            float leftWidth = 1.4f - leftBorder.LineWidth * 0.6f;
            leftWidth = leftWidth > 0.0f ? leftWidth : 0.0f;
            float leftOffset = leftBorder.Space + leftWidth;
            b.X = b.X - leftOffset;
            b.Width = b.Width + leftOffset;
        }

        if (rightBorder != null)
        {
            float rightWidth = 1.4f - rightBorder.LineWidth * 0.6f;
            rightWidth = rightWidth > 0.0f ? rightWidth : 0.0f;
            float rightOffset = rightBorder.Space + rightWidth;
            b.Width = b.Width + rightOffset;
        }

        Paragraph nextParagraph = paragraph.NextSibling as Paragraph;
        if (nextParagraph != null)
        {
            ParagraphFormat nextFormat = nextParagraph.GetEffectiveFormat();
            WelriTec.Documents.Borders nextBorders;
            // The next paragraph's borders come from its own format unless that reports NoBorder,
            // then from its style. They are null when no style format exists.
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
                // This runs only when ajex and ajff both hold for the two effective formats and
                // the next paragraph is not an empty section-end mark. The bottom border is
                // dropped if elx matches the next top border, when set, to this bottom border, or
                // if elx matches the next paragraph's bottom and top borders to this one's.
                if (resolvedFormat.ajex(nextFormat) && resolvedFormat.ajff(nextFormat)
                    && !(nextParagraph.SectionEndMark && nextParagraph.IsEmptyParagraph))
                {
                    if ((nextBorders.Top.BorderType != BorderStyle.None && this.elx(nextBorders.Top, bottomBorder))
                        || (this.elx(nextBorders.Bottom, bottomBorder) && this.elx(nextBorders.Top, topBorder)))
                    {
                        drawBottomBorder = false;
                    }
                }
                // Once the bottom border is dropped, the box grows down over the after spacing
                // plus ipx so it meets the next box. The exception is contextual spacing between
                // paragraphs whose styles share a name.
                if (!drawBottomBorder
                    && (!format.IsContextualSpacing || nextParagraph.ParaStyle == null || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    b.Height = b.Height + (format.AfterSpacing + (float)metrics.ipx());
                }
            }
            else if (resolvedFormat.ajex(nextFormat) && resolvedFormat.ajff(nextFormat))
            {
                // A non-empty own back colour counts as shading unless its ARGB value is -1.
                // Otherwise a non-empty style back colour counts.
                Color backColor = nextParagraph.Format.BackColor;
                bool shaded;
                if (!backColor.IsEmpty)
                {
                    shaded = backColor.ToArgb() != -1;
                }
                else
                {
                    shaded = nextParagraph.ParaStyle != null && !nextParagraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty;
                }
                if (shaded
                    && (!format.IsContextualSpacing || nextParagraph.ParaStyle == null || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    b.Height = b.Height + (format.AfterSpacing + (float)metrics.ipx());
                }
            }
        }

        Paragraph prevParagraph = paragraph.PreviousSibling as Paragraph;
        if (prevParagraph != null)
        {
            // This mirrors the next-paragraph check for the previous sibling. Here the top border
            // is cleared, and the box grows upward over the before spacing.
            ParagraphFormat prevFormat = prevParagraph.GetEffectiveFormat();
            WelriTec.Documents.Borders prevBorders;
            if (!prevParagraph.Format.Borders.NoBorder)
            {
                prevBorders = prevParagraph.Format.Borders;
            }
            else if (prevParagraph.ParaStyle != null && prevParagraph.ParaStyle.ParagraphFormat != null)
            {
                prevBorders = prevParagraph.ParaStyle.ParagraphFormat.Borders;
            }
            else
            {
                prevBorders = null;
            }

            if (prevBorders != null && !prevBorders.NoBorder)
            {
                if (resolvedFormat.ajex(prevFormat) && resolvedFormat.ajff(prevFormat)
                    && prevBorders.Bottom.BorderType != BorderStyle.None && this.elx(prevBorders.Bottom, topBorder))
                {
                    drawTopBorder = false;
                }
                else if (this.elx(prevBorders.Bottom, bottomBorder) && this.elx(prevBorders.Top, topBorder))
                {
                    drawTopBorder = false;
                }
                if (!drawTopBorder
                    && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != prevParagraph.ParaStyle.Name))
                {
                    b.Y = b.Y - format.BeforeSpacing;
                    b.Height = b.Height + format.BeforeSpacing;
                }
            }
            else if (resolvedFormat.ajex(prevFormat) && resolvedFormat.ajff(prevFormat))
            {
                Color backColor = prevParagraph.Format.BackColor;
                bool shaded;
                if (!backColor.IsEmpty)
                {
                    shaded = backColor.ToArgb() != -1;
                }
                else
                {
                    shaded = prevParagraph.ParaStyle != null && !prevParagraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty;
                }
                if (shaded
                    && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != prevParagraph.ParaStyle.Name))
                {
                    // Only the part of the before spacing that exceeds the previous paragraph's
                    // after spacing is covered. For example, before 12 and after 8 extend the box
                    // up by 4, while before 6 and after 8 add nothing.
                    float extra;
                    if (format.BeforeSpacing > prevParagraph.Format.AfterSpacing)
                    {
                        extra = format.BeforeSpacing - prevParagraph.Format.AfterSpacing;
                    }
                    else
                    {
                        extra = 0.0f;
                    }
                    b.Y = b.Y - extra;
                    b.Height = b.Height + extra;
                }
            }
        }

        // Number measuring runs after all the spacing adjustments, with the ref offset starting at
        // zero.
        float numberOffset = 0.0f;
        MeasureNumberBounds(paragraph, node, ref numberOffset);

        ParagraphLayoutInfo nodeFormat = node.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        // A non-zero pcm moves the left edge to that position and changes the width by the
        // opposite amount, so the right edge stays. For example, X=60 and pcm=54 give X=54 and
        // width +6.
        if (nodeFormat != null && nodeFormat.pcm() != 0.0f)
        {
            float indentShift = b.X - nodeFormat.pcm();
            b.X = b.X - indentShift;
            b.Width = b.Width + indentShift;
        }

        return b;
    }
}
