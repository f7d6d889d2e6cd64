/*
 * Wraps DateTime comparison, arithmetic and culture-based parsing in static helpers, and builds
 * quoted literal text for date format strings. AppendQuotedChar and AppendQuotedRange extend a
 * StringBuilder so that literal characters share one quoted run. They reopen a run at its trailing
 * quote and switch the quote style when the character itself is a quote. TryNormalizeDateArgs
 * parses a string argument in place and, when no format is given, picks a culture pattern based on
 * whether the text holds a space or a colon.
 */
using System;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal class DateTimeHelper
{
    // Methods

    internal static bool IsNotEarlier(DateTime first, DateTime second)
    {
        return (first >= second);
    }

    internal static bool IsLater(DateTime first, DateTime second)
    {
        return (first > second);
    }

    internal static bool IsNotLater(DateTime first, DateTime second)
    {
        return (first <= second);
    }

    internal static bool IsEarlier(DateTime first, DateTime second)
    {
        return (first < second);
    }

    internal static TimeSpan Subtract(DateTime first, DateTime second)
    {
        return (first - second);
    }

    internal static DateTime AddInterval(DateTime date, TimeSpan interval)
    {
        return (date + interval);
    }

    internal static DateTime ParseDate(string text, System.Globalization.CultureInfo culture)
    {
        return DateTime.Parse(text, culture);
    }

    internal static DateTime ParseDateAlternate(string text, System.Globalization.CultureInfo culture)
    {
        return DateTime.Parse(text, culture);
    }

    internal static bool IsDateTime(object value)
    {
        return (value is DateTime);
    }

    /// <summary>
    /// Non-DateTime values, including null, map to DateTime.MinValue instead of throwing.
    /// </summary>
    internal static DateTime AsDateTime(object value)
    {
        if (value is DateTime)
        {
            return (DateTime) value;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Returns index + 1 when format[index] is one of the listed format letters and returns index
    /// unchanged otherwise, so a caller can tell whether one character was consumed; index must lie
    /// within format.
    /// </summary>
    internal static int ScanDateToken(char[] format, int index, int length)
    {
        switch (format[index])
        {
            case 'd':
            case 'f':
            case 'g':
            case 'h':
            case 'm':
            case 's':
            case 't':
            case 'y':
            case 'z':
            case 'G':
            case 'H':
            case 'M':
                return (index + 1);
        }
        return index;
    }

    internal static string GetSeventeenPattern()
    {
        return RecordTableEnumerator.b("", 17);
    }

    internal static string GetSixteenPattern(int value, short kind)
    {
        return RecordTableEnumerator.b("", 16);
    }

    internal static string GetTenPattern()
    {
        return RecordTableEnumerator.b("", 10);
    }

    internal static string GetDefaultSixteenPattern()
    {
        return RecordTableEnumerator.b("", 16);
    }

    /// <summary>
    /// Wraps one literal character in quotes; if the builder already ends in a quote, that closing
    /// quote is removed and re-added after the character, so the run grows, e.g. builder 'ab' plus
    /// c gives 'abc'. A double quote is always put in single quotes and a single quote in double
    /// quotes.
    /// </summary>
    internal static void AppendQuotedChar(StringBuilder builder, char value)
    {
        if (value == '"')
        {
            if (builder.Length > 0 && builder[builder.Length - 1] == '\'')
            {
                builder.Length--;
                builder.Append(value);
                builder.Append('\'');
                return;
            }
            builder.Append('\'');
            builder.Append(value);
            builder.Append('\'');
            return;
        }

        if (value == '\'')
        {
            if (builder.Length > 0 && builder[builder.Length - 1] == '"')
            {
                builder.Length--;
                builder.Append(value);
                builder.Append('"');
                return;
            }
            builder.Append('"');
            builder.Append(value);
            builder.Append('"');
            return;
        }

        // Other characters join a trailing quoted run of either style; if there is none, a new
        // single-quoted run starts.
        if (builder.Length > 0)
        {
            char last = builder[builder.Length - 1];
            if (last == '"' || last == '\'')
            {
                builder.Length--;
                builder.Append(value);
                builder.Append(last);
                return;
            }
        }
        builder.Append('\'');
        builder.Append(value);
        builder.Append('\'');
    }

    /// <summary>
    /// Appends chars[start..end) as quoted literal text, reusing a trailing quote as the opening
    /// quote, or else opening a quote that differs from the first character and copying that
    /// character; in that case start must be a valid index.
    /// </summary>
    internal static void AppendQuotedRange(StringBuilder builder, char[] chars, int start, int end)
    {
        char quote;
        char last = builder.Length > 0 ? builder[builder.Length - 1] : '\0';
        if (last == '"' || last == '\'')
        {
            quote = last;
            builder.Length--;
        }
        else
        {
            quote = chars[start] == '\'' ? '"' : '\'';
            builder.Append(quote);
            builder.Append(chars[start]);
            start++;
        }

        while (start < end)
        {
            char current = chars[start];
            // A character equal to the current quote closes the run and opens one in the other
            // style so it appears literally; e.g. an empty builder and input x'y give 'x'"'y".
            if (current == quote)
            {
                builder.Append(quote);
                quote = quote == '"' ? '\'' : '"';
                builder.Append(quote);
            }
            builder.Append(current);
            start++;
        }
        builder.Append(quote);
    }

    /// <summary>
    /// Expects args[0] to be a string and args[1] an optional format, and replaces args[0] with the
    /// parsed DateTime. Any exception (wrong type, too few elements, unparsable text) or a year
    /// before 1900 returns false and leaves args[0] unchanged.
    /// </summary>
    internal static bool TryNormalizeDateArgs(object[] args, System.Globalization.CultureInfo culture)
    {
        try
        {
            string text = (string) args[0];
            DateTime time = DateTime.Parse(text, culture);
            if (time.Year < 1900)
            {
                return false;
            }
            args[0] = time;

            // An existing format is kept, and with no culture there are no patterns to choose
            // from.
            if (args[1] != null || culture == null)
            {
                return true;
            }

            // Only a space or colon after position 0 counts: both give a date-and-time pattern, a
            // space alone gives the long date pattern, and a colon alone gives the short time
            // pattern.
            if (text.IndexOf(' ') > 0)
            {
                if (text.IndexOf(':') > 0)
                {
                    args[1] = culture.DateTimeFormat.ShortDatePattern + RecordTableEnumerator.b("", 15) + culture.DateTimeFormat.ShortTimePattern;
                }
                else
                {
                    args[1] = culture.DateTimeFormat.LongDatePattern;
                }
            }
            else if (text.IndexOf(':') > 0)
            {
                args[1] = culture.DateTimeFormat.ShortTimePattern;
            }
            else
            {
                args[1] = culture.DateTimeFormat.ShortDatePattern;
            }
            return true;
        }
        catch
        {
            return false;
        }
    }
}
