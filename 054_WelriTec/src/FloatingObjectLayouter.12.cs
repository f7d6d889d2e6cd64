/*
 * Computes the height of one layout line of a paragraph and widens the item's Extent to it.
 * MeasureLineHeight reports the paragraph's line spacing rule and amount through its ref
 * parameters. For Exactly, or for AtLeast with a positive amount, the amount is the height.
 * Otherwise the tallest font among the line's children, a bullet format and the paragraph break
 * format gives the height, and IsKeptWithNext children can raise a minimum. A document grid may
 * then round the height to the line pitch.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;

partial class FloatingObjectLayouter : LayoutBase2
{
    private float MeasureLineHeight(LayoutItem item, ref LineSpacingRule lineSpacingRule, ref float lineSpacing)
    {
        float result = 0f;
        float lineHeight = 0f;
        float minHeight = 0f;
        bool hasKeptTaller = false;
        bool foundVisible = false;
        bool emptyIfFieldPending = false;
        Font font = null;
        FontHandle fontHandle = null;
        float textHeight = 0f;
        // Callers see -1 only when an empty section-end paragraph causes an early return;
        // otherwise the layout value overwrites it.
        lineSpacing = -1f;
        TextRange textRange = null;

        Paragraph paragraph;
        // The owner is either the paragraph itself or an ElementWrapper whose crh() result is cast
        // to Paragraph.
        if (item.Owner is Paragraph)
        {
            paragraph = item.Owner as Paragraph;
        }
        else
        {
            paragraph = (item.Owner as ElementWrapper).crh() as Paragraph;
        }

        // An empty paragraph that only marks a section end contributes no height.
        if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
        {
            return 0f;
        }

        // A line holding only a line break seeds the font from the break's text range, so a blank
        // line still gets a height.
        if (item.Children.Count == 1 && item.Children.ivk(0).Owner is Break)
        {
            Break lineBreak = item.Children.ivk(0).Owner as Break;
            if (lineBreak.BreakType == BreakType.LineBreak)
            {
                if (oyg().eic())
                {
                    fontHandle = oyg().emq(lineBreak.TextRange);
                }
                else
                {
                    font = oyg().emj(lineBreak.TextRange);
                }
            }
        }

        ParagraphLayout layout = item.Owner.__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
        lineSpacingRule = layout.pdd();
        lineSpacing = Math.Abs(layout.pdb());

        // AtLeast with a spacing of 0 falls through to font measurement. For example, AtLeast 14
        // gives 14 and no font is measured.
        if (lineSpacingRule == LineSpacingRule.Exactly || (lineSpacingRule == LineSpacingRule.AtLeast && lineSpacing > 0f))
        {
            result = lineSpacing;
        }
        else
        {
            // This loop stops at the first child that has a text range. It measures that child's
            // font as the baseline and records the index, so the next loop does not measure it
            // again.
            int measuredIndex = 0;
            for (int i = 0; i < item.Children.Count; i++)
            {
                DocumentElement2 element = item.Children.ivk(i).Owner;
                string text = string.Empty;
                textRange = ExtractTextRange(element, ref text);
                if (textRange == null)
                {
                    continue;
                }

                // Whitespace-only text in a paragraph whose adnx() is true is measured with the
                // paragraph break format instead of its own.
                CharacterFormat format = string.IsNullOrEmpty(textRange.Text.Trim()) && textRange.OwnerParagraph != null && paragraph.adnx()
                    ? paragraph.BreakCharacterFormat
                    : textRange.CharacterFormat;
                RectangleF bounds = default(RectangleF);
                measuredIndex = i;
                if (oyg().eic())
                {
                    fontHandle = oyg().emn(textRange, format, ref bounds, true);
                }
                else
                {
                    font = oyg().emw(textRange, format, ref bounds, true);
                }

                bool skipField = false;
                if (element is Field)
                {
                    NodeProperties properties = element.__n6b86b273ff34fce19d6b804e() as NodeProperties;
                    // A field without NodeProperties, or whose agog() is true, sets no textHeight.
                    skipField = properties == null || properties.agog();
                }
                if (!skipField && !string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
                {
                    textHeight = item.Children.ivk(i).Box.Height;
                }
                break;
            }

            // Each child with positive height is visited. Text ranges other than the baseline
            // compete by font height. Children without a text range that pass IsKeptWithNext raise
            // minHeight instead.
            for (int i = 0; i < item.Children.Count; i++)
            {
                DocumentElement2 element = item.Children.ivk(i).Owner;
                RectangleF box = item.Children.ivk(i).Box;
                // When no child has positive height and one of them is an IfField,
                // emptyIfFieldPending stays set and the line reports 0 at the end.
                if (box.Height <= 0f)
                {
                    if (element is IfField && !foundVisible)
                    {
                        emptyIfFieldPending = true;
                    }
                    continue;
                }

                string text = string.Empty;
                textRange = ExtractTextRange(element, ref text);
                // Any visible child cancels a pending empty IfField.
                emptyIfFieldPending = false;
                foundVisible = true;

                if (textRange != null && i != measuredIndex && textRange.OwnerParagraph != null)
                {
                    RectangleF bounds = default(RectangleF);
                    float currentHeight = 0f;
                    float candidateHeight = 0f;
                    Font candidateFont = null;
                    FontHandle candidateHandle = null;
                    CharacterFormat format = string.IsNullOrEmpty(textRange.Text.Trim()) && paragraph.adnx()
                        ? paragraph.BreakCharacterFormat
                        : textRange.CharacterFormat;
                    if (oyg().eic())
                    {
                        candidateHandle = oyg().emn(textRange, format, ref bounds, true);
                        if (fontHandle != null)
                        {
                            currentHeight = oyg().emf(fontHandle);
                        }
                        if (candidateHandle != null)
                        {
                            candidateHeight = oyg().emf(candidateHandle);
                        }
                    }
                    else
                    {
                        candidateFont = oyg().emw(textRange, format, ref bounds, true);
                        if (font != null)
                        {
                            currentHeight = oyg().emy(font);
                        }
                        if (candidateFont != null)
                        {
                            candidateHeight = oyg().emy(candidateFont);
                        }
                    }

                    // Because the comparison is strict, a font of equal height keeps the earlier
                    // choice.
                    if ((candidateFont != null || candidateHandle != null) && currentHeight < candidateHeight)
                    {
                        font = candidateFont;
                        fontHandle = candidateHandle;

                        bool skipField = false;
                        if (element is Field)
                        {
                            NodeProperties properties = element.__n6b86b273ff34fce19d6b804e() as NodeProperties;
                            skipField = properties == null || properties.agog();
                        }
                        if (!skipField && !string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
                        {
                            textHeight = box.Height;
                        }
                    }
                }
                else if (textRange == null && IsKeptWithNext(element))
                {
                    float keptHeight = item.Children.ivk(i).Box.Height;
                    if (keptHeight > minHeight)
                    {
                        // minHeight starts at 0, so any kept child with positive height sets this
                        // flag.
                        hasKeptTaller = true;
                    }
                    minHeight = Math.Max(minHeight, keptHeight);
                }
            }

            if (item.Owner is Paragraph)
            {
                DocumentElement2 owner = item.Owner;
                Paragraph listParagraph = owner as Paragraph;
                // The bullet font counts only for a non-empty bulleted list with a level character
                // format and a BoxMetrics whose pcr() is true.
                if (listParagraph.ListFormat != null
                    && listParagraph.ListFormat.ListType == ListType.Bulleted
                    && !listParagraph.ListFormat.IsEmptyList
                    && listParagraph.ListFormat.CurrentListLevel != null
                    && listParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
                    && owner.__n6b86b273ff34fce19d6b804e() is BoxMetrics
                    && ((BoxMetrics)owner.__n6b86b273ff34fce19d6b804e()).pcr())
                {
                    // The bullet format takes the level's character format, with the paragraph
                    // break format as its base.
                    CharacterFormat bulletFormat = new CharacterFormat((WelriTec.Interface.IDocument)listParagraph.Document);
                    bulletFormat.ImportContainer(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
                    bulletFormat.ApplyBase(listParagraph.BreakCharacterFormat);
                    float currentHeight = 0f;
                    float bulletHeight = 0f;
                    Font bulletFont = null;
                    FontHandle bulletHandle = null;
                    if (oyg().eic())
                    {
                        bulletHandle = oyg().emq(bulletFormat);
                        if (fontHandle != null)
                        {
                            currentHeight = oyg().emf(fontHandle);
                        }
                        if (bulletHandle != null)
                        {
                            bulletHeight = oyg().emf(bulletHandle);
                        }
                    }
                    else
                    {
                        bulletFont = oyg().emj(bulletFormat);
                        if (font != null)
                        {
                            currentHeight = oyg().emy(font);
                        }
                        if (bulletFont != null)
                        {
                            bulletHeight = oyg().emy(bulletFont);
                        }
                    }

                    if ((bulletFont != null || bulletHandle != null) && currentHeight < bulletHeight)
                    {
                        font = bulletFont;
                        fontHandle = bulletHandle;
                        // A taller bullet replaces the current font and also becomes the minimum
                        // height.
                        minHeight = Math.Max(minHeight, bulletHeight);
                    }
                }
            }

            // If no child gave a font, the paragraph break format supplies it.
            if (oyg().eic() && fontHandle == null)
            {
                fontHandle = oyg().emq(paragraph.BreakCharacterFormat);
            }
            else if (!oyg().eic() && font == null)
            {
                font = oyg().emj(paragraph.BreakCharacterFormat);
            }

            LineMetrics metrics;
            if (oyg().eic())
            {
                metrics = oyg().emg(fontHandle);
            }
            else
            {
                metrics = oyg().ene(font);
            }

            // Multiple scales by lineSpacing / 12. For example, a spacing of 18 gives 1.5 times,
            // so a lineHeight of 14 becomes 21.
            lineHeight = (float)metrics.eru();
            result = lineSpacingRule == LineSpacingRule.Multiple ? lineHeight * (lineSpacing / 12f) : lineHeight;

            if (minHeight > lineHeight)
            {
                // The flag is false here only when minHeight came from the bullet, and then
                // minHeight is used as is.
                if (!hasKeptTaller)
                {
                    result = minHeight;
                }
                else
                {
                    // A kept child sets the base height, and ert() is added when the line also has
                    // text. Under Multiple, the spacing beyond single is added on top. For
                    // example, minHeight 30, lineHeight 14 and spacing 24 give 30 + 14 = 44.
                    float baseHeight = minHeight;
                    if (textHeight != 0f)
                    {
                        baseHeight += (float)metrics.ert();
                    }
                    result = lineSpacingRule == LineSpacingRule.Multiple
                        ? baseHeight + lineHeight * ((lineSpacing - 12f) / 12f)
                        : baseHeight;
                }
            }
        }

        // Extent only grows, so a taller earlier measurement is kept.
        item.Extent = Math.Max(item.Extent, result);

        // Grid snapping needs oyg().emr() to be false, SnapToGrid set on the layout, and a rule
        // other than Exactly.
        if (!oyg().emr() && paragraph != null && layout.SnapToGrid && lineSpacingRule != LineSpacingRule.Exactly)
        {
            Section section = paragraph.adpb();
            if (section != null
                && section.PageSetup.PitchType != GridPitchType.NoGrid
                && section.PageSetup.PitchType != GridPitchType.SnapToChars
                && ShouldAdjustLineHeight(paragraph))
            {
                // The pitch is rounded to two decimals before any comparison.
                float linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                if (lineSpacingRule == LineSpacingRule.Multiple)
                {
                    // The ratio is the spacing in units of 12, rounded to two decimals. For
                    // example, 18 gives 1.5.
                    float ratio = (float)Math.Round((double)(lineSpacing / 12f), 2);
                    // Under Multiple, the taller of the font line height and minHeight is snapped.
                    lineHeight = lineHeight >= minHeight ? lineHeight : minHeight;
                    float scaledPitch = linePitch * ratio;
                    if (FloatComparer.cnw(lineHeight, scaledPitch, 0.3f) > 0)
                    {
                        // This rounds up to the next multiple of the pitch. For example, a height
                        // of 20 with a pitch of 18 gives 20 + 16 = 36, and a height of exactly 18
                        // also gives 36.
                        return lineHeight + (linePitch - lineHeight % linePitch);
                    }
                    if (FloatComparer.cnw(lineHeight, linePitch, 0.3f) > 0)
                    {
                        // The height is rounded up to the pitch, but it is never less than the
                        // scaled pitch.
                        return Math.Max(lineHeight + (linePitch - lineHeight % linePitch), scaledPitch);
                    }
                    // Otherwise the scaled pitch is used, or the plain pitch when
                    // FloatComparer.cnw ranks the scaled pitch below it.
                    return FloatComparer.cnw(scaledPitch, linePitch, 0.3f) >= 0 ? scaledPitch : linePitch;
                }
                if (lineSpacingRule == LineSpacingRule.AtLeast)
                {
                    // AtLeast with a nonzero spacing is at least one pitch. Other rules leave the
                    // grid step unchanged.
                    return lineSpacing != 0f ? Math.Max(linePitch, result) : result;
                }
            }
        }

        // The grid returns above skip this check, so only the unsnapped path can report 0 for an
        // empty IfField line.
        return emptyIfFieldPending ? 0f : result;
    }
}
