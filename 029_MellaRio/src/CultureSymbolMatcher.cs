/// <summary>
/// Recognizes culture-specific tokens in a character array for format parsing. Each Match method
/// tests the text at a given index and returns how many characters it consumed, with zero meaning
/// no match. Separators come from the shared LocaleFormatParser, while the currency and percent
/// symbols are copied from the culture's NumberFormat at construction and never change afterwards.
/// The Convert methods also write an expanded AM/PM designator pair into a StringBuilder.
/// ClassifyFormatToken packs an English month number and the matched length into one int. Most
/// methods read chars[index] without checking it, so index must lie inside the array.
/// </summary>
internal class CultureSymbolMatcher : IFormatSource
{
    private readonly LocaleFormatParser formatParser;
    private readonly char[] currencySymbol;
    private readonly char[] percentSymbol;

    public CultureSymbolMatcher(System.Globalization.CultureInfo culture)
    {
        formatParser = new LocaleFormatParser(culture);
        currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
        percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
    }

    /// <summary>
    /// Lets a caller supply an existing parser instead of building one from the culture; the two
    /// symbols still come from culture, not from parser.
    /// </summary>
    internal CultureSymbolMatcher(System.Globalization.CultureInfo culture, LocaleFormatParser parser)
    {
        formatParser = parser;
        currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
        percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
    }

    public virtual int MatchDecimalSeparator(char[] chars, int index)
    {
        // A single char is compared, so a match always consumes exactly 1.
        return chars[index] == formatParser.DecimalSeparator ? 1 : 0;
    }

    public virtual int MatchGroupSeparator(char[] chars, int index)
    {
        return chars[index] == formatParser.GroupSeparator ? 1 : 0;
    }

    public virtual int MatchPercentSymbol(char[] chars, int index, bool backward)
    {
        if (backward)
        {
            // In backward mode index names the last char of the symbol, so it is moved back to
            // where the symbol would start: with a two-char symbol and index 5, the comparison
            // starts at 4.
            index -= percentSymbol.Length - 1;
            if (index < 0)
            {
                return 0;
            }
        }
        else if (index + percentSymbol.Length > chars.Length)
        {
            return 0;
        }

        // Both branches have ensured that the whole symbol fits, so this loop never reads past
        // either end.
        for (int i = 0; i < percentSymbol.Length; i++)
        {
            if (chars[i + index] != percentSymbol[i])
            {
                return 0;
            }
        }

        return percentSymbol.Length;
    }

    public virtual int MatchCurrencySymbol(char[] chars, int index, bool backward)
    {
        if (backward)
        {
            // Backward matching only recognizes the single code point U+20AC and never consults
            // the culture's currency symbol.
            return chars[index] == '\u20AC' ? 1 : 0;
        }

        char current = chars[index];
        // A few fixed single-char symbols count as a 1-char match in any culture: '$' and U+20AC,
        // plus U+FFE1 and U+FFE5 above U+20AC. Splitting on U+20AC lets most characters skip the
        // second pair of tests.
        if (current > '\u20AC')
        {
            if (current == '\uFFE1' || current == '\uFFE5')
            {
                return 1;
            }
        }
        else if (current == '$' || current == '\u20AC')
        {
            return 1;
        }

        // Otherwise the culture symbol must fit and match in full; a three-char symbol consumes
        // all three and returns 3.
        if (index + currencySymbol.Length > chars.Length)
        {
            return 0;
        }

        for (int i = 0; i < currencySymbol.Length; i++)
        {
            if (chars[i + index] != currencySymbol[i])
            {
                return 0;
            }
        }

        return currencySymbol.Length;
    }

    public virtual int MatchSpacedSeparator(char[] chars, int index)
    {
        int position = index;
        // Leading spaces are skipped. Reaching the end while skipping means only spaces remained,
        // which yields 0.
        while (chars[position] == ' ')
        {
            position++;
            if (position >= chars.Length)
            {
                return 0;
            }
        }

        char current = chars[position];
        // Besides the culture date separator, '-' and '/' are accepted in every culture.
        if (current != '-' && current != '/' && current != formatParser.DateSeparator)
        {
            return 0;
        }

        position++;
        while (position < chars.Length && chars[position] == ' ')
        {
            position++;
        }

        // For "  - 5" at index 0, the spaces at 0 and 1, the '-' at 2 and the space at 3 are
        // consumed, so 4 is returned.
        return position - index;
    }

    public virtual int MatchTimeSeparator(char[] chars, int index)
    {
        int position = index;
        while (chars[position] == ' ')
        {
            position++;
            if (position >= chars.Length)
            {
                return 0;
            }
        }

        // This has the same shape as MatchSpacedSeparator, but only the culture time separator is
        // accepted, with no fixed alternatives.
        if (chars[position] != formatParser.TimeSeparator)
        {
            return 0;
        }

        position++;
        while (position < chars.Length && chars[position] == ' ')
        {
            position++;
        }

        return position - index;
    }

    public virtual int MatchEmptyGroup(char[] chars, int index)
    {
        // Returns 0 here; being virtual, it can be overridden by a subclass to return a length.
        return 0;
    }

    public virtual int MatchYearSuffix(char[] chars, int index)
    {
        // Each suffix matcher compares one fixed code point and consumes 1 on a match; the
        // Fallback variants return 0.
        return chars[index] == '\u5E74' ? 1 : 0;
    }

    public virtual int MatchYearSuffixFallback(char[] chars, int index)
    {
        return 0;
    }

    public virtual int MatchMonthSuffix(char[] chars, int index)
    {
        return chars[index] == '\u6708' ? 1 : 0;
    }

    public virtual int MatchMonthSuffixFallback(char[] chars, int index)
    {
        return 0;
    }

    public virtual int MatchDaySuffix(char[] chars, int index)
    {
        return chars[index] == '\u65E5' ? 1 : 0;
    }

    public virtual int MatchDaySuffixFallback(char[] chars, int index)
    {
        return 0;
    }

    public virtual int MatchHourSuffix(char[] chars, int index)
    {
        return chars[index] == '\u65F6' ? 1 : 0;
    }

    public virtual int MatchHourSuffixFallback(char[] chars, int index)
    {
        return 0;
    }

    public virtual int MatchMinuteSuffix(char[] chars, int index)
    {
        return chars[index] == '\u5206' ? 1 : 0;
    }

    public virtual int MatchMinuteSuffixFallback(char[] chars, int index)
    {
        return 0;
    }

    public virtual int MatchSecondSuffix(char[] chars, int index)
    {
        return chars[index] == '\u79D2' ? 1 : 0;
    }

    public virtual int ConvertAmPmPattern(char[] chars, int index, System.Text.StringBuilder builder)
    {
        // A full match of UnitScale.aryj is preferred over the letter forms. The pair aryj/aryk is
        // written and the length of aryj is consumed.
        if (MatchesAt(chars, index, UnitScale.aryj))
        {
            builder.Append(UnitScale.aryj);
            builder.Append('/');
            builder.Append(UnitScale.aryk);
            return UnitScale.aryj.Length;
        }

        char first = chars[index];
        if (first != 'A' && first != 'a')
        {
            return 0;
        }

        index++;
        // A lone 'A' or 'a' at the end or before a space expands to "A/P" or "a/p" and consumes 1.
        // The length test comes first, so chars[index] is never read past the end.
        if (index == chars.Length || chars[index] == ' ')
        {
            builder.Append(chars[index - 1]);
            builder.Append('/');
            builder.Append(chars[index - 1] == 'A' ? 'P' : 'p');
            return 1;
        }

        char second = chars[index];
        if (second != 'M' && second != 'm')
        {
            return 0;
        }

        index++;
        // The designator must end at the array's end or at a space, so "Amx" is rejected.
        if (index != chars.Length && chars[index] != ' ')
        {
            return 0;
        }

        // The first letter's case picks 'P' or 'p', and the second letter is copied as is, so "Am"
        // becomes "Am/Pm" and "aM" becomes "aM/pM".
        builder.Append(chars, index - 2, 2);
        builder.Append('/');
        builder.Append(chars[index - 2] == 'A' ? 'P' : 'p');
        builder.Append(chars[index - 1]);
        return 2;
    }

    public virtual int ConvertPmAmPattern(char[] chars, int index, System.Text.StringBuilder builder)
    {
        // Matching aryk still writes the pair in aryj/aryk order, the same order
        // ConvertAmPmPattern produces.
        if (MatchesAt(chars, index, UnitScale.aryk))
        {
            builder.Append(UnitScale.aryj);
            builder.Append('/');
            builder.Append(UnitScale.aryk);
            return UnitScale.aryk.Length;
        }

        char first = chars[index];
        if (first != 'P' && first != 'p')
        {
            return 0;
        }

        index++;
        if (index == chars.Length || chars[index] == ' ')
        {
            builder.Append(chars[index - 1] == 'P' ? 'A' : 'a');
            builder.Append('/');
            builder.Append(chars[index - 1]);
            return 1;
        }

        char second = chars[index];
        if (second != 'M' && second != 'm')
        {
            return 0;
        }

        index++;
        if (index != chars.Length && chars[index] != ' ')
        {
            return 0;
        }

        // This mirrors the two-letter case above: "pm" becomes "am/pm", keeping the A form first.
        builder.Append(chars[index - 2] == 'P' ? 'A' : 'a');
        builder.Append(chars[index - 1]);
        builder.Append('/');
        builder.Append(chars, index - 2, 2);
        return 2;
    }

    private bool MatchesAt(char[] chars, int index, char[] symbol)
    {
        // A null symbol never matches, so a missing UnitScale entry falls through to the letter
        // checks.
        if (symbol == null)
        {
            return false;
        }

        if (index + symbol.Length > chars.Length)
        {
            return false;
        }

        for (int i = 0; i < symbol.Length; i++)
        {
            if (chars[index + i] != symbol[i])
            {
                return false;
            }
        }

        return true;
    }

    public virtual int ClassifyFormatToken(char[] chars, int index)
    {
        // This requires at least three characters from index onward, so a bare three-letter
        // abbreviation at the very end of the array still matches.
        if (index + 3 > chars.Length)
        {
            return 0;
        }

        // The switch on the first letter and MatchesLetters on the next two accept each letter in
        // lower or upper case independently, so "jAN" matches January.
        switch (chars[index])
        {
            case 'A':
            case 'a':
                if (MatchesLetters(chars, index + 1, "pr"))
                {
                    return MatchMonthName(chars, index, "april", 4);
                }
                if (MatchesLetters(chars, index + 1, "ug"))
                {
                    return MatchMonthName(chars, index, "august", 8);
                }
                return 0;
            case 'D':
            case 'd':
                if (MatchesLetters(chars, index + 1, "ec"))
                {
                    return MatchMonthName(chars, index, "december", 12);
                }
                return 0;
            case 'F':
            case 'f':
                if (MatchesLetters(chars, index + 1, "eb"))
                {
                    return MatchMonthName(chars, index, "february", 2);
                }
                return 0;
            case 'J':
            case 'j':
                if (MatchesLetters(chars, index + 1, "an"))
                {
                    return MatchMonthName(chars, index, "january", 1);
                }
                if (MatchesLetters(chars, index + 1, "un"))
                {
                    return MatchMonthName(chars, index, "june", 6);
                }
                if (MatchesLetters(chars, index + 1, "ul"))
                {
                    return MatchMonthName(chars, index, "july", 7);
                }
                return 0;
            case 'M':
            case 'm':
                if (MatchesLetters(chars, index + 1, "ar"))
                {
                    return MatchMonthName(chars, index, "march", 3);
                }
                if (MatchesLetters(chars, index + 1, "ay"))
                {
                    return MatchMonthName(chars, index, "may", 5);
                }
                return 0;
            case 'N':
            case 'n':
                if (MatchesLetters(chars, index + 1, "ov"))
                {
                    return MatchMonthName(chars, index, "november", 11);
                }
                return 0;
            case 'O':
            case 'o':
                if (MatchesLetters(chars, index + 1, "ct"))
                {
                    return MatchMonthName(chars, index, "october", 10);
                }
                return 0;
            case 'S':
            case 's':
                if (MatchesLetters(chars, index + 1, "ep"))
                {
                    return MatchMonthName(chars, index, "september", 9);
                }
                return 0;
            default:
                return 0;
        }
    }

    private static int MatchMonthName(char[] chars, int index, string name, int month)
    {
        // The month goes in the top four bits and the matched length in the low bits. Months 8 to
        // 12 set the sign bit, so those results are negative, and a match is any nonzero value.
        int code = month << 28;
        // The full name counts only if it fits and every remaining letter matches. There is no
        // word-boundary check, so "Junior" gives month 6 with length 3, while "Marching" gives
        // month 3 with length 5.
        if (name.Length > 3
            && index + name.Length <= chars.Length
            && MatchesLetters(chars, index + 3, name.Substring(3)))
        {
            return code | name.Length;
        }

        // A three-letter name such as "may" always lands here with length 3.
        return code | 3;
    }

    private static bool MatchesLetters(char[] chars, int start, string letters)
    {
        for (int i = 0; i < letters.Length; i++)
        {
            // No bounds check is done here: ClassifyFormatToken's three-char guard covers the
            // two-letter tests, and MatchMonthName checks the length before testing the rest.
            char current = chars[start + i];
            // The letters are given in lower case, so also comparing with their invariant upper
            // case makes each letter case-insensitive.
            if (current != letters[i] && current != char.ToUpperInvariant(letters[i]))
            {
                return false;
            }
        }

        return true;
    }
}
