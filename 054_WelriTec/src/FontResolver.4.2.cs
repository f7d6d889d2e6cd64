/*
 * Computes the rectangle that encloses a laid-out paragraph for its borders and shading, and
 * reports whether its top and bottom borders should be drawn. The method starts from the layout
 * item's box and adjusts it in a fixed order. It trims indents, snaps the right edge to the cell
 * or page, aligns the top with the content bottom, sizes frames from their lines, clips to the
 * next column, and widens for border spacing. It then merges with bordered or shaded neighbours
 * and finally aligns the left edge with the paragraph layout's text start. Each step reads the
 * bound left by the previous one, so reordering them changes the result.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Both out flags are cleared only when a neighbouring paragraph carries a matching border, so
    /// callers can skip drawing a shared edge twice.
    /// </summary>
    private RectangleF GetParagraphBounds(Paragraph paragraph, LayoutItem layoutItem, out bool drawBottomBorder, out bool drawTopBorder)
    {
        drawBottomBorder = true;
        drawTopBorder = true;
        ParagraphFormat ownFormat = paragraph.Format;
        ParagraphFormat effectiveFormat = paragraph.GetEffectiveFormat();
        Borders ownBorders = ownFormat.Borders;
        Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
        // A paragraph's own border wins if it has a style or was explicitly changed (even to
        // None); otherwise the paragraph style's border is used.
        Border leftBorder = (ownBorders.Left.BorderType != BorderStyle.None || ownBorders.Left.IsChanged) ? ownBorders.Left : styleBorders.Left;
        Border rightBorder = (ownBorders.Right.BorderType != BorderStyle.None || ownBorders.Right.IsChanged) ? ownBorders.Right : styleBorders.Right;
        Border topBorder = (ownBorders.Top.BorderType != BorderStyle.None || ownBorders.Top.IsChanged) ? ownBorders.Top : styleBorders.Top;
        Border bottomBorder = (ownBorders.Bottom.BorderType != BorderStyle.None || ownBorders.Bottom.IsChanged) ? ownBorders.Bottom : styleBorders.Bottom;
        RectangleF bound = layoutItem.Box;
        // These margins are used later, when the top is compared with the content bottom and when
        // the bottom is extended into a bordered or shaded next paragraph.
        ShapeBounds margins = layoutItem.Owner.GetLayoutInfo().GetMargins();

        // When the only child line starts left of the box, the box is widened leftward and keeps
        // its right edge: box X 50, child X 40 gives offset 10, so X becomes 40 and width grows by
        // 10.
        if (layoutItem.Children.Count == 1 && layoutItem.Children.GetItem(0).Owner is Paragraph)
        {
            RectangleF childBox = layoutItem.Children.GetItem(0).Box;
            if (childBox.X < bound.X)
            {
                float offset = bound.X - layoutItem.Children.GetItem(0).Box.X;
                bound = new RectangleF(new PointF(bound.X - offset, bound.Y),
                    new SizeF(bound.Width + offset, bound.Height));
            }
        }

        // X stays put, so only the right edge moves inward by both indents.
        bound.Width = bound.Width - ownFormat.LeftIndent - ownFormat.RightIndent;
        float rightEdge = bound.Right;
        // The right edge is recomputed from the cell or page, and it replaces the box's right edge
        // when the two differ (see below).
        if (paragraph.IsInCell)
        {
            TableCell ownerTableCell = paragraph.Owner as TableCell;
            TableRow ownerTableRow = ownerTableCell.OwnerRow;
            Table ownerTable = ownerTableRow.OwnerTable;
            if (ownerTableCell != null)
            {
                float cellLeft = ownerTableCell.Bounds.Left;
                float cellWidth = ownerTableCell.LayoutWidth;
                float rightPadding = 0f;
                float cellSpacingEx;
                // A row value of -1 means the row sets no spacing, so the table's value is used
                // instead.
                if (ownerTableRow.RowFormat != null && ownerTableRow.RowFormat.CellSpacingEx != -1f)
                {
                    cellSpacingEx = ownerTableRow.RowFormat.CellSpacingEx;
                }
                else
                {
                    cellSpacingEx = ownerTable.TableFormat.CellSpacingEx;
                }

                // Negative or NaN spacing is treated as zero; the negated comparison catches NaN
                // too.
                if (!(cellSpacingEx > 0f))
                {
                    cellSpacingEx = 0f;
                }

                // Padding cascade: the cell's own, then the row's if not empty, then the table's
                // if not empty, then 5.4 when both are default; otherwise it stays 0.
                if (!ownerTableCell.CellFormat.SamePaddingsAsTable)
                {
                    rightPadding = ownerTableCell.CellFormat.Paddings.Right;
                }
                else if (!ownerTableRow.RowFormat.Paddings.IsEmpty)
                {
                    rightPadding = ownerTableRow.RowFormat.Paddings.Right;
                }
                else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                {
                    rightPadding = ownerTable.TableFormat.Paddings.Right;
                }
                else if (ownerTableRow.RowFormat.Paddings.IsDefault && ownerTable.TableFormat.Paddings.IsDefault)
                {
                    rightPadding = 5.4f;
                }

                // Example: cell left 100, width 200, spacing 2, padding 5.4, right indent 0 gives
                // a right edge of 292.6.
                rightEdge = cellLeft + cellWidth - cellSpacingEx - rightPadding - ownFormat.RightIndent;
            }
        }
        else
        {
            Section ownerSection;
            if (layoutItem.Root != null && layoutItem.Root.GetSection() != null)
            {
                ownerSection = layoutItem.Root.GetSection() as Section;
            }
            else
            {
                ownerSection = paragraph.FindSection();
            }

            // Multi-column sections keep the box's own right edge; single-column ones use page
            // width minus right margin and indent, e.g. 612 - 72 - 0 = 540.
            if (ownerSection != null && ownerSection.Columns.Count <= 1)
            {
                SizeF pageSize = ownerSection.PageSetup.PageSize;
                rightEdge = pageSize.Width - ownerSection.PageSetup.Margins.Right - ownFormat.RightIndent;
            }
        }

        // Rounding both sides to two decimals keeps float noise from resizing the box; only X
        // stays fixed when the width changes.
        if (Math.Round((double)bound.Right, 2) != Math.Round((double)rightEdge, 2))
        {
            bound.Width = rightEdge - bound.X;
        }

        float contentEdge = ComputeContentBottom(layoutItem);
        // The top moves to the content bottom unless it already sits there or sits exactly one top
        // margin above it (within 0.005).
        if (FloatComparer.Compare(contentEdge, bound.Top, 0.005f) != 0 &&
            FloatComparer.Compare((float)(bound.Top + margins.Top), contentEdge, 0.005f) != 0)
        {
            // Height absorbs the shift so the bottom stays fixed: Y 100, content edge 90 gives Y
            // 90 and height +10.
            float shift = bound.Y - contentEdge;
            bound.Y = contentEdge;
            bound.Height = bound.Height + shift;
        }

        // A framed paragraph is sized from its lines rather than from its layout box; the location
        // is kept.
        if (ownFormat.IsFrame && layoutItem.Children.Count > 0 && layoutItem.Children.GetItem(0).Owner is Paragraph)
        {
            RectangleF firstLineBox = layoutItem.Children.GetItem(0).Box;
            SizeF frameSize = new SizeF(firstLineBox.Right - bound.X, layoutItem.Children.GetItem(0).Box.Height);
            // With Exact the width is fixed once, and later lines only add height; with Auto the
            // widest line's right edge wins.
            if (ownFormat.FrameWidthRule == FrameHeightRule2.Exact)
            {
                frameSize.Width = ownFormat.FrameWidthEx;
            }

            int lineCount = layoutItem.Children.Count;
            for (int lineIndex = 1; lineIndex < lineCount; lineIndex++)
            {
                RectangleF lineBox = layoutItem.Children.GetItem(lineIndex).Box;
                if (ownFormat.FrameWidthRule == FrameHeightRule2.Auto)
                {
                    frameSize.Width = Math.Max(frameSize.Width, lineBox.Right - bound.X);
                }

                frameSize.Height = frameSize.Height + lineBox.Height;
            }

            // Indents are subtracted from the frame width after the line scan, so they apply once
            // to the final width.
            if (ownFormat.LeftIndent != 0f)
            {
                frameSize.Width = frameSize.Width - ownFormat.LeftIndent;
            }

            if (ownFormat.RightIndent != 0f)
            {
                frameSize.Width = frameSize.Width - ownFormat.RightIndent;
            }

            bound = new RectangleF(bound.Location, frameSize);
        }

        // In multi-column layout the box is cut so its bottom does not pass the top of the root's
        // second item.
        if (layoutItem.Root != null &&
            layoutItem.Root.GetMode() == LayoutMode.MultiColumn &&
            layoutItem.Root.GetItems().Count > 2 &&
            !paragraph.IsSpecialLayout() &&
            bound.Bottom > layoutItem.Root.GetItems().GetItem(1).Box.Top)
        {
            float overflow = bound.Bottom - layoutItem.Root.GetItems().GetItem(1).Box.Top;
            bound = new RectangleF(bound.Location, new SizeF(bound.Width, bound.Height - overflow));
        }

        if (leftBorder != null)
        {
            // Extra gap is 1.4 minus 0.6 times the line width, floored at 0: width 1 gives 0.8,
            // width 3 gives 0. Border space is added on top of it.
            float leftBorderSpace = 1.4f - leftBorder.LineWidth * 0.6f;
            leftBorderSpace = (leftBorderSpace > 0f) ? leftBorderSpace : 0f;
            float leftOffset = leftBorder.Space + leftBorderSpace;
            bound.X = bound.X - leftOffset;
            bound.Width = bound.Width + leftOffset;
        }

        if (rightBorder != null)
        {
            float rightBorderSpace = 1.4f - rightBorder.LineWidth * 0.6f;
            rightBorderSpace = (rightBorderSpace > 0f) ? rightBorderSpace : 0f;
            float rightOffset = rightBorder.Space + rightBorderSpace;
            // The right side only grows the width, because X is the left edge.
            bound.Width = bound.Width + rightOffset;
        }

        Paragraph nextParagraph = paragraph.NextSibling as Paragraph;
        if (nextParagraph != null)
        {
            ParagraphFormat nextFormat = nextParagraph.GetEffectiveFormat();
            Borders nextBorders;
            // The neighbour's borders come from its own format unless that has none, then from its
            // style, if it has one.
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
                // Borders merge only for paragraphs with equal indents and frame, and not when the
                // next paragraph is an empty section-end mark.
                if (effectiveFormat.HasSameIndents(nextFormat) &&
                    effectiveFormat.HasSameFrame(nextFormat) &&
                    (!nextParagraph.SectionEndMark || !nextParagraph.IsEmptyParagraph))
                {
                    // The bottom border is dropped when the next top border is set and equal to
                    // ours, or when both of its borders match ours pair by pair.
                    if ((nextBorders.Top.BorderType != BorderStyle.None && BordersEqual(nextBorders.Top, bottomBorder)) ||
                        (BordersEqual(nextBorders.Bottom, bottomBorder) && BordersEqual(nextBorders.Top, topBorder)))
                    {
                        drawBottomBorder = false;
                    }
                }

                // With the border shared, the box grows down through the after-spacing and bottom
                // margin so the two boxes meet. Contextual spacing between paragraphs of the same
                // style name prevents this.
                if (!drawBottomBorder &&
                    (!ownFormat.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    bound.Height = bound.Height + (ownFormat.AfterSpacing + (float)margins.Bottom);
                }
            }
            else if (effectiveFormat.HasSameIndents(nextFormat) && effectiveFormat.HasSameFrame(nextFormat))
            {
                Color nextBackColor = nextParagraph.Format.BackColor;
                bool nextShaded;
                if (!nextBackColor.IsEmpty)
                {
                    // An explicit back color counts as shading unless its ARGB is -1, which is
                    // opaque white; without one, any non-empty style back color counts.
                    nextShaded = nextBackColor.ToArgb() != -1;
                }
                else
                {
                    nextShaded = nextParagraph.ParaStyle != null &&
                                 !nextParagraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty;
                }

                // Unlike the bordered case, the bottom flag is untouched here; only the box grows
                // so the shading runs into the next paragraph.
                if (nextShaded &&
                    (!ownFormat.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name))
                {
                    bound.Height = bound.Height + (ownFormat.AfterSpacing + (float)margins.Bottom);
                }
            }
        }

        Paragraph previousParagraph = paragraph.PreviousSibling as Paragraph;
        if (previousParagraph != null)
        {
            ParagraphFormat previousFormat = previousParagraph.GetEffectiveFormat();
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

            if (previousBorders != null && !previousBorders.NoBorder)
            {
                // The indent and frame checks guard only the first alternative; a previous
                // paragraph whose bottom and top borders both match ours suppresses our top border
                // regardless.
                if ((effectiveFormat.HasSameIndents(previousFormat) &&
                     effectiveFormat.HasSameFrame(previousFormat) &&
                     previousBorders.Bottom.BorderType != BorderStyle.None &&
                     BordersEqual(previousBorders.Bottom, topBorder)) ||
                    (BordersEqual(previousBorders.Bottom, bottomBorder) && BordersEqual(previousBorders.Top, topBorder)))
                {
                    drawTopBorder = false;
                }

                if (!drawTopBorder &&
                    (!ownFormat.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name))
                {
                    // The top grows up through the before-spacing while the bottom stays fixed.
                    bound.Y = bound.Y - ownFormat.BeforeSpacing;
                    bound.Height = bound.Height + ownFormat.BeforeSpacing;
                }
            }
            else if (effectiveFormat.HasSameIndents(previousFormat) && effectiveFormat.HasSameFrame(previousFormat))
            {
                Color previousBackColor = previousParagraph.Format.BackColor;
                bool previousShaded;
                if (!previousBackColor.IsEmpty)
                {
                    previousShaded = previousBackColor.ToArgb() != -1;
                }
                else
                {
                    previousShaded = previousParagraph.ParaStyle != null &&
                                     !previousParagraph.ParaStyle.ParagraphFormat.BackColor.IsEmpty;
                }

                if (previousShaded &&
                    (!ownFormat.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name))
                {
                    // Only the part of before-spacing beyond the previous after-spacing is added:
                    // 12 before and 8 after extend the top by 4; when before does not exceed
                    // after, nothing is added.
                    float spacingOverlap = (ownFormat.BeforeSpacing > previousParagraph.Format.AfterSpacing)
                        ? ownFormat.BeforeSpacing - previousParagraph.Format.AfterSpacing
                        : 0f;
                    bound.Y = bound.Y - spacingOverlap;
                    bound.Height = bound.Height + spacingOverlap;
                }
            }
        }

        float layoutOffset = 0f;
        // This call runs before the text-left check, which reads the layout info of the item's
        // owner.
        LayoutParagraphBounds(paragraph, layoutItem, ref layoutOffset);
        ParagraphLayout paragraphLayout = layoutItem.Owner.GetLayoutInfo() as ParagraphLayout;
        if (paragraphLayout != null && paragraphLayout.GetTextLeft() != 0f)
        {
            // X moves to the text start and width grows by the same shift, so the right edge
            // holds: X 80, text left 72 gives shift 8, X 72 and width +8.
            float textLeft = paragraphLayout.GetTextLeft();
            float shift = bound.X - textLeft;
            bound.X = bound.X - shift;
            bound.Width = bound.Width + shift;
        }

        return bound;
    }
}
