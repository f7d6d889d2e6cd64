/*
 * Recognises locale-dependent tokens in a char array at a given index: separators, percent and
 * currency symbols, date and time separators, single fixed characters, meridiem markers and month
 * names. Each Match method returns how many characters it consumed, with 0 meaning no match, so a
 * caller can advance its index by the result. The constructor captures the culture's separators
 * and symbols once, and every scan reads them. The meridiem methods also append an
 * "morning/afternoon" pair to a StringBuilder, and MatchDatePattern packs the month number and
 * matched length into one int.
 */
using System;

using System.Globalization;

using System.Text;



internal class DigitScanner : ITextMeasurer
{

    /// <summary>
    /// Source of the decimal, group, date and time separators that the scans compare against.
    /// </summary>
    private readonly LocaleFormatInfo formatInfo;



    /// <summary>
    /// The culture's currency and percent symbols, copied to arrays so they can be compared char by
    /// char.
    /// </summary>
    private readonly char[] currencySymbol;



    private readonly char[] percentSymbol;



    // Constructor.

    public DigitScanner(CultureInfo info)

    {
        formatInfo = new LocaleFormatInfo(info);



        currencySymbol = info.NumberFormat.CurrencySymbol.ToCharArray();



        percentSymbol = info.NumberFormat.PercentSymbol.ToCharArray();

    }



    /// <summary>
    /// Takes the separator source from the caller, while the symbols still come from the
    /// CultureInfo.
    /// </summary>
    internal DigitScanner(CultureInfo info, LocaleFormatInfo localeInfo)

    {
        formatInfo = localeInfo;



        currencySymbol = info.NumberFormat.CurrencySymbol.ToCharArray();



        percentSymbol = info.NumberFormat.PercentSymbol.ToCharArray();
    }



    /// <summary>
    /// Returns 1 only when the char at index equals the decimal separator; index must already be
    /// inside the array.
    /// </summary>
    public virtual int MatchSeparatorChar(char[] text, int index)

    {
        if (text[index] != formatInfo.DecimalSeparator())
            return 0;



        return 1;
    }



    public virtual int MatchAltSeparatorChar(char[] text, int index)

    {
        if (text[index] != formatInfo.GroupSeparator())
            return 0;



        return 1;
    }



    /// <summary>
    /// When trailing is true, index is the last char of the symbol, so the start is moved back; for
    /// a two-char symbol at index 5 the comparison covers positions 4 and 5.
    /// </summary>
    public virtual int MatchPercentSymbol(char[] text, int index, bool trailing)

    {
        if (trailing)

        {

            // The symbol ends at the current position.

            index -= percentSymbol.Length - 1;

            if (index < 0)

                return 0;

        }

        else if (index + percentSymbol.Length > text.Length)

        {

            return 0;

        }



        for (int i = 0; i < percentSymbol.Length; i++)

        {

            if (text[index + i] != percentSymbol[i])

                return 0;

        }



        // The whole symbol matched, so its full length is consumed.
        return percentSymbol.Length;
    }



    public virtual int MatchCurrencySymbol(char[] text, int index, bool trailing)

    {
        // A trailing match accepts only this one character, whatever the culture's symbol is, and
        // consumes one char.
        if (trailing)

        {

            if (text[index] != '\u20AC')

                return 0;



            return 1;

        }



        char ch = text[index];



        // Dollar, euro, fullwidth pound and fullwidth yen are always accepted.

        if (ch == '$' || ch == '\u20AC' || ch == '\uFFE1' || ch == '\uFFE5')

            return 1;



        // The bounds check comes before the loop so a symbol running past the end returns 0
        // instead of reading outside the array.
        if (index + currencySymbol.Length > text.Length)

            return 0;



        for (int i = 0; i < currencySymbol.Length; i++)

        {

            if (text[index + i] != currencySymbol[i])

                return 0;

        }



        return currencySymbol.Length;
    }



    /// <summary>
    /// For " - 12" at index 0, the leading space is skipped, '-' is taken at 1, the space at 2 is
    /// consumed, and 3 is returned, counting spaces on both sides.
    /// </summary>
    public virtual int MatchSignedSpan(char[] text, int index)

    {
        int pos = index;



        while (text[pos] == ' ')

        {

            pos++;

            // Spaces that run to the end of the text give no match.
            if (pos >= text.Length)

                return 0;

        }



        char ch = text[pos];

        // A hyphen, a slash or the culture's date separator is accepted.
        if (ch != '-' && ch != '/' && ch != formatInfo.DateSeparator())

            return 0;



        pos++;



        while (pos < text.Length && text[pos] == ' ')

            pos++;



        return pos - index;
    }



    /// <summary>
    /// Works like MatchSignedSpan but accepts only the culture's time separator.
    /// </summary>
    public virtual int MatchTimeSpan(char[] text, int index)

    {
        int pos = index;



        while (text[pos] == ' ')

        {

            pos++;

            if (pos >= text.Length)

                return 0;

        }



        if (text[pos] != formatInfo.TimeSeparator())

            return 0;



        pos++;



        while (pos < text.Length && text[pos] == ' ')

            pos++;



        return pos - index;
    }



    /// <summary>
    /// Always reports no match.
    /// </summary>
    public virtual int MatchEmptyToken(char[] text, int index)

    {
        return 0;
    }



    /// <summary>
    /// Matches one fixed character and consumes it; the lettered variants below follow the same
    /// shape with different characters.
    /// </summary>
    public virtual int MatchKanjiToken(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 24180)

        {

            return 1;

        }

        return 0;
    }



    public virtual int MatchEmptyTokenB(char[] text, int index)

    {
        return 0;
    }



    public virtual int MatchKanjiTokenB(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 26376)

        {
            return 1;

        }

        return 0;
    }



    public virtual int MatchEmptyTokenC(char[] text, int index)

    {
        return 0;
    }



    public virtual int MatchKanjiTokenC(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 26085)

        {
            return 1;

        }

        return 0;
    }



    public virtual int MatchEmptyTokenD(char[] text, int index)

    {
        return 0;
    }



    public virtual int MatchKanjiTokenD(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 26102)

        {
            return 1;

        }

        return 0;
    }



    public virtual int MatchEmptyTokenE(char[] text, int index)

    {
        return 0;
    }



    public virtual int MatchKanjiTokenE(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 20998)

        {

            return 1;

        }

        return 0;
    }



    public virtual int MatchEmptyTokenF(char[] text, int index)

    {
        return 0;
    }



    public virtual int MatchKanjiTokenF(char[] text, int index)

    {
        char ch = text[index];
        if (ch == 31186)

        {

            return 1;

        }

        return 0;
    }



    public virtual int AppendMeridiemUpper(char[] text, int index, StringBuilder builder)

    {
        // If the culture's morning marker matches here, the full marker pair is written and the
        // marker's length consumed.
        if (MatchesAt(text, index, ExcelConstants.MorningMarker))

        {

            builder.Append(ExcelConstants.MorningMarker);

            builder.Append('/');

            builder.Append(ExcelConstants.AfternoonMarker);

            return ExcelConstants.MorningMarker.Length;

        }



        char first = text[index];

        if (first != 'A' && first != 'a')

            return 0;



        index++;



        // A lone 'A' or 'a' followed by the end or a space gives a one-letter pair: "A" becomes
        // "A/P".
        if (index == text.Length || text[index] == ' ')

        {

            builder.Append(text[index - 1]);

            builder.Append('/');

            builder.Append(text[index - 1] == 'A' ? 'P' : 'p');

            return 1;

        }



        char second = text[index];

        if (second != 'M' && second != 'm')

            return 0;



        index++;



        // "AM" must also end at the text end or a space; "AMX" is rejected.
        if (index != text.Length && text[index] != ' ')

            return 0;



        // The matched case is kept: "AM" becomes "AM/PM" and "aM" becomes "aM/pM".
        builder.Append(text, index - 2, 2);

        builder.Append('/');

        builder.Append(text[index - 2] == 'A' ? 'P' : 'p');

        builder.Append(text[index - 1]);

        return 2;
    }



    public virtual int AppendMeridiemLower(char[] text, int index, StringBuilder builder)

    {
        // The afternoon marker is matched here, but the morning marker is still written first so
        // the pair reads the same as in AppendMeridiemUpper.
        if (MatchesAt(text, index, ExcelConstants.AfternoonMarker))

        {

            builder.Append(ExcelConstants.MorningMarker);

            builder.Append('/');

            builder.Append(ExcelConstants.AfternoonMarker);

            return ExcelConstants.AfternoonMarker.Length;

        }



        char first = text[index];

        if (first != 'P' && first != 'p')

            return 0;



        index++;



        if (index == text.Length || text[index] == ' ')

        {

            // A lone "p" becomes "a/p", with the morning letter first.
            builder.Append(text[index - 1] == 'P' ? 'A' : 'a');

            builder.Append('/');

            builder.Append(text[index - 1]);

            return 1;

        }



        char second = text[index];

        if (second != 'M' && second != 'm')

            return 0;



        index++;



        if (index != text.Length && text[index] != ' ')

            return 0;



        // "pm" becomes "am/pm": the swapped first letter, the original second letter, '/', then
        // the matched pair.
        builder.Append(text[index - 2] == 'P' ? 'A' : 'a');

        builder.Append(text[index - 1]);

        builder.Append('/');

        builder.Append(text, index - 2, 2);

        return 2;
    }



    private bool MatchesAt(char[] text, int index, char[] pattern)

    {
        // A null pattern never matches, so the letter checks that follow are used instead.
        if (pattern == null)

            return false;



        if (index + pattern.Length > text.Length)

            return false;



        for (int i = 0; i < pattern.Length; i++)

        {

            if (text[index + i] != pattern[i])

                return false;

        }



        return true;
    }



    public virtual int MatchDatePattern(char[] text, int index)

    {
        // At least three characters must be available from the index, or nothing matches.
        if (index + 3 > text.Length)

            return 0;



        string[] monthNames =

        {

            "JANUARY", "FEBRUARY", "MARCH", "APRIL", "MAY", "JUNE",

            "JULY", "AUGUST", "SEPTEMBER", "OCTOBER", "NOVEMBER", "DECEMBER"

        };



        for (int month = 0; month < monthNames.Length; month++)

        {

            string name = monthNames[month];



            // The first three letters pick the month; JUNE and JULY differ at the third letter, as
            // do MARCH and MAY.
            if (!SameLetter(text[index], name[0]) || !SameLetter(text[index + 1], name[1]) || !SameLetter(text[index + 2], name[2]))

                continue;



            // The month number is kept in the top four bits, the matched length in the low bits.

            int code = (month + 1) << 28;



            // If the text ends before the full name could fit, only the three-letter prefix
            // counts.
            if (index + name.Length - 1 >= text.Length)

                return code | 3;



            for (int i = 3; i < name.Length; i++)

            {

                // A mismatch after the prefix still keeps the prefix: "Mar 1" gives code | 3,
                // while "March" gives code | 5.
                if (!SameLetter(text[index + i], name[i]))

                    return code | 3;

            }



            return code | name.Length;

        }



        return 0;
    }



    /// <summary>
    /// Compares against the upper-case letter or its invariant lower-case form, so mixed case such
    /// as "mArCh" matches.
    /// </summary>
    private static bool SameLetter(char actual, char upper)

    {
        return actual == upper || actual == char.ToLowerInvariant(upper);
    }
}
