/*
 * Text and font helpers for spreadsheet work: spreadsheet-style wildcard matching and comparison,
 * conversion of wildcard patterns into a Regex or a plain literal, and pixel measurements of
 * characters, line heights and rotated cell text through System.Drawing. The wildcard routines
 * share one grammar: '*' matches any run, '?' one character, and '~' before either makes it
 * literal; CompareWildcard and MatchWildcard hand the part after a '*' to FindWildcardSegment.
 * ComputeFontMetrics uses the workbook's first font, takes fixed widths from a small lazily built
 * family table at 96 DPI and otherwise measures glyphs with MeasureTextWidth and
 * MeasureStringWidth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.IO;

internal class TextHelpers
{
    #region Methods

    internal static string[] SplitRespectingQuotes(string text, char separator)
    {
        // Without a double quote the separator is never escaped, so a plain String.Split gives the
        // parts.
        if (text.IndexOf('"') == -1)
        {
            return text.Split(new[] { separator });
        }

        char[] chars = text.ToCharArray();
        ArrayList parts = new ArrayList();
        StringBuilder current = new StringBuilder(chars.Length);
        int index = 0;

        while (index < chars.Length)
        {
            if (chars[index] == separator)
            {
                parts.Add(current.ToString());
                current = new StringBuilder(chars.Length);
            }
            else if (chars[index] == '"')
            {
                // Skip the opening quote; each following pair of quote characters becomes one
                // literal quote in the current part.
                index++;
                while (index < chars.Length && chars[index] == '"'
                    && index + 1 < chars.Length && chars[index + 1] == '"')
                {
                    current.Append('"');
                    index += 2;
                }
            }
            else
            {
                current.Append(chars[index]);
            }
            index++;
        }
        return null;
    }

    internal static int MeasureTextWidth(Graphics graphics, Font font)
    {
        // The size is truncated before the test, so any font under one point is rejected, not only
        // a zero size.
        if ((int)font.Size == 0)
        {
            throw new FormulaException3(ErrorCode.VertHeaderFont, Excel.CZa64("95f1eb0b3af1879aabfa069c55f55cb9"));
        }

        // Only the first character of the sample is measured: the single CharacterRange(0, 1)
        // covers it, inside a 100 by 100 layout box.
        string sample = Excel.CZa64("5FCB83FC8438941095A475F6FE84C59E");
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();

        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
        RectangleF bounds = regions[0].GetBounds(graphics);

        // A width of zero means the font gave no glyph for the sample, so the measurement is
        // repeated with a fallback family at the same size.
        int width = (int)bounds.Width;
        if (width == 0)
        {
            using (Font fallback = new Font(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14), font.Size))
            {
                width = MeasureTextWidth(graphics, fallback);
            }
        }
        return width;
    }

    internal static int MeasureStringWidth(Graphics graphics, Font font)
    {
        // Same steps as MeasureTextWidth, but with a different sample string and a different
        // fallback family; ComputeFontMetrics uses this one for the half-size font.
        string sample = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17);
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();

        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(sample, font, layout, format);
        RectangleF bounds = regions[0].GetBounds(graphics);

        int width = (int)bounds.Width;
        if (width == 0)
        {
            using (Font fallback = new Font(Excel.CZa64("E029B1945243D16F25767AD6A30529A9"), font.Size))
            {
                width = MeasureStringWidth(graphics, fallback);
            }
        }
        return width;
    }

    /// <summary>
    /// Returns five ints in a fixed order: horizontal DPI, vertical DPI, character width, width
    /// ratio and column width, all taken from the workbook's font at index 0.
    /// </summary>
    internal static int[] ComputeFontMetrics(Workbook2 workbook)
    {
        ExcelFont font = (ExcelFont)workbook.fge()[0];
        if (font.GetWholeSize() == 0)
        {
            throw new FormulaException3(ErrorCode.VertHeaderFont, Excel.CZa64("54d44576a39bfbf39a08f52ff17791f8"));
        }

        int halfWidth = 0;
        int dpiX = 96;
        int dpiY = 96;
        int charWidth = 0;
        int columnWidth = 0;
        int widthRatio = 0;
        bool knownFont = false;

        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            // The DPI comes from a 1x1 bitmap's Graphics object, so it is the resolution of that
            // in-memory surface.
            dpiX = (int)graphics.DpiX;
            dpiY = (int)graphics.DpiY;

            FontStyle style = FontStyle.Regular;
            if (font.IsBold()) style |= FontStyle.Bold;
            if (font.IsStrikeout()) style |= FontStyle.Italic;

            string fontName = workbook.fev().ahgn(font.GetFontName());
            float size = (float)font.GetSize();
            // Sizes above 409.5 points are replaced by a fallback family at 10 points before any
            // Font is built.
            if (size > 409.5)
            {
                fontName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4);
                size = 10f;
            }

            using (Font measureFont = new Font(fontName, size, style))
            {
                // The fixed width table is used only at 96 DPI with a regular style; bold or
                // italic fonts and other resolutions always take the measured path.
                if (dpiX == 96 && style == FontStyle.Regular)
                {
                    string familyName = measureFont.FontFamily.GetName(1033);
                    if (familyName != null)
                    {
                        // The family-to-index table is static and built on first use, so later
                        // calls reuse the same seven entries.
                        if (ColorIndexTable.azrk == null)
                        {
                            Dictionary<string, int> families = new Dictionary<string, int>(7);
                            families.Add(Excel.CZa64("cf9dc198c876f9969654b6586cdc26ee"), 0);
                            families.Add(Excel.CZa64("8f4bf4ae924118dbfd7d08a6f6c716b6"), 1);
                            families.Add(Excel.CZa64("bfa705c7d917b771c9a0b6474582f528"), 2);
                            families.Add(Excel.CZa64("2a192d8eb3bf702b9837a903067f7529"), 3);
                            families.Add(Excel.CZa64("8496e554a1d1a3837fed9c573f8bd2db"), 4);
                            families.Add(Excel.CZa64("a15fbeac2e644287c1e634ab18768138"), 5);
                            families.Add(Excel.CZa64("c963fe850e9855e87fa85ca3364458e7"), 6);
                            ColorIndexTable.azrk = families;
                        }

                        int familyIndex;
                        if (ColorIndexTable.azrk.TryGetValue(familyName, out familyIndex))
                        {
                            // The size is truncated, so 10.5 points looks up the entry for 10.
                            int points = (int)size;
                            int knownWidth = 0;
                            switch (familyIndex)
                            {
                                case 0:
                                    if (points == 8) knownWidth = 6;
                                    else if (points == 10) knownWidth = 7;
                                    break;
                                case 1:
                                    if (points == 7) knownWidth = 7;
                                    break;
                                case 2:
                                case 3:
                                    if (points == 11) knownWidth = 8;
                                    break;
                                case 4:
                                    if (points == 9) knownWidth = 6;
                                    else if (points == 11) knownWidth = 8;
                                    break;
                                case 5:
                                    if (points == 10) knownWidth = 6;
                                    break;
                                case 6:
                                    if (points == 10) knownWidth = 8;
                                    break;
                            }
                            // A table hit fixes halfWidth at 5; for example index 0 at 10 points
                            // gives charWidth 7 and later a columnWidth of 5.
                            if (knownWidth != 0)
                            {
                                charWidth = knownWidth;
                                halfWidth = 5;
                                knownFont = true;
                            }
                        }
                    }
                }

                if (!knownFont)
                {
                    charWidth = MeasureTextWidth(graphics, measureFont);
                }
            }

            if (!knownFont)
            {
                // Half of the truncated size, using integer division, with a floor of 1: an 11
                // point font is measured at 5 points.
                float halfSize = size > 1f ? (int)size / 2 : 1;
                using (Font halfFont = new Font(fontName, halfSize, style))
                {
                    halfWidth = MeasureStringWidth(graphics, halfFont);
                }
            }
        }

        if (knownFont)
        {
            columnWidth = halfWidth;
        }
        else
        {
            // Measured fonts get one extra pixel of padding, or two when the whole size is above
            // 30 points; table fonts keep halfWidth as it is.
            columnWidth = halfWidth + (font.GetWholeSize() > 30 ? 2 : 1);
        }

        // The ratio is columnWidth divided by charWidth in 1/256 units: columnWidth 5 and
        // charWidth 7 give (int)182.86 = 182.
        widthRatio = (int)(columnWidth * 1.0 / charWidth * 256.0);

        return new int[]
            {
                dpiX,
                dpiY,
                charWidth,
                widthRatio,
                columnWidth
            };
    }

    /// <summary>
    /// Searches text from textIndex for the pattern segment that starts at patternIndex and ends at
    /// the next '*' or the pattern's end, and returns the text index of the segment's last matched
    /// character. A later '*' recurses from after it, and a '*' ending the pattern returns
    /// text.Length - 1. Running out of text returns a value of at least text.Length, which callers
    /// treat as no match. For pattern "*bc" and text "abc" the search starts at index 1 and returns
    /// 2.
    /// </summary>
    internal static int FindWildcardSegment(char[] pattern, char[] text, int patternIndex, int textIndex)
    {
        while (textIndex < text.Length)
        {
            if (pattern[patternIndex] == text[textIndex])
            {
                bool matched = true;
                int textPos = textIndex + 1;
                int patternPos = patternIndex + 1;

                while (patternPos < pattern.Length)
                {
                    // The segment has matched up to a star, so the rest of the pattern is searched
                    // from the current text position.
                    if (pattern[patternPos] == '*')
                    {
                        if (patternPos + 1 != pattern.Length)
                            return FindWildcardSegment(pattern, text, patternPos + 1, textPos);
                        return text.Length - 1;
                    }
                    if (textPos >= text.Length)
                        return textPos;
                    if (pattern[patternPos] != text[textPos])
                    {
                        matched = false;
                        break;
                    }
                    patternPos++;
                    textPos++;
                }

                // The whole tail of the pattern matched, so the index of the last text character
                // used is returned.
                if (matched)
                    return textPos - 1;
            }
            textIndex++;
        }
        return textIndex;
    }

    /// <summary>
    /// Returns 0 when the text matches the pattern, 1 when the pattern sorts after the text or the
    /// text runs out first, and -1 when the pattern sorts before it or text is left over. With
    /// ignoreCase both strings are upper-cased first.
    /// </summary>
    public static int CompareWildcard(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }

        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int patternIndex = 0;
        int textIndex = 0;

        while (patternIndex < patternLength)
        {
            // Once the text is used up, only a single trailing '*' can still match.
            if (textIndex >= textLength)
            {
                if (patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength)
                    return 0;
                return 1;
            }

            char current = patternChars[patternIndex];
            if (current == '*')
            {
                if (patternIndex + 1 == patternLength)
                    return 0;

                // For "**" the text index is stepped back, so after the shared increment only the
                // pattern moves on and the stars act as one.
                if (patternChars[patternIndex + 1] == '*')
                {
                    textIndex--;
                }
                else
                {
                    textIndex = FindWildcardSegment(patternChars, textChars, patternIndex + 1, textIndex);
                    // A result of text length or more means the segment was not found or was cut
                    // off; otherwise it is a match only when the segment ends on the last text
                    // character.
                    if (textIndex >= textLength)
                        return 1;
                    return textIndex != textLength - 1 ? -1 : 0;
                }
            }
            else if (current != '?')
            {
                // A '~' before '*' or '?' is skipped, so the next character is compared as an
                // ordinary literal.
                if (current == '~' && patternIndex + 1 < patternLength
                    && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }

                // Literal characters are ordered by their UTF-16 values, which gives the sign of
                // the result.
                if (patternChars[patternIndex] > textChars[textIndex])
                    return 1;
                if (patternChars[patternIndex] < textChars[textIndex])
                    return -1;
            }

            patternIndex++;
            textIndex++;
        }

        // After the pattern is used up, any text that is left makes the result -1.
        return textIndex >= textLength ? 0 : -1;
    }

    /// <summary>
    /// The boolean form of CompareWildcard: same steps and same escape rules, but true exactly
    /// where CompareWildcard would return 0.
    /// </summary>
    public static bool MatchWildcard(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }

        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int patternIndex = 0;
        int textIndex = 0;

        while (patternIndex < patternLength)
        {
            if (textIndex >= textLength)
            {
                return patternChars[patternIndex] == '*' && patternIndex + 1 == patternLength;
            }

            char current = patternChars[patternIndex];
            if (current == '*')
            {
                if (patternIndex + 1 == patternLength)
                    return true;

                if (patternChars[patternIndex + 1] == '*')
                {
                    textIndex--;
                }
                else
                {
                    // Everything after this '*' is decided by FindWildcardSegment, so the outer
                    // loop ends here.
                    textIndex = FindWildcardSegment(patternChars, textChars, patternIndex + 1, textIndex);
                    if (textIndex >= textLength)
                        return false;
                    return textIndex == textLength - 1;
                }
            }
            else if (current != '?')
            {
                if (current == '~' && patternIndex + 1 < patternLength
                    && (patternChars[patternIndex + 1] == '*' || patternChars[patternIndex + 1] == '?'))
                {
                    patternIndex++;
                }

                // '?' needs no test because it accepts any single character; literals must be
                // equal.
                if (patternChars[patternIndex] != textChars[textIndex])
                    return false;
            }

            patternIndex++;
            textIndex++;
        }

        return textIndex >= textLength;
    }

    /// <summary>
    /// Reverses the string one UTF-16 char at a time, from the last index down to 0.
    /// </summary>
    internal static string ReverseString(string text)
    {
        StringBuilder result = new StringBuilder();
        char[] chars = text.ToCharArray();
        int index = chars.Length - 1;
        while (index >= 0)
            result.Append(chars[index--]);
        return result.ToString();
    }

    /// <summary>
    /// Sums per-character widths from the format resolved for the font name and style; each width
    /// is truncated before it is added, so fractions are lost character by character. A null font
    /// means the default family at 10 points and a regular style.
    /// </summary>
    internal static int MeasureTextExtent(string text, ExcelFont font)
    {
        FontStyle style = FontStyle.Regular;
        float size = 10f;
        string fontName = Excel.CZa64("CB50A107941C9E6E28AF79D2091FDAD0");

        if (font != null)
        {
            if (font.IsBold()) style |= FontStyle.Bold;
            if (font.IsStrikeout()) style |= FontStyle.Italic;
            if (font.HasNoScript()) style |= FontStyle.Strikeout;
            if (font.GetFamilyType() != 0) style |= FontStyle.Underline;

            fontName = font.GetFontName();
            size = (float)font.GetSize();
        }

        CellFormat6 format = SpreadsheetStyleLoader.ResolveFormat(fontName, style, false);
        int width = 0;
        int index = 0;
        while (index < text.Length)
        {
            width += (int)format.avty(text[index], size);
            index++;
        }
        return width;
    }

    /// <summary>
    /// Line height in pixels: the font height times 1.1, rounded, plus 6; a height of 15 gives
    /// (int)17.0 + 6 = 23.
    /// </summary>
    internal static int GetFontHeight(Graphics graphics, ExcelFont font)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = Excel.CZa64("5FCB83FC8438941095A475F6FE84C59E");

        if (font != null)
        {
            if (font.IsBold()) style |= FontStyle.Bold;
            if (font.IsStrikeout()) style |= FontStyle.Italic;
            if (font.HasNoScript()) style |= FontStyle.Strikeout;
            if (font.GetFamilyType() != 0) style |= FontStyle.Underline;

            fontName = font.GetFontName();
            size = font.GetWholeSize();
        }

        Font drawingFont;
        // If the family does not support the requested style the styled constructor throws, and
        // the font is rebuilt with the family and size only.
        try
        {
            drawingFont = new Font(fontName, (float)size, style, GraphicsUnit.Point);
        }
        catch
        {
            drawingFont = new Font(fontName, (float)size);
        }
        return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Returns the space a cell's text needs for its rotation: 90 gives a line height as in
    /// GetFontHeight, 0 and 255 give the horizontal width, and other angles project the width and
    /// height onto the axis.
    /// </summary>
    internal static int MeasureRotatedTextSize(Graphics graphics, SizeF layoutArea, ExcelFont font, int rotation, string text, int indent)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7);

        if (font != null)
        {
            if (font.IsBold()) style |= FontStyle.Bold;
            if (font.IsStrikeout()) style |= FontStyle.Italic;
            if (font.HasNoScript()) style |= FontStyle.Strikeout;
            if (font.GetFamilyType() != 0) style |= FontStyle.Underline;

            fontName = font.GetFontName();
            size = font.GetWholeSize();
        }

        Font drawingFont;
        try
        {
            drawingFont = new Font(fontName, (float)size, style, GraphicsUnit.Point);
        }
        catch
        {
            drawingFont = new Font(fontName, (float)size);
        }

        if (rotation == 90)
        {
            return (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }

        SizeF measured = graphics.MeasureString(text, drawingFont, layoutArea, null);
        // Unrotated widths are shrunk: under 400 by 5 percent (300 becomes 285), from 400 up by a
        // flat 20 (500 becomes 480).
        if (rotation == 0 || rotation == 255)
        {
            if (measured.Width < 400f)
                return (int)(measured.Width * 0.95);
            return (int)(measured.Width - 20f);
        }

        // The indent is added to the rounded text width before it is projected.
        int textWidth = (int)(measured.Width + 0.5) + indent;
        int textHeight = (int)(drawingFont.GetHeight(graphics) * 1.1 + 0.5);
        // Math.Abs makes negative angles give the same size; at 45 degrees a width of 100 and a
        // height of 20 give (int)(70.71 + 14.14 + 6.5) = 91.
        double angle = Math.PI * Math.Abs(rotation) / 180.0;
        return (int)(textWidth * Math.Cos(angle) + textHeight * Math.Sin(angle) + 6.5);
    }

    internal static string ReadFixedString(BinaryReader reader, int length, bool unicode)
    {
        // The length counts characters, so the Unicode path reads two bytes each as UTF-16
        // little-endian.
        if (unicode)
        {
            byte[] unicodeBytes = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(unicodeBytes);
        }
        byte[] asciiBytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(asciiBytes);
    }

    /// <summary>
    /// Returns two flags: whether an unescaped '*' or '?' occurs, and whether a '~'-escaped one
    /// occurs. The scan stops at the first unescaped wildcard, so the second flag is then false.
    /// </summary>
    private static bool[] AnalyzeWildcards(char[] chars)
    {
        bool hasEscapedWildcard = false;
        int index = 0;
        while (index < chars.Length)
        {
            char current = chars[index];
            if (current == '*' || current == '?')
            {
                return new bool[] { true, false };
            }
            // The escaped character is stepped over, so "~*" is never counted as an unescaped
            // wildcard.
            if (current == '~' && index + 1 < chars.Length
                && (chars[index + 1] == '*' || chars[index + 1] == '?'))
            {
                hasEscapedWildcard = true;
                index++;
            }
            index++;
        }
        return new bool[] { false, hasEscapedWildcard };
    }

    /// <summary>
    /// The return type varies with the input: null when there are no wildcards and no escapes, a
    /// string with the escapes removed when there are only escaped wildcards, otherwise an anchored
    /// Regex. Callers must check the type.
    /// </summary>
    public static object ToRegex(string pattern, bool ignoreCase)
    {
        char[] chars = pattern.ToCharArray();
        bool[] flags = AnalyzeWildcards(chars);
        bool hasWildcards = flags[0];
        bool hasEscapedWildcards = flags[1];

        if (!hasWildcards)
        {
            if (!hasEscapedWildcards)
                return null;

            StringBuilder literal = new StringBuilder(chars.Length);
            for (int index = 0; index < chars.Length; index++)
            {
                if (chars[index] != '~')
                {
                    literal.Append(chars[index]);
                }
                else if (index + 1 < chars.Length && (chars[index + 1] == '*' || chars[index + 1] == '?'))
                {
                    index++;
                    literal.Append(chars[index]);
                }
            }
            return literal.ToString();
        }

        // The builder gets half as much extra room again, for the characters that escaping and
        // wildcard expansion add.
        StringBuilder expression = new StringBuilder(chars.Length + chars.Length / 2);
        expression.Append('^');
        for (int index = 0; index < chars.Length; index++)
        {
            char current = chars[index];
            switch (current)
            {
                // Regex metacharacters that are not wildcards get a backslash, so "a.b?" becomes
                // "^a\.b.$".
                case '$':
                case '(':
                case ')':
                case '+':
                case '.':
                case '[':
                case '\\':
                case ']':
                case '^':
                case '{':
                case '|':
                case '}':
                    expression.Append('\\');
                    expression.Append(current);
                    break;
                case '*':
                    expression.Append('.');
                    expression.Append(current);
                    break;
                case '?':
                    expression.Append('.');
                    break;
                default:
                    expression.Append(current);
                    break;
            }
        }
        // The anchors at both ends force a match of the whole text, not of a substring.
        expression.Append('$');

        return new Regex(expression.ToString(), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
    }

    #endregion
}
