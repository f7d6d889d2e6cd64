/*
 * Measures the on-screen size of text strings with GDI+ character-range measurement, for use
 * during pagination. MeasureString7 and MeasureString6 do the raw measuring: they replace certain
 * control characters with text from BookmarkStart.b, and they measure through
 * MeasureCharacterRanges on the Graphics returned by eml(). When no StringFormat is given, they
 * create a default one and dispose it afterwards. MeasureString7 splits text longer than 20000
 * characters into chunks, and MeasureString6 can measure one character at a time for small caps.
 * The other overloads wrap one of these measurements and then apply horizontal scale and character
 * spacing, with MeasureString8 taking every setting from a CharacterFormat.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Returns the width and height of the text's measured bounds; the caller's StringFormat has
    /// its measurable ranges overwritten but is never disposed here.
    /// </summary>
    private SizeF MeasureString7(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;

        // Both U+001E and the soft hyphen U+00AD are replaced before measuring, so the measured
        // length can differ from the caller's text length.
        text = text.Replace('\u001E'.ToString(), BookmarkStart.b("", 19));
        text = text.Replace('\u00AD'.ToString(), BookmarkStart.b("", 19));

        // ownsFormat records that the format was created here, so only that format is disposed at
        // the end.
        bool ownsFormat = false;
        RectangleF bounds = default(RectangleF);
        if (format == null)
        {
            ownsFormat = true;
            format = CreateDefaultStringFormat();
        }

        // GDI+ measuring is done in pieces of at most 20000 characters; text of exactly 20000
        // still takes the single-call path.
        int chunkSize = 20000;
        Region[] regions = null;
        string chunk = string.Empty;
        // A layout rectangle of int.MaxValue by int.MaxValue keeps the layout area from limiting
        // the measured width.
        RectangleF layoutRect = new Rectangle(0, 0, int.MaxValue, int.MaxValue);

        if (text.Length <= chunkSize)
        {
            format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
            regions = eml().MeasureCharacterRanges(text, font, layoutRect, format);
            bounds = regions[0].GetBounds(eml());
            // The left offset X is added twice, so the inset on the left is also counted on the
            // right.
            bounds.Width += 2f * bounds.X;
        }
        else
        {
            int remaining = text.Length;
            int start = 0;
            RectangleF chunkBounds = default(RectangleF);

            // For 45000 characters the loop measures 0–20000 and 20000–40000, then the last 5000
            // are measured after the loop; for 40000 the loop runs once and the final piece is
            // 20000.
            while (remaining > chunkSize)
            {
                chunk = text.Substring(start, chunkSize);
                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, chunk.Length) });
                regions = eml().MeasureCharacterRanges(chunk, font, layoutRect, format);
                chunkBounds = regions[0].GetBounds(eml());
                // Each chunk's region is disposed right away; only the last chunk's region is left
                // for the cleanup near the end.
                regions[0].Dispose();
                // When cnf reports 0 for the chunk height against font.Size, that height is
                // replaced by the font's line spacing.
                if (FloatComparer.cnf(chunkBounds.Height, font.Size, 0.005) == 0)
                    chunkBounds.Height = (float)GetFontLineSpacing(font);

                // Chunk widths add up along one line, while the height keeps the tallest chunk
                // seen so far.
                float width = bounds.Width + chunkBounds.Width;
                float height = chunkBounds.Height > bounds.Height ? chunkBounds.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                // Like the single-call path, each chunk adds twice its own left offset to the
                // running width.
                bounds.Width += 2f * chunkBounds.X;

                start += chunk.Length;
                remaining -= chunk.Length;
            }

            chunk = text.Substring(start, remaining);
            format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, chunk.Length) });
            regions = eml().MeasureCharacterRanges(chunk, font, layoutRect, format);
            chunkBounds = regions[0].GetBounds(eml());

            float lastWidth = bounds.Width + chunkBounds.Width;
            float lastHeight = chunkBounds.Height > bounds.Height ? chunkBounds.Height : bounds.Height;
            bounds = new RectangleF(bounds.Location, new SizeF(lastWidth, lastHeight));
            bounds.Width += 2f * chunkBounds.X;
        }

        // The same height check is repeated on the combined bounds, which covers the single-call
        // path.
        if (FloatComparer.cnf(bounds.Height, font.Size, 0.005) == 0)
            bounds.Height = (float)GetFontLineSpacing(font);

        if (regions != null)
        {
            regions[0].Dispose();
            regions = null;
        }

        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }

        return bounds.Size;
    }

    /// <summary>
    /// With smallCaps false, the whole string is measured in one call; with true, each character is
    /// measured alone and the results are summed.
    /// </summary>
    internal SizeF MeasureString6(string text, Font font, StringFormat format, bool smallCaps)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;

        RectangleF bounds = default(RectangleF);
        char nonBreakingHyphen = '\u001E';
        // Only U+001E is replaced here, using key 14 rather than 19; soft hyphens are measured as
        // they are.
        if (text.Contains(nonBreakingHyphen.ToString()))
            text = text.Replace(nonBreakingHyphen.ToString(), BookmarkStart.b("", 14));

        bool ownsFormat = false;
        if (format == null)
        {
            ownsFormat = true;
            format = CreateDefaultStringFormat();
        }

        RectangleF layoutRect = new Rectangle(0, 0, int.MaxValue, int.MaxValue);

        if (!smallCaps)
        {
            format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
            Region[] regions = eml().MeasureCharacterRanges(text, font, layoutRect, format);
            bounds = regions[0].GetBounds(eml());
            bounds.Width += 2f * bounds.X;
            if (FloatComparer.cnf(bounds.Height, font.Size, 0.005) == 0)
                bounds.Height = (float)GetFontLineSpacing(font);

            if (regions != null)
            {
                regions[0].Dispose();
                regions = null;
            }
        }
        else
        {
            char[] chars = text.ToCharArray();
            // The starting height comes from measuring the replacement string, and the starting
            // width is 0 because bounds is still default.
            SizeF hyphenSize = MeasureFormattedText(BookmarkStart.b("", 14), font, format);
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, hyphenSize.Height));

            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                string part = ch.ToString();
                Font partFont = font;
                // Lower-case letters, spaces and non-breaking spaces are upper-cased and measured
                // with ScaleFont(font); every other character keeps the original font.
                if (char.IsLower(ch) || ch == ' ' || ch == '\u00A0')
                {
                    part = part.ToUpper();
                    partFont = ScaleFont(font);
                }

                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, part.Length) });
                Region[] partRegions = eml().MeasureCharacterRanges(part, partFont, layoutRect, format);
                RectangleF partBounds = partRegions[0].GetBounds(eml());
                // The line-spacing replacement is checked against partFont.Size, so scaled
                // characters are compared with their own font size.
                if (FloatComparer.cnf(partBounds.Height, partFont.Size, 0.005) == 0)
                    partBounds.Height = (float)GetFontLineSpacing(partFont);

                // For "Ab", the width is the width of "A" in the normal font plus the width of "B"
                // in the scaled font, plus twice each part's left offset.
                float width = bounds.Width + partBounds.Width;
                float height = partBounds.Height > bounds.Height ? partBounds.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                bounds.Width += 2f * partBounds.X;

                if (partRegions != null)
                {
                    partRegions[0].Dispose();
                    partRegions = null;
                }
            }
        }

        if (ownsFormat && format != null)
        {
            format.Dispose();
            format = null;
        }

        return bounds.Size;
    }

    /// <summary>
    /// Passing spacing 0 means OffsetWidth is never called, so only the scale is applied.
    /// </summary>
    internal SizeF MeasureString3(string text, Font font, StringFormat format, float scale)
    {
        return MeasureString2(text, font, format, 0f, scale);
    }

    internal SizeF MeasureString2(string text, Font font, StringFormat format, float spacing, float scale)
    {
        SizeF size = MeasureFormattedText(text, font, format);
        // Scale changes width alone and is ignored unless it is positive and not 1; a width of 100
        // at scale 0.8 becomes 80.
        if (scale != 1f && scale > 0f)
            size = new SizeF(size.Width * scale, size.Height);
        // Spacing is applied after scaling, so the spacing term is not scaled; OffsetWidth
        // receives the character count and the spacing.
        if (!string.IsNullOrEmpty(text) && spacing != 0f)
            size = OffsetWidth(size, text.Length, spacing);
        return size;
    }

    internal SizeF MeasureString5(string text, Font font, StringFormat format, bool smallCaps, float spacing)
    {
        SizeF size = MeasureString6(text, font, format, smallCaps);
        // Empty text or zero spacing returns the raw measurement unchanged.
        if (string.IsNullOrEmpty(text) || spacing == 0f)
            return size;
        return OffsetWidth(size, text.Length, spacing);
    }

    internal SizeF MeasureString4(string text, Font font, StringFormat format, bool smallCaps, float spacing, float scale)
    {
        // Same order as MeasureString2: small-caps-aware measuring, then width scale, then
        // spacing.
        SizeF size = MeasureString6(text, font, format, smallCaps);
        if (scale != 1f && scale > 0f)
            size = new SizeF(size.Width * scale, size.Height);
        if (!string.IsNullOrEmpty(text) && spacing != 0f)
            size = OffsetWidth(size, text.Length, spacing);
        return size;
    }

    /// <summary>
    /// Null text or a null characterFormat gives a zero size; every other setting comes from the
    /// format's CharacterFormatAdapter.
    /// </summary>
    internal SizeF MeasureString8(string text, CharacterFormat characterFormat)
    {
        if (text == null)
            return default(SizeF);
        if (characterFormat == null)
            return default(SizeF);

        CharacterFormatAdapter adapter = ((IContentProvider)characterFormat).Format as CharacterFormatAdapter;
        SizeF size = default(SizeF);
        StringFormat format = null;
        Font font = null;
        bool ownsFormat = false;
        ResolvedFont resolvedFont = null;

        // In the GetUsePsConversion path, only a ResolvedFont is produced; format stays null and
        // is not disposed later.
        if (GetUsePsConversion())
        {
            resolvedFont = ResolveDefaultFont(characterFormat);
        }
        else
        {
            font = GetFont(characterFormat);
            if (format == null)
            {
                ownsFormat = true;
                format = CreateStringFormat(characterFormat);
            }
        }

        // Small caps takes priority, so the all-caps upper-casing below applies only when small
        // caps is off.
        if (adapter.IsSmallCaps())
        {
            if (GetUsePsConversion())
                size = MeasureTextLayout(text, resolvedFont, format, adapter.IsSmallCaps());
            else
                size = MeasureString6(text, font, format, adapter.IsSmallCaps());
        }
        else
        {
            // The upper-cased text is also the text whose length is passed to OffsetWidth.
            if (adapter.IsAllCaps())
                text = text.ToUpper();

            if (GetUsePsConversion())
                size = MeasureText(text, resolvedFont, format);
            else
                size = MeasureFormattedText(text, font, format);
        }

        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }

        // Bidi text can measure with a negative width, so its absolute value is taken before
        // scaling.
        if (adapter.IsBidi())
            size = new SizeF(Math.Abs(size.Width), size.Height);

        // As in MeasureString2, text scale is applied to width before character spacing is added.
        if (adapter.GetTextScale() != 1f && adapter.GetTextScale() > 0f)
            size = new SizeF(size.Width * adapter.GetTextScale(), size.Height);

        if (!string.IsNullOrEmpty(text) && adapter.GetCharacterSpacing() != 0f)
            size = OffsetWidth(size, text.Length, adapter.GetCharacterSpacing());

        return size;
    }
}
