/*
 * Provides the text utilities used for spreadsheet cells: splitting separated text, measuring
 * characters with GDI+ to derive column-width metrics, matching and comparing wildcard patterns,
 * reversing strings, reading length-prefixed encoded strings and turning wildcard criteria into a
 * Regex. GetCellFontMetrics reads the workbook's first font, sets up a Graphics from a 1x1 bitmap,
 * and either takes widths from a fixed table or measures them through MeasureTextWidth and
 * MeasureRangeWidth. CompareWildcard and MatchWildcard walk the pattern themselves and hand the
 * text after a '*' to FindPatternIndex. BuildRegex first asks AnalyzeWildcards which kinds of
 * wildcard occur. The only shared state is the family-name table kept in FunctionTable.azoz, built
 * on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextHelpers
{
    internal static string[] SplitRespectingQuotes(string text, char separator)
    {
        // With no quote character anywhere, String.Split does the work, so every separator splits
        // and empty fields are kept: "a,,b" gives three parts.
        if (text.IndexOf('"') == -1)
        {
            return text.Split(new char[] { separator });
        }
        char[] chars = text.ToCharArray();
        ArrayList parts = new ArrayList();
        StringBuilder current = new StringBuilder(chars.Length);
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == separator)
            {
                // Each separator ends the current field.
                parts.Add(current.ToString());
                // The new builder is sized to the whole input, so no field can outgrow its initial
                // capacity.
                current = new StringBuilder(chars.Length);
            }
            else if (chars[i] == '"')
            {
                i++;
                while (i < chars.Length && chars[i] == '"' && i + 1 < chars.Length && chars[i + 1] == '"')
                {
                    current.Append('"');
                    i += 2;
                }
            }
            else
            {
                current.Append(chars[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Measures the pixel width of the first character of a fixed sample string in the given font,
    /// inside a 100 by 100 layout. If that width is zero, the same measurement is repeated with a
    /// fallback family at the same size, and that width is returned.
    /// </summary>
    internal static int MeasureTextWidth(Graphics graphics, Font font)
    {
        // The size is truncated before the check, so any size below one point is rejected: 0.5
        // becomes 0.
        if ((int)font.Size == 0)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 8));
        }
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(RecordTableEnumerator.b("", 8), font, layout, format);
        // The region width is truncated toward zero, so 7.9 pixels counts as 7.
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width == 0)
        {
            using (Font fallback = new Font(RecordTableEnumerator.b("", 8), font.Size))
            {
                width = MeasureTextWidth(graphics, fallback);
            }
        }
        return width;
    }

    /// <summary>
    /// Works like MeasureTextWidth with a different sample string and no size check.
    /// GetCellFontMetrics calls it with a half-size font to get the padding width.
    /// </summary>
    internal static int MeasureRangeWidth(Graphics graphics, Font font)
    {
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, 1) };
        RectangleF layout = new RectangleF(0f, 0f, 100f, 100f);
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(RecordTableEnumerator.b("", 0), font, layout, format);
        int width = (int)regions[0].GetBounds(graphics).Width;
        if (width == 0)
        {
            using (Font fallback = new Font(RecordTableEnumerator.b("", 0), font.Size))
            {
                width = MeasureRangeWidth(graphics, fallback);
            }
        }
        return width;
    }

    /// <summary>
    /// Returns five numbers in this order: horizontal DPI, vertical DPI, character width, scaled
    /// padding and padding, all taken from the workbook's first font. A font whose integer size is
    /// zero is rejected.
    /// </summary>
    internal static int[] GetCellFontMetrics(Workbook2 workbook)
    {
        FontInfo2 font = (FontInfo2)workbook.fge()[0];
        if (font.IntegerSize() == 0)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 17));
        }
        int rangeWidth = 0;
        // 96 is only a default. Both values are replaced by the real DPI of the bitmap's Graphics.
        int dpiX = 96;
        int dpiY = 96;
        int charWidth = 0;
        bool isKnownFont = false;
        // The 1x1 bitmap only supplies a Graphics for measuring and reading DPI; nothing is drawn
        // on it.
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                dpiX = (int)graphics.DpiX;
                dpiY = (int)graphics.DpiY;
                FontStyle style = FontStyle.Regular;
                if (font.IsBold())
                {
                    style |= FontStyle.Bold;
                }
                if (font.IsItalic())
                {
                    style |= FontStyle.Italic;
                }
                string fontName = workbook.rdq().acyc(font.DisplayName);
                float fontSize = (float)font.Size();
                // Sizes above 409.5 are not measured as given. The fallback family at 10 points is
                // used in their place.
                if (fontSize > 409.5)
                {
                    fontName = RecordTableEnumerator.b("", 17);
                    fontSize = 10f;
                }
                // The fixed-width table is consulted only at 96 DPI with no bold or italic; every
                // other case measures both widths.
                if (dpiX == 96 && style == FontStyle.Regular)
                {
                    using (Font measureFont = new Font(fontName, fontSize, style))
                    {
                        // 1033 is the US English language identifier, so the name looked up does
                        // not depend on the system's language.
                        string familyName = measureFont.FontFamily.GetName(1033);
                        if (familyName != null)
                        {
                            // The table is built on the first call and kept in a static field, so
                            // later calls reuse it.
                            if (FunctionTable.azoz == null)
                            {
                                Dictionary<string, int> knownFonts = new Dictionary<string, int>(7);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 0);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 1);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 2);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 3);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 4);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 5);
                                knownFonts.Add(RecordTableEnumerator.b("", 17), 6);
                                FunctionTable.azoz = knownFonts;
                            }
                            int fontId;
                            if (FunctionTable.azoz.TryGetValue(familyName, out fontId))
                            {
                                // The size is truncated before matching, so 10.5 points falls
                                // under the 10-point entries.
                                int size = (int)fontSize;
                                int knownWidth = 0;
                                switch (fontId)
                                {
                                    case 0:
                                        if (size == 8)
                                        {
                                            knownWidth = 6;
                                        }
                                        else if (size == 10)
                                        {
                                            knownWidth = 7;
                                        }
                                        break;
                                    case 1:
                                        if (size == 7)
                                        {
                                            knownWidth = 7;
                                        }
                                        break;
                                    case 2:
                                    case 3:
                                        if (size == 11)
                                        {
                                            knownWidth = 8;
                                        }
                                        break;
                                    case 4:
                                        if (size == 9)
                                        {
                                            knownWidth = 6;
                                        }
                                        else if (size == 11)
                                        {
                                            knownWidth = 8;
                                        }
                                        break;
                                    case 5:
                                        if (size == 10)
                                        {
                                            knownWidth = 6;
                                        }
                                        break;
                                    case 6:
                                        if (size == 10)
                                        {
                                            knownWidth = 8;
                                        }
                                        break;
                                }
                                // A table hit fixes the character width and sets the padding to 5,
                                // and no measuring is done. For id 0 at size 10 the result is
                                // width 7 and padding 5.
                                if (knownWidth != 0)
                                {
                                    charWidth = knownWidth;
                                    rangeWidth = 5;
                                    isKnownFont = true;
                                }
                            }
                        }
                        if (!isKnownFont)
                        {
                            charWidth = MeasureTextWidth(graphics, measureFont);
                        }
                    }
                    if (!isKnownFont)
                    {
                        // The padding font is half the size using integer division: 11 gives 5,
                        // 9.5 gives 4, and any size of 1 or less uses 1.
                        float rangeSize = fontSize > 1f ? (int)fontSize / 2 : 1f;
                        using (Font rangeFont = new Font(fontName, rangeSize, style))
                        {
                            rangeWidth = MeasureRangeWidth(graphics, rangeFont);
                        }
                    }
                }
                else
                {
                    using (Font measureFont = new Font(fontName, fontSize, style))
                    {
                        charWidth = MeasureTextWidth(graphics, measureFont);
                    }
                    int rangeSize = fontSize > 1f ? (int)fontSize / 2 : 1;
                    using (Font rangeFont = new Font(fontName, rangeSize, style))
                    {
                        rangeWidth = MeasureRangeWidth(graphics, rangeFont);
                    }
                }
            }
        }
        int padding;
        if (isKnownFont)
        {
            padding = rangeWidth;
        }
        else
        {
            // For measured fonts the padding gets one extra pixel, or two when the integer size is
            // over 30.
            padding = rangeWidth + (font.IntegerSize() > 30 ? 2 : 1);
        }
        // Padding is expressed in 1/256 units of the character width: padding 5 and width 7 give 5
        // / 7 × 256 = 182.86, truncated to 182.
        int scaledWidth = (int)(padding * 1d / charWidth * 256d);
        return new int[] { dpiX, dpiY, charWidth, scaledWidth, padding };
    }

    /// <summary>
    /// Scans text from textStart for a place where the pattern segment starting at patternStart
    /// matches literally, up to the next '*' or the end of the pattern. On a match it returns the
    /// text index of the last matched character. At an inner '*' it recurses on the rest of the
    /// pattern; at a trailing '*' it returns text.Length - 1. If no start matches, it returns
    /// text.Length, and if the text runs out mid-segment, it returns an index at or past the end.
    /// Characters are compared literally here, so '?' and '~' get no special meaning.
    /// </summary>
    internal static int FindPatternIndex(char[] pattern, char[] text, int patternStart, int textStart)
    {
        // Example: pattern "*bc", text "abc", patternStart 1. The first-character check fails at
        // index 0 and succeeds at 'b' on index 1. Then 'c' matches at index 2 and the segment
        // ends, so 2 is returned, the last index of the text.
        while (textStart < text.Length)
        {
            if (pattern[patternStart] == text[textStart])
            {
                bool matched = true;
                int textPos = textStart + 1;
                int patternPos = patternStart + 1;
                while (patternPos < pattern.Length)
                {
                    if (pattern[patternPos] == '*')
                    {
                        if (patternPos + 1 != pattern.Length)
                        {
                            return FindPatternIndex(pattern, text, patternPos + 1, textPos);
                        }
                        return text.Length - 1;
                    }
                    if (textPos >= text.Length)
                    {
                        return textPos;
                    }
                    if (pattern[patternPos] != text[textPos])
                    {
                        matched = false;
                        break;
                    }
                    patternPos++;
                    textPos++;
                }
                if (matched)
                {
                    return textPos - 1;
                }
            }
            textStart++;
        }
        return textStart;
    }

    /// <summary>
    /// Returns 0 when the text matches the pattern and otherwise 1 or -1. '*' matches any run, '?'
    /// matches any single character, and '~' before '*' or '?' makes that character literal. The
    /// first differing literal character decides the sign: 1 when the pattern's code unit is
    /// greater.
    /// </summary>
    public static int CompareWildcard(string pattern, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            // ToUpper uses the current culture, so the case folding follows the thread's culture.
            pattern = pattern.ToUpper();
            text = text.ToUpper();
        }
        char[] patternChars = pattern.ToCharArray();
        char[] textChars = text.ToCharArray();
        int patternLength = patternChars.Length;
        int textLength = textChars.Length;
        int p = 0;
        int t = 0;
        while (p < patternLength)
        {
            // Once the text is used up, only a single '*' as the last pattern character still
            // counts as a match. "ab*" against "ab" gives 0, and "abc" against "ab" gives 1.
            if (t >= textLength)
            {
                if (patternChars[p] == '*' && p + 1 == patternLength)
                {
                    return 0;
                }
                return 1;
            }
            char current = patternChars[p];
            if (current == '*')
            {
                if (p + 1 == patternLength)
                {
                    return 0;
                }
                if (patternChars[p + 1] == '*')
                {
                    // Decrementing t cancels the t++ at the end of the loop, so in "**" the first
                    // star uses no text and the second star is handled next.
                    t--;
                }
                else
                {
                    // Everything after this star is settled in one call. The result is a match
                    // only if the matched segment ends exactly on the last text character.
                    t = FindPatternIndex(patternChars, textChars, p + 1, t);
                    if (t >= textLength)
                    {
                        return 1;
                    }
                    return t == textLength - 1 ? 0 : -1;
                }
            }
            else if (current != '?')
            {
                // A tilde before '*' or '?' is skipped, and the wildcard after it is compared as
                // an ordinary character.
                if (current == '~' && p + 1 < patternLength && (patternChars[p + 1] == '*' || patternChars[p + 1] == '?'))
                {
                    p++;
                }
                // Ordering is by raw UTF-16 code unit, not by culture rules.
                if (patternChars[p] > textChars[t])
                {
                    return 1;
                }
                if (patternChars[p] < textChars[t])
                {
                    return -1;
                }
            }
            p++;
            t++;
        }
        // The pattern is used up here; a text with characters left over gives -1.
        return t >= textLength ? 0 : -1;
    }

    /// <summary>
    /// The yes-or-no form of CompareWildcard with the same pattern rules, case folding and '*'
    /// handling. It returns true exactly where CompareWildcard would return 0.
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
        int p = 0;
        int t = 0;
        while (p < patternLength)
        {
            if (t >= textLength)
            {
                // An exhausted text matches only when a lone '*' is the last character of the
                // pattern.
                return patternChars[p] == '*' && p + 1 == patternLength;
            }
            char current = patternChars[p];
            if (current == '*')
            {
                if (p + 1 == patternLength)
                {
                    return true;
                }
                if (patternChars[p + 1] == '*')
                {
                    // Cancels the t++ at the end of the loop so that consecutive stars use no
                    // text.
                    t--;
                }
                else
                {
                    // The rest of the pattern is matched in one call. It matches only if the
                    // segment ends on the final text character.
                    t = FindPatternIndex(patternChars, textChars, p + 1, t);
                    if (t >= textLength)
                    {
                        return false;
                    }
                    return t == textLength - 1;
                }
            }
            else if (current != '?')
            {
                if (current == '~' && p + 1 < patternLength && (patternChars[p + 1] == '*' || patternChars[p + 1] == '?'))
                {
                    p++;
                }
                if (patternChars[p] != textChars[t])
                {
                    return false;
                }
            }
            p++;
            t++;
        }
        // True only when pattern and text are both used up together.
        return t >= textLength;
    }

    /// <summary>
    /// Builds the reversed string one UTF-16 char at a time, from the last char to the first.
    /// </summary>
    internal static string ReverseString(string text)
    {
        StringBuilder reversed = new StringBuilder();
        char[] chars = text.ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--)
        {
            reversed.Append(chars[i]);
        }
        return reversed.ToString();
    }

    /// <summary>
    /// Adds up the per-character widths from the TextMetrics that FontRegistry.aoci returns for the
    /// font name and style. With a null format, a regular 10-point default family is used. Each
    /// character's width is truncated before it is added, so "ab" at 6.6 and 6.6 gives 12, not 13.
    /// </summary>
    internal static int MeasureCellText(string text, FontFormat format)
    {
        FontStyle style = FontStyle.Regular;
        float size = 10f;
        string fontName = RecordTableEnumerator.b("", 10);
        if (format != null)
        {
            if (format.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (format.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (format.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            // Any underline kind other than zero turns on the single GDI+ underline style.
            if (format.UnderlineKind() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = format.FontName();
            size = (float)format.Size();
        }
        TextMetrics metrics = FontRegistry.aoci(fontName, style, false);
        int width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            width += (int)metrics.MeasureChar(text[i], size);
        }
        return width;
    }

    /// <summary>
    /// Returns a cell height in pixels: the font's line height for this Graphics times 1.1,
    /// rounded, plus 6. A line height of 15 gives 16.5 + 0.5 = 17, then 23. With a null format a
    /// regular 10-point default family is used.
    /// </summary>
    internal static int GetCellFontHeight(Graphics graphics, FontFormat format)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = RecordTableEnumerator.b("", 8);
        if (format != null)
        {
            if (format.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (format.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (format.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            if (format.UnderlineKind() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = format.FontName();
            size = format.IntegerSize();
        }
        Font font;
        try
        {
            font = new Font(fontName, size, style, GraphicsUnit.Point);
        }
        catch
        {
            // If the family rejects the requested style, the font is rebuilt from name and size
            // alone, with the default style.
            font = new Font(fontName, size);
        }
        return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
    }

    /// <summary>
    /// Estimates the horizontal space a rotated text needs. Angle 90 returns the same height
    /// formula as GetCellFontHeight. Angles 0 and 255 return the measured width, reduced by 5%
    /// below 400 pixels and by 20 pixels from 400 up. Every other angle returns the width of the
    /// rotated box, width × cos + height × sin + 6.5, with the angle's sign ignored. For 45
    /// degrees, width 100 and height 20: 70.71 + 14.14 + 6.5 = 91.35, truncated to 91.
    /// </summary>
    private static int MeasureRotatedRange(Graphics graphics, RectangleF layout, Font font, int angle, string text, int extraWidth)
    {
        if (angle == 90)
        {
            return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        // A single range covers the whole text, so the bounds are those of the entire string as
        // laid out in the given rectangle.
        CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
        StringFormat format = new StringFormat();
        format.SetMeasurableCharacterRanges(ranges);
        Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
        RectangleF bounds = regions[0].GetBounds(graphics);
        if (angle == 0 || angle == 255)
        {
            if (bounds.Width < 400f)
            {
                return (int)(bounds.Width * 0.95);
            }
            return (int)(bounds.Width - 20f);
        }
        // extraWidth is added to the rounded text width before rotation, so it is scaled by the
        // cosine along with the text.
        int width = (int)(bounds.Width + 0.5) + extraWidth;
        int height = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
        double radians = Math.PI * Math.Abs(angle) / 180d;
        return (int)(width * Math.Cos(radians) + height * Math.Sin(radians) + 6.5);
    }

    /// <summary>
    /// Same rules for angles 90, 0, 255 and other angles as MeasureRotatedRange. This version first
    /// builds the font from the cell format and measures with Graphics.MeasureString inside
    /// layoutSize. With a null format, a regular 10-point default family is used.
    /// </summary>
    internal static int MeasureRotatedCellText(Graphics graphics, SizeF layoutSize, FontFormat format, int angle, string text, int extraWidth)
    {
        FontStyle style = FontStyle.Regular;
        int size = 10;
        string fontName = RecordTableEnumerator.b("", 8);
        if (format != null)
        {
            if (format.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (format.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (format.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            if (format.UnderlineKind() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = format.FontName();
            size = format.IntegerSize();
        }
        Font font;
        try
        {
            font = new Font(fontName, size, style, GraphicsUnit.Point);
        }
        catch
        {
            font = new Font(fontName, size);
        }
        if (angle == 90)
        {
            return (int)(font.GetHeight(graphics) * 1.1 + 0.5) + 6;
        }
        SizeF measured = graphics.MeasureString(text, font, layoutSize, null);
        if (angle == 0 || angle == 255)
        {
            if (measured.Width < 400f)
            {
                return (int)(measured.Width * 0.95);
            }
            // From 400 pixels up the reduction is a flat 20 pixels instead of 5%, so 400 becomes
            // 380 rather than 380 by proportion alone.
            return (int)(measured.Width - 20f);
        }
        int width = (int)(measured.Width + 0.5) + extraWidth;
        int height = (int)(font.GetHeight(graphics) * 1.1 + 0.5);
        // Math.Abs makes -45 and 45 give the same width.
        double radians = Math.PI * Math.Abs(angle) / 180d;
        return (int)(width * Math.Cos(radians) + height * Math.Sin(radians) + 6.5);
    }

    /// <summary>
    /// length counts characters, not bytes. Unicode text takes two bytes per character as
    /// little-endian UTF-16, and other text takes one ASCII byte each. A stream that ends early
    /// gives fewer bytes, and so a shorter string.
    /// </summary>
    internal static string ReadEncodedString(BinaryReader reader, int length, bool isUnicode)
    {
        if (isUnicode)
        {
            byte[] unicodeBytes = reader.ReadBytes(length * 2);
            return Encoding.Unicode.GetString(unicodeBytes);
        }
        byte[] asciiBytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(asciiBytes);
    }

    /// <summary>
    /// Returns two flags: index 0 is set for an unescaped '*' or '?', and index 1 for a
    /// tilde-escaped one. It stops at the first unescaped wildcard, so index 1 is then always
    /// false. "a~*b" gives false, true, and "~*a?" gives true, false.
    /// </summary>
    private static bool[] AnalyzeWildcards(char[] chars)
    {
        bool hasEscapedWildcard = false;
        for (int i = 0; i < chars.Length; i++)
        {
            char current = chars[i];
            if (current == '*' || current == '?')
            {
                bool[] wildcardResult = new bool[2];
                wildcardResult[0] = true;
                return wildcardResult;
            }
            if (current == '~' && i + 1 < chars.Length && (chars[i + 1] == '*' || chars[i + 1] == '?'))
            {
                hasEscapedWildcard = true;
                // Skipping the escaped character keeps the '*' in "~*" from being counted as a
                // live wildcard.
                i++;
            }
        }
        bool[] result = new bool[2];
        result[1] = hasEscapedWildcard;
        return result;
    }

    /// <summary>
    /// Returns a Regex when the pattern holds an unescaped wildcard, null when it holds no wildcard
    /// at all, and a string built from the escaped wildcards otherwise. Callers must check which
    /// type comes back.
    /// </summary>
    public static object BuildRegex(string pattern, bool ignoreCase)
    {
        char[] chars = pattern.ToCharArray();
        bool[] wildcards = AnalyzeWildcards(chars);
        bool hasWildcard = wildcards[0];
        bool hasEscapedWildcard = wildcards[1];
        if (hasWildcard)
        {
            // Half again the pattern's length is reserved, since escapes and ".*" add characters.
            StringBuilder regex = new StringBuilder(chars.Length + chars.Length / 2);
            regex.Append('^');
            for (int i = 0; i < chars.Length; i++)
            {
                char current = chars[i];
                switch (current)
                {
                    // Regex metacharacters are backslash-escaped so that they match themselves;
                    // '*' and '?' are not in this list because they become wildcards below.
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
                        regex.Append('\\');
                        regex.Append(current);
                        break;
                    case '*':
                        // '*' becomes ".*" (any run, empty included) and '?' becomes "." (exactly
                        // one character).
                        regex.Append('.');
                        regex.Append(current);
                        break;
                    case '?':
                        regex.Append('.');
                        break;
                    default:
                        regex.Append(current);
                        break;
                }
            }
            // The ^ and $ anchors make the regex match only the whole text, as the wildcard
            // matchers do.
            regex.Append('$');
            return new Regex(regex.ToString(), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }
        // Without any wildcard, escaped or not, no special matching is needed, so null is
        // returned.
        if (!hasEscapedWildcard)
        {
            return null;
        }
        StringBuilder literal = new StringBuilder(chars.Length);
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == '~' && i + 1 < chars.Length && (chars[i + 1] == '*' || chars[i + 1] == '?'))
            {
                i++;
                literal.Append(chars[i]);
            }
        }
        return literal.ToString();
    }
}
