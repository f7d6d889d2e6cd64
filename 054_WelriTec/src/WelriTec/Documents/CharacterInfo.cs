/*
 * Measures how much room a text range's text takes when drawn, then widens the result for
 * character scaling, character spacing, automatic spacing between East Asian text and Latin
 * letters or digits, and width balancing between single-byte and double-byte characters.
 * MeasureString chooses between two measuring paths depending on bya(). One path builds a layout
 * font, the other a Font with a StringFormat. It measures once and then applies each width
 * correction in turn. CalculateArrangementChar counts the blanks that need extra width and uses
 * IsSameCharacter to skip fonts where balancing makes no difference. Smaller helpers return space,
 * symbol and footnote marker widths through the same two paths.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
    internal partial class CharacterInfo : ck, IDisposable
    {
        #region Methods
        /// <summary>
        /// Height comes only from the measuring calls, while several later steps add to the width.
        /// The StringFormat held in fontOption is disposed before the method returns.
        /// </summary>
        internal SizeF MeasureString(TextRange ownerTextRange, string fieldText)
        {
            // Null is treated as empty, so the later ToUpper, Length and comparison calls cannot
            // throw.
            fieldText = fieldText != null ? fieldText : string.Empty;
            Paragraph ownerParagraph = ownerTextRange.OwnerParagraph;
            CharacterFormat currCF = ownerTextRange.CharacterFormat;
            string text = ownerTextRange.Text.Trim();
            // A range that holds only whitespace and makes up the whole paragraph takes the
            // paragraph's break character format. An empty-looking paragraph therefore measures in
            // the font of its paragraph mark.
            if (text == string.Empty && ownerParagraph != null && ownerParagraph.Text == ownerTextRange.Text)
            {
                currCF = ownerParagraph.BreakCharacterFormat;
            }

            // bounds is passed by ref to the font builders, which may change it while building the
            // font.
            RectangleF bounds = bzz;
            Font font = null;
            StringFormat fontOption = null;
            SizeF size = new SizeF();
            sprᲆ scaleInfo = ((sprឋ)currCF).ᜀ() as sprᲆ;
            __ndf9c5f253ebabc29df565b46 layoutFont = null;
            if (bya())
            {
                layoutFont = ᜂ(ownerTextRange, currCF, ref bounds);
            }
            else
            {
                font = ᜁ(ownerTextRange, currCF, ref bounds);
                fontOption = ᜁ(currCF);
                // When ᜄ holds for the range and its paragraph has a style, the string format is
                // built from the style's character format, replacing the one just created.
                if (ᜄ(ownerTextRange) && ownerTextRange.OwnerParagraph.ParaStyle != null)
                {
                    fontOption = ᜁ(ownerTextRange.OwnerParagraph.ParaStyle.CharacterFormat);
                }
            }

            // Measure percentage scale
            if (fieldText != null && scaleInfo.ᜆ())
            {
                // When scaleInfo.ᜆ() holds, the text is measured upper-cased, so its width matches
                // the capitals that will be drawn.
                if (bya())
                    size = ᜀ(fieldText.ToUpper(), layoutFont, fontOption);
                else
                    size = ᜁ(fieldText.ToUpper(), font, fontOption);
            }
            else if (fieldText != null && scaleInfo.ᜊ())
            {
                if (bya())
                    size = ᜀ(fieldText, layoutFont, fontOption, scaleInfo.ᜊ());
                else
                    size = ᜀ(fieldText, font, fontOption, scaleInfo.ᜊ());
            }
            else
            {
                if (bya())
                    size = ᜀ(fieldText, layoutFont, fontOption);
                else
                    size = ᜁ(fieldText, font, fontOption);
            }

            // On the Font path, an empty size for non-empty text falls back to the MeasureString
            // call on ᜐ(). The width limit of int.MaxValue keeps a width bound from cutting the
            // result short.
            if (!bya() && size.IsEmpty && !string.IsNullOrEmpty(fieldText))
            {
                size = ᜐ().MeasureString(fieldText, font, int.MaxValue, fontOption);
            }
            if (scaleInfo.ᜍ())
            {
                // When scaleInfo.ᜍ() holds, a negative width is made positive before any scaling
                // is applied.
                size = new SizeF(Math.Abs(size.Width), size.Height);
            }
            // A scale factor is applied only when it is positive and not 1, and only to the width.
            // For example, a factor of 0.8 turns a width of 100 into 80.
            if (scaleInfo.ᜂ() != 1f && scaleInfo.ᜂ() > 0f)
            {
                size = new SizeF(size.Width * scaleInfo.ᜂ(), size.Height);
            }
            // The spacing value scaleInfo.ᜉ() is applied together with the character count, so
            // longer text receives a larger total adjustment.
            if (!string.IsNullOrEmpty(fieldText) && scaleInfo.ᜉ() != 0f)
            {
                size = ᜀ(size, fieldText.Length, scaleInfo.ᜉ());
            }

            // Empty text in a paragraph outside a table cell still gets a height by measuring a
            // fixed string. Its width is then forced to 0, so the line keeps its height without
            // taking horizontal room.
            if (size.IsEmpty && fieldText == string.Empty
                && ((ownerTextRange.OwnerParagraph != null && !ownerTextRange.OwnerParagraph.IsInCell)
                    || (ownerTextRange.OwnerEmptyParagraph != null && !ownerTextRange.OwnerEmptyParagraph.IsInCell)))
            {
                if (bya())
                    size = ᜀ(BookmarkStart.b("", 4), layoutFont, fontOption);
                else
                    size = ᜁ(BookmarkStart.b("", 4), font, fontOption);
                size.Width = 0f;
            }

            if (ownerParagraph != null && (ownerParagraph.Format.AutoSpaceDE || ownerParagraph.Format.AutoSpaceDN))
            {
                // Automatic spacing applies only at the boundary with the next sibling TextRange.
                // One side must touch an East Asian letter and the other a digit or Latin letter.
                TextRange nextTextRange = ownerTextRange.NextWidgetSibling as TextRange;
                if (nextTextRange != null
                    && (((ownerTextRange.IsDigitOfEndPos || ownerTextRange.IsLetterOfEndPos) && nextTextRange.IsFarEastLetterOfStartPosition)
                        || (ownerTextRange.IsFarEastLetterOfEndPosition && (nextTextRange.IsDigitOfStartPos || nextTextRange.IsLetterOfStartPos))))
                {
                    bool addSpace;
                    // With both flags set, space is always added. With only AutoSpaceDE, a letter
                    // must be on the non-East-Asian side. With only AutoSpaceDN, a digit must be.
                    if (ownerParagraph.Format.AutoSpaceDE && ownerParagraph.Format.AutoSpaceDN)
                        addSpace = true;
                    else if (ownerParagraph.Format.AutoSpaceDE)
                        addSpace = ownerTextRange.IsLetterOfEndPos || nextTextRange.IsLetterOfStartPos;
                    else
                        addSpace = ownerTextRange.IsDigitOfEndPos || nextTextRange.IsDigitOfStartPos;

                    if (addSpace)
                    {
                        // The measured range is the non-East-Asian side of the boundary, and half
                        // of bzi's width in that range's font is added. For example, a measured
                        // width of 8 adds 4.
                        TextRange measuredRange = nextTextRange.IsFarEastLetterOfStartPosition ? ownerTextRange : nextTextRange;
                        float halfSpace;
                        if (bya())
                            halfSpace = ᜀ(bzi, ᜂ(measuredRange), fontOption).Width / 2f;
                        else
                            halfSpace = ᜁ(bzi, ᜃ(measuredRange), fontOption).Width / 2f;
                        size.Width += halfSpace;
                    }
                }
            }

            // Each blank that CalculateArrangementChar reports adds 95% of bzi's width. For
            // example, 2 blanks with a width of 10 add 2 × 9.5 = 19.
            if (ownerTextRange.IsBalanceWidthCharOfSingleByteAndDoubleByte
                && !string.IsNullOrEmpty(fieldText)
                && ownerTextRange.Text != BookmarkStart.b("", 4))
            {
                // updateText is false, so only the count is wanted here and fieldText stays
                // unchanged.
                int arrangementChar = CalculateArrangementChar(ownerTextRange, ref fieldText, false);
                if (arrangementChar > 0)
                {
                    float charWidth;
                    if (bya())
                        charWidth = ᜀ(bzi, layoutFont, fontOption).Width * 0.95f;
                    else
                        charWidth = ᜁ(bzi, font, fontOption).Width * 0.95f;
                    size.Width += charWidth * arrangementChar;
                }
            }

            if (fontOption != null)
            {
                fontOption.Dispose();
                fontOption = null;
            }
            return size;
        }

        private int CalculateArrangementChar(TextRange textRange, ref string fieldText, bool updateText)
        {
            if (!textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte || string.IsNullOrEmpty(fieldText))
            {
                return 0;
            }
            if (textRange.CharacterFormat.FontTypeHint == FontTypeHint.EastAsia
                && textRange.CharacterFormat.FontNameAscii == textRange.CharacterFormat.FontNameFarEast)
            {
                return 0;
            }
            if (textRange.OwnerParagraph == null || textRange.Text == BookmarkStart.b("", 13))
            {
                return 0;
            }
            if (IsSameCharacter(textRange))
            {
                return 0;
            }

            int arrangementChar = 0;
            StringBuilder singleByteCharacters = new StringBuilder();
            int length = fieldText.Length;
            for (int i = 0; i < length; i++)
            {
                char preCharacter = i > 0 ? fieldText[i - 1] : '\0';
                char currentCharacter = fieldText[i];
                char nextCharacter = i + 1 < length ? fieldText[i + 1] : '\0';
                singleByteCharacters.Append(currentCharacter);

                bool preCharacterResult = IsBlank(preCharacter);
                bool currentCharacterResult = IsBlank(currentCharacter);
                bool nextCharacterResult = IsBlank(nextCharacter);
                bool currentIsTwoByte = IsTwoByteCharacter(currentCharacter);
                // Only blanks that are not two-byte characters are candidates; every other
                // character is copied unchanged.
                if (!currentCharacterResult || currentIsTwoByte)
                {
                    continue;
                }

                bool needsBalance = false;
                // A blank next to another blank inside fieldText qualifies. A lone blank
                // surrounded by other characters in longer text does not.
                if (preCharacterResult || nextCharacterResult)
                {
                    needsBalance = true;
                }
                else if (length == 1)
                {
                    // For a one-character range, the neighbours are read from the paragraph text
                    // around StartPos. The blank qualifies if either neighbour is blank or
                    // two-byte.
                    string paragraphText = textRange.OwnerParagraph.Text;
                    int startPos = textRange.StartPos;
                    char paraPreCharacter = startPos > 0 ? paragraphText[startPos - 1] : '\0';
                    char paraNextCharacter = startPos + 1 < paragraphText.Length ? paragraphText[startPos + 1] : '\0';
                    needsBalance = IsBlank(paraPreCharacter)
                        || IsBlank(paraNextCharacter)
                        || IsTwoByteCharacter(paraPreCharacter)
                        || IsTwoByteCharacter(paraNextCharacter);
                }

                if (needsBalance)
                {
                    arrangementChar++;
                    singleByteCharacters.Append('\u0016');
                }
            }

            if (updateText)
            {
                fieldText = singleByteCharacters.ToString();
            }
            // The builder is emptied once its text has been copied out, if updateText asked for
            // it.
            singleByteCharacters.Remove(0, singleByteCharacters.Length);
            singleByteCharacters = null;
            return arrangementChar;
        }

        /// <summary>
        /// Returns true when a fixed string, measured twice, has the same width as bzi after
        /// rounding to two decimals. In that case balancing would make no difference.
        /// </summary>
        private bool IsSameCharacter(TextRange ownerTextRange)
        {
            Font font = null;
            __ndf9c5f253ebabc29df565b46 layoutFont = null;
            if (!bya())
                font = ᜃ(ownerTextRange);
            else
                layoutFont = ᜂ(ownerTextRange);

            StringFormat fontOption = ᜁ(ownerTextRange.CharacterFormat);
            try
            {
                SizeF firstSize;
                SizeF secondSize;
                SizeF fieldSize;
                if (!bya())
                {
                    firstSize = ᜁ(BookmarkStart.b("", 19), font, fontOption);
                    secondSize = ᜁ(BookmarkStart.b("", 19), font, fontOption);
                    fieldSize = ᜁ(bzi, font, fontOption);
                }
                else
                {
                    firstSize = ᜀ(BookmarkStart.b("", 19), layoutFont, fontOption);
                    secondSize = ᜀ(BookmarkStart.b("", 19), layoutFont, fontOption);
                    fieldSize = ᜀ(bzi, layoutFont, fontOption);
                }
                return Math.Round(firstSize.Width, 2) == Math.Round(fieldSize.Width, 2)
                    && Math.Round(secondSize.Width, 2) == Math.Round(fieldSize.Width, 2);
            }
            finally
            {
                if (fontOption != null)
                {
                    fontOption.Dispose();
                }
            }
        }

        private bool IsTwoByteCharacter(char c)
        {
            // The result depends on the system's default encoding, because a character counts as
            // two-byte only when that encoding uses exactly two bytes for it.
            return System.Text.Encoding.Default.GetByteCount(c.ToString()) == 2;
        }

        private bool IsBlank(char character)
        {
            // Both the ordinary space and the no-break space count as blanks.
            return character == ' ' || character == '\u00A0';
        }

        private bool IsSingleByte(char character)
        {
            return character == ' ';
        }

        /// <summary>
        /// Returns the width of a space in the range's character format, taken through whichever of
        /// the two measuring paths bya() selects.
        /// </summary>
        internal float GetSpaceWidth(TextRange ownerTextRange)
        {
            if (bya())
            {
                __ndf9c5f253ebabc29df565b46 font = ᜂ(ownerTextRange.CharacterFormat);
                return ᜂ(font);
            }
            else
            {
                Font font = ᜃ(ownerTextRange.CharacterFormat);
                float spaceWidth = GetFontWidth(font);

                return spaceWidth;
            }
        }

        /// <summary>
        /// A symbol's width comes from its own character format, either through the layout font or
        /// through its Font.
        /// </summary>
        internal float GetSymbolWidth(Symbol symbol)
        {
            if (bya())
            {
                return ᜂ(ᜂ(symbol.CharacterFormat));
            }
            return GetFontWidth(symbol.CharacterFormat.Font);
        }

        /// <summary>
        /// Measures the footnote marker using the marker's character format rather than the
        /// reference text's format.
        /// </summary>
        internal cn MeasureString(Footnote footnote)
        {
            if (bya())
            {
                return ᜇ(ᜂ(footnote.MarkerCharacterFormat));
            }
            else
            {
                return ᜉ(ᜃ(footnote.MarkerCharacterFormat));
            }
        }

        /// <summary>
        /// The width comes from ᜉ(font).ᜇ() and is narrowed to float.
        /// </summary>
        private float GetFontWidth(Font font)
        {
            return (float)ᜉ(font).ᜇ();
        }

        #endregion
    }
}
