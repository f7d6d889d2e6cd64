/*
 * Reads the inside of a bracketed color section, which is either one of eight names or a prefix
 * followed by a number from 1 to 56, and records the result as a color index. TryParse tries the
 * names first and falls back to ParseColorIndex. On success it returns the position just past the
 * closing bracket, otherwise the bracket's start, so the caller sees no match. The section adds no
 * characters to formatted output.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColorScanner : BracketScanner
{
    private const string ColorPrefix = "Color";

    private const int MinColorIndex = 1;

    private const int MaxColorIndex = 56;

    private const int ColorIndexOffset = 7;

    private static readonly Regex ColorRegex;

    private static readonly string[] ColorNames;

    /// <summary>
    /// Named colors are stored as their position 0 to 7 in ColorNames and numbered ones as 8 to 63;
    /// -1 means neither a name nor a number was found.
    /// </summary>
    private int colorIndex = -1;

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Color;
        }
    }

    public ColorScanner()
    {
    }

    public override int TryParse(string format, int startIndex, int index, int endIndex)
    {
        int length;
        string text;
        if (format == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(string.Empty, string.Empty);
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        if (index > length - 1)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        // A matched name must end exactly at the closing bracket; if extra text follows the name
        // inside the brackets, startIndex is returned and nothing is consumed.
        colorIndex = FindColorName(format, index);
        if (colorIndex >= 0)
        {
            text = ColorNames[colorIndex];
            index += text.Length;
            Text = text;
            if (index == endIndex)
            {
                index++;
                return index;
            }
            return startIndex;
        }
        colorIndex = ParseColorIndex(format, index, endIndex);
        if (colorIndex >= 0)
        {
            // Adding 7 places numbered colors after the eight names: a number of 1 becomes 8 and
            // 56 becomes 63.
            colorIndex += 7;
            index = endIndex + 1;
            return index;
        }
        return startIndex;
    }

    /// <summary>
    /// Both overloads return an empty string, so a color section adds no characters when a value is
    /// formatted.
    /// </summary>
    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        return string.Empty;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    private int FindColorName(string format, int index)
    {
        return FindIndex(ColorNames, format, index, true);
    }

    private int ParseColorIndex(string format, int index, int endIndex)
    {
        int n = 16;
        if (format == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(string.Empty, string.Empty);
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        if (index > length - 1)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        if (endIndex < 0)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        if (endIndex > length - 1)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        // The prefix is compared case-insensitively under the current culture, and only the
        // characters between its end and the closing bracket are parsed as the number.
        string text = RecordTableEnumerator.b("O%Z\u000f8nJn", n);
        int prefixLength = text.Length;
        if (string.Compare(format, index, text, 0, prefixLength, StringComparison.CurrentCultureIgnoreCase) != 0)
        {
            return -1;
        }
        int numberStart = index + prefixLength;
        string s = format.Substring(numberStart, endIndex - numberStart);
        double result = default(double);
        // NumberStyles.Integer allows surrounding white space and a leading sign but no decimal
        // point, and a null provider means current-culture symbols. Text that fails to parse
        // yields -1, while a parsed value outside 1 to 56 throws instead.
        bool parsed = double.TryParse(s, NumberStyles.Integer, null, out result);
        if (!parsed)
        {
            return -1;
        }
        int value = (int)result;
        if (value < 1 || value > 56)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("O%Z\u000f7xJn", n));
        }
        return value;
    }

    static ColorScanner()
    {
        // The order of ColorNames fixes the index each name gets, from 0 to 7.
        int b = 10;
        ColorRegex = new Regex(RecordTableEnumerator.b("\r\u0011R", b));
        ColorNames = new string[8]
        {
            RecordTableEnumerator.b("\u0018\u0002^L;", b),
            RecordTableEnumerator.b("\u000f\u0015_M9oMm", b),
            RecordTableEnumerator.b("\0 ]Y9kMnB", b),
            RecordTableEnumerator.b("\u001b\u0004YL;{_", b),
            RecordTableEnumerator.b("\u000b\u0003[Q9kMnB", b),
            RecordTableEnumerator.b("\u0018\u0007\\T;mM", b),
            RecordTableEnumerator.b("\u0015\a^R:qNl", b),
            RecordTableEnumerator.b("\u0011\u0002ZL9dLg\u0016", b)
        };
    }
}
