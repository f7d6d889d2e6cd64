/*
 * Recognises culture-specific tokens in a char buffer at a given position, and each Match method
 * returns how many chars it consumed, with 0 meaning no match. Separators come from a
 * CultureFormatParser, and the currency and percent symbols are copied from the culture's
 * NumberFormat when the object is built. The two Append methods also write a normalised AM/PM pair
 * into a StringBuilder. The month-name parser packs the month number and the matched length into
 * one int. Most methods read buffer[index] without a bounds check, so callers must pass an index
 * inside the buffer.
 */
using System.Globalization;
using System.Text;

internal class CultureTokenMatcher : DigitHelper
{
    private static readonly string[] MonthNames =
    {
        "january", "february", "march", "april", "may", "june",
        "july", "august", "september", "october", "november", "december"
    };

    private readonly CultureFormatParser formatParser;
    private readonly char[] currencySymbol;
    private readonly char[] percentSymbol;

    public CultureTokenMatcher(CultureInfo culture)
    {
        formatParser = new CultureFormatParser(culture);
        currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
        percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
    }

    /// <summary>
    /// Lets a caller supply an already built parser, while the symbols still come from the culture.
    /// </summary>
    internal CultureTokenMatcher(CultureInfo culture, CultureFormatParser parser)
    {
        formatParser = parser;
        currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
        percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
    }

    public virtual int MatchDecimalSeparator(char[] buffer, int index)
    {
        return buffer[index] == formatParser.DecimalSeparator() ? 1 : 0;
    }

    public virtual int MatchSecondMarkerChar(char[] buffer, int index)
    {
        return buffer[index] == formatParser.GroupSeparator() ? 1 : 0;
    }

    /// <summary>
    /// With backward set, index is the position of the symbol's last char, and it is moved back to
    /// the first; for example, a one-char symbol leaves index unchanged. Forward mode only checks
    /// that the whole symbol fits.
    /// </summary>
    public virtual int MatchPercentSymbol(char[] buffer, int index, bool backward)
    {
        if (backward)
        {
            index -= percentSymbol.Length - 1;
            if (index < 0)
            {
                return 0;
            }
        }
        else if (index + percentSymbol.Length > buffer.Length)
        {
            return 0;
        }

        for (int i = 0; i < percentSymbol.Length; i++)
        {
            if (buffer[index + i] != percentSymbol[i])
            {
                return 0;
            }
        }
        return percentSymbol.Length;
    }

    public virtual int MatchCurrencySymbol(char[] buffer, int index, bool backward)
    {
        // Scanning backward only recognises one fixed single char, without consulting the
        // culture's symbol.
        if (backward)
        {
            return buffer[index] == '\u20AC' ? 1 : 0;
        }

        char c = buffer[index];
        // A fixed set of single chars, including '$', is accepted whatever the culture; otherwise
        // the culture's full symbol must appear at index.
        if (c == '$' || c == '\u20AC' || c == '\uFFE1' || c == '\uFFE5')
        {
            return 1;
        }

        return MatchesAt(buffer, index, currencySymbol) ? currencySymbol.Length : 0;
    }

    /// <summary>
    /// Skips spaces, needs '-', '/' or the culture's date separator, then skips trailing spaces.
    /// For "  - 5" at 0: pos moves to 2, the '-' takes it to 3, and one space to 4, so the result
    /// is 4. Running out while skipping leading spaces returns 0.
    /// </summary>
    public virtual int MatchSpacedSeparator(char[] buffer, int index)
    {
        int pos = index;
        while (buffer[pos] == ' ')
        {
            pos++;
            if (pos >= buffer.Length)
            {
                return 0;
            }
        }

        char c = buffer[pos];
        if (c != '-' && c != '/' && c != formatParser.DateSeparator())
        {
            return 0;
        }

        pos++;
        while (pos < buffer.Length && buffer[pos] == ' ')
        {
            pos++;
        }
        return pos - index;
    }

    /// <summary>
    /// Same shape as MatchSpacedSeparator, but the only separator accepted is the culture's time
    /// separator.
    /// </summary>
    public virtual int MatchTimeSeparator(char[] buffer, int index)
    {
        int pos = index;
        while (buffer[pos] == ' ')
        {
            pos++;
            if (pos >= buffer.Length)
            {
                return 0;
            }
        }

        if (buffer[pos] != formatParser.TimeSeparator())
        {
            return 0;
        }

        pos++;
        while (pos < buffer.Length && buffer[pos] == ' ')
        {
            pos++;
        }
        return pos - index;
    }

    /// <summary>
    /// Reports no match and consumes nothing, whatever the input.
    /// </summary>
    public virtual int MatchEmptyToken(char[] buffer, int index)
    {
        return 0;
    }

    /// <summary>
    /// Compares against a single fixed char; the other single-char kanji matchers work the same
    /// way.
    /// </summary>
    public virtual int MatchYearKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u5E74' ? 1 : 0;
    }

    public virtual int MatchEmptyPrefix(char[] buffer, int index)
    {
        return 0;
    }

    public virtual int MatchMonthKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u6708' ? 1 : 0;
    }

    public virtual int MatchAlwaysFail(char[] buffer, int index)
    {
        return 0;
    }

    public virtual int MatchDayKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u65E5' ? 1 : 0;
    }

    public virtual int MatchEmptyInfix(char[] buffer, int index)
    {
        return 0;
    }

    public virtual int MatchHourKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u65F6' ? 1 : 0;
    }

    public virtual int MatchEmptySuffix(char[] buffer, int index)
    {
        return 0;
    }

    public virtual int MatchMinuteKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u5206' ? 1 : 0;
    }

    public virtual int MatchEmptyDelimiter(char[] buffer, int index)
    {
        return 0;
    }

    public virtual int MatchSecondKanji(char[] buffer, int index)
    {
        return buffer[index] == '\u79D2' ? 1 : 0;
    }

    /// <summary>
    /// If the AM constant matches, the full AM/PM constants pair is appended. Otherwise a lone 'A'
    /// or 'a' before a space or the end gives "A/P" or "a/p" and consumes 1, and "AM" in any case
    /// gives, for example, "aM/pM" and consumes 2. Because MatchesAt treats null text as no match,
    /// null constants fall through to the letter checks.
    /// </summary>
    public virtual int AppendAbbreviatedEraMarker(char[] buffer, int index, StringBuilder builder)
    {
        if (MatchesAt(buffer, index, SpreadsheetConstants.AmMarkers))
        {
            builder.Append(SpreadsheetConstants.AmMarkers);
            builder.Append('/');
            builder.Append(SpreadsheetConstants.PmMarkers);
            return SpreadsheetConstants.AmMarkers.Length;
        }

        char first = buffer[index];
        if (first != 'A' && first != 'a')
        {
            return 0;
        }

        index++;
        if (index == buffer.Length || buffer[index] == ' ')
        {
            builder.Append(first);
            builder.Append('/');
            builder.Append(first == 'A' ? 'P' : 'p');
            return 1;
        }

        char second = buffer[index];
        if (second != 'M' && second != 'm')
        {
            return 0;
        }

        index++;
        if (index != buffer.Length && buffer[index] != ' ')
        {
            return 0;
        }

        // The two matched chars are copied from the buffer so their case is kept, then the P
        // partner is built with the same case as first and the same second char.
        builder.Append(buffer, index - 2, 2);
        builder.Append('/');
        builder.Append(first == 'A' ? 'P' : 'p');
        builder.Append(second);
        return 2;
    }

    /// <summary>
    /// Mirror of AppendAbbreviatedEraMarker, but it writes the AM half first. For example "pm"
    /// yields "am/pm" and returns 2.
    /// </summary>
    public virtual int AppendPmDesignator(char[] buffer, int index, StringBuilder builder)
    {
        if (MatchesAt(buffer, index, SpreadsheetConstants.PmMarkers))
        {
            builder.Append(SpreadsheetConstants.AmMarkers);
            builder.Append('/');
            builder.Append(SpreadsheetConstants.PmMarkers);
            return SpreadsheetConstants.PmMarkers.Length;
        }

        char first = buffer[index];
        if (first != 'P' && first != 'p')
        {
            return 0;
        }

        index++;
        if (index == buffer.Length || buffer[index] == ' ')
        {
            builder.Append(first == 'P' ? 'A' : 'a');
            builder.Append('/');
            builder.Append(first);
            return 1;
        }

        char second = buffer[index];
        if (second != 'M' && second != 'm')
        {
            return 0;
        }

        index++;
        if (index != buffer.Length && buffer[index] != ' ')
        {
            return 0;
        }

        builder.Append(first == 'P' ? 'A' : 'a');
        builder.Append(second);
        builder.Append('/');
        builder.Append(buffer, index - 2, 2);
        return 2;
    }

    private bool MatchesAt(char[] buffer, int index, char[] text)
    {
        if (text == null)
        {
            return false;
        }
        if (index + text.Length > buffer.Length)
        {
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (buffer[index + i] != text[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs at least three chars from index. It matches month names in order by their first three
    /// letters, and the first hit wins. The result is (month+1)&lt;&lt;28 ORed with the consumed
    /// length: "March" gives 3&lt;&lt;28|5, and "may" gives 5&lt;&lt;28|3. From August on, bit 31
    /// is set, so the int is negative.
    /// </summary>
    public virtual int ParseEraName(char[] buffer, int index)
    {
        if (index + 2 >= buffer.Length)
        {
            return 0;
        }

        for (int month = 0; month < MonthNames.Length; month++)
        {
            string name = MonthNames[month];
            if (!MatchesIgnoreCase(buffer, index, name, 3))
            {
                continue;
            }

            int code = (month + 1) << 28;
            // The full name is tried only when it is longer than three letters and fits in the
            // buffer, so otherwise just 3 is reported.
            bool fullName = name.Length > 3
                && index + name.Length <= buffer.Length
                && MatchesIgnoreCase(buffer, index, name, name.Length);
            return code | (fullName ? name.Length : 3);
        }
        return 0;
    }

    /// <summary>
    /// Each char may be the lowercase letter or its invariant uppercase independently, so "mArCh"
    /// matches. The caller must ensure that index+count is within the buffer.
    /// </summary>
    private static bool MatchesIgnoreCase(char[] buffer, int index, string text, int count)
    {
        for (int i = 0; i < count; i++)
        {
            char c = buffer[index + i];
            if (c != text[i] && c != char.ToUpperInvariant(text[i]))
            {
                return false;
            }
        }
        return true;
    }
}
