/*
 * Lays out one line box and adjusts its position. LayoutBlock places each visible child vertically
 * using its alignment offset and baseline shift. For at-least spacing, or for lines with raised or
 * lowered runs, it then grows the box height to fit those shifts, rounding up to the section's
 * line grid when snapping applies. CenterVertically and ApplyOffset move the box along x by an
 * offset plus the width freed by MeasureContent. MeasureContent trims trailing spaces from the
 * last text children and shrinks their bounds to match.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class LayoutBox3 : IDisposable
{
    /// <summary>
    /// Returns false on every path. Its work is done through side effects on child positions, the
    /// padding of Spacing and metrics, and the box bounds.
    /// </summary>
    public bool LayoutBlock(TextMeasurer2 measurer)
    {
        LineSpacingRule ruleType = LineSpacingRule.Multiple;
        bool snapToGrid = false;
        float gridPitch = 0f;
        float minimumHeight = 0f;
        // float.MaxValue means no child of that kind was seen. Math.Min replaces it in the loop,
        // and the check before MoveChildren skips the move if it was never replaced.
        float shiftedTop = float.MaxValue;
        float plainTop = float.MaxValue;
        float maxRaise = 0f;
        float maxLower = 0f;
        bool hasRaised = false;
        bool hasLowered = false;
        bool hasPlain = false;
        bool hasInlineObject = false;
        bool hasLoweredObject = false;
        float maxObjectLower = 0f;
        double ascent;
        double descent;
        double lineHeight;
        // Of the three extents, only lineHeight is read below.
        ComputeExtents(measurer, out ascent, out descent, out lineHeight);

        Spacing metrics = Metrics();
        // When the line height is more than 1.2 times the total margin, for example 30 against 20,
        // the start margin becomes the full line height.
        if (lineHeight / Metrics().GetTotalMargin() > 1.2f)
            metrics.SetStartMargin(lineHeight);

        Paragraph paragraph = null;
        // The paragraph is either the container itself or the owner of a layout container. For any
        // other container it stays null, and the defaults apply: Multiple spacing, no minimum
        // height and no grid.
        if (Container() is Paragraph)
            paragraph = Container() as Paragraph;
        else if (Container() is LayoutContainer)
            paragraph = (Container() as LayoutContainer).GetOwnerParagraph() as Paragraph;

        if (paragraph != null)
        {
            ParagraphLayoutBox format = Container().GetFormat() as ParagraphLayoutBox;
            ruleType = format.GetLineSpacingRule();
            // Math.Abs makes a negative spacing value act as a positive minimum height.
            minimumHeight = Math.Abs(format.GetLineSpacing());
            if (format.GetSnapToGrid())
            {
                Section section = paragraph.GetSection();
                // Snapping needs both the paragraph flag and a line-based section grid; NoGrid and
                // SnapToChars leave it off.
                if (section != null
                    && section.PageSetup.PitchType != GridPitchType.NoGrid
                    && section.PageSetup.PitchType != GridPitchType.SnapToChars)
                {
                    snapToGrid = true;
                    gridPitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                }
            }
        }

        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBox3 child = Children()[i];
            // Hidden children are neither moved nor counted toward the shift flags or top
            // positions.
            if (child == null || child.Container().GetFormat().IsHidden())
                continue;

            double offset = GetAlignmentOffset(paragraph, metrics, measurer, child);
            float shift = 0f;
            if (child.Container() is ParagraphBase)
            {
                if (child.Container().GetFormat().IsInlineObject())
                    hasInlineObject = true;
                FontMetrics font = ((CharacterStyle2)(child.Container() as ParagraphBase).CharacterFormat).GetFontMetrics() as FontMetrics;
                // A positive shift is raised text and a negative one is lowered. Lowered inline
                // objects are tracked apart from lowered text because their depth is reduced and
                // merged separately later.
                shift = font.GetBaselineShift();
                if (shift == 0f)
                {
                    hasPlain = true;
                }
                else if (shift > 0f)
                {
                    hasRaised = true;
                    maxRaise = Math.Max(maxRaise, shift);
                }
                else if (!child.Container().GetFormat().IsInlineObject())
                {
                    hasLowered = true;
                    maxLower = Math.Min(maxLower, shift);
                }
                else
                {
                    hasLoweredObject = true;
                    maxObjectLower = Math.Min(maxObjectLower, shift);
                }
                // Subtracting the shift moves raised children up and lowered children down. For
                // example, an offset of 10 with a shift of 3 gives 7.
                offset -= shift;
            }

            child.OffsetBy(0.0, offset, true);
            // Tops are read after the move, so they include both the alignment offset and the
            // shift.
            float top = child.Bounds().Top;
            if (shift == 0f)
                plainTop = Math.Min(plainTop, top);
            else
                shiftedTop = Math.Min(shiftedTop, top);
        }

        // True when every visible ParagraphBase child has zero shift, or when there are none.
        bool plainOnly = !hasRaised && !hasLowered && !hasLoweredObject;

        // Multiple spacing with only plain children keeps the height it already has.
        if (ruleType == LineSpacingRule.AtLeast || (ruleType == LineSpacingRule.Multiple && !plainOnly))
        {
            // Only the AtLeast rule can reach here with plainOnly set.
            if (plainOnly)
            {
                // Starting from the box's own bottom means the height can only grow here, and
                // never below minimumHeight.
                float bottom = bounds.Bottom;
                for (int j = 0; j < Children().Count; j++)
                {
                    if (Children()[j].Container() == null || Children()[j].Container().GetFormat().IsHidden())
                        continue;
                    if (bottom < Children()[j].Bounds().Bottom)
                        bottom = Children()[j].Bounds().Bottom;
                }
                float height = bottom - bounds.Top;
                height = Math.Max(height, minimumHeight);
                bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
            }
            else
            {
                // A MeasuredHeight of 0 falls back to the current bounds height.
                float baseHeight = MeasuredHeight() == 0f ? bounds.Height : MeasuredHeight();
                Spacing.SetStartPadding((double)maxRaise);
                Spacing.SetEndPadding((double)Math.Abs(maxLower));
                metrics.SetStartPadding((double)maxRaise);
                metrics.SetEndPadding((double)Math.Abs(maxLower));

                // Moves all children so the topmost one sits at bounds.Top. For example, a top at
                // 95 with the box top at 100 moves them down by 5.
                float firstTop = Math.Min(plainTop, shiftedTop);
                if (firstTop != float.MaxValue && firstTop != bounds.Top)
                    MoveChildren(0.0, (double)(bounds.Top - firstTop), true);

                float raise = maxRaise;
                float lower = Math.Abs(maxLower);
                float objectLower = Math.Abs(maxObjectLower);
                // On a raised-only line the end margin already covers part of the raise, so the
                // raise is reduced by it and clamped at zero. A lowered-only line is treated the
                // same way with the start margin. Lines that contain plain text keep the full
                // amounts.
                if (hasRaised && !hasLowered && !hasPlain)
                {
                    raise -= (float)Metrics().GetEndMargin();
                    if (raise < 0f)
                        raise = 0f;
                }
                else if (!hasRaised && hasLowered && !hasPlain)
                {
                    lower -= (float)Metrics().GetStartMargin();
                    if (lower < 0f)
                        lower = 0f;
                }
                if (hasLoweredObject)
                {
                    // Object depth is reduced by the start margin, and then the larger of text
                    // lowering and object lowering is used.
                    objectLower -= (float)Metrics().GetStartMargin();
                    if (objectLower < 0f)
                        objectLower = 0f;
                    lower = Math.Max(lower, objectLower);
                }

                // The total space added for shifts; for example, a raise of 3 and a lower of 2
                // give 5.
                float extra = raise + lower;
                if (extra < 0f)
                    extra = 0f;

                switch (ruleType)
                {
                    case LineSpacingRule.AtLeast:
                        if (snapToGrid)
                        {
                            // Both heights are rounded to two decimals, so float noise under 0.01
                            // does not trigger growth.
                            float oldHeight = (float)Math.Round((double)bounds.Height, 2);
                            float topMargin = (float)metrics.GetTopMargin();
                            float newHeight = (float)Math.Round((double)(topMargin + extra), 2);
                            if (newHeight - oldHeight > 0.01)
                            {
                                // Rounds up to the next multiple of the pitch. For example, 20
                                // with a pitch of 15.6 leaves about 4.4, so about 11.2 is added to
                                // give about 31.2.
                                if (newHeight % gridPitch != 0f)
                                {
                                    newHeight += gridPitch - newHeight % gridPitch;
                                }
                                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, newHeight));
                            }
                        }
                        else
                        {
                            float height = (float)metrics.GetTopMargin() + extra;
                            height = Math.Max(height, minimumHeight);
                            bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, height));
                        }
                        break;
                    case LineSpacingRule.Multiple:
                        if (snapToGrid)
                        {
                            float oldHeight = bounds.Height;
                            float newHeight = (float)metrics.GetTopMargin() + extra;
                            // The computed height is used only when total padding exceeds the
                            // current height. Otherwise the difference is zero and bounds stay
                            // unchanged.
                            if (!(metrics.TotalPadding() > bounds.Height))
                                newHeight = bounds.Height;
                            if (newHeight - oldHeight > 0.01)
                            {
                                if (newHeight % gridPitch != 0f)
                                {
                                    newHeight += gridPitch - newHeight % gridPitch;
                                }
                                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, newHeight));
                            }
                        }
                        else
                        {
                            float height = baseHeight;
                            if (!hasInlineObject)
                            {
                                height += extra;
                            }
                            else
                            {
                                // rest is the part of the base height beyond the line height.
                                float rest = height - (float)lineHeight;
                                float raised = raise + (float)Metrics().GetStartMargin();
                                // If the raise plus the start margin stays under the line height,
                                // only the lowering is added, which gives baseHeight + lower.
                                // Otherwise, with rest 6, start margin 10 and raise 6, the height
                                // is 6 + 10 + extra.
                                if (raised < lineHeight)
                                {
                                    height = (float)lineHeight + rest + lower;
                                }
                                else
                                {
                                    height = rest + (float)Metrics().GetStartMargin();
                                    height += extra;
                                }
                            }
                            bounds = new RectangleF(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, height));
                        }
                        break;
                }
            }
        }

        // Runs on every path, whether or not the height changed.
        UpdateVerticalOffset();
        return false;
    }

    public void CenterVertically(TextMeasurer2 measurer, double offset)
    {
        // Moves the box along x by half of the offset plus the trimmed width. For example, an
        // offset of 40 with 6 trimmed moves it 23.
        offset += MeasureContent(measurer);
        offset /= 2.0;
        OffsetBy(offset, 0.0, true);
    }

    public void ApplyOffset(TextMeasurer2 measurer, double offset)
    {
        // Moves the box along x by the full sum, for example 40 + 6 = 46.
        offset += MeasureContent(measurer);
        OffsetBy(offset, 0.0, true);
    }

    /// <summary>
    /// Returns the total width removed by trimming trailing spaces from the last children.
    /// </summary>
    private double MeasureContent(TextMeasurer2 measurer)
    {
        double totalWidth = 0.0;
        int trimmed = 0;
        // Walks backward from the last child so that only trailing content is trimmed.
        for (int i = Children().Count - 1; i >= 0; i--)
        {
            LayoutBox3 child = Children()[i];
            TextPiece piece = child.Container() as TextPiece;
            if (piece != null && piece.GetText() != null)
            {
                piece.EnsureText();
                int length = piece.GetText().Length;
                // This changes the piece's own text, so a later call finds those spaces already
                // gone.
                piece.SetText(piece.GetText().TrimEnd(' '));
                trimmed = length - piece.GetText().Length;
                if (trimmed > 0)
                {
                    SizeF size = piece.Measure(measurer);
                    totalWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }
                // The scan only continues to the previous child when this piece was all spaces or
                // empty. For example, "ab  " trims 2 and stops, while "   " trims 3 and goes on.
                if (trimmed != length)
                    return totalWidth;
                continue;
            }

            if (child.Container() is ITextShape)
            {
                // Here only the bounds shrink; the range's text is left unchanged.
                TextRange textRange = child.Container() as TextRange;
                string text = textRange.Text;
                trimmed = text.Length - text.TrimEnd(' ').Length;
                if (trimmed > 0)
                {
                    SizeF size = measurer.MeasureString(textRange, textRange.Text.TrimEnd(' '));
                    totalWidth += child.Bounds().Width - size.Width;
                    child.Bounds(new RectangleF(child.Bounds().X, child.Bounds().Y, size.Width, child.Bounds().Height));
                }
                if (trimmed != text.Length)
                    return totalWidth;
                continue;
            }

            DocPicture picture = child.Container() as DocPicture;
            // An inline picture, text box or OLE object counts as content and ends the scan. Other
            // children are passed over.
            if (picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
                return totalWidth;

            TextBox textBox = child.Container() as TextBox;
            if (textBox != null && textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
                return totalWidth;

            DocOleObject oleObject = child.Container() as DocOleObject;
            if (oleObject != null && oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
                return totalWidth;
        }
        // Reached when every child was spaces, empty or skipped.
        return totalWidth;
    }
}
