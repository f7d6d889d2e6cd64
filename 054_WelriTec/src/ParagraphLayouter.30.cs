/*
 * Measures the on-screen size of a text run for paragraph layout, either through LayoutFont
 * objects or through GDI+ Font and StringFormat objects, depending on UseLayoutFonts.
 * MeasureRunSize picks the character format, measures the text with caps handling, then widens the
 * result for width scale, character spacing, East Asian auto-spacing and balanced
 * single/double-byte spacing. InsertSpacingAndCount and IsFarEastText feed the last of these steps
 * by counting the spaces that get extra width. Small helpers supply character classification and
 * the font ascent or metrics used elsewhere in layout.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Returns the width and height of text as drawn with textRange's formatting; a null text is
    /// measured as empty, and textRange itself must not be null because its format and owner are
    /// read before any check.
    /// </summary>
    internal SizeF MeasureRunSize(TextRange textRange, string text)
    {
        if (text == null)
        {
            text = string.Empty;
        }
        Paragraph paragraph = textRange.OwnerParagraph;
        CharacterFormat format = textRange.CharacterFormat;
        string trimmed = textRange.Text.Trim();
        // When this whitespace-only run is the paragraph's entire text, the paragraph mark's
        // format decides the size, so an empty-looking line takes the mark's font height.
        if (trimmed == string.Empty && paragraph != null && paragraph.Text == textRange.Text)
        {
            format = paragraph.BreakCharacterFormat;
        }

        RectangleF bounds = CurrentBounds;
        Font font = null;
        StringFormat stringFormat = null;
        SizeF size = default(SizeF);
        CharacterFormatInfo info = ((FormatHolder)format).GetFormatInfo() as CharacterFormatInfo;
        LayoutFont layoutFont = null;

        if (UseLayoutFonts())
        {
            layoutFont = MeasureRangeWithFormat(textRange, format, ref bounds);
        }
        else
        {
            font = GetRangeFontWithFormat(textRange, format, ref bounds);
            stringFormat = BuildStringFormat(format);
            // Inside a hyperlink field the string format comes from the paragraph style's
            // character format, while the font still comes from the run's own format.
            if (IsInHyperlinkField(textRange))
            {
                if (textRange.OwnerParagraph.ParaStyle != null)
                {
                    stringFormat = BuildStringFormat(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
                }
            }
        }

        // All-caps text is measured uppercased, because capitals are wider than the stored
        // lowercase letters; small caps passes the flag on to the measuring method instead.
        if (info.IsAllCaps())
        {
            if (UseLayoutFonts())
            {
                size = MeasureString7(text.ToUpper(), layoutFont, stringFormat);
            }
            else
            {
                size = MeasureStringWithFont(text.ToUpper(), font, stringFormat);
            }
        }
        else if (info.IsSmallCaps())
        {
            if (UseLayoutFonts())
            {
                size = MeasureString6(text, layoutFont, stringFormat, info.IsSmallCaps());
            }
            else
            {
                size = MeasureFormattedText(text, font, stringFormat, info.IsSmallCaps());
            }
        }
        else if (UseLayoutFonts())
        {
            size = MeasureString7(text, layoutFont, stringFormat);
        }
        else
        {
            size = MeasureStringWithFont(text, font, stringFormat);
        }

        // If the GDI+ path returned an empty size for non-empty text, Graphics.MeasureString is
        // retried with unlimited layout width so the run never collapses to zero.
        if (!UseLayoutFonts() && size.IsEmpty && !string.IsNullOrEmpty(text))
        {
            size = GetMeasureGraphics().MeasureString(text, font, int.MaxValue, stringFormat);
        }

        if (info.UseAbsoluteWidth())
        {
            size = new SizeF(Math.Abs(size.Width), size.Height);
        }

        // Only a positive scale other than 1 applies; for example a width of 40 with scale 0.5
        // becomes 20, while 0 or a negative scale is ignored.
        if (info.GetWidthScale() != 1f && info.GetWidthScale() > 0f)
        {
            size = new SizeF(size.Width * info.GetWidthScale(), size.Height);
        }

        if (!string.IsNullOrEmpty(text) && info.GetCharacterSpacing() != 0f)
        {
            size = AdjustSizeWidth(size, text.Length, info.GetCharacterSpacing());
        }

        // An empty run outside a table cell is measured on the string from BookmarkStart.b with
        // key 2 to get a line height, then its width is forced to 0 so it takes vertical space but
        // no horizontal space.
        if (size.IsEmpty && text == string.Empty)
        {
            bool outsideCell = (textRange.OwnerParagraph != null && !textRange.OwnerParagraph.IsInCell)
                || (textRange.OwnerEmptyParagraph != null && !textRange.OwnerEmptyParagraph.IsInCell);
            if (outsideCell)
            {
                if (UseLayoutFonts())
                {
                    size = MeasureString7(BookmarkStart.b("", 2), layoutFont, stringFormat);
                }
                else
                {
                    size = MeasureStringWithFont(BookmarkStart.b("", 2), font, stringFormat);
                }
                size.Width = 0f;
            }
        }

        // Auto-spacing adds half the width of LeadingText where a Latin letter or digit meets an
        // East Asian letter, in either order across this run and the next sibling run.
        if (paragraph != null && (paragraph.Format.AutoSpaceDE || paragraph.Format.AutoSpaceDN))
        {
            TextRange nextRange = textRange.NextWidgetSibling as TextRange;
            if (nextRange != null)
            {
                bool westernToEastAsian = (textRange.IsDigitOfEndPos || textRange.IsLetterOfEndPos)
                    && nextRange.IsFarEastLetterOfStartPosition;
                bool eastAsianToWestern = textRange.IsFarEastLetterOfEndPosition
                    && (nextRange.IsDigitOfStartPos || nextRange.IsLetterOfStartPos);
                if (westernToEastAsian || eastAsianToWestern)
                {
                    bool addSpace;
                    // With both flags every such boundary is spaced; with only AutoSpaceDE a
                    // letter must be on the Western side, otherwise a digit must be.
                    if (paragraph.Format.AutoSpaceDE && paragraph.Format.AutoSpaceDN)
                    {
                        addSpace = true;
                    }
                    else if (paragraph.Format.AutoSpaceDE)
                    {
                        addSpace = textRange.IsLetterOfEndPos || nextRange.IsLetterOfStartPos;
                    }
                    else
                    {
                        addSpace = textRange.IsDigitOfEndPos || nextRange.IsDigitOfStartPos;
                    }

                    if (addSpace)
                    {
                        // The half space is measured in the font of the range on the Western side
                        // of the boundary: this range if the next one starts East Asian, otherwise
                        // the next one.
                        TextRange spacingSource = nextRange.IsFarEastLetterOfStartPosition ? textRange : nextRange;
                        float halfSpace = 0f;
                        if (UseLayoutFonts())
                        {
                            LayoutFont sourceFont = MeasureRange(spacingSource);
                            SizeF spaceSize = MeasureString7(LeadingText, sourceFont, stringFormat);
                            halfSpace = spaceSize.Width / 2f;
                        }
                        else
                        {
                            Font sourceFont = GetRangeFont(spacingSource);
                            SizeF spaceSize = MeasureStringWithFont(LeadingText, sourceFont, stringFormat);
                            halfSpace = spaceSize.Width / 2f;
                        }
                        size.Width += halfSpace;
                    }
                }
            }
        }

        // For balanced single/double-byte width, each counted space widens the run by 0.95 times
        // the width of LeadingText; for example 2 counted spaces with a 4-unit LeadingText add
        // 7.6.
        if (textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte && !string.IsNullOrEmpty(text)
            && textRange.Text != BookmarkStart.b("", 2))
        {
            // The text is only counted here, not rewritten, because updateText is false.
            int insertedCount = InsertSpacingAndCount(textRange, ref text, false);
            if (insertedCount > 0)
            {
                SizeF leadingSize;
                if (UseLayoutFonts())
                {
                    leadingSize = MeasureString7(LeadingText, layoutFont, stringFormat);
                }
                else
                {
                    leadingSize = MeasureStringWithFont(LeadingText, font, stringFormat);
                }
                float spacing = leadingSize.Width * 0.95f;
                size.Width += spacing * insertedCount;
            }
        }

        // Only the GDI+ path creates a StringFormat, so it is disposed here; on the layout-font
        // path it stays null throughout.
        if (stringFormat != null)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        return size;
    }

    private int InsertSpacingAndCount(TextRange textRange, ref string text, bool updateText)
    {
        if (!textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte)
        {
            return 0;
        }
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }
        // An East Asia font hint with the same ASCII and East Asian font name needs no balancing.
        if (textRange.CharacterFormat.FontTypeHint == FontTypeHint.EastAsia
            && textRange.CharacterFormat.FontNameAscii == textRange.CharacterFormat.FontNameFarEast)
        {
            return 0;
        }
        if (textRange.OwnerParagraph == null)
        {
            return 0;
        }
        if (textRange.Text == BookmarkStart.b("", 19))
        {
            return 0;
        }
        if (IsFarEastText(textRange))
        {
            return 0;
        }

        int count = 0;
        StringBuilder builder = new StringBuilder();
        int length = text.Length;
        for (int index = 0; index < length; index++)
        {
            // Positions past either end of the text read as '\0', which is neither a space nor a
            // double-byte character.
            char previous = index > 0 ? text[index - 1] : '\0';
            char current = text[index];
            char next = index + 1 < length ? text[index + 1] : '\0';
            builder.Append(current);

            if (!IsSpaceOrNbsp(current) || IsDoubleByteChar(current))
            {
                continue;
            }

            bool insert = false;
            // A space next to another space counts; for "a  b" both spaces count, giving 2.
            if (IsSpaceOrNbsp(previous) || IsSpaceOrNbsp(next))
            {
                insert = true;
            }
            else if (length == 1)
            {
                string paragraphText = textRange.OwnerParagraph.Text;
                int startPos = textRange.StartPos;
                int paragraphLength = paragraphText.Length;
                char before = startPos > 0 ? paragraphText[startPos - 1] : '\0';
                char after = startPos + 1 < paragraphLength ? paragraphText[startPos + 1] : '\0';
                if (IsSpaceOrNbsp(before) || IsSpaceOrNbsp(after) || IsDoubleByteChar(before) || IsDoubleByteChar(after))
                {
                    insert = true;
                }
            }

            if (insert)
            {
                count++;
                builder.Append('\u0016');
            }
        }

        if (updateText)
        {
            text = builder.ToString();
        }
        // The builder is cleared even when its content is not used.
        builder.Remove(0, builder.Length);
        builder = null;
        return count;
    }

    /// <summary>
    /// Returns true only when the string from BookmarkStart.b with key 17, measured twice in the
    /// run's font, both times rounds to the same width as LeadingText at two decimals.
    /// </summary>
    private bool IsFarEastText(TextRange textRange)
    {
        Font font = null;
        LayoutFont layoutFont = null;
        if (UseLayoutFonts())
        {
            layoutFont = MeasureRange(textRange);
        }
        else
        {
            font = GetRangeFont(textRange);
        }

        using (StringFormat stringFormat = BuildStringFormat(textRange.CharacterFormat))
        {
            SizeF firstSize;
            SizeF secondSize;
            SizeF leadingSize;
            if (UseLayoutFonts())
            {
                firstSize = MeasureString7(BookmarkStart.b("", 17), layoutFont, stringFormat);
                secondSize = MeasureString7(BookmarkStart.b("", 17), layoutFont, stringFormat);
                leadingSize = MeasureString7(LeadingText, layoutFont, stringFormat);
            }
            else
            {
                firstSize = MeasureStringWithFont(BookmarkStart.b("", 17), font, stringFormat);
                secondSize = MeasureStringWithFont(BookmarkStart.b("", 17), font, stringFormat);
                leadingSize = MeasureStringWithFont(LeadingText, font, stringFormat);
            }

            if (Math.Round((double)firstSize.Width, 2) != Math.Round((double)leadingSize.Width, 2))
            {
                return false;
            }
            return Math.Round((double)secondSize.Width, 2) == Math.Round((double)leadingSize.Width, 2);
        }
    }

    /// <summary>
    /// The result depends on the platform's Encoding.Default, so the same character can be classed
    /// differently on different systems.
    /// </summary>
    private bool IsDoubleByteChar(char ch)
    {
        return Encoding.Default.GetByteCount(ch.ToString()) == 2;
    }

    private bool IsSpaceOrNbsp(char ch)
    {
        return ch == ' ' || ch == '\u00A0';
    }

    private bool IsAsciiSpace(char ch)
    {
        return ch == ' ';
    }

    /// <summary>
    /// Returns GetRunHeight of the ASCII layout font, or the GDI+ font ascent, so the value is a
    /// vertical metric of the run's font.
    /// </summary>
    internal float GetCharacterWidth(TextRange textRange)
    {
        if (UseLayoutFonts())
        {
            LayoutFont layoutFont = GetAsciiFormat(textRange.CharacterFormat);
            return GetRunHeight(layoutFont);
        }
        Font font = GetFont(textRange.CharacterFormat);
        return GetFontAscent(font);
    }

    /// <summary>
    /// Uses the same two sources as GetCharacterWidth, but takes the GDI+ font directly from the
    /// symbol's format.
    /// </summary>
    internal float GetSymbolWidth(Symbol symbol)
    {
        if (UseLayoutFonts())
        {
            return GetRunHeight(GetAsciiFormat(symbol.CharacterFormat));
        }
        return GetFontAscent(symbol.CharacterFormat.Font);
    }

    /// <summary>
    /// Returns full metrics for the footnote marker's format, from the layout font or the GDI+
    /// font.
    /// </summary>
    internal FontMetrics GetFootnoteMarkerMetrics(Footnote footnote)
    {
        if (UseLayoutFonts())
        {
            return GetRunMetrics(GetAsciiFormat(footnote.MarkerCharacterFormat));
        }
        return GetFontMetrics(GetFont(footnote.MarkerCharacterFormat));
    }

    /// <summary>
    /// Converts the metrics' ascent to float so callers can use it directly in layout sizes.
    /// </summary>
    private float GetFontAscent(Font font)
    {
        return (float)GetFontMetrics(font).GetAscent();
    }

    private float GetFontDescent(Font font)
    {
        return (float)GetFontMetrics(font).GetDescent();
    }
}
