/*
 * Computes the height of one laid-out line of a paragraph from its line spacing rule, the tallest
 * run font on the line, inline objects that are not wrapped and any bullet label, then may snap
 * that height to the section's document grid. ComputeLineHeight passes the rule and the absolute
 * spacing back through its ref parameters, raises the node's stored height to at least the
 * measured value, and returns a height that can differ from the stored one after grid snapping.
 * AdjustsLineHeight decides whether a paragraph inside a table cell takes part in grid snapping.
 * Every font step has two parallel branches, chosen by the measurer: resolved fonts or Font
 * objects.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class BodyLayoutPass : LayoutBase2
{
    private float ComputeLineHeight(LayoutNode node, ref LineSpacingRule rule, ref float spacing)
    {
        float lineHeight = 0f;
        float fontHeight = 0f;
        float maxInlineHeight = 0f;
        bool hasTallInline = false;
        bool hasText = false;
        bool hiddenIfField = false;
        Font font = null;
        ResolvedFont resolvedFont = null;
        float textHeight = 0f;
        // Starts at -1 so a caller can tell when the method returned before the paragraph format
        // was read.
        spacing = -1f;
        TextRange textRange = null;

        Paragraph paragraph;
        // The node's source is either the paragraph itself or a holder that wraps it.
        if (node.GetSource() is Paragraph)
        {
            paragraph = node.GetSource() as Paragraph;
        }
        else
        {
            paragraph = (node.GetSource() as ParagraphHolder).GetParagraph() as Paragraph;
        }

        // An empty paragraph that only carries a section end mark adds no height; rule is left
        // unchanged and spacing stays -1.
        if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
        {
            return 0f;
        }

        // A line made only of a line break gets its starting font from the break's run, which the
        // loops below then try to beat.
        if (node.GetChildren().Count == 1
            && node.GetChildren().GetItem(0).GetSource() is Break
            && (node.GetChildren().GetItem(0).GetSource() as Break).BreakType == BreakType.LineBreak)
        {
            Break lineBreak = node.GetChildren().GetItem(0).GetSource() as Break;
            if (GetMeasurer().UseResolvedFonts())
            {
                resolvedFont = GetMeasurer().ResolveFont(lineBreak.TextRange);
            }
            else
            {
                font = GetMeasurer().CreateFont(lineBreak.TextRange);
            }
        }

        ParagraphFormat2 paragraphFormat = node.GetSource().Identity() as ParagraphFormat2;
        rule = paragraphFormat.GetLineSpacingRule();
        spacing = Math.Abs(paragraphFormat.GetLineSpacing());

        // Exactly always uses the spacing as the height, and so does AtLeast with positive
        // spacing; every other case, including AtLeast with zero spacing, measures the line's
        // content.
        if (rule == LineSpacingRule.Exactly || (rule == LineSpacingRule.AtLeast && spacing > 0f))
        {
            lineHeight = spacing;
        }
        else
        {
            // First pass: the first child that yields a text range seeds the font, and its index
            // is kept so the second pass does not measure it again.
            int measuredIndex = 0;
            for (int i = 0; i < node.GetChildren().Count; i++)
            {
                IHasIdentity source = node.GetChildren().GetItem(i).GetSource();
                string text = string.Empty;
                textRange = ExtractTextRange(source, ref text);
                if (textRange == null)
                {
                    continue;
                }

                // A whitespace-only run in a paragraph that holds only its mark is measured with
                // the mark's format, so an empty line still gets the mark's font size.
                CharacterFormat runFormat = string.IsNullOrEmpty(textRange.Text.Trim()) && textRange.OwnerParagraph != null && paragraph.IsMarkOnly()
                    ? paragraph.BreakCharacterFormat
                    : textRange.CharacterFormat;
                RectangleF runBounds = default(RectangleF);
                measuredIndex = i;
                if (GetMeasurer().UseResolvedFonts())
                {
                    resolvedFont = GetMeasurer().ResolveRunFont(textRange, runFormat, ref runBounds, true);
                }
                else
                {
                    font = GetMeasurer().CreateRunFont(textRange, runFormat, ref runBounds, true);
                }

                // An enabled field, or one whose identity is not a FlagState, seeds the font but
                // never records a text height.
                if (source is Field && (!(source.Identity() is FlagState) || (source.Identity() as FlagState).Enabled()))
                {
                    break;
                }
                if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
                {
                    textHeight = node.GetChildren().GetItem(i).GetBounds().Height;
                }
                break;
            }

            // Second pass: looks for a strictly taller run font and for the tallest inline object
            // that is not wrapped.
            for (int i = 0; i < node.GetChildren().Count; i++)
            {
                IHasIdentity source = node.GetChildren().GetItem(i).GetSource();
                RectangleF childBounds = node.GetChildren().GetItem(i).GetBounds();
                // Zero-height children are skipped; an IfField seen before any visible child marks
                // the line as hidden, and any later visible child clears that mark again.
                if (childBounds.Height <= 0f)
                {
                    if (source is IfField && !hasText)
                    {
                        hiddenIfField = true;
                    }
                    continue;
                }

                string text = string.Empty;
                textRange = ExtractTextRange(source, ref text);
                hiddenIfField = false;
                hasText = true;

                // Children without a text range or owner paragraph, and the seed run, are not
                // compared as fonts; only non-text children that are not wrapped add to the inline
                // height.
                if (textRange == null || i == measuredIndex || textRange.OwnerParagraph == null)
                {
                    if (textRange == null && IsNotWrapped(node.GetChildren().GetItem(i).GetSource()))
                    {
                        float inlineHeight = node.GetChildren().GetItem(i).GetBounds().Height;
                        // Only children with positive height get here and the maximum starts at
                        // zero, so the first such inline always sets the flag; the flag stays
                        // false only when the inline height comes from the bullet label alone.
                        if (inlineHeight > maxInlineHeight)
                        {
                            hasTallInline = true;
                        }
                        maxInlineHeight = maxInlineHeight > inlineHeight ? maxInlineHeight : inlineHeight;
                    }
                    continue;
                }

                CharacterFormat runFormat = !string.IsNullOrEmpty(textRange.Text.Trim()) || !paragraph.IsMarkOnly()
                    ? textRange.CharacterFormat
                    : paragraph.BreakCharacterFormat;
                RectangleF runBounds = default(RectangleF);
                float currentHeight = 0f;
                float candidateHeight = 0f;
                Font candidateFont = null;
                ResolvedFont candidateResolved = null;
                if (GetMeasurer().UseResolvedFonts())
                {
                    candidateResolved = GetMeasurer().ResolveRunFont(textRange, runFormat, ref runBounds, true);
                    if (resolvedFont != null)
                    {
                        currentHeight = GetMeasurer().GetFontHeight(resolvedFont);
                    }
                    if (candidateResolved != null)
                    {
                        candidateHeight = GetMeasurer().GetFontHeight(candidateResolved);
                    }
                }
                else
                {
                    candidateFont = GetMeasurer().CreateRunFont(textRange, runFormat, ref runBounds, true);
                    if (font != null)
                    {
                        currentHeight = GetMeasurer().GetFontHeight(font);
                    }
                    if (candidateFont != null)
                    {
                        candidateHeight = GetMeasurer().GetFontHeight(candidateFont);
                    }
                }

                // The current font is kept unless the candidate exists and is strictly taller, so
                // on equal heights the earlier run wins.
                if ((candidateFont == null && candidateResolved == null) || !(currentHeight < candidateHeight))
                {
                    continue;
                }

                font = candidateFont;
                resolvedFont = candidateResolved;

                // A taller field still sets the font, but its box height is not taken as the text
                // height.
                if (source is Field && (!(source.Identity() is FlagState) || (source.Identity() as FlagState).Enabled()))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
                {
                    textHeight = node.GetChildren().GetItem(i).GetBounds().Height;
                }
            }

            // For a bulleted paragraph that shows a list label, the label font is built from the
            // list level's character format on top of the paragraph mark format, and it replaces
            // the font when it is taller.
            if (node.GetSource() is Paragraph)
            {
                IHasIdentity listSource = node.GetSource();
                Paragraph listParagraph = listSource as Paragraph;
                if (listParagraph.ListFormat != null
                    && listParagraph.ListFormat.ListType == ListType.Bulleted
                    && !listParagraph.ListFormat.IsEmptyList
                    && listParagraph.ListFormat.CurrentListLevel != null
                    && listParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
                    && listSource.Identity() is ParagraphLayoutInfo
                    && (listSource.Identity() as ParagraphLayoutInfo).HasListLabel())
                {
                    CharacterFormat bulletFormat = new CharacterFormat((IDocument)listParagraph.Document);
                    bulletFormat.ImportContainer(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
                    bulletFormat.ApplyBase(listParagraph.BreakCharacterFormat);
                    float currentHeight = 0f;
                    float bulletHeight = 0f;
                    Font bulletFont = null;
                    ResolvedFont bulletResolved = null;
                    if (GetMeasurer().UseResolvedFonts())
                    {
                        bulletResolved = GetMeasurer().ResolveFont(bulletFormat);
                        if (resolvedFont != null)
                        {
                            currentHeight = GetMeasurer().GetFontHeight(resolvedFont);
                        }
                        if (bulletResolved != null)
                        {
                            bulletHeight = GetMeasurer().GetFontHeight(bulletResolved);
                        }
                    }
                    else
                    {
                        bulletFont = GetMeasurer().CreateFont(bulletFormat);
                        if (font != null)
                        {
                            currentHeight = GetMeasurer().GetFontHeight(font);
                        }
                        if (bulletFont != null)
                        {
                            bulletHeight = GetMeasurer().GetFontHeight(bulletFont);
                        }
                    }

                    if ((bulletFont != null || bulletResolved != null) && currentHeight < bulletHeight)
                    {
                        font = bulletFont;
                        resolvedFont = bulletResolved;
                        maxInlineHeight = maxInlineHeight > bulletHeight ? maxInlineHeight : bulletHeight;
                    }
                }
            }

            // When no run supplied a font, the paragraph mark's format gives the line its height.
            if (GetMeasurer().UseResolvedFonts())
            {
                if (resolvedFont == null)
                {
                    resolvedFont = GetMeasurer().ResolveFont(paragraph.BreakCharacterFormat);
                }
            }
            else if (font == null)
            {
                font = GetMeasurer().CreateFont(paragraph.BreakCharacterFormat);
            }

            FontMetrics metrics = GetMeasurer().UseResolvedFonts()
                ? GetMeasurer().GetMetrics(resolvedFont)
                : GetMeasurer().GetMetrics(font);
            fontHeight = (float)metrics.GetLineHeight();
            // For Multiple, 12 means single spacing: spacing 18 with a font height of 14 gives 14
            // * 18 / 12 = 21.
            lineHeight = rule == LineSpacingRule.Multiple ? fontHeight * (spacing / 12f) : fontHeight;

            // Taller inline content overrides the font height. With only a bullet label the label
            // height is used as it is; otherwise, for Multiple, the spacing beyond single is added
            // on top, for example inline 30, font 14, spacing 18 gives 30 + 14 * 6 / 12 = 37, plus
            // the font leading when a text height was recorded.
            if (maxInlineHeight > fontHeight)
            {
                if (!hasTallInline)
                {
                    lineHeight = maxInlineHeight;
                }
                else
                {
                    float baseHeight = maxInlineHeight;
                    if (textHeight != 0f)
                    {
                        baseHeight += (float)metrics.GetLeading();
                    }
                    lineHeight = rule != LineSpacingRule.Multiple
                        ? baseHeight
                        : baseHeight + fontHeight * ((spacing - 12f) / 12f);
                }
            }
        }

        // The stored height only grows; the value returned below may differ from it.
        node.SetHeight(Math.Max(node.GetHeight(), lineHeight));

        // Grid snapping is skipped when the measurer ignores the grid, the format does not snap to
        // the grid, or the rule is Exactly; a hidden IfField line then returns zero.
        if (GetMeasurer().IgnoreLineGrid() || paragraph == null || !paragraphFormat.SnapToGrid() || rule == LineSpacingRule.Exactly)
        {
            return hiddenIfField ? 0f : lineHeight;
        }

        // Only sections that snap lines to a grid, and paragraphs that are not opted out inside a
        // table, are snapped.
        Section section = paragraph.GetOwnerSection();
        if (section == null
            || section.PageSetup.PitchType == GridPitchType.NoGrid
            || section.PageSetup.PitchType == GridPitchType.SnapToChars
            || !AdjustsLineHeight(paragraph))
        {
            return hiddenIfField ? 0f : lineHeight;
        }

        // The line pitch is rounded to two decimals before any comparison.
        float linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
        // Outside Multiple, only AtLeast is snapped: nonzero spacing yields at least one line
        // pitch, while zero spacing keeps the measured height.
        if (rule != LineSpacingRule.Multiple)
        {
            if (rule != LineSpacingRule.AtLeast)
            {
                return hiddenIfField ? 0f : lineHeight;
            }
            if (spacing != 0f)
            {
                return Math.Max(linePitch, lineHeight);
            }
            return lineHeight;
        }

        // For Multiple the spacing factor is rounded to two decimals and the height compared is
        // the larger of the font height and the inline height; the comparisons below use a
        // tolerance of 0.3.
        float factor = (float)Math.Round((double)(spacing / 12f), 2);
        fontHeight = fontHeight >= maxInlineHeight ? fontHeight : maxInlineHeight;
        float gridHeight = linePitch * factor;
        // A height above the scaled grid height is rounded up to the next whole pitch: pitch 15.6
        // and height 20 leave a remainder of 4.4, so the result is 20 + 11.2 = 31.2.
        if (FloatComparer.Compare(fontHeight, gridHeight, 0.3f) > 0)
        {
            float remainder = fontHeight % linePitch;
            return remainder == 0f ? fontHeight : fontHeight + (linePitch - remainder);
        }
        // A height above one pitch but within the scaled grid height is rounded up to whole
        // pitches, but never below the scaled grid height.
        if (FloatComparer.Compare(fontHeight, linePitch, 0.3f) > 0)
        {
            float remainder = fontHeight % linePitch;
            return Math.Max(remainder == 0f ? fontHeight : fontHeight + (linePitch - remainder), gridHeight);
        }
        // A small height takes the scaled grid height when that is at least one pitch; a factor
        // below one, such as spacing 6, falls through to a single pitch.
        if (FloatComparer.Compare(gridHeight, linePitch, 0.3f) >= 0)
        {
            return gridHeight;
        }
        return linePitch;
    }

    /// <summary>
    /// Returns true, so the height is snapped, except for a paragraph in a cell of a table that is
    /// not a text box and has DontAdjustLineHeightInTable set; a null paragraph or a missing cell
    /// or table also gives true.
    /// </summary>
    private bool AdjustsLineHeight(Paragraph paragraph)
    {
        if (paragraph == null || !paragraph.IsInCell())
        {
            return true;
        }
        TableCell cell = paragraph.GetOwnerCell();
        if (cell == null)
        {
            return true;
        }
        Table table = cell.OwnerRow.OwnerTable;
        if (table == null || table.IsTextBox)
        {
            return true;
        }
        return !table.DontAdjustLineHeightInTable;
    }
}
