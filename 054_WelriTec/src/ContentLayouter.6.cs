/*
 * Lays out the children of a content layout within one line and measures trailing blank width at
 * the line's end. LayoutBody moves each child down by a computed line offset minus its character
 * position. It records which children sit raised, lowered or on the baseline, and for AtLeast
 * spacing, or Multiple spacing with shifted children, it regrows pageBounds. When the paragraph's
 * section uses a line grid, that height is rounded to the line pitch, and ArrangeRows runs last.
 * AddHalfOffset and SetOffset add MeasureHeight's trimmed trailing width to a caller's offset and
 * move the layout horizontally by it.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Collections;

internal partial class ContentLayouter : IDisposable
{
    public bool LayoutBody(spr᪽ layoutContext)
    {
        LineSpacingRule spacingRule = LineSpacingRule.Multiple;
        bool result = false;
        bool snapToGrid = false;
        float linePitch = 0f;
        float minHeight = 0f;
        // float.MaxValue marks "no top seen yet"; if every child is skipped both stay at the
        // sentinel and the realignment step below is skipped.
        float shiftedTop = float.MaxValue;
        float baseTop = float.MaxValue;
        // Running extremes start at zero, so maxRaise is never negative and maxLower never
        // positive.
        float maxRaise = 0f;
        float maxLower = 0f;
        bool hasRaised = false;
        bool hasLowered = false;
        bool hasBaseline = false;
        bool hasFlagged = false;
        bool hasFlaggedLowered = false;
        float maxFlaggedLower = 0f;
        Paragraph paragraph = null;

        // A paragraph is found either directly or through ᜁ() of a sprẉ; when neither applies it
        // stays null and the format and grid steps are skipped.
        if (dpj() is Paragraph)
        {
            paragraph = dpj() as Paragraph;
        }
        else if (dpj() is sprẉ)
        {
            paragraph = (dpj() as sprẉ).ᜁ() as Paragraph;
        }

        double contentHeight;
        double contentDepth;
        double lineHeight;
        MeasureContent(layoutContext, out contentHeight, out contentDepth, out lineHeight);

        LineInfo lineInfo = ᜢ();
        LineInfo currentLine;
        // The layout context supplies the line for this paragraph only when the existing line's
        // ᜆ() is not positive.
        if (lineInfo.ᜆ() <= 0d && paragraph != null)
        {
            currentLine = layoutContext.ᜁ(paragraph);
        }
        else
        {
            currentLine = ᜢ();
        }
        // The measured line height replaces the line's value only when it exceeds 1.2 times ᜎ():
        // 15 against 12 gives 1.25 and is stored, while 14 against 12 gives about 1.17 and is not.
        if (lineHeight / ᜢ().ᜎ() > 1.2000000476837158)
        {
            currentLine.ᜂ(lineHeight);
        }

        if (paragraph != null)
        {
            sprἶ format = dpj().ᜁ() as sprἶ;
            spacingRule = format.ᝌ();
            // Math.Abs keeps the minimum height non-negative, whatever the sign of fzx().
            minHeight = Math.Abs(format.fzx());
            if (format.ᜉ())
            {
                Section section = paragraph.ᝎ();
                // Only grid modes other than NoGrid and SnapToChars snap line heights; the pitch
                // is rounded to two decimals so the modulo steps below work on stable values.
                if (section != null && section.PageSetup.PitchType != GridPitchType.NoGrid && section.PageSetup.PitchType != GridPitchType.SnapToChars)
                {
                    snapToGrid = true;
                    linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                }
            }
        }

        for (int index = 0; index < ᜈ().Count; index++)
        {
            ContentLayouter child = ᜈ().ᜀ(index);
            // Skipped children contribute to no flag and to neither top minimum.
            if (child == null || child.dpj().ᜁ().ᜅ())
            {
                continue;
            }
            double offset = ComputeLineOffset(paragraph, currentLine, layoutContext, child);
            float position = 0f;
            // Only ParagraphBase and FieldRun children carry a character position; any other child
            // keeps position 0 and counts toward baseTop.
            if (child.dpj() is ParagraphBase || child.dpj() is FieldRun)
            {
                if (child.dpj().ᜁ().ᜆ())
                {
                    hasFlagged = true;
                }
                ParagraphBase item;
                if (child.dpj() is ParagraphBase)
                {
                    item = child.dpj() as ParagraphBase;
                }
                else
                {
                    item = (child.dpj() as FieldRun).ᜂ() as ParagraphBase;
                }
                sprᲅ characterFormat = ((sprឌ)item.CharacterFormat).ᜀ() as sprᲅ;
                position = characterFormat.ᜋ();
                // The sign of the position picks the category; negative positions go to the
                // flagged group when ᜆ() is true, so they can be clamped separately later.
                if (position == 0f)
                {
                    hasBaseline = true;
                }
                else if (position > 0f)
                {
                    hasRaised = true;
                    maxRaise = Math.Max(maxRaise, position);
                }
                else if (!child.dpj().ᜁ().ᜆ())
                {
                    hasLowered = true;
                    maxLower = Math.Min(maxLower, position);
                }
                else
                {
                    hasFlaggedLowered = true;
                    maxFlaggedLower = Math.Min(maxFlaggedLower, position);
                }
                // Subtracting the position lifts raised text: an offset of 10 with position 3
                // moves the child down by 7, and position -2 moves it down by 12.
                offset -= position;
            }
            // Tops are read after the move so the minimums reflect final positions.
            child.MoveBy(0d, offset, true);
            float top = child.dpg().Top;
            if (position == 0f)
            {
                baseTop = Math.Min(baseTop, top);
            }
            else
            {
                shiftedTop = Math.Min(shiftedTop, top);
            }
        }

        // True when every laid-out child has position 0.
        bool plainOnly = !hasRaised && !hasLowered && !hasFlaggedLowered;
        // AtLeast always recomputes height; Multiple does so only when some child is shifted; any
        // other rule leaves pageBounds unchanged.
        if (spacingRule == LineSpacingRule.AtLeast || (spacingRule == LineSpacingRule.Multiple && !plainOnly))
        {
            if (plainOnly)
            {
                // Starting from the current bottom means the height can only grow to cover the
                // lowest child, and never drops below minHeight.
                float bottom = pageBounds.Bottom;
                for (int index = 0; index < ᜈ().Count; index++)
                {
                    if (ᜈ().ᜀ(index).dpj() == null || ᜈ().ᜀ(index).dpj().ᜁ().ᜅ())
                    {
                        continue;
                    }
                    if (bottom < ᜈ().ᜀ(index).dpg().Bottom)
                    {
                        bottom = ᜈ().ᜀ(index).dpg().Bottom;
                    }
                }
                float height = bottom - pageBounds.Top;
                height = Math.Max(height, minHeight);
                pageBounds = new RectangleF(pageBounds.X, pageBounds.Y, pageBounds.Width, height);
            }
            else
            {
                float availableHeight;
                // A zero from dov() falls back to the current height.
                if (dov() == 0f)
                {
                    availableHeight = pageBounds.Height;
                }
                else
                {
                    availableHeight = dov();
                }
                dns.ᜅ((double)maxRaise);
                dns.ᜃ((double)Math.Abs(maxLower));
                currentLine.ᜅ((double)maxRaise);
                currentLine.ᜃ((double)Math.Abs(maxLower));
                float minTop = Math.Min(baseTop, shiftedTop);
                // Moving every child by Top minus the smallest top brings the highest child flush
                // with the top of pageBounds.
                if (minTop != float.MaxValue && minTop != pageBounds.Top)
                {
                    MoveChildren(0d, (double)(pageBounds.Top - minTop), true);
                }

                float raise = maxRaise;
                float lower = Math.Abs(maxLower);
                float flaggedLower = Math.Abs(maxFlaggedLower);
                if (hasRaised)
                {
                    // With only raised text and nothing on the baseline or lowered, ᜈ() of the
                    // line absorbs part of the rise: raise 6 with ᜈ() 4 leaves 2, and raise 3
                    // clamps to 0.
                    if (!hasLowered && !hasBaseline)
                    {
                        raise -= (float)ᜢ().ᜈ();
                        if (raise < 0f)
                        {
                            raise = 0f;
                        }
                    }
                }
                else if (hasLowered && !hasBaseline)
                {
                    // The same absorption applies to lowered-only text through ᜇ().
                    lower -= (float)ᜢ().ᜇ();
                    if (lower < 0f)
                    {
                        lower = 0f;
                    }
                }
                if (hasFlaggedLowered)
                {
                    flaggedLower -= (float)ᜢ().ᜇ();
                    if (flaggedLower < 0f)
                    {
                        flaggedLower = 0f;
                    }
                    // Flagged and ordinary lowering do not add; the larger of the two is used.
                    lower = Math.Max(lower, flaggedLower);
                }
                // extra is the total space the shifted text needs beyond the line's own height.
                float extra = raise + lower;
                if (extra < 0f)
                {
                    extra = 0f;
                }

                switch (spacingRule)
                {
                    case LineSpacingRule.AtLeast:
                        if (snapToGrid)
                        {
                            // Both heights are rounded to two decimals so float noise under 0.01
                            // does not trigger growth.
                            float current = (float)Math.Round((double)pageBounds.Height, 2);
                            float required = (float)Math.Round((double)((float)currentLine.ᜂ() + extra), 2);
                            if (required - current > 0.01)
                            {
                                // Growth rounds up to the next pitch multiple: required 20 with
                                // pitch 15.6 leaves remainder 4.4 and becomes 31.2.
                                float remainder = required % linePitch;
                                if (remainder != 0f)
                                {
                                    required += linePitch - remainder;
                                }
                                pageBounds = new RectangleF(pageBounds.Location, new SizeF(pageBounds.Width, required));
                            }
                        }
                        else
                        {
                            float height = (float)currentLine.ᜂ() + extra;
                            height = Math.Max(height, minHeight);
                            pageBounds = new RectangleF(new PointF(pageBounds.X, pageBounds.Y), new SizeF(pageBounds.Width, height));
                        }
                        break;
                    case LineSpacingRule.Multiple:
                        if (snapToGrid)
                        {
                            float current = pageBounds.Height;
                            float required = (float)currentLine.ᜂ() + extra;
                            // Unless ᜍ() exceeds the current height, required is reset to it, the
                            // difference is zero, and pageBounds keeps its height.
                            if (!(currentLine.ᜍ() > pageBounds.Height))
                            {
                                required = pageBounds.Height;
                            }
                            if (required - current > 0.01)
                            {
                                float remainder = required % linePitch;
                                // The pitch minus the remainder is always added here, with no
                                // zero-remainder check.
                                required += linePitch - remainder;
                                pageBounds = new RectangleF(pageBounds.Location, new SizeF(pageBounds.Width, required));
                            }
                        }
                        else
                        {
                            float height = availableHeight;
                            if (hasFlagged)
                            {
                                // rest is the part of the available height above the measured line
                                // height.
                                float rest = height - (float)lineHeight;
                                float total = raise + (float)ᜢ().ᜇ();
                                // Example: available 20, lineHeight 14, raise 2, ᜇ() 3, lower 1
                                // gives total 5 < 14, so height is 14 + 6 + 1 = 21.
                                if (total < lineHeight)
                                {
                                    height = (float)lineHeight + rest + lower;
                                }
                                else
                                {
                                    height = rest + (float)ᜢ().ᜇ();
                                    height += extra;
                                }
                            }
                            else
                            {
                                height += extra;
                            }
                            pageBounds = new RectangleF(new PointF(pageBounds.X, pageBounds.Y), new SizeF(pageBounds.Width, height));
                        }
                        break;
                }
            }
        }
        // Rows are arranged only after the final height is set.
        ArrangeRows();
        return result;
    }

    public void AddHalfOffset(spr᪽ layoutContext, double offset)
    {
        // Example: offset 10 plus 4 of trimmed trailing width gives 14, halved to a horizontal
        // move of 7.
        offset += MeasureHeight(layoutContext);
        offset /= 2.0;
        MoveBy(offset, 0.0, true);
    }

    public void SetOffset(spr᪽ layoutContext, double offset)
    {
        // Unlike AddHalfOffset, the whole sum is applied as the horizontal move.
        offset += MeasureHeight(layoutContext);
        MoveBy(offset, 0.0, true);
    }

    /// <summary>
    /// Walks children from the last one backward, adding the width freed by trimming trailing
    /// spaces and narrowing each trimmed child's rectangle. It stops at the first child holding
    /// non-space text or an inline picture, text box or OLE picture. Example: a last run "ab  " 30
    /// wide that measures 22 trimmed adds 8 and returns, because it is not all spaces.
    /// </summary>
    private double MeasureHeight(spr᪽ layoutContext)
    {
        double result = 0.0;
        int count = ᜈ().Count;
        for (int index = count - 1; index >= 0; index--)
        {
            ContentLayouter child = ᜈ().ᜀ(index);
            FieldRun fieldRun = child.dpj() as FieldRun;
            if (fieldRun != null && fieldRun.ᜅ() != null)
            {
                fieldRun.ᜂ();
                int length = fieldRun.ᜅ().Length;
                // The field run's text is replaced by its trimmed value, so its stored text loses
                // the spaces, not just its measured width.
                fieldRun.ᜀ(fieldRun.ᜅ().TrimEnd(new char[1] { ' ' }));
                int trailingSpaces = length - fieldRun.ᜅ().Length;
                if (trailingSpaces > 0)
                {
                    SizeF sizeF = fieldRun.ᜀ(layoutContext);
                    float difference = child.dpg().Width - sizeF.Width;
                    result += difference;
                    child.ᜁ(new RectangleF(child.dpg().X, child.dpg().Y, sizeF.Width, child.dpg().Height));
                }
                // A run made only of spaces lets the walk continue to earlier children.
                if (trailingSpaces != length)
                {
                    return result;
                }
            }
            else if (child.dpj() is sprᷤ)
            {
                // The text itself is left unchanged; only the trimmed string is measured through
                // the layout context.
                TextRange textRange = child.dpj() as TextRange;
                string text = textRange.Text;
                int trailingSpaces = text.Length - text.TrimEnd(new char[1] { ' ' }).Length;
                if (trailingSpaces > 0)
                {
                    SizeF sizeF = layoutContext.ᜀ(textRange, textRange.Text.TrimEnd(new char[1] { ' ' }));
                    float difference = child.dpg().Width - sizeF.Width;
                    result += difference;
                    child.ᜁ(new RectangleF(child.dpg().X, child.dpg().Y, sizeF.Width, child.dpg().Height));
                }
                if (trailingSpaces != text.Length)
                {
                    return result;
                }
            }
            else
            {
                // Inline objects end the walk because they are visible content; objects with other
                // wrapping styles are passed over.
                if (child.dpj() is DocPicture && (child.dpj() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return result;
                }
                if (child.dpj() is TextBox && (child.dpj() as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return result;
                }
                if (child.dpj() is DocOleObject && (child.dpj() as DocOleObject).OlePicture != null && (child.dpj() as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return result;
                }
            }
        }
        return result;
    }
}
