/*
 * Measures text for paragraph layout, returning the width and height of a string as drawn with
 * GDI+. MeasureWrappedText and MeasureFormattedText do the core work. They ask the shared
 * measurement Graphics for the bounds of one character range covering the string. They either
 * split very long strings into slices or, for small capitals, measure one character at a time,
 * summing widths and keeping the tallest height. The wrapper methods then stretch the width by a
 * horizontal text scale and pass it, with the character count, to AdjustSizeWidth for letter
 * spacing. MeasureCharacterFormat reads these settings from a CharacterFormat and chooses
 * glyph-based or Font-based measurement.
 */
using WelriTec;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Measures the provided string on the screen of the local system.
    /// </summary>
    private SizeF MeasureWrappedText(string str, Font font, StringFormat strFormat)
    {
        string str2;
        bool ownsFormat = false;
        RectangleF bounds = RectangleF.Empty;
        // GDI+ range measurement is done on at most this many characters at a time; longer strings
        // are sliced.
        int slice = 20000;
        Region[] regionArray = null;
        char ch = '\x1e';
        // Null or empty input returns SizeF.Empty before any GDI+ object is created, so nothing
        // needs disposing.
        if (str == null || str.Length == 0)
        {
            return SizeF.Empty;
        }
        // Record-separator (U+001E) and soft-hyphen (U+00AD) characters are replaced before
        // measuring, so they are not measured as themselves.
        string strToken = ch.ToString();
        int num2 = 3;
        str = str.Replace(strToken, BookmarkStart.b("", num2));
        string strNextToken = '\u00ad'.ToString();
        str = str.Replace(strNextToken, BookmarkStart.b("", num2));
        ownsFormat = false;
        bounds = new RectangleF();
        // When the caller passes no format, a default one is created and ownsFormat marks it for
        // disposal here; a caller's format is not disposed, but its measurable ranges are
        // overwritten.
        if (strFormat == null)
        {
            ownsFormat = true;
            strFormat = GetDefaultStringFormat();
        }
        slice = 20000;
        regionArray = null;
        str2 = string.Empty;
        // A 45000-character string is measured as slices 0–19999 and 20000–39999 inside the loop,
        // then the last 5000 characters after it; exactly 40000 leaves the loop after one slice
        // and measures the second 20000 as the remainder.
        if (str.Length > slice)
        {
            float width = 0f;
            int length = str.Length;
            int startIndex = 0;
            RectangleF sliceBounds = new RectangleF();
            float finalHeight = 0f;
            while (length > slice)
            {
                str2 = str.Substring(startIndex, slice);
                CharacterRange[] rangeArray = new CharacterRange[] { new CharacterRange(0, str2.Length) };
                strFormat.SetMeasurableCharacterRanges(rangeArray);
                // The layout rectangle is int.MaxValue on each side, so the measuring bounds do
                // not wrap or clip the text; the single range covers the whole slice, so
                // regionArray[0] holds its full extent.
                regionArray = GetMeasurementGraphics().MeasureCharacterRanges(str2, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), strFormat);
                sliceBounds = regionArray[0].GetBounds(GetMeasurementGraphics());
                // A height equal to the em size within 0.005 is replaced by GetFontHeight for this
                // slice.
                if (FloatComparer.Compare(sliceBounds.Height, font.Size, 0.005) == 0)
                {
                    sliceBounds.Height = (float) GetFontHeight(font);
                }
                // Slices are laid side by side: widths add up and the tallest slice sets the
                // height.
                width = bounds.Width + sliceBounds.Width;
                if (sliceBounds.Height > bounds.Height)
                {
                    finalHeight = sliceBounds.Height;
                }
                else
                {
                    finalHeight = bounds.Height;
                }
                bounds = new RectangleF(bounds.Location, new SizeF(width, finalHeight));
                // The slice's left offset is counted twice, as padding on both sides: a slice at X
                // = 1.5 with width 100 adds 103 to the total.
                bounds.Width += 2f * sliceBounds.X;
                startIndex += str2.Length;
                length -= str2.Length;
            }
            // The remainder is always between 1 and 20000 characters, since the loop runs only
            // while more than 20000 remain.
            str2 = str.Substring(startIndex, length);
            CharacterRange[] rangeArray2 = new CharacterRange[] { new CharacterRange(0, str2.Length) };
            strFormat.SetMeasurableCharacterRanges(rangeArray2);
            regionArray = GetMeasurementGraphics().MeasureCharacterRanges(str2, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), strFormat);
            sliceBounds = regionArray[0].GetBounds(GetMeasurementGraphics());
            width = bounds.Width + sliceBounds.Width;
            if (sliceBounds.Height > bounds.Height)
            {
                finalHeight = sliceBounds.Height;
            }
            else
            {
                finalHeight = bounds.Height;
            }
            bounds = new RectangleF(bounds.Location, new SizeF(width, finalHeight));
            bounds.Width += 2f * sliceBounds.X;
        }
        else
        {
            // Short strings are measured in one call, and their own X offset is doubled into the
            // width as for slices.
            CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, str.Length) };
            strFormat.SetMeasurableCharacterRanges(ranges);
            regionArray = GetMeasurementGraphics().MeasureCharacterRanges(str, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), strFormat);
            bounds = regionArray[0].GetBounds(GetMeasurementGraphics());
            bounds.Width += 2f * bounds.X;
        }
        // The height correction is applied again to the combined result, covering the final slice
        // and the short path.
        if (FloatComparer.Compare(bounds.Height, font.Size, 0.005) == 0)
        {
            bounds.Height = (float) GetFontHeight(font);
        }
        if (regionArray != null)
        {
            regionArray[0].Dispose();
            regionArray = null;
        }
        // The format is disposed only if it was created above, after all measurement with it is
        // finished.
        if (ownsFormat)
        {
            strFormat.Dispose();
            strFormat = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Measures the provided string, optionally measuring lower case characters as small capitals.
    /// </summary>
    internal SizeF MeasureFormattedText(string str, Font font, StringFormat strFormat, bool smallCaps)
    {
        RectangleF bounds = RectangleF.Empty;
        char a = '\x1e';
        bool ownsFormat = false;
        Region[] regionArray = null;
        if (str == null || str.Length == 0)
        {
            return SizeF.Empty;
        }
        bounds = new RectangleF();
        // Only record-separator characters are replaced here; soft hyphens are measured as they
        // stand.
        if (str.Contains(a.ToString()))
        {
            str = str.Replace(a.ToString(), BookmarkStart.b("", 13));
        }
        ownsFormat = false;
        if (strFormat == null)
        {
            ownsFormat = true;
            strFormat = GetDefaultStringFormat();
        }
        // Small capitals are measured one character at a time, because lowercase letters use a
        // different font from the rest.
        if (smallCaps)
        {
            char[] chArray = str.ToCharArray();
            // The starting height is that of the string from BookmarkStart.b in the full font, so
            // the result is never shorter than that even if every character uses the smaller font.
            SizeF lineSize = MeasureStringWithFont(BookmarkStart.b("", 13), font, strFormat);
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, lineSize.Height));
            for (int index = 0; index < chArray.Length; index++)
            {
                char ch = chArray[index];
                string str2 = ch.ToString();
                Font strFont = font;
                // Lowercase letters, spaces and no-break spaces are upper-cased and measured with
                // the font from DeriveSubscriptFont; every other character keeps the full font.
                // For "Ab", 'A' is measured in font and 'B' in the derived font.
                if (char.IsLower(ch) || ch == ' ' || ch == '\u00a0')
                {
                    str2 = str2.ToUpper();
                    strFont = DeriveSubscriptFont(font);
                }
                CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, str2.Length) };
                strFormat.SetMeasurableCharacterRanges(ranges);
                Region[] charRegions = GetMeasurementGraphics().MeasureCharacterRanges(str2, strFont, new Rectangle(0, 0, int.MaxValue, int.MaxValue), strFormat);
                RectangleF ef2 = charRegions[0].GetBounds(GetMeasurementGraphics());
                if (FloatComparer.Compare(ef2.Height, strFont.Size, 0.005) == 0)
                {
                    ef2.Height = (float) GetFontHeight(strFont);
                }
                // Widths accumulate across characters, each adding twice its X offset, while the
                // height keeps the maximum seen.
                float width = bounds.Width + ef2.Width;
                float height = (ef2.Height > bounds.Height) ? ef2.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                bounds.Width += 2f * ef2.X;
                // Each character's region is disposed right after use.
                charRegions[0].Dispose();
                charRegions = null;
            }
        }
        else
        {
            // Without small caps the whole string is measured in one call, with no 20000-character
            // slicing.
            CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, str.Length) };
            strFormat.SetMeasurableCharacterRanges(ranges);
            regionArray = GetMeasurementGraphics().MeasureCharacterRanges(str, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), strFormat);
            bounds = regionArray[0].GetBounds(GetMeasurementGraphics());
            bounds.Width += 2f * bounds.X;
            if (FloatComparer.Compare(bounds.Height, font.Size, 0.005) == 0)
            {
                bounds.Height = (float) GetFontHeight(font);
            }
            if (regionArray != null)
            {
                regionArray[0].Dispose();
                regionArray = null;
            }
        }
        if (ownsFormat && strFormat != null)
        {
            strFormat.Dispose();
            strFormat = null;
        }
        return bounds.Size;
    }

    internal SizeF MeasureTextWithPadding(string str, Font font, StringFormat strFormat, float textScale)
    {
        // Letter spacing is fixed at 0, so only the text scale changes the measured size.
        return this.MeasureTextWithPaddingScale(str, font, strFormat, 0f, textScale);
    }

    internal SizeF MeasureTextWithPaddingScale(string str, Font font, StringFormat strFormat, float letterSpacing, float textScale)
    {
        SizeF size = this.MeasureStringWithFont(str, font, strFormat);
        // Scale applies to the width only, and only when it is positive and not 1; zero or
        // negative scales leave the size unchanged. A width of 50 at scale 0.8 becomes 40.
        if (textScale != 1f && textScale > 0f)
        {
            size = new SizeF(size.Width * textScale, size.Height);
        }
        // Spacing is applied after scaling, so the spacing amount itself is not scaled; empty text
        // or zero spacing skips AdjustSizeWidth.
        if (!string.IsNullOrEmpty(str) && letterSpacing != 0f)
        {
            size = this.AdjustSizeWidth(size, str.Length, letterSpacing);
        }
        return size;
    }

    /// <summary>
    /// Measures the provided string on the screen of the local system.
    /// </summary>
    /// <param name="text">String representing the text to be measured</param>
    /// <param name="font">System.Drawing.Font one specified for the text</param>
    /// <param name="stringFormat">System.Drawing.StringFormat given for the provided text</param>
    /// <param name="smallCaps">bool determining whether lower case characters are measured as small capitals</param>
    /// <param name="letterSpacing">spacing between letters in the text</param>
    internal SizeF MeasureTextWithIndent(string text, Font font, StringFormat stringFormat, bool smallCaps, float letterSpacing)
    {
        // Unlike the padding methods, this measures through MeasureFormattedText, so small
        // capitals are honoured.
        SizeF ef = this.MeasureFormattedText(text, font, stringFormat, smallCaps);
        if (!string.IsNullOrEmpty(text) && letterSpacing != 0f)
        {
            ef = this.AdjustSizeWidth(ef, text.Length, letterSpacing);
        }
        return ef;
    }

    /// <summary>
    /// Measures the provided string on the screen of the local system.
    /// </summary>
    /// <param name="str">String representing the text to be measured</param>
    /// <param name="font">System.Drawing.Font one is specified for the text</param>
    /// <param name="strFormat">System.Drawing.StringFormat given for the provided text</param>
    /// <param name="smallCaps">bool determining whether lower case characters are measured as small capitals</param>
    /// <param name="letterSpacing">spacing between letters in the text</param>
    /// <param name="textScale">horizontal scale of the text</param>
    internal SizeF MeasureTextWithIndentScale(string str, Font font, StringFormat strFormat, bool smallCaps, float letterSpacing, float textScale)
    {
        // Same order as MeasureTextWithPaddingScale: measure, scale the width, then add letter
        // spacing for the character count.
        SizeF textSize = this.MeasureFormattedText(str, font, strFormat, smallCaps);
        if (textScale != 1f && textScale > 0f)
        {
            textSize = new SizeF(textSize.Width * textScale, textSize.Height);
        }
        if (!string.IsNullOrEmpty(str) && letterSpacing != 0f)
        {
            textSize = this.AdjustSizeWidth(textSize, str.Length, letterSpacing);
        }
        return textSize;
    }

    /// <summary>
    /// Measures the provided string on the screen of the local system.
    /// </summary>
    /// <param name="text">String representing the text to be measured.</param>
    /// <param name="charFormat">CharacterFormat representing the text's character format.</param>
    /// <returns>System.Drawing.SizeF value representing the actual size of the provided text on the screen according to the one's system configuration. </returns>
    internal SizeF MeasureCharacterFormat(string text, CharacterFormat charFormat)
    {
        // A null text or null format gives an empty size instead of an exception.
        if (text == null)
        {
            return new SizeF();
        }
        if (charFormat == null)
        {
            return new SizeF();
        }
        CharacterFormatInfo formatInfo = ((FormatHolder) charFormat).GetFormatInfo() as CharacterFormatInfo;
        SizeF size = new SizeF();
        StringFormat format = null;
        Font font = null;
        bool ownsFormat = false;
        GlyphFont glyphFont = null;
        // With glyph metrics a GlyphFont is used and format stays null; otherwise a Font and a
        // StringFormat are built, and this method disposes that format.
        if (UseGlyphMetrics())
        {
            glyphFont = GetAsciiFormat(charFormat);
        }
        else
        {
            font = GetFont(charFormat);
            ownsFormat = true;
            format = BuildStringFormat(charFormat);
        }
        // Small caps takes precedence: when it is set, the all-caps check is skipped and the text
        // is measured unchanged.
        if (formatInfo.IsSmallCaps())
        {
            if (UseGlyphMetrics())
            {
                size = this.MeasureString6(text, glyphFont, format, formatInfo.IsSmallCaps());
            }
            else
            {
                size = this.MeasureFormattedText(text, font, format, formatInfo.IsSmallCaps());
            }
        }
        else
        {
            if (formatInfo.IsAllCaps())
            {
                // Upper-casing happens before measuring, and the upper-cased text's length is what
                // later counts for character spacing.
                text = text.ToUpper();
            }
            if (UseGlyphMetrics())
            {
                size = this.MeasureString7(text, glyphFont, format);
            }
            else
            {
                size = this.MeasureStringWithFont(text, font, format);
            }
        }
        // The built format is disposed before the size adjustments, which no longer need it.
        if (ownsFormat)
        {
            format.Dispose();
            format = null;
        }
        if (formatInfo.IsRightToLeft())
        {
            // For right-to-left text the width is made non-negative.
            size = new SizeF(Math.Abs(size.Width), size.Height);
        }
        // Text scale then character spacing follow, in the same order as the wrapper methods: a
        // width of 60 at scale 1.5 becomes 90 before spacing is added.
        if (formatInfo.GetTextScale() != 1f && formatInfo.GetTextScale() > 0f)
        {
            size = new SizeF(size.Width * formatInfo.GetTextScale(), size.Height);
        }
        if (!string.IsNullOrEmpty(text) && formatInfo.GetCharacterSpacing() != 0f)
        {
            size = this.AdjustSizeWidth(size, text.Length, formatInfo.GetCharacterSpacing());
        }
        return size;
    }
}
