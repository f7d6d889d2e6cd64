/*
 * Measures the size of a text run for layout, using either a MeasureFont path or a GDI Font and
 * StringFormat path, as chosen by UseMeasureFont. MeasureObject takes a base size from the run's
 * text and character format. It then adjusts that size for caps, absolute width, horizontal scale,
 * character spacing, empty runs, auto spacing at East Asian and Latin or digit boundaries, and
 * balance-width spacing. IncAdjusttingSpacing and IsSameWidthBetweenTextAndFarEast decide how much
 * balance spacing to add, with the character helpers classifying characters. The ascent and
 * metrics methods follow the same two-path choice of font.
 */
using System;
using System.Text;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;


namespace WelriTec.Layouting
{
    internal partial class SpireTextMeasurer : PlainTextMeasurer, IDisposable
    {
        /// <summary>
        /// Measures the object.
        /// </summary>
        /// <param name="textRange">The element.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        internal SizeF MeasureObject(TextRange textRange, string text)
        {
            // A null text is treated as empty, so the later length checks and the empty-run branch
            // see an empty string rather than null.
            if (text == null)
                text = string.Empty;

            Paragraph paragraph = textRange.OwnerParagraph;

            WelriTec.Formatting.CharacterFormat format = textRange.CharacterFormat;
            String pgText = textRange.Text.Trim();
            // A run whose trimmed text is empty and which holds the whole paragraph text, such as
            // a paragraph of only spaces, is measured with the paragraph's break character format
            // instead of its own.
            if (pgText == string.Empty && paragraph != null && paragraph.Text == textRange.Text)
                format = paragraph.BreakCharacterFormat;

            // curEleRec starts from caq and is passed by ref to the font getters, which may change
            // it; its value is not read again in this method.
            RectangleF curEleRec = this.caq;
            Font tmpFont = null;
            StringFormat tmpFormat = null;
            SizeF tmpSizeF = new SizeF();
            TextRunProperties runProperties = ((RunFormatBase)format).GetRunProperties() as TextRunProperties;
            MeasureFont measureFont = null;

            // On the MeasureFont path, tmpFont and tmpFormat stay null, and the null format is
            // what gets passed to the measuring calls below.
            if (UseMeasureFont())
            {
                measureFont = GetMeasureFont(textRange, format, ref curEleRec);
            }
            else
            {
                tmpFont = GetFont(textRange, format, ref curEleRec);
                tmpFormat = GetStringFormat(format);
                // When the paragraph style format applies, the string format comes from the
                // paragraph style's character format instead of the run's.
                if (IsParaStyleFormatUsed(textRange) && textRange.OwnerParagraph.ParaStyle != null)
                    tmpFormat = GetStringFormat(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
            }

            // All caps are measured on upper-cased text, small caps through the overload that
            // takes the small-caps flag, and other runs on the text as given.
            if (runProperties.IsAllCaps())
            {
                if (UseMeasureFont())
                    tmpSizeF = MeasureString(text.ToUpper(), measureFont, tmpFormat);
                else
                    tmpSizeF = GdiMeasureString(text.ToUpper(), tmpFont, tmpFormat);
            }
            else if (runProperties.IsSmallCaps())
            {
                if (UseMeasureFont())
                    tmpSizeF = MeasureString(text, measureFont, tmpFormat, runProperties.IsSmallCaps());
                else
                    tmpSizeF = MeasureString(text, tmpFont, tmpFormat, runProperties.IsSmallCaps());
            }
            else
            {
                if (UseMeasureFont())
                    tmpSizeF = MeasureString(text, measureFont, tmpFormat);
                else
                    tmpSizeF = GdiMeasureString(text, tmpFont, tmpFormat);
            }

            // On the GDI path, an empty result for non-empty text is measured again with
            // Graphics.MeasureString and a width of int.MaxValue, so the text is not wrapped.
            if (!UseMeasureFont() && tmpSizeF.IsEmpty && !string.IsNullOrEmpty(text))
                tmpSizeF = GetGraphics().MeasureString(text, tmpFont, int.MaxValue, tmpFormat);

            if (runProperties.UseAbsoluteWidth())
                tmpSizeF = new SizeF(Math.Abs(tmpSizeF.Width), tmpSizeF.Height);

            // The scale applies only when it is positive and not 1; for example, a width of 40
            // with scale 0.5 becomes 20, while a zero or negative scale leaves the width
            // unchanged.
            if (runProperties.GetHorizontalScale() != 1f && runProperties.GetHorizontalScale() > 0f)
                tmpSizeF = new SizeF(tmpSizeF.Width * runProperties.GetHorizontalScale(), tmpSizeF.Height);

            // Spacing is added from the text length and the spacing value, and only for non-empty
            // text.
            if (!string.IsNullOrEmpty(text) && runProperties.GetCharacterSpacing() != 0f)
                tmpSizeF = AddCharacterSpacing(tmpSizeF, text.Length, runProperties.GetCharacterSpacing());

            // An empty run outside a table cell still takes the line height.
            if (tmpSizeF.IsEmpty && text == string.Empty
                && ((textRange.OwnerParagraph != null && !textRange.OwnerParagraph.IsInCell)
                    || (textRange.OwnerEmptyParagraph != null && !textRange.OwnerEmptyParagraph.IsInCell)))
            {
                // A fixed string is measured only to get a height for the empty run.
                if (UseMeasureFont())
                    tmpSizeF = MeasureString(BookmarkStart.b("", 18), measureFont, tmpFormat);
                else
                    tmpSizeF = GdiMeasureString(BookmarkStart.b("", 18), tmpFont, tmpFormat);
                // The width is cleared so the empty run adds height but no horizontal space.
                tmpSizeF.Width = 0f;
            }

            // AutoSpaceDE / AutoSpaceDN
            if (paragraph != null && (paragraph.Format.AutoSpaceDE || paragraph.Format.AutoSpaceDN))
            {
                // Auto spacing applies only when the next sibling is a TextRange and the boundary
                // is a digit or letter next to a Far East letter, in either order.
                WelriTec.Fields.TextRange nextTextRange = textRange.NextWidgetSibling as WelriTec.Fields.TextRange;
                if (nextTextRange != null
                    && (((textRange.IsDigitOfEndPos || textRange.IsLetterOfEndPos) && nextTextRange.IsFarEastLetterOfStartPosition)
                        || (textRange.IsFarEastLetterOfEndPosition && (nextTextRange.IsDigitOfStartPos || nextTextRange.IsLetterOfStartPos))))
                {
                    bool addSpace;
                    // With both flags set, space is always added; with only AutoSpaceDE, a letter
                    // must be at the boundary; with only AutoSpaceDN, a digit must be. For
                    // example, with only AutoSpaceDN, a run ending in a digit before a Far East
                    // letter gets the space.
                    if (paragraph.Format.AutoSpaceDE && paragraph.Format.AutoSpaceDN)
                        addSpace = true;
                    else if (paragraph.Format.AutoSpaceDE)
                        addSpace = textRange.IsLetterOfEndPos || nextTextRange.IsLetterOfStartPos;
                    else if (paragraph.Format.AutoSpaceDN)
                        addSpace = textRange.IsDigitOfEndPos || nextTextRange.IsDigitOfStartPos;
                    else
                        addSpace = false;

                    if (addSpace)
                    {
                        // The font of the non-Far-East side is used: the current run's font when
                        // the next run starts with a Far East letter, otherwise the next run's
                        // font. Half the width of bzz in that font is added.
                        TextRange spaceOwner = nextTextRange.IsFarEastLetterOfStartPosition ? textRange : nextTextRange;
                        float spaceWidth;
                        if (UseMeasureFont())
                            spaceWidth = MeasureString(bzz, GetMeasureFont(spaceOwner), tmpFormat).Width / 2f;
                        else
                            spaceWidth = GdiMeasureString(bzz, GetFont(spaceOwner), tmpFormat).Width / 2f;

                        tmpSizeF.Width += spaceWidth;
                    }
                }
            }

            if (textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte && !string.IsNullOrEmpty(text) && textRange.Text != BookmarkStart.b("", 18))
            {
                // Passing false for longBorder means only the count of adjusted spaces is returned
                // and text is not rewritten.
                int spaceWidthTimes = IncAdjusttingSpacing(textRange, ref text, false);
                if (spaceWidthTimes > 0)
                {
                    float spaceWidth;
                    if (UseMeasureFont())
                        spaceWidth = MeasureString(bzz, measureFont, tmpFormat).Width * 0.95f;
                    else
                        spaceWidth = GdiMeasureString(bzz, tmpFont, tmpFormat).Width * 0.95f;

                    // Each counted space adds 0.95 times the width of bzz; for example, 2 spaces
                    // with bzz 10 wide add 19.
                    tmpSizeF.Width += spaceWidth * spaceWidthTimes;
                }
            }

            // The string format created in this method is disposed before returning; the measured
            // size does not depend on it afterwards.
            if (tmpFormat != null)
            {
                tmpFormat.Dispose();
                tmpFormat = null;
            }

            return tmpSizeF;
        }
        /// <summary>
        /// Incs the adjusting spacing.
        /// </summary>
        /// <param name="textRange">The text range.</param>
        /// <param name="text">The text.</param>
        /// <param name="longBorder">if set to <c>true</c> [long border].</param>
        /// <returns></returns>
        private int IncAdjusttingSpacing(TextRange textRange, ref string text, bool longBorder)
        {
            // The method returns 0 without scanning when balance spacing is off, the text is
            // empty, the East Asian hint has matching ASCII and Far East font names, there is no
            // owner paragraph, the text equals a fixed string, or the widths already match.
            if (!textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte || string.IsNullOrEmpty(text))
                return 0;
            if (textRange.CharacterFormat.FontTypeHint == FontTypeHint.EastAsia
                && textRange.CharacterFormat.FontNameAscii == textRange.CharacterFormat.FontNameFarEast)
                return 0;
            if (textRange.OwnerParagraph == null || textRange.Text == BookmarkStart.b("", 19))
                return 0;
            if (IsSameWidthBetweenTextAndFarEast(textRange))
                return 0;

            int spaceCount = 0;

            System.Text.StringBuilder newText = new System.Text.StringBuilder();
            int i = 0;
            int textLength = text.Length;
            // Only single-byte space characters are counted. A space counts when a neighbour in
            // the text is also a space; in a one-character run, it counts when the paragraph
            // characters around StartPos are spaces or double-byte characters.
            for (; i < textLength; i++)
            {
                char prev = i > 0 ? text[i - 1] : '\0';
                char c = text[i];
                char next = i + 1 < textLength ? text[i + 1] : '\0';
                newText.Append(c);

                if (!IsSpaceChar(c) || IsDoubleByteChar(c))
                    continue;

                bool adjust = IsSpaceChar(prev) || IsSpaceChar(next);
                if (!adjust && textLength == 1)
                {
                    string paragraphText = textRange.OwnerParagraph.Text;
                    int startPos = textRange.StartPos;
                    char before = startPos > 0 ? paragraphText[startPos - 1] : '\0';
                    char after = startPos + 1 < paragraphText.Length ? paragraphText[startPos + 1] : '\0';
                    adjust = IsSpaceChar(before) || IsSpaceChar(after) || IsDoubleByteChar(before) || IsDoubleByteChar(after);
                }

                if (adjust)
                {
                    spaceCount++;
                    newText.Append('\u0016');
                }
            }
            // The rebuilt text with markers replaces the caller's text only when longBorder is
            // true.
            if (longBorder)
            {
                text = newText.ToString();
            }
            newText.Remove(0, newText.Length);
            newText = null;
            return spaceCount;
        }

        /// <summary>
        /// Returns true only when both measured strings match the width of bzz after rounding to
        /// two decimals; the string format is disposed in the finally block on every path.
        /// </summary>
        private bool IsSameWidthBetweenTextAndFarEast(TextRange txtRange)
        {
            Font font = null;
            MeasureFont measureFont = null;
            if (UseMeasureFont())
                measureFont = GetMeasureFont(txtRange);
            else
                font = GetFont(txtRange);

            StringFormat format = GetStringFormat(txtRange.CharacterFormat);
            try
            {
                SizeF textSize;
                SizeF farEastSize;
                SizeF blankSize;
                if (UseMeasureFont())
                {
                    textSize = MeasureString(BookmarkStart.b("", 0), measureFont, format);
                    farEastSize = MeasureString(BookmarkStart.b("", 0), measureFont, format);
                    blankSize = MeasureString(bzz, measureFont, format);
                }
                else
                {
                    textSize = GdiMeasureString(BookmarkStart.b("", 0), font, format);
                    farEastSize = GdiMeasureString(BookmarkStart.b("", 0), font, format);
                    blankSize = GdiMeasureString(bzz, font, format);
                }

                if (Math.Round((double)textSize.Width, 2) != Math.Round((double)blankSize.Width, 2))
                    return false;
                return Math.Round((double)farEastSize.Width, 2) == Math.Round((double)blankSize.Width, 2);
            }
            finally
            {
                if (format != null)
                    format.Dispose();
            }
        }

        private bool IsDoubleByteChar(char c)
        {
            // Double-byte status depends on the byte count under Encoding.Default, so results
            // follow the process's default encoding.
            return Encoding.Default.GetByteCount(c.ToString()) == 2;
        }

        private bool IsSpaceChar(char c)
        {
            // IsSpaceChar accepts the ordinary space and the no-break space, while IsBlankChar
            // accepts only the ordinary space.
            return c == ' ' || c == '\u00A0';
        }

        private bool IsBlankChar(char c)
        {
            return c == ' ';
        }

        internal float GetAscent(TextRange textRange)
        {
            // Ascent comes from the run's character format, through a MeasureFont or a GDI Font
            // depending on UseMeasureFont.
            if (UseMeasureFont())
            {
                MeasureFont measureFont = GetMeasureFont(textRange.CharacterFormat);
                return GetAscent(measureFont);
            }
            Font font = GetFont(textRange.CharacterFormat);
            return GetAscent(font);
        }

        internal float GetAscent(Symbol symbol)
        {
            if (UseMeasureFont())
                return GetAscent(GetMeasureFont(symbol.CharacterFormat));
            return GetAscent(symbol.CharacterFormat.Font);
        }

        /// <summary>
        /// Footnote metrics are taken from the marker's character format, not from the footnote
        /// text.
        /// </summary>
        internal TextFontMetrics GetFontMetrics(Footnote footnote)
        {
            if (UseMeasureFont())
                return GetFontMetrics(GetMeasureFont(footnote.MarkerCharacterFormat));
            return GetFontMetrics(GetFont(footnote.MarkerCharacterFormat));
        }

        /// <summary>
        /// GetAscent and GetDescent read the font metrics and convert the value to float.
        /// </summary>
        private float GetAscent(Font font)
        {
            return (float)GetFontMetrics(font).GetAscent();
        }

        private float GetDescent(Font font)
        {
            return (float)GetFontMetrics(font).GetDescent();
        }
    }
}
