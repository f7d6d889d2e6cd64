/*
 * Turns spreadsheet-style number and date format strings, or built-in format indexes, into text
 * for int, double and DateTime values by rewriting them into .NET custom format strings. Format is
 * the entry point. A non-empty custom format sends Int32 and Double values to FormatNumber and
 * DateTime values to FormatDate, and every other case goes to FormatBuiltIn, which switches on the
 * index. Number formats pass through AnalyzeFormat, which rewrites and classifies them, then go to
 * a date, fraction, scientific or plain-number renderer. The only mutable shared state is a lazily
 * built Regex cache.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal class FormatHelper
{
    /// <summary>
    /// Fixed table of 33 pattern strings in spreadsheet notation (y, m, d, h, s, AM/PM and ";@"
    /// suffixes). Position is the only key into the array, so inserting an entry shifts every later
    /// index.
    /// </summary>
    internal static readonly string[] Tokens = new string[33]
    {
        "y", "m", "d", "h", "s", "mm", "H", "dd", "hh", "ss",
        "y/m/d", "h:mm;@", "h:mm:ss;@", "h:mm:ss.00;@", "h:mm:ss AM/PM", "h:mm:ss.00 AM/PM;@", "h:mm AM/PM", "m/d/yy", "yyyy-MM-dd", "yyyy-MM-dd hh:mm:ss",
        "yyyy-MM-dd h:mm:ss", "yyyy-MM-dd h:mm:ss AM/PM", "h:mm:ss;@", "mmm d,yyyy", "mmmm d,yyyy", "mmm-yy", "d-mmm", "m/d/yyyy", "dd/mm/yyyy", "dd/mm/yyyy;@",
        "", "", ""
    };

    /// <summary>
    /// Anchored digit pattern: a 2 to 4 digit year, a hyphen, then 1 or 2 digit month and day, with
    /// an optional time of up to two spaces or digits before h:m:s and optional fractional digits.
    /// For example, "2020-1-5 9:30:00" matches, but "2020-1-5 10:30:00" does not, because the hour
    /// slot allows only two characters before the colon. Letter patterns such as "yyyy-MM-dd" never
    /// match.
    /// </summary>
    internal static readonly string DatePattern = "^[0-9]{2,4}-[0-9]{1,2}-[0-9]{1,2}([ 0-9]{0,2}:[0-9]{1,2}:[0-9]{1,2}\\.?([0-9]+)?)?$";

    private static Regex numberGroupRegex;

    /// <summary>
    /// Builds the regex on first use and returns the same instance afterwards, so the pattern is
    /// compiled once per process.
    /// </summary>
    internal static Regex GetNumberGroupRegex()
    {
        if (numberGroupRegex == null)
        {
            // Group 1 is a run of 0, # or ? placeholders with commas inside parentheses. Group 2
            // is an optional decimal point plus placeholders that must end in a digit, and group 3
            // is that fractional run without the point. For "(#,##0.00)", the groups are "#,##0",
            // ".00" and "00". "(#,##0.##)" does not match at all, because the fraction does not
            // end in a digit.
            numberGroupRegex = new Regex("\\(([0#\\?][0#\\?,]*)([\\.]([0#\\?]*[0-9]))?\\)");
        }
        return numberGroupRegex;
    }

    /// <summary>
    /// Quoted literals are stripped first, so digits inside quotes cannot make a format look like a
    /// date. The remaining text is then tested against DatePattern ignoring case.
    /// </summary>
    internal static bool IsDateFormat(string format)
    {
        string input = RemoveQuotedText(format);
        return Regex.IsMatch(input, DatePattern, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Copies the format while dropping every double- or single-quoted run, including both quote
    /// marks. A backslash and the character after it are copied as a pair, so an escaped quote does
    /// not open a run. For example, 0.0"kg" becomes 0.0. An unterminated quote drops everything
    /// after it.
    /// </summary>
    internal static string RemoveQuotedText(string format)
    {
        int length = format.Length;
        StringBuilder stringBuilder = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            char c = format[i];
            if (c == '"')
            {
                // Leaves i on the closing quote, and the outer i++ steps past it. With no closing
                // quote, i reaches length and the outer loop ends.
                for (i++; i < length && format[i] != '"'; i++)
                {
                }
            }
            else if (c == '\'')
            {
                for (i++; i < length && format[i] != '\''; i++)
                {
                }
            }
            else if (c == '\\')
            {
                // The post-increment moves i onto the escaped character, so the pair is copied
                // intact and the outer i++ then skips past both.
                stringBuilder.Append(format[i++]);
                stringBuilder.Append(format[i]);
            }
            else
            {
                stringBuilder.Append(format[i]);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Scans right to left for trailing separators that follow the last digit placeholder. It
    /// returns {scale, format}, where each trailing separator multiplies the scale by 1000 and is
    /// removed from the format. For "0.0,," it returns {1000000, "0.0"}. For "#,##0,K" it returns
    /// {1000, "#,##0K"}. For "#,##0" it returns {1, "#,##0"}, because a placeholder is met before
    /// any separator. Quoted runs are skipped whole so their contents never count.
    /// </summary>
    internal static object[] ExtractScale(string format, char separator)
    {
        int length = format.Length;
        int scale = 1;
        int count = 0;
        // Defaults to an unchanged format with scale 1, which is what every early exit before a
        // separator returns.
        object[] result = new object[2] { scale, format };
        int index = length - 1;
        while (index >= 0)
        {
            char c = format[index];
            if (c == '"')
            {
                index--;
                while (index >= 0 && format[index] != '"')
                {
                    index--;
                }
            }
            else if (c == '\'')
            {
                index--;
                while (index >= 0 && format[index] != '\'')
                {
                    index--;
                }
            }
            else if (c == '#' || c == '0')
            {
                // A placeholder reached before any trailing separator means the commas, if any,
                // are grouping separators, so no scaling applies.
                return result;
            }
            else if (c == separator)
            {
                // Counts a run of adjacent separators. count records how many characters the
                // Substring calls below must cut out.
                scale = 1000;
                count = 1;
                index--;
                bool restart = false;
                while (index >= 0)
                {
                    char previous = format[index];
                    if (previous == '#' || previous == '0')
                    {
                        result[0] = scale;
                        result[1] = format.Substring(0, index + 1) + format.Substring(index + count + 1);
                        return result;
                    }
                    // Something other than a separator sits between these commas and the
                    // placeholders, so they are not a trailing run. Resetting and continuing
                    // without the decrement makes the outer loop re-examine this same character.
                    if (previous != separator)
                    {
                        scale = 1;
                        count = 0;
                        restart = true;
                        break;
                    }
                    scale *= 1000;
                    count++;
                    index--;
                }
                if (restart)
                {
                    continue;
                }
            }
            index--;
        }
        result[0] = scale;
        result[1] = format;
        return result;
    }

    internal static string Normalize(string format)
    {
        return format;
    }

    /// <summary>
    /// Closes or opens a single-quoted literal. If the builder already ends with a quote, that
    /// quote is removed, so the new text joins the previous quoted run. For example, "0'a'"
    /// followed by toggle, "b", toggle gives "0'ab'" rather than "0'a''b'".
    /// </summary>
    internal static void ToggleQuote(StringBuilder builder)
    {
        if (builder.Length > 0 && builder[builder.Length - 1] == '\'')
        {
            builder.Remove(builder.Length - 1, 1);
            return;
        }
        builder.Append('\'');
    }

    /// <summary>
    /// Rewrites a spreadsheet format into a .NET custom format string and classifies it, returning
    /// {text, level, hasLiteral} in that order. The first 0 or # moves the level from General to
    /// Number. Later date, text, fraction or scientific tokens overwrite the level outright, so the
    /// last such token wins. For example, "0.00" ends as Number, "# ?/?" as Fraction and "0.00E+00"
    /// as Scientific. localeBuilder only gathers the code after '-' inside brackets.
    /// </summary>
    internal static object[] AnalyzeFormat(string format, CellKind kind, bool forDisplay)
    {
        ProtectionLevel level = ProtectionLevel.General;
        bool hasLiteral = false;
        int length = format.Length;
        StringBuilder stringBuilder = new StringBuilder(length);
        StringBuilder localeBuilder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char c = format[index];
            switch (c)
            {
                // Copies a double-quoted literal through with both quotes. The inner loop stops on
                // the closing quote so that the shared index++ below moves past it. An
                // unterminated literal copies the rest of the format.
                case '"':
                    hasLiteral = true;
                    stringBuilder.Append(format[index]);
                    index++;
                    while (index < length)
                    {
                        if (format[index] == '"')
                        {
                            stringBuilder.Append(format[index]);
                            break;
                        }
                        stringBuilder.Append(format[index]);
                        index++;
                    }
                    break;
                case '#':
                case '0':
                    if (level == ProtectionLevel.General)
                    {
                        level = ProtectionLevel.Number;
                    }
                    stringBuilder.Append(format[index]);
                    break;
                // Walks the characters after a single quote. Further single quotes are copied, and
                // a backslash copies the character after it. The first other character closes the
                // run with a double quote and steps index back one, so the outer increment lands
                // on that character again.
                case '\'':
                    hasLiteral = true;
                    stringBuilder.Append("");
                    while (true)
                    {
                        index++;
                        if (index >= length)
                        {
                            stringBuilder.Append('"');
                            break;
                        }
                        if (format[index] == '\'')
                        {
                            stringBuilder.Append('\'');
                        }
                        else if (format[index] == '\\')
                        {
                            stringBuilder.Append(format[index + 1]);
                            index++;
                        }
                        else
                        {
                            stringBuilder.Append('"');
                            index--;
                            break;
                        }
                    }
                    break;
                // The asterisk itself is dropped. The character after it is handled as an ordinary
                // character on the next pass.
                case '*':
                    break;
                // Only a slash with a '?' directly before or after it marks a fraction. For
                // example, "# ?/?" becomes Fraction, while "mm/dd" keeps its date level.
                case '/':
                    if ((index + 1 < format.Length && format[index + 1] == '?') || (index > 0 && format[index - 1] == '?'))
                    {
                        level = ProtectionLevel.Fraction;
                    }
                    stringBuilder.Append(format[index]);
                    break;
                case '@':
                    level = ProtectionLevel.Text;
                    stringBuilder.Append(format[index]);
                    break;
                // count is the current letter plus every later lowercase 'a' anywhere in the rest
                // of the format, not only adjacent ones. It stays 0 when fewer than three
                // characters remain from here. Three or more marks the format as a date and moves
                // index count-1 places, and the outer increment adds one more.
                case 'A':
                case 'a':
                    {
                        int count = 0;
                        if (format.Length - index >= 3)
                        {
                            count = 1;
                            for (int next = index + 1; next < format.Length; next++)
                            {
                                if (format[next] == 'a')
                                {
                                    count++;
                                }
                            }
                        }
                        if (count >= 3)
                        {
                            level = ProtectionLevel.Date;
                            if (count == 3)
                            {
                                stringBuilder.Append("");
                            }
                            else
                            {
                                stringBuilder.Append("");
                            }
                            index += count - 1;
                        }
                        else if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
                        {
                            if (kind != CellKind.Germany)
                            {
                                stringBuilder.Append("");
                                // The AM/PM marker turns every 'H' already emitted into 'h',
                                // switching those hours to the 12-hour specifier. Hour letters
                                // after the marker are not affected.
                                stringBuilder.Replace('H', 'h');
                                level = ProtectionLevel.Date;
                            }
                            else
                            {
                                level = ProtectionLevel.Date;
                                if (!format.StartsWith(""))
                                {
                                    stringBuilder.Append("");
                                    stringBuilder.Replace('H', 'h');
                                }
                            }
                            // Skips the four characters "M/PM". The outer increment then moves
                            // past the whole marker.
                            index += 4;
                        }
                        else if (kind == CellKind.Italy)
                        {
                            level = ProtectionLevel.Date;
                            stringBuilder.Append('y');
                        }
                        else
                        {
                            stringBuilder.Append(format[index]);
                        }
                        break;
                    }
                case 'D':
                case 'd':
                    level = ProtectionLevel.Date;
                    stringBuilder.Append('d');
                    break;
                case 'E':
                case 'e':
                    // An E counts as an exponent only right after #, . or 0. A following '+' is
                    // consumed and not copied, so "0.00E+00" is emitted as "0.00E00". In any other
                    // position the letter is copied unchanged.
                    if (index > 0 && (format[index - 1] == '#' || format[index - 1] == '.' || format[index - 1] == '0'))
                    {
                        level = ProtectionLevel.Scientific;
                        stringBuilder.Append('E');
                        if (index + 1 < length && format[index + 1] == '+')
                        {
                            index++;
                        }
                    }
                    else
                    {
                        stringBuilder.Append(format[index]);
                    }
                    break;
                case 'G':
                case 'g':
                    if (kind == CellKind.Italy)
                    {
                        level = ProtectionLevel.Date;
                        stringBuilder.Append('d');
                    }
                    else
                    {
                        stringBuilder.Append(format[index]);
                        if (index + 6 < length && ((format[index + 1] | 32) == 'e' || (format[index + 2] | 32) == 'n' || (format[index + 3] | 32) == 'e' || (format[index + 4] | 32) == 'r' || (format[index + 5] | 32) == 'a' || (format[index + 6] | 32) == 'l'))
                        {
                            level = ProtectionLevel.Text;
                            stringBuilder.Append(format, index + 1, 6);
                        }
                    }
                    break;
                case 'H':
                case 'h':
                    level = ProtectionLevel.Date;
                    // An 'H' is emitted when this letter is first, or the previous character is
                    // not a lower-case 'h', or a colon follows. So "hh" yields "H", "hhh" yields
                    // "H" and "hh:mm" yields "HH:mm". Upper-case "HH" keeps both letters, because
                    // the previous-letter test only looks for lower-case h.
                    if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':'))
                    {
                        stringBuilder.Append('H');
                    }
                    break;
                case 'J':
                    if (kind == CellKind.Germany)
                    {
                        level = ProtectionLevel.Date;
                        stringBuilder.Append('y');
                    }
                    else
                    {
                        stringBuilder.Append('J');
                    }
                    break;
                case 'M':
                case 'm':
                    {
                        level = ProtectionLevel.Date;
                        // end runs over the following lower-case m letters. The run counts as
                        // minutes if an h, s or colon touches either side of it, and as months
                        // otherwise. For example, "h:mm" gives "mm", "mm:ss" gives "mm" and
                        // "mm/dd" gives "MM". The run length is preserved either way.
                        int end = index + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        bool minutes = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
                        stringBuilder.Append(minutes ? 'm' : 'M', end - index);
                        index = end;
                        // index already points past the run, so continue skips the shared
                        // increment that would otherwise jump one character too far.
                        continue;
                    }
                case 'T':
                    if (kind == CellKind.Germany)
                    {
                        level = ProtectionLevel.Date;
                        stringBuilder.Append('d');
                    }
                    else
                    {
                        stringBuilder.Append('T');
                    }
                    break;
                case 'Y':
                case 'y':
                    level = ProtectionLevel.Date;
                    stringBuilder.Append('y');
                    break;
                case '[':
                    {
                        bool inCurrency = false;
                        bool inLocale = false;
                        bool quoted = false;
                        // Reads up to the closing bracket. Text after '$' is copied as a quoted
                        // literal, and text after '-' goes to localeBuilder. Brackets with neither
                        // marker, such as "[Red]" or "[h]", produce no output. For "[$USD-409]",
                        // 'USD' is emitted quoted and "409" is collected as the locale. index
                        // stops on ']', and the outer increment passes it.
                        index++;
                        while (index < length && format[index] != ']')
                        {
                            char bracketChar = format[index];
                            if (bracketChar == '-')
                            {
                                inLocale = true;
                            }
                            else if (bracketChar == '$' && !inCurrency)
                            {
                                inLocale = false;
                                inCurrency = true;
                            }
                            else if (inLocale)
                            {
                                localeBuilder.Append(bracketChar);
                            }
                            else if (inCurrency)
                            {
                                if (!quoted)
                                {
                                    quoted = true;
                                    ToggleQuote(stringBuilder);
                                }
                                stringBuilder.Append(bracketChar);
                            }
                            index++;
                        }
                        // Closes the currency literal opened for its first character and records
                        // that the output now contains literal text.
                        if (quoted)
                        {
                            ToggleQuote(stringBuilder);
                            hasLiteral = true;
                        }
                        break;
                    }
                case '\\':
                    // A backslash before a single quote keeps both characters and consumes the
                    // quote. Before a space, hyphen, slash or en dash, the backslash is dropped
                    // and the next character is copied on the next pass. Before anything else, the
                    // backslash is kept. A trailing backslash is dropped.
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];
                        if (next == '\'')
                        {
                            stringBuilder.Append(format[index]);
                            stringBuilder.Append(format[index + 1]);
                            index++;
                        }
                        else if (next != ' ' && next != '-' && next != '/' && next != '\u2013')
                        {
                            stringBuilder.Append(format[index]);
                        }
                    }
                    break;
                case '_':
                    // An underscore always consumes the character after it. For display, that
                    // character is emitted as a quoted literal, so "0_)" becomes "0')'". Otherwise
                    // it is dropped and "0_)" becomes "0". A trailing underscore is dropped.
                    if (index != length - 1)
                    {
                        if (forDisplay)
                        {
                            ToggleQuote(stringBuilder);
                            stringBuilder.Append(format[index + 1]);
                            ToggleQuote(stringBuilder);
                        }
                        index++;
                    }
                    break;
                default:
                    stringBuilder.Append(format[index]);
                    break;
            }
            index++;
        }
        if (level != ProtectionLevel.Fraction)
        {
            stringBuilder.Replace("", "");
        }
        string text = stringBuilder.ToString();
        string locale = localeBuilder.ToString();
        if (kind == CellKind.Germany && locale == "")
        {
            text = text.Replace("", "");
        }
        // FormatNumberSection unpacks this array by position and casts each slot, so the order and
        // element types must not change.
        return new object[3]
        {
            text,
            level,
            hasLiteral
        };
    }

    /// <summary>
    /// Applies the date-letter rewrites of AnalyzeFormat without classifying the format. It also
    /// adds a Thailand mapping of B to y and of U+0E14 to M. Bracketed text is copied as is, so
    /// FormatDateSection can still find it. hasDayName reports whether a run of three or more 'a'
    /// letters was seen, and FormatDateSection uses it to pick a culture for Korea.
    /// </summary>
    internal static string ConvertDateFormat(string format, CellKind kind, out bool hasDayName)
    {
        int length = format.Length;
        StringBuilder stringBuilder = new StringBuilder(length);
        hasDayName = false;
        int index = 0;
        while (index < length)
        {
            char c = format[index];
            switch (c)
            {
                case '"':
                    stringBuilder.Append(format[index]);
                    index++;
                    while (index < length)
                    {
                        if (format[index] == '"')
                        {
                            stringBuilder.Append(format[index]);
                            break;
                        }
                        stringBuilder.Append(format[index]);
                        index++;
                    }
                    break;
                // Same single-quote handling as in AnalyzeFormat. The character that ends the run
                // is stepped back so the outer increment revisits it.
                case '\'':
                    stringBuilder.Append("");
                    while (true)
                    {
                        index++;
                        if (index >= length)
                        {
                            stringBuilder.Append('"');
                            break;
                        }
                        if (format[index] == '\'')
                        {
                            stringBuilder.Append('\'');
                        }
                        else if (format[index] == '\\')
                        {
                            stringBuilder.Append(format[index + 1]);
                            index++;
                        }
                        else
                        {
                            stringBuilder.Append('"');
                            index--;
                            break;
                        }
                    }
                    break;
                case '*':
                    break;
                case 'A':
                case 'a':
                    {
                        int count = 0;
                        if (format.Length - index >= 3)
                        {
                            count = 1;
                            for (int next = index + 1; next < format.Length; next++)
                            {
                                if (format[next] == 'a')
                                {
                                    count++;
                                }
                            }
                        }
                        if (count >= 3)
                        {
                            if (count == 3)
                            {
                                stringBuilder.Append("");
                            }
                            else
                            {
                                stringBuilder.Append("");
                            }
                            index += count - 1;
                            // Tells the caller the output holds a day-name token, so that a
                            // culture with localized day names is chosen.
                            hasDayName = true;
                        }
                        else if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
                        {
                            if (kind != CellKind.Germany)
                            {
                                stringBuilder.Append("AM/PM");
                                stringBuilder.Replace('H', 'h');
                            }
                            else if (!format.StartsWith(""))
                            {
                                stringBuilder.Append("AM/PM");
                                stringBuilder.Replace('H', 'h');
                            }
                            index += 4;
                        }
                        else if (kind == CellKind.Italy)
                        {
                            stringBuilder.Append('y');
                        }
                        else
                        {
                            stringBuilder.Append(format[index]);
                        }
                        break;
                    }
                // For Thailand, a B is replaced by the year specifier. For other kinds it is
                // copied as typed.
                case 'B':
                case 'b':
                    if (kind == CellKind.Thailand)
                    {
                        stringBuilder.Append('y');
                    }
                    else
                    {
                        stringBuilder.Append(format[index]);
                    }
                    break;
                case 'D':
                case 'd':
                    stringBuilder.Append('d');
                    break;
                case 'G':
                case 'g':
                    if (kind == CellKind.Italy)
                    {
                        stringBuilder.Append('d');
                    }
                    else
                    {
                        stringBuilder.Append(format[index]);
                    }
                    break;
                case 'H':
                case 'h':
                    if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':'))
                    {
                        stringBuilder.Append('H');
                    }
                    break;
                case 'M':
                case 'm':
                    {
                        int end = index + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        bool minutes = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
                        stringBuilder.Append(minutes ? 'm' : 'M', end - index);
                        index = end;
                        continue;
                    }
                case 'T':
                    if (kind == CellKind.Germany)
                    {
                        stringBuilder.Append('d');
                    }
                    else
                    {
                        stringBuilder.Append('T');
                    }
                    break;
                case 'Y':
                case 'y':
                    stringBuilder.Append('y');
                    break;
                case '\u0E14':
                    if (kind == CellKind.Thailand)
                    {
                        stringBuilder.Append('M');
                    }
                    else
                    {
                        stringBuilder.Append(format[index]);
                    }
                    break;
                // Unlike AnalyzeFormat, a backslash here is dropped only before a single quote,
                // hyphen or slash, and is kept otherwise. A trailing backslash is dropped.
                case '\\':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];
                        if (next != '\'' && next != '-' && next != '/')
                        {
                            stringBuilder.Append(format[index]);
                        }
                    }
                    break;
                // Skips the character after an underscore without emitting anything, regardless of
                // display mode.
                case '_':
                    if (index != length - 1)
                    {
                        index++;
                    }
                    break;
                default:
                    stringBuilder.Append(format[index]);
                    break;
            }
            index++;
        }
        string text = stringBuilder.ToString();
        if (kind == CellKind.Germany && text.StartsWith(""))
        {
            text = text.Replace("", "");
        }
        return text;
    }

    /// <summary>
    /// Only lower-case h, s and ':' count. Minutes are detected from these neighbours, so an
    /// upper-case H next to m does not make it minutes unless a colon is also adjacent.
    /// </summary>
    internal static bool IsTimeChar(char c)
    {
        if (c == 'h' || c == 's')
        {
            return true;
        }
        return c == ':';
    }

    /// <summary>
    /// Renders a value by built-in format index. Int32 and Double values feed number, and any other
    /// type leaves it at 0 for the numeric cases. negated holds the value with its sign flipped,
    /// which the negative branches print as a positive figure. Indexes with no case leave text
    /// null, so null is returned. Date indexes return straight from the inner switch or set text.
    /// </summary>
    internal static string FormatBuiltIn(int formatIndex, string format, object value, TypeCode typeCode, bool date1904, CellKind kind, CultureInfo culture, bool forDisplay)
    {
        string text = null;
        // A null culture is replaced by the current culture before any case reads it.
        if (culture == null)
        {
            culture = CultureInfo.CurrentCulture;
        }
        double number = 0.0;
        int integer = 0;
        if (typeCode == TypeCode.Int32)
        {
            number = (int)value;
        }
        else if (typeCode == TypeCode.Double)
        {
            number = (double)value;
        }
        double negated = -number;
        switch (formatIndex)
        {
            // Index 0 formats an Int32 with its default ToString. A Double goes through
            // FormatNumber when a custom format is given (with forDisplay false), and through
            // default ToString when above 1e11. Otherwise it is rendered with a precision derived
            // below.
            case 0:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = integer.ToString();
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    if (format != null && format != "")
                    {
                        text = FormatNumber(format, number, date1904, false);
                    }
                    else if (number > 100000000000.0)
                    {
                        return number.ToString();
                    }
                    else
                    {
                        if (forDisplay)
                        {
                            double magnitude = Math.Abs(number);
                            if (magnitude > 1.0)
                            {
                                // digits is floor(log10) of the integer part, plus one for a minus
                                // sign, and decimals is 10 minus that. So 12345.678 gives digits 4
                                // and decimals 6, -12345.6 gives 5 and 5, and 1.5 gives 0 and 10.
                                // A pattern is built only when decimals stays positive. Magnitudes
                                // of 1 or less skip this block and use the pattern at the end.
                                int digits = (int)Math.Log10((int)magnitude);
                                if (number < 0.0)
                                {
                                    digits++;
                                }
                                int decimals = 10 - digits;
                                if (decimals > 0)
                                {
                                    StringBuilder pattern = new StringBuilder(10);
                                    pattern.Append("");
                                    for (int i = 0; i < decimals; i++)
                                    {
                                        pattern.Append("");
                                    }
                                    return number.ToString(pattern.ToString());
                                }
                            }
                        }
                        text = number.ToString("");
                    }
                }
                break;
            case 1:
                text = number.ToString("");
                break;
            case 2:
                text = number.ToString("");
                break;
            case 3:
                text = number.ToString("");
                break;
            case 4:
                text = number.ToString("");
                break;
            case 5:
            case 6:
                // A non-empty custom format takes priority. Otherwise the currency symbol comes
                // from NumberFormatInfo.CurrentInfo, not from the culture argument. Zero fails the
                // test number > 0.0 and takes the negative branch.
                if (format != null && format != "")
                {
                    text = FormatNumber(format, number, date1904, forDisplay);
                }
                else if (number > 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString("");
                }
                else
                {
                    text = "" + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString("") + "";
                }
                break;
            case 7:
            case 8:
                if (format != null && format != "")
                {
                    text = FormatNumber(format, number, date1904, forDisplay);
                }
                else if (number > 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString("");
                }
                else
                {
                    text = "" + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString("") + "";
                }
                break;
            case 9:
                text = number.ToString("");
                break;
            case 10:
                text = number.ToString("");
                break;
            // Indexes 11 and 48 route through FormatDouble, which is a plain double.ToString with
            // the given pattern.
            case 11:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = FormatDouble((double)integer, "", "");
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    text = FormatDouble(number, "", "");
                }
                break;
            // Whole Int32 values are formatted directly. Double values go through FormatFraction,
            // so only they get fraction text.
            case 12:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = integer.ToString("");
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    text = FormatFraction("", number);
                }
                break;
            case 13:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = integer.ToString("");
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    text = FormatFraction("", number);
                }
                break;
            // Zero counts as non-negative here. A negative value is printed through negated so the
            // pattern sees a positive figure.
            case 23:
            case 24:
                if (number >= 0.0)
                {
                    text = "" + number.ToString("");
                }
                else
                {
                    text = "" + negated.ToString("") + "";
                }
                break;
            case 25:
            case 26:
                if (number >= 0.0)
                {
                    text = "" + number.ToString("");
                }
                else
                {
                    text = "" + negated.ToString("") + "";
                }
                break;
            case 37:
            case 38:
                text = number.ToString("");
                break;
            case 39:
            case 40:
                text = number.ToString("");
                break;
            // Three-way split: positive values, other non-zero values printed through negated, and
            // exactly zero, which gets its own fixed text.
            case 41:
                if (number > 0.0)
                {
                    text = number.ToString("");
                }
                else if (number != 0.0)
                {
                    text = negated.ToString("");
                }
                else
                {
                    text = "";
                }
                break;
            case 42:
                if (number > 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + number.ToString("");
                }
                else if (number != 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + negated.ToString("");
                }
                else
                {
                    text = "";
                }
                break;
            case 43:
                if (number > 0.0)
                {
                    text = number.ToString("");
                }
                else if (number != 0.0)
                {
                    text = negated.ToString("");
                }
                else
                {
                    text = "";
                }
                break;
            case 44:
                if (number > 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + number.ToString("");
                }
                else if (number != 0.0)
                {
                    text = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + negated.ToString("");
                }
                else
                {
                    text = "";
                }
                break;
            case 48:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = FormatDouble((double)integer, "", "");
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    text = FormatDouble(number, "", "");
                }
                break;
            case 49:
                if (typeCode == TypeCode.Int32)
                {
                    integer = (int)value;
                    text = integer.ToString();
                }
                else if (typeCode == TypeCode.Double)
                {
                    number = (double)value;
                    if (culture == null)
                    {
                        text = number.ToString();
                    }
                    else
                    {
                        text = number.ToString("", culture);
                    }
                }
                break;
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 45:
            case 46:
            case 47:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
            case 58:
                {
                    // Int32 and Double serials are turned into a DateTime by
                    // FormatDetector.ToDateTimeValue, honouring date1904. Any other value is cast
                    // to DateTime, so a boxed type that is not a DateTime throws
                    // InvalidCastException here.
                    DateTime date;
                    if (typeCode == TypeCode.Int32)
                    {
                        integer = (int)value;
                        date = FormatDetector.ToDateTimeValue((double)integer, date1904);
                    }
                    else if (typeCode == TypeCode.Double)
                    {
                        number = (double)value;
                        date = FormatDetector.ToDateTimeValue(number, date1904);
                    }
                    else
                    {
                        date = (DateTime)value;
                    }
                    switch (formatIndex)
                    {
                        // Indexes 14 and 22 take their pattern from
                        // ValueConverter2.SelectSpecialText, keyed by the index and the kind as an
                        // int. The other single-index cases pass a fixed pattern.
                        case 14:
                            return date.ToString(ValueConverter2.SelectSpecialText(14, (int)kind));
                        case 15:
                            // Only Germany formats with the caller's culture. Every other kind
                            // uses InvariantCulture, so month and day names do not change with the
                            // machine's culture.
                            if (kind != CellKind.Germany)
                            {
                                return date.ToString("", CultureInfo.InvariantCulture);
                            }
                            return date.ToString("", culture);
                        case 16:
                            if (kind != CellKind.Germany)
                            {
                                return date.ToString("", CultureInfo.InvariantCulture);
                            }
                            return date.ToString("", culture);
                        case 17:
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 18:
                            if (kind != CellKind.Germany)
                            {
                                return date.ToString("", CultureInfo.InvariantCulture);
                            }
                            return date.ToString("", culture);
                        case 19:
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 20:
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 21:
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 22:
                            return date.ToString(ValueConverter2.SelectSpecialText(22, (int)kind));
                        case 27:
                        case 36:
                        case 50:
                        case 52:
                        case 57:
                            text = date.ToString("");
                            break;
                        case 28:
                        case 29:
                        case 51:
                        case 53:
                        case 54:
                        case 58:
                            text = date.ToString("");
                            break;
                        case 30:
                            text = date.ToString("");
                            break;
                        case 31:
                            text = date.ToString("");
                            break;
                        case 32:
                            text = date.ToString("");
                            break;
                        case 33:
                            text = date.ToString("");
                            break;
                        case 34:
                        case 55:
                            text = date.ToString("");
                            break;
                        case 35:
                        case 56:
                            text = date.ToString("");
                            break;
                        case 45:
                            text = date.ToString("");
                            break;
                        case 46:
                            // Elapsed hours are the serial from FormatDetector.ToSerialDate times
                            // 24, truncated. A serial of 1.5 gives 36, which is then joined to the
                            // rest of the date text.
                            number = FormatDetector.ToSerialDate(date, date1904);
                            text = string.Concat((int)(number * 24.0), "", date.ToString(""));
                            break;
                        case 47:
                            text = date.ToString("");
                            break;
                        default:
                            return ((DateTime)value).ToString();
                    }
                    break;
                }
        }
        return text;
    }

    internal static string FormatDate(string format, DateTime value, CellKind kind, bool date1904)
    {
        // Only the first ';' section is used. For example, "yyyy-mm-dd;@" formats with
        // "yyyy-mm-dd", and later sections are ignored. A format with no ';' is passed whole,
        // which is the same string.
        string[] sections = format.Split(new char[1] { ';' });
        if (sections.Length == 1)
        {
            return FormatDateSection(format, value, kind, date1904);
        }
        return FormatDateSection(sections[0], value, kind, date1904);
    }

    private static string FormatDateSection(string format, DateTime value, CellKind kind, bool date1904)
    {
        if (format == null)
        {
            return "";
        }
        if (format == "")
        {
            return "";
        }
        bool hasDayName;
        // The spreadsheet letters are rewritten into .NET date specifiers before any culture or
        // bracket handling looks at the format.
        format = ConvertDateFormat(format, kind, out hasDayName);
        if (format == "")
        {
            return value.ToString("");
        }
        int start = format.IndexOf("");
        if (start == -1)
        {
            // Each listed kind gets a fresh CultureInfo built with useUserOverride false, so the
            // user's Control Panel settings cannot change names or separators. Korea uses its
            // culture only when day names appear and falls back to invariant info otherwise.
            // Unlisted kinds use invariant info.
            DateTimeFormatInfo formatInfo = null;
            switch (kind)
            {
                case CellKind.Italy:
                    formatInfo = new CultureInfo("", false).DateTimeFormat;
                    break;
                case CellKind.Germany:
                    formatInfo = new CultureInfo("", false).DateTimeFormat;
                    break;
                case CellKind.Thailand:
                    formatInfo = new CultureInfo("", false).DateTimeFormat;
                    break;
                case CellKind.Korea:
                    if (hasDayName)
                    {
                        formatInfo = new CultureInfo("", false).DateTimeFormat;
                    }
                    else
                    {
                        formatInfo = DateTimeFormatInfo.InvariantInfo;
                    }
                    break;
                case CellKind.SaudiArabia:
                    formatInfo = new CultureInfo("", false).DateTimeFormat;
                    break;
                default:
                    formatInfo = DateTimeFormatInfo.InvariantInfo;
                    break;
            }
            return value.ToString(format, formatInfo);
        }
        int end = format.IndexOf("");
        if (end == -1)
        {
            return value.ToString();
        }
        // A bracket pair enclosing a single h or H is treated as total elapsed hours rather than
        // hour of day. The text before it is formatted normally. Then serial × 24, truncated, is
        // inserted, so a serial of 2.25 shows 54. The text after it is formatted separately.
        if (end - start == 2 && (format[start + 1] == 'h' || format[start + 1] == 'H'))
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (start != 0)
            {
                stringBuilder.Append(value.ToString(format.Substring(0, start), DateTimeFormatInfo.InvariantInfo));
            }
            int hours = (int)(FormatDetector.ToSerialDate(value, date1904) * 24.0);
            stringBuilder.Append(hours.ToString(DateTimeFormatInfo.InvariantInfo));
            if (end == format.Length - 1)
            {
                return stringBuilder.ToString();
            }
            stringBuilder.Append(value.ToString(format.Substring(end + 1), DateTimeFormatInfo.InvariantInfo));
            return stringBuilder.ToString();
        }
        string content = format.Substring(start + 1, end - start - 1);
        format = format.Remove(start, end - start + 1);
        if (content == "" && format == "")
        {
            return string.Concat(value.ToString("")[0], "", value.ToString(""));
        }
        return value.ToString(format, DateTimeFormatInfo.CurrentInfo);
    }

    /// <summary>
    /// value is passed by reference, so ArgumentResolver.ResolveArgument can adjust it before the
    /// section it returns is rendered.
    /// </summary>
    internal static string FormatNumber(string format, double value, bool date1904, bool forDisplay)
    {
        string section = ArgumentResolver.ResolveArgument(ref value, format);
        return FormatNumberSection(section, value, date1904, forDisplay);
    }

    private static string FormatNumberSection(string format, double value, bool date1904, bool forDisplay)
    {
        if (format == null)
        {
            return "";
        }
        if (format == "")
        {
            return "";
        }
        // The kind is fixed to UnitedStates here, so the Italy and Germany letter mappings in
        // AnalyzeFormat never apply to number formats.
        object[] analysis = AnalyzeFormat(format, CellKind.UnitedStates, forDisplay);
        format = (string)analysis[0];
        ProtectionLevel level = (ProtectionLevel)analysis[1];
        bool hasLiteral = (bool)analysis[2];
        // Text ignores the format and prints the number. Date reuses the rewritten format on the
        // DateTime for the serial. Fraction and Scientific have their own renderers. General means
        // no placeholder was found, so the rewritten format text itself is returned with its "_-"
        // and "_)" pairs removed, not the number.
        switch (level)
        {
            case ProtectionLevel.Text:
                return value.ToString();
            case ProtectionLevel.Date:
                return FormatDetector.ToDateTimeValue(value, date1904).ToString(format);
            case ProtectionLevel.Fraction:
                return FormatFraction(format, value);
            case ProtectionLevel.Scientific:
                return value.ToString(format);
            case ProtectionLevel.General:
                format = format.Replace("_-", null);
                format = format.Replace("_)", null);
                return format;
        }
        // Without literals the whole rewritten format is one numeric pattern.
        if (!hasLiteral)
        {
            return FormatNumberPart(format, value, hasLiteral);
        }
        // Splits the format at double-quoted runs. Each unquoted stretch before a quote is
        // formatted with the value, quoted text is copied without its quotes, and start moves past
        // each closing quote. Only the stretch after the last literal gets the sign handling
        // below.
        StringBuilder stringBuilder = new StringBuilder();
        int start = 0;
        int index = 0;
        while (index < format.Length)
        {
            if (format[index] == '"')
            {
                if (start < index)
                {
                    stringBuilder.Append(FormatNumberPart(format.Substring(start, index - start), value, hasLiteral));
                }
                index++;
                while (index < format.Length)
                {
                    if (format[index] == '"')
                    {
                        start = index + 1;
                        break;
                    }
                    stringBuilder.Append(format[index]);
                    index++;
                }
            }
            index++;
        }
        // When the format ends with a literal, nothing is left to format. For example, 0"x" with 5
        // gives "5x", and the earlier stretch already carries any minus sign.
        if (start >= format.Length)
        {
            return stringBuilder.ToString();
        }
        // A negative value gets its minus sign placed in front of the leading literals, and the
        // remainder is formatted from the absolute value. For example, "$"0.00 with -5 yields
        // -$5.00 in a culture with '.' as its decimal separator.
        if (value < 0.0)
        {
            stringBuilder.Insert(0, '-');
            stringBuilder.Append(FormatNumberPart(format.Substring(start), -value, hasLiteral));
        }
        else
        {
            stringBuilder.Append(FormatNumberPart(format.Substring(start), value, hasLiteral));
        }
        return stringBuilder.ToString();
    }

    internal static string FormatNumberPart(string format, double value, bool hasLiteral)
    {
        // Trailing-comma scaling is applied before formatting. "0.0," with 12345 divides by 1000
        // and formats 12.345 with "0.0", giving "12.3".
        object[] array = ExtractScale(format, ',');
        int num = (int)array[0];
        if (num > 1)
        {
            value /= (double)num;
            format = (string)array[1];
        }
        format = Normalize(format);
        // Only a format containing a parenthesised placeholder run takes the group path. Every
        // other format goes straight to double.ToString in the current culture.
        Match match = GetNumberGroupRegex().Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }
        return match.Groups[1].Value + value.ToString(match.Groups[2].Value) + match.Groups[3].Value;
    }

    /// <summary>
    /// A space splits the format into a whole-number pattern and a fraction pattern. whole is the
    /// floor and fraction the rest, both taken from the original value. For "# ?/?" and 1.5 the
    /// result is "1 1/2". Without a space the numerator comes from the full value, so "?/?" and 1.5
    /// give the improper "3/2".
    /// </summary>
    private static string FormatFraction(string format, double value)
    {
        int spaceIndex = format.IndexOf(' ');
        string wholeFormat = null;
        double whole = Math.Floor(value);
        double fraction = value - whole;
        if (spaceIndex != -1)
        {
            wholeFormat = format.Substring(0, spaceIndex);
            format = format.Substring(spaceIndex + 1);
        }
        StringBuilder stringBuilder = new StringBuilder();
        // A value with no fractional part is printed whole, using the whole-number pattern when
        // there is one.
        if (whole == value)
        {
            if (wholeFormat == null)
            {
                return value.ToString("");
            }
            return value.ToString(wholeFormat);
        }
        if (wholeFormat != null)
        {
            stringBuilder.Append(whole.ToString(wholeFormat));
            stringBuilder.Append(' ');
            // Leaves only the fractional part in value, so the numerator below counts just the
            // remainder.
            value -= whole;
        }
        // A pattern with no slash produces only the whole-number text built so far.
        string[] array = format.Split(new char[1] { '/' });
        if (array.Length == 1)
        {
            return stringBuilder.ToString();
        }
        int numerator = 0;
        int denominator = 2;
        if (array[1].IndexOf('?') != -1)
        {
            // The limit has as many digits as the denominator pattern has characters, so "?" tries
            // denominators 2 to 9 and "??" tries 2 to 99. Each candidate is scored by how far
            // fraction × candidate is from the nearest integer. The strict '<' keeps the smallest
            // denominator among ties, and an exact match, such as 2 for 0.5, scores 0 and cannot
            // be beaten.
            int limit = (int)Math.Pow(10.0, array[1].Length);
            double best = 1.0;
            double error = best;
            for (int candidate = 2; candidate < limit; candidate++)
            {
                error = fraction * candidate;
                error -= (int)error;
                if (!(error < 0.5))
                {
                    error = 1.0 - error;
                }
                if (error < best)
                {
                    best = error;
                    denominator = candidate;
                }
            }
            // The numerator is rounded half up from the value, which is the full value or only its
            // fraction depending on whether a whole part was split off.
            numerator = (int)(value * denominator + 0.5);
            if (numerator == 0)
            {
                return "";
            }
            stringBuilder.Append(numerator);
            stringBuilder.Append("/");
            stringBuilder.Append(denominator);
            return stringBuilder.ToString();
        }
        // A literal denominator such as "8" is parsed as an int. A denominator part that is not an
        // integer makes int.Parse throw FormatException.
        denominator = int.Parse(array[1]);
        numerator = (int)(value * denominator + 0.5);
        // Rounding up to a full unit prints the next whole number instead. "# ?/8" with 2.97 gives
        // numerator 8, so "3" is returned.
        if (numerator == denominator)
        {
            return (whole + 1.0).ToString(wholeFormat);
        }
        // A numerator that rounds to zero leaves only the whole part and its trailing space. For
        // example, "# ?/8" with 2.01 gives "2 ".
        if (numerator == 0)
        {
            return stringBuilder.ToString();
        }
        stringBuilder.Append(numerator);
        stringBuilder.Append("/");
        stringBuilder.Append(array[1]);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// value must be non-null, because GetType is called on it. A custom format is honoured here
    /// only for Int32, Double and DateTime. Any other type, or an empty format, goes to
    /// FormatBuiltIn with the same arguments.
    /// </summary>
    internal static string Format(int formatIndex, string format, object value, bool date1904, CellKind kind, CultureInfo culture, bool forDisplay)
    {
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (format != null && format != "")
        {
            switch (typeCode)
            {
                case TypeCode.Int32:
                    return FormatNumber(format, (double)(int)value, date1904, forDisplay);
                case TypeCode.Double:
                    return FormatNumber(format, (double)value, date1904, forDisplay);
                case TypeCode.DateTime:
                    return FormatDate(format, (DateTime)value, kind, date1904);
            }
        }
        return FormatBuiltIn(formatIndex, format, value, typeCode, date1904, kind, culture, forDisplay);
    }

    internal static string FormatDouble(double value, string format, string unused)
    {
        return value.ToString(format);
    }
}
