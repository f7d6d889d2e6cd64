using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Draws the borders of one laid-out paragraph. Sides whose neighbours share a matching border
    /// are left open so that runs of bordered paragraphs form one box.
    /// </summary>
    private void DrawParagraphBorder(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format, LayoutBlock layoutNode)
    {
        // Skip paragraphs that follow a non line break.
        if (layoutNode.Children().GetLast() != null
            && layoutNode.Children().GetLast().Children().GetLast() != null
            && layoutNode.Children().GetLast().Children().GetLast().Owner() is WelriTec.Break
            && (layoutNode.Children().GetLast().Children().GetLast().Owner() as WelriTec.Break).BreakType != BreakType.LineBreak)
        {
            return;
        }

        WelriTec.Formatting.ParagraphFormat ownFormat = paragraph.GetEffectiveFormat();
        WelriTec.Section section = paragraph.GetOwnerSection();
        bool alignBordersAndEdges = section.PageSetup.AlignBordersAndEdges;
        GraphicsState graphicsState = null;

        if (alignBordersAndEdges)
        {
            MeasureColumnEdges(section, layoutNode);
            // float.MinValue means no column edge was measured. The clip then extends one point
            // past the page, so nothing is cut on that side.
            float clipLeft = leftBorderX == float.MinValue ? -1f : leftBorderX;
            float clipRight = rightBorderX == float.MinValue ? pageSize.Width + 1f : rightBorderX;
            RectangleF clipBounds = new RectangleF(clipLeft, -1f, clipRight - clipLeft, pageSize.Height + 1f);
            // The same clip is applied to both output paths. The matching restore at the end of
            // the method must follow the same branch, or the clip leaks into later drawing.
            if (!GetUsePsConversion())
            {
                graphicsState = eml().Save();
                eml().SetClip(clipBounds);
            }
            else
            {
                GetPsRenderer().SaveState();
                GetPsRenderer().SetClip(clipBounds);
            }
        }

        WelriTec.Documents.Borders borders = format.Borders;
        WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
        WelriTec.Documents.Borders nextBorders = null;

        // A side set on the paragraph itself wins when it is visible or explicitly changed.
        // Otherwise the side comes from the paragraph style, so an explicit "none" still hides a
        // style border.
        WelriTec.Formatting.Border leftBorder = borders.Left.BorderType != BorderStyle.None || borders.Left.IsChanged ? borders.Left : styleBorders.Left;
        WelriTec.Formatting.Border rightBorder = borders.Right.BorderType != BorderStyle.None || borders.Right.IsChanged ? borders.Right : styleBorders.Right;
        WelriTec.Formatting.Border topBorder = borders.Top.BorderType != BorderStyle.None || borders.Top.IsChanged ? borders.Top : styleBorders.Top;
        WelriTec.Formatting.Border bottomBorder = borders.Bottom.BorderType != BorderStyle.None || borders.Bottom.IsChanged ? borders.Bottom : styleBorders.Bottom;
        WelriTec.Formatting.Border horizontalBorder = borders.Horizontal.BorderType != BorderStyle.None || borders.Horizontal.IsChanged ? borders.Horizontal : styleBorders.Horizontal;

        // If no side resolves to a visible border, nothing is drawn, but the clip set above is
        // still undone below.
        bool hasBorder = leftBorder.BorderType != BorderStyle.None
            || rightBorder.BorderType != BorderStyle.None
            || topBorder.BorderType != BorderStyle.None
            || bottomBorder.BorderType != BorderStyle.None
            || horizontalBorder.BorderType != BorderStyle.None;

        if (hasBorder)
        {
            RectangleF bounds = layoutNode.Bounds();
            bool drawBottom = true;
            bool drawTop = true;
            SpacingMetrics spacing = (layoutNode.Owner().GetLayoutInfo() as LayoutInfo).__ne29c9c180c6279b0b02abd6a();

            // When the first child starts further left than the node, for example because of a
            // hanging indent, the box is widened leftwards to cover it while its right edge stays
            // put.
            if (layoutNode.Children().Count >= 1 && layoutNode.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph)
            {
                RectangleF firstBounds = layoutNode.Children().ItemAt(0).Bounds();
                if (firstBounds.X < bounds.X)
                {
                    float boundsX = bounds.X;
                    firstBounds = layoutNode.Children().ItemAt(0).Bounds();
                    float offset = boundsX - firstBounds.X;
                    bounds = new RectangleF(new PointF(bounds.X - offset, bounds.Y), new SizeF(bounds.Width + offset, bounds.Height));
                }
            }

            // Indents are taken off the width only, so the right edge moves inwards by both
            // indents.
            bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
            float rightEdge = bounds.Right;

            // Outside tables, in a single-column section, the right edge is pinned to the page's
            // right margin minus the right indent. Multi-column sections keep the laid-out width.
            if (!paragraph.IsInCell)
            {
                WelriTec.Section ownerSection = paragraph.GetOwnerSection();
                if (ownerSection != null && ownerSection.Columns.Count <= 1)
                {
                    _ = ownerSection.PageSetup.ClientWidth;
                    SizeF pageSize = ownerSection.PageSetup.PageSize;
                    rightEdge = pageSize.Width - ownerSection.PageSetup.Margins.Right - format.RightIndent;
                }
            }
            else
            {
                WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
                if (cell != null)
                {
                    WelriTec.TableRow row = cell.OwnerRow;
                    WelriTec.Table table = row.OwnerTable;
                    RectangleF cellBounds = cell.Bounds;
                    float cellLeft = cellBounds.Left;
                    float cellWidth = cell.LayoutWidth;
                    float rightPadding = 0f;

                    // A row spacing of -1 means unset, and the table's spacing is used instead.
                    // Negative or NaN spacing counts as zero.
                    float cellSpacing = row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f
                        ? row.RowFormat.CellSpacingEx
                        : table.TableFormat.CellSpacingEx;
                    if (!(cellSpacing > 0f))
                    {
                        cellSpacing = 0f;
                    }

                    // Right padding is chosen in this order: the cell's own padding, then the
                    // row's, then the table's. If only default paddings are found, 5.4 points is
                    // used. If none of these apply, the padding stays 0.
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

                    rightEdge = cellLeft + cellWidth - cellSpacing - rightPadding - format.RightIndent;
                }
            }

            // The width is compared at two decimals, so rounding noise alone never resizes the
            // box.
            if (Math.Round(bounds.Right, 2) != Math.Round(rightEdge, 2))
            {
                bounds.Width = rightEdge - bounds.X;
            }

            float layoutTop = emg(layoutNode);
            // The top moves to the layout top only when it differs both from the box top and from
            // the box top plus the before-spacing metric. Moving it up grows the height, so the
            // bottom stays where it was.
            if (FloatComparer.cnf(layoutTop, bounds.Top, 0.005f) != 0
                && FloatComparer.cnf((float)(bounds.Top + spacing.ipt()), layoutTop, 0.005f) != 0)
            {
                float shift = bounds.Y - layoutTop;
                bounds.Y = layoutTop;
                bounds.Height += shift;
            }

            // Frames take the size of their content.
            if (format.IsFrame && layoutNode.Children().Count > 0 && layoutNode.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph)
            {
                RectangleF firstBounds = layoutNode.Children().ItemAt(0).Bounds();
                // A frame is as wide as its first line and as tall as all of its lines. Its width
                // is fixed by an exact rule, or under an at-least rule grows to the widest line.
                // Indents are then taken off the width.
                float frameWidth = firstBounds.Right - bounds.X;
                firstBounds = layoutNode.Children().ItemAt(0).Bounds();
                SizeF frameSize = new SizeF(frameWidth, firstBounds.Height);
                if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
                {
                    frameSize.Width = format.FrameWidthEx;
                }

                int count = layoutNode.Children().Count;
                for (int i = 1; i < count; i++)
                {
                    RectangleF childBounds = layoutNode.Children().ItemAt(i).Bounds();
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

            ParagraphLayoutInfo layoutFormat = layoutNode.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
            // A non-zero value here sets the left edge, and the width grows by the distance moved,
            // so the right edge stays fixed.
            if (layoutFormat != null && layoutFormat.pcm() != 0f)
            {
                float pageLeft = layoutFormat.pcm();
                float offset = bounds.X - pageLeft;
                bounds.X -= offset;
                bounds.Width += offset;
            }

            if (leftBorder != null)
            {
                // The side padding is the border spacing plus 1.4 points, minus 0.6 of the line
                // width. Example: Space 4 with a 1-point line moves the edge out by 4 + 1.4 - 0.6
                // = 4.8.
                float leftSpace = leftBorder.Space + (1.4f - leftBorder.LineWidth * 0.6f);
                bounds.X -= leftSpace;
                bounds.Width += leftSpace;
            }
            if (rightBorder != null)
            {
                float rightSpace = rightBorder.Space + (1.4f - rightBorder.LineWidth * 0.6f);
                bounds.Width += rightSpace;
            }

            // Next paragraph: merge borders when they match.
            IDocumentObject nextObject = paragraph.NextSibling;
            // A paragraph that is last inside a content control has no sibling of its own. Its
            // neighbour is the element after the control in the control's container, or null at
            // the end.
            if (!(nextObject is WelriTec.Documents.Paragraph)
                && paragraph.Owner is SDTContent
                && paragraph.Owner.Owner is StructureDocumentTag)
            {
                ICompositeObject container = paragraph.Owner.Owner.Owner as ICompositeObject;
                int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
                nextObject = index >= 0 && index <= container.ChildObjects.Count - 2 ? container.ChildObjects[index + 1] : null;
            }
            // A following content control is entered, and its first child is the candidate for
            // merging.
            if (nextObject is StructureDocumentTag)
            {
                nextObject = (nextObject as StructureDocumentTag).ChildObjects.FirstItem;
            }
            if (nextObject is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph nextParagraph = nextObject as WelriTec.Documents.Paragraph;
                WelriTec.Formatting.ParagraphFormat nextFormat = nextParagraph.GetEffectiveFormat();

                WelriTec.Documents.Borders nextMergeBorders;
                // There are two border sets. The NoBorder test selects the set used for merging,
                // and the NoBorderEx test selects the set used later for the horizontal separator.
                if (!nextParagraph.Format.Borders.NoBorder)
                {
                    nextMergeBorders = nextParagraph.Format.Borders;
                }
                else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null)
                {
                    nextMergeBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
                }
                else
                {
                    nextMergeBorders = null;
                }

#if WELRITEC_UNSETTLED_NOBORDEREX // Borders.NoBorderEx is held nowhere (read by FontResolver.17.3:218, ParagraphLayouter.21:273, WelriTec/BackgroundRenderer:233, all at this statement; no body, no hashed twin)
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
#endif

                // Borders are merged only when both format comparisons pass and the next paragraph
                // is not an empty section-end mark.
                if (nextMergeBorders != null
                    && !nextMergeBorders.NoBorder
                    && ownFormat.ajex(nextFormat)
                    && ownFormat.ajff(nextFormat)
                    && (!nextParagraph.SectionEndMark || !string.IsNullOrEmpty(nextParagraph.Text)))
                {
                    // The bottom is shared when the next paragraph's visible top matches this
                    // bottom, or when both its top and bottom equal this paragraph's.
                    bool sharesBorder = nextMergeBorders.Top.BorderType != BorderStyle.None && elx(nextMergeBorders.Top, bottomBorder);
                    if (!sharesBorder)
                    {
                        sharesBorder = elx(nextMergeBorders.Bottom, bottomBorder) && elx(nextMergeBorders.Top, topBorder);
                    }
                    if (sharesBorder)
                    {
                        drawBottom = false;
                    }
                }

                // With an open bottom, the after spacing is added to the box so that it meets the
                // next box. This is skipped under contextual spacing between paragraphs of the
                // same style, because that spacing is suppressed there.
                if (!drawBottom && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    bounds.Height += format.AfterSpacing;
                    bounds.Height += (float)spacing.ipx();
                }
            }

            // Previous paragraph: merge borders when they match.
            IDocumentObject previousObject = paragraph.PreviousSibling;
            // This mirrors the lookup of the next paragraph. Here the element before the control
            // is used, and index 0 gives null.
            if (!(previousObject is WelriTec.Documents.Paragraph)
                && paragraph.Owner is SDTContent
                && paragraph.Owner.Owner is StructureDocumentTag)
            {
                ICompositeObject container = paragraph.Owner.Owner.Owner as ICompositeObject;
                int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
                previousObject = index >= 1 && index <= container.ChildObjects.Count - 1 ? container.ChildObjects[index - 1] : null;
            }
            if (previousObject is StructureDocumentTag)
            {
                previousObject = (previousObject as StructureDocumentTag).ChildObjects.LastItem;
            }
            if (previousObject is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph previousParagraph = previousObject as WelriTec.Documents.Paragraph;
                WelriTec.Formatting.ParagraphFormat previousFormat = previousParagraph.GetEffectiveFormat();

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

                if (previousBorders != null
                    && !previousBorders.NoBorder
                    && ownFormat.ajex(previousFormat)
                    && ownFormat.ajff(previousFormat))
                {
                    bool sharesBorder = previousBorders.Bottom.BorderType != BorderStyle.None && elx(previousBorders.Bottom, topBorder);
                    if (!sharesBorder)
                    {
                        sharesBorder = elx(previousBorders.Bottom, bottomBorder) && elx(previousBorders.Top, topBorder);
                    }
                    if (sharesBorder)
                    {
                        drawTop = false;
                    }
                }

                // With an open top, the box grows upwards by the before spacing and the spacing
                // metric, so that it meets the previous box.
                if (!drawTop && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name))
                {
                    bounds.Y -= format.BeforeSpacing;
                    bounds.Height += format.BeforeSpacing;
                    bounds.Y -= (float)spacing.ipt();
                    bounds.Height += (float)spacing.ipt();
                }
            }

            float leftWidth = leftBorder.LineWidth;
            float rightWidth = rightBorder.LineWidth;
            float topWidth = topBorder.LineWidth;
            float bottomWidth = bottomBorder.LineWidth;
            // When the bottom border is drawn, the box bottom is pulled up by the line width so
            // the line sits inside the box. The side lines end at this point.
            float bottomY = drawBottom ? bounds.Bottom - bottomWidth : bounds.Bottom;
            float horizontalWidth = horizontalBorder.LineWidth;
            bool bottomDrawn = false;

            if (leftBorder.BorderType != BorderStyle.None)
            {
                // Each line is drawn 0.6 of its width outside the edge. The ends are adjusted by
                // half the width difference so that corners meet neighbouring sides of a different
                // thickness.
                DrawBorderLine(leftBorder, new PointF(bounds.Left - leftWidth * 0.6f, bounds.Top + (leftWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(bounds.Left - leftWidth * 0.6f, bottomY - (leftWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }

            if (topBorder.BorderType != BorderStyle.None && drawTop)
            {
                DrawBorderLine(topBorder, new PointF(bounds.Left + (topWidth - leftWidth) / 2f, bounds.Top - topWidth * 0.6f), new PointF(bounds.Right - (topWidth - rightWidth) / 2f, bounds.Top - topWidth * 0.6f));
            }

            if (rightBorder.BorderType != BorderStyle.None)
            {
                // The shadow is drawn first, in black, one line width further out, so that the
                // real border is painted over any overlap.
                if (rightBorder.Shadow)
                {
                    DrawBorderLine(rightBorder, new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Top - (rightWidth - topWidth) / 2f - topWidth * 0.6f + topWidth), new PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Bottom + (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f + bottomWidth), Color.Black);
                }
                DrawBorderLine(rightBorder, new PointF(bounds.Right + rightWidth * 0.6f, bounds.Top + (rightWidth - topWidth) / 2f - topWidth * 0.6f), new PointF(bounds.Right + rightWidth * 0.6f, bottomY - (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }

            if (bottomBorder.BorderType != BorderStyle.None && drawBottom)
            {
                if (bottomBorder.Shadow)
                {
                    DrawBorderLine(bottomBorder, new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth), new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth), Color.Black);
                }
                DrawBorderLine(bottomBorder, new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + bottomWidth * 0.6f), new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + bottomWidth * 0.6f));
                bottomDrawn = true;
            }

            // The horizontal border separates this paragraph from a bordered next one.
#if WELRITEC_UNSETTLED_NOBORDEREX // Borders.NoBorderEx is held nowhere (twins ParagraphLayouter.21:444, WelriTec/BackgroundRenderer:360 name it the same; no body)
            if (!bottomDrawn
                && paragraph.NextSibling is WelriTec.Documents.Paragraph
                && nextBorders != null
                && !nextBorders.NoBorderEx
                && horizontalBorder.BorderType != BorderStyle.None)
            {
                DrawBorderLine(horizontalBorder, new PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + horizontalWidth * 0.6f), new PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + horizontalWidth * 0.6f));
            }
#else
            if (!bottomDrawn
                && paragraph.NextSibling is WelriTec.Documents.Paragraph
                && horizontalBorder.BorderType != BorderStyle.None)
            {
                throw new NotSupportedException("Drawing the border between paragraphs is not supported.");
            }
#endif
        }

        if (alignBordersAndEdges)
        {
            if (!GetUsePsConversion())
            {
                // State is restored only if it was saved. In the other output path, the two calls
                // undo the save and clip made above.
                if (graphicsState != null)
                {
                    eml().ResetClip();
                    eml().Restore(graphicsState);
                }
            }
            else
            {
                GetPsRenderer().ResetClip();
                GetPsRenderer().RestoreState();
            }
        }
    }
}
