/*
 * Draws the border lines around one laid-out paragraph block, onto either the PDF canvas or the
 * current GDI+ Graphics. It takes each border side from the paragraph's own format or its style,
 * then reshapes the block rectangle. The reshaping snaps the right edge to the page margin or
 * table cell, handles frames and indent positions, and pushes the edges out by the border spacing.
 * It then checks the neighbouring paragraphs, stepping into and out of structured document tags,
 * to decide whether this paragraph starts or ends a border group. Inside a group the top or bottom
 * edge is left out and the sides stretch across the paragraph spacing. When the section aligns
 * borders with page edges, a clip is saved and set first and reset and restored at the end, so
 * those calls must stay paired.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Needs MeasureMarginSpace to fill LeftBound and TopBound before they are read for the clip.
    /// All drawing goes through DrawBorderSegment and DrawColoredBorderSegment in page coordinates.
    /// </summary>
    private void DrawParagraphBorders(Paragraph paragraph, ParagraphFormat format, LayoutBlock block)
    {
        // Returns without drawing when the block's last line ends in a Break of any type other
        // than a line break.
        if (block.Children().GetLast() != null
            && block.Children().GetLast().Children().GetLast() != null
            && block.Children().GetLast().Children().GetLast().Owner() is Break
            && (block.Children().GetLast().Children().GetLast().Owner() as Break).BreakType != BreakType.LineBreak)
        {
            return;
        }

        // The resolved format is used only to compare borders and indents with the neighbours. The
        // passed-in format supplies the indents, spacing and frame settings.
        ParagraphFormat resolvedFormat = paragraph.GetResolvedFormat();
        Section section = paragraph.GetOwnerSection();
        bool alignBorders = section.PageSetup.AlignBordersAndEdges;
        GraphicsState graphicsState = null;
        if (alignBorders)
        {
            MeasureMarginSpace(section, block);
            // float.MinValue means the bound was not measured. The clip then runs just past the
            // page edges: for a page width of 612 it spans -1 to 613, a width of 614. The right
            // edge of the clip comes from TopBound as written.
            float clipLeft = LeftBound == float.MinValue ? -1f : LeftBound;
            float clipRight = TopBound == float.MinValue ? GetPageSize().Width + 1f : TopBound;
            RectangleF clip = new RectangleF(clipLeft, -1f, clipRight - clipLeft, GetPageSize().Height + 1f);
            // Whichever target saves its state here is the one reset and restored at the end of
            // the method.
            if (IsCanvasOutput())
            {
                PdfCanvas.SaveState();
                PdfCanvas.SetClip(clip);
            }
            else
            {
                graphicsState = CurrentGraphics().Save();
                CurrentGraphics().SetClip(clip);
            }
        }

        Borders ownBorders = format.Borders;
        Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
        Borders nextBorders = null;
        // A side uses the paragraph's own border if that border has a visible type or was
        // explicitly changed, so an explicit None still overrides the style. Otherwise the style's
        // border is used.
        Border left = (ownBorders.Left.BorderType != BorderStyle.None || ownBorders.Left.IsChanged) ? ownBorders.Left : styleBorders.Left;
        Border right = (ownBorders.Right.BorderType != BorderStyle.None || ownBorders.Right.IsChanged) ? ownBorders.Right : styleBorders.Right;
        Border top = (ownBorders.Top.BorderType != BorderStyle.None || ownBorders.Top.IsChanged) ? ownBorders.Top : styleBorders.Top;
        Border bottom = (ownBorders.Bottom.BorderType != BorderStyle.None || ownBorders.Bottom.IsChanged) ? ownBorders.Bottom : styleBorders.Bottom;
        Border horizontal = (ownBorders.Horizontal.BorderType != BorderStyle.None || ownBorders.Horizontal.IsChanged) ? ownBorders.Horizontal : styleBorders.Horizontal;

        // When all five sides are None, nothing is drawn, but any clip set above is still undone
        // at the end.
        if (left.BorderType != BorderStyle.None
            || right.BorderType != BorderStyle.None
            || top.BorderType != BorderStyle.None
            || bottom.BorderType != BorderStyle.None
            || horizontal.BorderType != BorderStyle.None)
        {
            RectangleF bounds = block.Bounds();
            // Both flags start true and are cleared below when an adjacent paragraph carries
            // matching borders.
            bool isGroupEnd = true;
            bool isGroupStart = true;
            LineSpacingInfo spacing = block.Owner().GetLayoutInfo().GetLineSpacing();

            // When the first line starts left of the block, the block grows leftward to meet it.
            // For example, with bounds.X 100 and a first line at 82, the offset is 18: X becomes
            // 82 and the width grows by 18.
            if (block.Children().Count >= 1 && block.Children().GetAt(0).Owner() is Paragraph)
            {
                RectangleF firstLine = block.Children().GetAt(0).Bounds();
                if (firstLine.X < bounds.X)
                {
                    float startX = bounds.X;
                    firstLine = block.Children().GetAt(0).Bounds();
                    float offset = startX - firstLine.X;
                    bounds = new RectangleF(new PointF(bounds.X - offset, bounds.Y), new SizeF(bounds.Width + offset, bounds.Height));
                }
            }

            bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
            float rightLimit = bounds.Right;
            // Outside a table in a single-column section, the right limit is the page width minus
            // the right margin and right indent, for example 612 - 72 - 0 = 540. In other cases it
            // stays at bounds.Right.
            if (!paragraph.IsInCell)
            {
                Section ownerSection = paragraph.GetOwnerSection();
                if (ownerSection != null && ownerSection.Columns.Count <= 1)
                {
                    SizeF pageSize = ownerSection.PageSetup.PageSize;
                    rightLimit = pageSize.Width - ownerSection.PageSetup.Margins.Right - format.RightIndent;
                }
            }
            else
            {
                TableCell cell = paragraph.Owner as TableCell;
                if (cell != null)
                {
                    TableRow row = cell.OwnerRow;
                    Table table = row.OwnerTable;
                    RectangleF cellBounds = cell.Bounds;
                    float cellLeft = cellBounds.Left;
                    float cellWidth = cell.LayoutWidth;
                    float rightPadding = 0f;
                    // The row's cell spacing wins unless it is -1, in which case the table's is
                    // used. Negative values clamp to 0.
                    float cellSpacing = (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
                        ? row.RowFormat.CellSpacingEx
                        : table.TableFormat.CellSpacingEx;
                    cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

                    // Right padding falls through the cell, then the row, then the table. If both
                    // row and table paddings are default it uses 5.4; if no branch matches it
                    // stays 0.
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

                    // For example, cellLeft 100, width 200, spacing 0, padding 5.4 and indent 0
                    // give a limit of 294.6.
                    rightLimit = cellLeft + cellWidth - cellSpacing - rightPadding - format.RightIndent;
                }
            }

            // Values are rounded to two decimals so tiny float drift does not resize the block.
            // Otherwise the right edge is moved to the limit, which can shrink or widen the block.
            if (Math.Round((double)bounds.Right, 2) != Math.Round((double)rightLimit, 2))
            {
                bounds.Width = rightLimit - bounds.X;
            }

            // The computed top replaces the block's top only when it differs by more than 0.005
            // from both the block top and the block top plus the line spacing before. The bottom
            // stays fixed: Y 120 with borderTop 110 gives a delta of 10, so Y becomes 110 and the
            // height grows by 10.
            float borderTop = ComputeBorderExtent(block);
            if (FloatComparer.Compare(borderTop, bounds.Top, 0.005f) != 0
                && FloatComparer.Compare((float)(bounds.Top + spacing.GetSpacingBefore()), borderTop, 0.005f) != 0)
            {
                float delta = bounds.Y - borderTop;
                bounds.Y = borderTop;
                bounds.Height += delta;
            }

            // For a framed paragraph, the width runs from the block's left edge to the first
            // line's right edge. An Exact rule replaces it with FrameWidthEx, and an AtLeast rule
            // grows it to the widest line. The height is the sum of all line heights.
            if (format.IsFrame && block.Children().Count > 0 && block.Children().GetAt(0).Owner() is Paragraph)
            {
                RectangleF lineBounds = block.Children().GetAt(0).Bounds();
                float frameWidth = lineBounds.Right - bounds.X;
                lineBounds = block.Children().GetAt(0).Bounds();
                SizeF frameSize = new SizeF(frameWidth, lineBounds.Height);
                if (format.FrameWidthRule == FrameSizeRule.Exact)
                {
                    frameSize.Width = format.FrameWidthEx;
                }

                int lineCount = block.Children().Count;
                for (int i = 1; i < lineCount; i++)
                {
                    RectangleF nextLine = block.Children().GetAt(i).Bounds();
                    if (format.FrameWidthRule == FrameSizeRule.AtLeast)
                    {
                        frameSize.Width = Math.Max(frameSize.Width, nextLine.Right - bounds.X);
                    }

                    frameSize.Height += nextLine.Height;
                }

                // Both indents are subtracted even when the width came from the Exact rule.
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

            // A nonzero indent position moves the left edge there while the right edge stays put.
            // For example, X 90 with indent 72 gives a shift of 18: X becomes 72 and the width
            // grows by 18.
            if (block.Owner().GetLayoutInfo() is ParagraphLayoutInfo
                && (block.Owner().GetLayoutInfo() as ParagraphLayoutInfo).GetIndentPosition() != 0f)
            {
                float indentX = (block.Owner().GetLayoutInfo() as ParagraphLayoutInfo).GetIndentPosition();
                float shift = bounds.X - indentX;
                bounds.X -= shift;
                bounds.Width += shift;
            }

            if (left != null)
            {
                // The border sits outside the text by its Space plus 1.4 minus 0.6 of its line
                // width. Space 4 and width 1 give 4.8, moving the left edge out by that amount.
                float leftSpace = left.Space + (1.4f - left.LineWidth * 0.6f);
                bounds.X -= leftSpace;
                bounds.Width += leftSpace;
            }

            if (right != null)
            {
                float rightSpace = right.Space + (1.4f - right.LineWidth * 0.6f);
                bounds.Width += rightSpace;
            }

            // When the paragraph is inside SDT content and has no paragraph sibling, the following
            // sibling of the enclosing tag is used instead. A tag at index 3 of 5 yields index 4;
            // a tag at the last index yields null.
            IDocumentObject next = paragraph.NextSibling;
            if (!(next is Paragraph) && paragraph.Owner is SDTContent && paragraph.Owner.Owner is StructureDocumentTag)
            {
                ICompositeObject container = paragraph.Owner.Owner.Owner as ICompositeObject;
                int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
                if (index >= 0 && index <= container.ChildObjects.Count - 2)
                {
                    next = container.ChildObjects[index + 1];
                }
                else
                {
                    next = null;
                }
            }

            // A following tag is represented by its first child.
            if (next is StructureDocumentTag)
            {
                next = (next as StructureDocumentTag).ChildObjects.FirstItem;
            }

            if (next is Paragraph)
            {
                Paragraph nextParagraph = next as Paragraph;
                ParagraphFormat nextFormat = nextParagraph.GetResolvedFormat();
                Borders nextGroupBorders;
                // Two lookups with different tests are made. The NoBorder result decides grouping;
                // the NoBorderEx result only gates the horizontal divider drawn near the end.
                if (!nextParagraph.Format.Borders.NoBorder)
                {
                    nextGroupBorders = nextParagraph.Format.Borders;
                }
                else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null)
                {
                    nextGroupBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
                }
                else
                {
                    nextGroupBorders = null;
                }

                if (!nextParagraph.Format.Borders.NoBorderEx)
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

                // The group continues when the next paragraph has borders and the same borders and
                // indents, and is not an empty section-end paragraph. Its top must also match this
                // paragraph's bottom, or both its top and bottom must match this paragraph's.
                if (nextGroupBorders != null
                    && !nextGroupBorders.NoBorder
                    && resolvedFormat.HasSameBorders(nextFormat)
                    && resolvedFormat.HasSameIndents(nextFormat)
                    && !(nextParagraph.SectionEndMark && string.IsNullOrEmpty(nextParagraph.Text)))
                {
                    if ((nextGroupBorders.Top.BorderType != BorderStyle.None && BordersEqual(nextGroupBorders.Top, bottom))
                        || (BordersEqual(nextGroupBorders.Bottom, bottom) && BordersEqual(nextGroupBorders.Top, top)))
                    {
                        isGroupEnd = false;
                    }
                }

                // While the group continues, the block grows down across the after-spacing so the
                // side lines run unbroken into the next paragraph. This is skipped when contextual
                // spacing applies between paragraphs of the same style name.
                if (!isGroupEnd && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    bounds.Height += format.AfterSpacing;
                    bounds.Height += (float)spacing.GetSpacingAfter();
                }
            }

            IDocumentObject previous = paragraph.PreviousSibling;
            // This mirrors the next-sibling lookup, but index 0 yields null because the first tag
            // has no predecessor.
            if (!(previous is Paragraph) && paragraph.Owner is SDTContent && paragraph.Owner.Owner is StructureDocumentTag)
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

            // A preceding tag is represented by its last child.
            if (previous is StructureDocumentTag)
            {
                previous = (previous as StructureDocumentTag).ChildObjects.LastItem;
            }

            if (previous is Paragraph)
            {
                Paragraph previousParagraph = previous as Paragraph;
                ParagraphFormat previousFormat = previousParagraph.GetResolvedFormat();
                Borders previousBorders;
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

                if (previousBorders != null
                    && !previousBorders.NoBorder
                    && resolvedFormat.HasSameBorders(previousFormat)
                    && resolvedFormat.HasSameIndents(previousFormat))
                {
                    // Being a group continuation suppresses this paragraph's top edge and, below,
                    // stretches the block up across the before-spacing.
                    if ((previousBorders.Bottom.BorderType != BorderStyle.None && BordersEqual(previousBorders.Bottom, top))
                        || (BordersEqual(previousBorders.Bottom, bottom) && BordersEqual(previousBorders.Top, top)))
                    {
                        isGroupStart = false;
                    }
                }

                // Both the format's before-spacing and the line-spacing before are added above the
                // block, so the side lines reach the previous paragraph.
                if (!isGroupStart && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name))
                {
                    bounds.Y -= format.BeforeSpacing;
                    bounds.Height += format.BeforeSpacing;
                    bounds.Y -= (float)spacing.GetSpacingBefore();
                    bounds.Height += (float)spacing.GetSpacingBefore();
                }
            }

            float leftWidth = left.LineWidth;
            float rightWidth = right.LineWidth;
            float topWidth = top.LineWidth;
            float bottomWidth = bottom.LineWidth;
            // At a group end, the bottom is pulled up by the bottom width so the line sits inside
            // the block. Otherwise bounds.Bottom is kept so the sides reach into the next
            // paragraph's stretched area.
            float bottomY = isGroupEnd ? bounds.Bottom - bottomWidth : bounds.Bottom;
            float horizontalWidth = horizontal.LineWidth;
            bool bottomDrawn = false;

            if (left.BorderType != BorderStyle.None)
            {
                // Each line is centred 0.6 of its own width outside the edge, and its ends shift
                // by half the width difference so corners meet. With left width 1 and top width 2,
                // x is Left - 0.6 and the top end is at Top - 0.5 - 1.2 = Top - 1.7.
                DrawBorderSegment(left,
                    new PointF(bounds.Left - leftWidth * 0.6f, bounds.Top + (leftWidth - topWidth) / 2f - topWidth * 0.6f),
                    new PointF(bounds.Left - leftWidth * 0.6f, bottomY - (leftWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }

            if (top.BorderType != BorderStyle.None && isGroupStart)
            {
                DrawBorderSegment(top,
                    new PointF(bounds.Left + (topWidth - leftWidth) / 2f, bounds.Top - topWidth * 0.6f),
                    new PointF(bounds.Right - (topWidth - rightWidth) / 2f, bounds.Top - topWidth * 0.6f));
            }

            if (right.BorderType != BorderStyle.None)
            {
                // The shadow is a black copy shifted one more line width outward and down. It is
                // drawn first so the real border paints over it.
                if (right.Shadow)
                {
                    DrawColoredBorderSegment(right,
                        new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Top - (rightWidth - topWidth) / 2f - topWidth * 0.6f + topWidth),
                        new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Bottom + (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f + bottomWidth),
                        Color.Black);
                }

                DrawBorderSegment(right,
                    new PointF(bounds.Right + rightWidth * 0.6f, bounds.Top + (rightWidth - topWidth) / 2f - topWidth * 0.6f),
                    new PointF(bounds.Right + rightWidth * 0.6f, bottomY - (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }

            // The bottom edge is drawn only at a group end. bottomDrawn records this so the
            // horizontal divider is not drawn as well.
            if (bottom.BorderType != BorderStyle.None && isGroupEnd)
            {
                if (bottom.Shadow)
                {
                    DrawColoredBorderSegment(bottom,
                        new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth),
                        new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth),
                        Color.Black);
                }

                DrawBorderSegment(bottom,
                    new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + bottomWidth * 0.6f),
                    new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + bottomWidth * 0.6f));
                bottomDrawn = true;
            }

            // Between grouped paragraphs, the horizontal border draws the divider when the next
            // paragraph reports borders through NoBorderEx. It uses the horizontal width for its
            // vertical offset and the bottom width for its ends.
            if (!bottomDrawn
                && next is Paragraph
                && nextBorders != null
                && !nextBorders.NoBorderEx
                && horizontal.BorderType != BorderStyle.None)
            {
                DrawBorderSegment(horizontal,
                    new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + horizontalWidth * 0.6f),
                    new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + horizontalWidth * 0.6f));
            }
        }

        // On the Graphics path, state is restored only if it was saved. On the canvas path the
        // clip is reset before the state pops.
        if (alignBorders)
        {
            if (IsCanvasOutput())
            {
                PdfCanvas.ResetClip();
                PdfCanvas.RestoreState();
            }
            else if (graphicsState != null)
            {
                CurrentGraphics().ResetClip();
                CurrentGraphics().Restore(graphicsState);
            }
        }
    }
}
