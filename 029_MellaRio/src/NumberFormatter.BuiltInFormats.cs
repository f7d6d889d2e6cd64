/*
 * Turns numbers and dates into display strings, driven either by a spreadsheet-style format code
 * or by a built-in format index. The seven-parameter FormatValue dispatches on the value's runtime
 * type. When a format is given, Int32 and Double go to FormatNumberSection and DateTime to
 * FormatDateSection; otherwise the eight-parameter FormatValue picks the output by index. Number
 * codes are rewritten and classified by SplitFormatSection, then rendered by kind in
 * FormatNumberCore. Date codes are rewritten by NormalizeFormat and rendered with a
 * DateTimeFormatInfo chosen from the country. The only mutable shared state is the lazily built
 * regex in cachedRegex.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal partial class NumberFormatter
{
    /// <summary>
    /// Holds 33 format strings; readonly fixes only the array reference, so the elements themselves
    /// can still be reassigned.
    /// </summary>
    internal static readonly string[] BuiltInFormats = new string[]
    {
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        ""
    };

    /// <summary>
    /// Pattern that MatchesPattern tests case-insensitively against a format whose quoted text has
    /// already been stripped.
    /// </summary>
    internal static readonly string DatePattern = "";

    /// <summary>
    /// Built on the first GetCachedRegex call and reused afterwards; there is no locking, so
    /// concurrent first calls may each construct an instance, and whichever is stored last is kept.
    /// </summary>
    private static Regex cachedRegex = null;

    /// <summary>
    /// FormatWithConditions uses the match's groups 1 and 3 as text placed around the value and
    /// group 2 as the numeric format.
    /// </summary>
    internal static Regex GetCachedRegex() => cachedRegex ?? (cachedRegex = new Regex(""));

    /// <summary>
    /// Quoted literals are removed first, so characters inside quotes cannot make a format look
    /// like it matches the pattern.
    /// </summary>
    internal static bool MatchesPattern(string value)
    {
        string text = NumberFormatter.UnquoteLiteral(value);
        return Regex.IsMatch(text, NumberFormatter.DatePattern, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Drops every double- or single-quoted run, quotes included, and keeps backslash escapes as
    /// two characters; an unterminated quote drops the rest of the string. Example: 0.00" kg"
    /// becomes 0.00.
    /// </summary>
    internal static string UnquoteLiteral(string value)
    {
        int length = value.Length;
        StringBuilder stringBuilder = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            char c = value[i];
            if (c == '"')
            {
                // Stops on the closing quote without copying it; the outer loop's i++ then steps
                // past that quote.
                for (i++; i < length; i++)
                {
                    if (value[i] == '"')
                    {
                        break;
                    }
                }
            }
            else if (c == '\'')
            {
                for (i++; i < length; i++)
                {
                    if (value[i] == '\'')
                    {
                        break;
                    }
                }
            }
            else if (c == '\\')
            {
                // Appends the backslash, moves i to the escaped character and appends it too; the
                // for loop's i++ then moves past both.
                stringBuilder.Append(value[i++]);
                stringBuilder.Append(value[i]);
            }
            else
            {
                stringBuilder.Append(value[i]);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Scans from the end for a run of separators that directly follows the last digit placeholder
    /// and removes it. Each separator in the run multiplies the scale by 1000, and the method
    /// returns {scale, format}. Example with ',': #,##0,, scans two commas, reaches '0' at index 4,
    /// and returns {1000000, "#,##0"}. Quoted runs are skipped while scanning, so for 0,"K" the
    /// comma before the quote still counts and the result is {1000, 0"K"}.
    /// </summary>
    internal static object[] TrimRepeatedChar(string format, char separator)
    {
        int length = format.Length;
        int scale = 1;
        int count = 0;
        object[] result = new object[] { scale, format };
        int i = length - 1;
        while (i >= 0)
        {
            char c = format[i];
            if (c == '"')
            {
                for (i--; i >= 0 && format[i] != '"'; i--)
                {
                }
            }
            else if (c == '#')
            {
                // A digit placeholder met before any trailing separator means there is no scaling,
                // so the initial {1, format} pair comes back.
                return result;
            }
            else if (c == '\'')
            {
                for (i--; i >= 0 && format[i] != '\''; i--)
                {
                }
            }
            else if (c == '0')
            {
                return result;
            }
            else if (c == separator)
            {
                // scale and count start at one separator; the inner loop extends them for every
                // further separator to the left.
                scale = 1000;
                count = 1;
                i--;
                while (i >= 0)
                {
                    char previous = format[i];
                    if (previous == '#' || previous == '0')
                    {
                        result[0] = scale;
                        // Keeps everything up to the digit at i, then skips the count separators
                        // that follow it. This preserves any text after the run, such as a quoted
                        // suffix.
                        result[1] = format.Substring(0, i + 1) + format.Substring(i + count + 1);
                        return result;
                    }
                    // A separator run that is not preceded by a digit is not a scaling suffix. i++
                    // followed by the i-- below resumes the outer scan on that preceding
                    // character.
                    if (previous != separator)
                    {
                        i++;
                        scale = 1;
                        count = 0;
                        break;
                    }
                    scale *= 1000;
                    count++;
                    i--;
                }
            }
            i--;
        }
        // Reached when the scan hits the start of the string; whatever scale was accumulated last
        // is returned with the format unchanged.
        result[0] = scale;
        result[1] = format;
        return result;
    }

    internal static string ReturnSame(string value)
    {
        return value;
    }

    /// <summary>
    /// Opens or closes a single-quoted .NET literal. When the builder already ends in a closing
    /// quote, removing it merges the next text into that literal. Example: with builder 0'x', a
    /// toggle, y and another toggle give 0'xy'.
    /// </summary>
    internal static void ToggleTrailingQuote(StringBuilder builder)
    {
        if (builder.Length > 0 && builder[builder.Length - 1] == '\'')
        {
            builder.Remove(builder.Length - 1, 1);
        }
        else
        {
            builder.Append('\'');
        }
    }

    /// <summary>
    /// Rewrites one number-format section into a .NET custom format and returns {format, ValueKind6
    /// kind, quoted flag}. Kind starts as Literal. Digit placeholders raise it only to Number,
    /// while date, text, fraction and scientific markers overwrite whatever came before. The quoted
    /// flag is set by any quote run or bracketed currency text. The country changes how some
    /// letters map: Germany maps J to y and T to d, and Italy maps a lone A to y and G to d.
    /// </summary>
    internal static object[] SplitFormatSection(string format, BorderStyle2 country, bool keepPadding)
    {
        ValueKind6 kind = ValueKind6.Literal;
        bool quoted = false;
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        StringBuilder locale = new StringBuilder(length);
        int i = 0;
        while (i < length)
        {
            char c = format[i];
            switch (c)
            {
                // A double-quoted run is copied verbatim, both quotes included; the closing
                // quote's index is consumed by the i++ at the bottom of the loop.
                case '"':
                    quoted = true;
                    builder.Append(format[i]);
                    i++;
                    while (i < length && format[i] != '"')
                    {
                        builder.Append(format[i]);
                        i++;
                    }
                    if (i < length)
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case '#':
                case '0':
                    // Number is set only from Literal. In yyyy 0, for example, the earlier y keeps
                    // the kind as Date.
                    if (kind == ValueKind6.Literal)
                    {
                        kind = ValueKind6.Number;
                    }
                    builder.Append(format[i]);
                    break;
                // Consumes the run after an opening single quote. Each further quote is copied,
                // and a backslash contributes only the character after it. The first other
                // character closes the run with a double quote, and i-- lets the outer i++ land on
                // that character so it is handled normally.
                case '\'':
                    quoted = true;
                    builder.Append("");
                    while (true)
                    {
                        i++;
                        if (i >= length)
                        {
                            builder.Append('"');
                            break;
                        }
                        if (format[i] == '\'')
                        {
                            builder.Append('\'');
                        }
                        else if (format[i] == '\\')
                        {
                            builder.Append(format[i + 1]);
                            i++;
                        }
                        else
                        {
                            builder.Append('"');
                            i--;
                            break;
                        }
                    }
                    break;
                // The asterisk itself is dropped; the character after it is not skipped and is
                // processed on the next pass.
                case '*':
                    break;
                // A slash marks a fraction only when it is next to '?', as in # ?/?. A date code
                // such as dd/mm keeps its existing kind.
                case '/':
                    if (i + 1 < format.Length && format[i + 1] == '?')
                    {
                        kind = ValueKind6.Fraction;
                    }
                    else if (format[i - 1] == '?')
                    {
                        kind = ValueKind6.Fraction;
                    }
                    builder.Append(format[i]);
                    break;
                // '@' forces Text regardless of earlier characters, and FormatNumberCore then
                // ignores the format entirely.
                case '@':
                    kind = ValueKind6.Text;
                    builder.Append(format[i]);
                    break;
                case 'Y':
                case 'y':
                    kind = ValueKind6.Date;
                    builder.Append('y');
                    break;
                // Only a bracket containing '$' produces output. Text after '$' is wrapped in
                // single quotes, and characters after '-' go to the locale buffer. Example:
                // [$€-407]#,##0 yields '€'#,##0 with locale text 407. Brackets without '$'
                // contribute nothing, and the closing bracket is consumed by the loop's i++.
                case '[':
                    {
                        bool hasCurrency = false;
                        bool inLocale = false;
                        bool hasText = false;
                        for (i++; i < length && format[i] != ']'; i++)
                        {
                            char inner = format[i];
                            if (inner == '-')
                            {
                                inLocale = true;
                            }
                            else if (inner == '$' && !hasCurrency)
                            {
                                inLocale = false;
                                hasCurrency = true;
                            }
                            else if (inLocale)
                            {
                                locale.Append(inner);
                            }
                            else if (hasCurrency)
                            {
                                if (!hasText)
                                {
                                    hasText = true;
                                    ToggleTrailingQuote(builder);
                                }
                                builder.Append(inner);
                            }
                        }
                        if (hasText)
                        {
                            ToggleTrailingQuote(builder);
                            quoted = true;
                        }
                        break;
                    }
                // Before a single quote, the backslash and the quote are both copied and the quote
                // is skipped. Before '-', '/', a space or an en dash, the backslash is dropped.
                // Otherwise the backslash is kept and the next character still goes through its
                // own case, so an escaped d still sets Date. A trailing backslash is dropped.
                case '\\':
                    if (i + 1 < length)
                    {
                        char next = format[i + 1];
                        if (next == '\'')
                        {
                            builder.Append(format[i]);
                            builder.Append(format[i + 1]);
                            i++;
                        }
                        else if (next != '-' && next != '/' && next != ' ' && next != '\u2013')
                        {
                            builder.Append(format[i]);
                        }
                    }
                    break;
                // An underscore consumes the following character. With keepPadding, that character
                // is emitted as a quoted literal; an underscore at the very end is dropped alone.
                case '_':
                    if (i != length - 1)
                    {
                        if (keepPadding)
                        {
                            ToggleTrailingQuote(builder);
                            builder.Append(format[i + 1]);
                            ToggleTrailingQuote(builder);
                        }
                        i++;
                    }
                    break;
                case 'a':
                case 'A':
                    if (format.Length - i >= 3)
                    {
                        // Counts every lowercase 'a' in the rest of the format, not just adjacent
                        // ones. i then advances by count - 1, which covers a contiguous run such
                        // as aaaa.
                        int count = 1;
                        for (int j = i + 1; j < format.Length; j++)
                        {
                            if (format[j] == 'a')
                            {
                                count++;
                            }
                        }
                        if (count >= 3)
                        {
                            kind = ValueKind6.Date;
                            if (count != 3)
                            {
                                builder.Append("");
                            }
                            else
                            {
                                builder.Append("");
                            }
                            i += count - 1;
                            break;
                        }
                    }
                    // For the five characters AM/PM, any H already emitted is lowered to h so that
                    // earlier hours become 12-hour. The Germany prefix check can skip this
                    // rewrite, but the remaining four characters are skipped in both cases.
                    if (format.Length > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
                    {
                        kind = ValueKind6.Date;
                        if (country != BorderStyle2.Germany || !format.StartsWith(""))
                        {
                            builder.Append("");
                            builder.Replace('H', 'h');
                        }
                        i += 4;
                    }
                    else if (country == BorderStyle2.Italy)
                    {
                        kind = ValueKind6.Date;
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'd':
                case 'D':
                    kind = ValueKind6.Date;
                    builder.Append('d');
                    break;
                case 'e':
                case 'E':
                    // E counts as an exponent only directly after '#', '.' or '0'. A following '+'
                    // is skipped, so 0.00E+00 becomes 0.00E00.
                    if (i > 0 && (format[i - 1] == '#' || format[i - 1] == '.' || format[i - 1] == '0'))
                    {
                        kind = ValueKind6.Scientific;
                        builder.Append('E');
                        if (i + 1 < length && format[i + 1] == '+')
                        {
                            i++;
                        }
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'g':
                case 'G':
                    if (country == BorderStyle2.Italy)
                    {
                        kind = ValueKind6.Date;
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append(format[i]);
                        // (c | 32) folds ASCII capitals to lower case, so General matches in any
                        // letter case and turns the section into Text.
                        if (i + 6 < length
                            && (format[i + 1] | 32) == 'e'
                            && (format[i + 2] | 32) == 'n'
                            && (format[i + 3] | 32) == 'e'
                            && (format[i + 4] | 32) == 'r'
                            && (format[i + 5] | 32) == 'a'
                            && (format[i + 6] | 32) == 'l')
                        {
                            kind = ValueKind6.Text;
                            builder.Append(format, i + 1, 6);
                        }
                    }
                    break;
                case 'h':
                case 'H':
                    kind = ValueKind6.Date;
                    // Emits H only for the first h of a run, or for an h followed by ':'. hh:mm
                    // gives HH, while hh mm gives a single H.
                    if (i == 0 || format[i - 1] != 'h' || (i < format.Length - 1 && format[i + 1] == ':'))
                    {
                        builder.Append('H');
                    }
                    break;
                case 'J':
                    if (country == BorderStyle2.Germany)
                    {
                        kind = ValueKind6.Date;
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append('J');
                    }
                    break;
                case 'T':
                    if (country == BorderStyle2.Germany)
                    {
                        kind = ValueKind6.Date;
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append('T');
                    }
                    break;
                case 'm':
                case 'M':
                    {
                        kind = ValueKind6.Date;
                        // Collects the following lowercase m's into one run. The run becomes
                        // minutes (m) when h, s or ':' sits on either side, and months (M)
                        // otherwise; h:mm gives mm and mm/dd gives MM.
                        int end = i + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        char letter = (i > 0 && IsDatePartChar(format[i - 1])) || (end < length && IsDatePartChar(format[end])) ? 'm' : 'M';
                        builder.Append(letter, end - i);
                        i = end;
                        // i already points past the run, so continue bypasses the shared i++.
                        continue;
                    }
                default:
                    builder.Append(format[i]);
                    break;
            }
            i++;
        }
        if (kind != ValueKind6.Fraction)
        {
            builder.Replace("", "");
        }
        string result = builder.ToString();
        string localeText = locale.ToString();
        if (country == BorderStyle2.Germany && localeText == "")
        {
            result = result.Replace("", "");
        }
        // FormatNumberCore reads this array by position, so the order of format, kind and flag
        // must stay as it is.
        return new object[] { result, kind, quoted };
    }

    /// <summary>
    /// Rewrites a date format into a .NET date format, following the same letter rules as
    /// SplitFormatSection but without tracking a kind. It adds Thailand mappings: U+0E14 becomes M,
    /// and b or B becomes y. hasDayNames is reported true when a run of at least three 'a' letters
    /// is found. Brackets have no case here and are copied unchanged by the default branch.
    /// </summary>
    internal static string NormalizeFormat(string format, BorderStyle2 country, out bool hasDayNames)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        hasDayNames = false;
        int i = 0;
        while (i < length)
        {
            char c = format[i];
            switch (c)
            {
                case '"':
                    builder.Append(format[i]);
                    i++;
                    while (i < length && format[i] != '"')
                    {
                        builder.Append(format[i]);
                        i++;
                    }
                    if (i < length)
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case '\'':
                    builder.Append("");
                    while (true)
                    {
                        i++;
                        if (i >= length)
                        {
                            builder.Append('"');
                            break;
                        }
                        if (format[i] == '\'')
                        {
                            builder.Append('\'');
                        }
                        else if (format[i] == '\\')
                        {
                            builder.Append(format[i + 1]);
                            i++;
                        }
                        else
                        {
                            builder.Append('"');
                            i--;
                            break;
                        }
                    }
                    break;
                case '*':
                    break;
                case 'y':
                case 'Y':
                    builder.Append('y');
                    break;
                case '\u0E14':
                    if (country == BorderStyle2.Thailand)
                    {
                        builder.Append('M');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'm':
                case 'M':
                    {
                        int end = i + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        char letter = (i > 0 && IsDatePartChar(format[i - 1])) || (end < length && IsDatePartChar(format[end])) ? 'm' : 'M';
                        builder.Append(letter, end - i);
                        i = end;
                        continue;
                    }
                // Unlike SplitFormatSection, the backslash is dropped before a quote as well, and
                // the quote is then processed as a quote run on the next pass.
                case '\\':
                    if (i + 1 < length)
                    {
                        char next = format[i + 1];
                        if (next != '\'' && next != '-' && next != '/')
                        {
                            builder.Append(format[i]);
                        }
                    }
                    break;
                // The padding character after an underscore is always consumed; this path has no
                // option to keep it.
                case '_':
                    if (i != length - 1)
                    {
                        i++;
                    }
                    break;
                case 'a':
                case 'A':
                    if (format.Length - i >= 3)
                    {
                        int count = 1;
                        for (int j = i + 1; j < format.Length; j++)
                        {
                            if (format[j] == 'a')
                            {
                                count++;
                            }
                        }
                        if (count >= 3)
                        {
                            if (count != 3)
                            {
                                builder.Append("");
                            }
                            else
                            {
                                builder.Append("");
                            }
                            i += count - 1;
                            hasDayNames = true;
                            break;
                        }
                    }
                    if (format.Length > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
                    {
                        if (country != BorderStyle2.Germany || !format.StartsWith(""))
                        {
                            builder.Append("");
                            builder.Replace('H', 'h');
                        }
                        i += 4;
                    }
                    else if (country == BorderStyle2.Italy)
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'b':
                case 'B':
                    if (country == BorderStyle2.Thailand)
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'd':
                case 'D':
                    builder.Append('d');
                    break;
                case 'g':
                case 'G':
                    if (country == BorderStyle2.Italy)
                    {
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'h':
                case 'H':
                    if (i == 0 || format[i - 1] != 'h' || (i < format.Length - 1 && format[i + 1] == ':'))
                    {
                        builder.Append('H');
                    }
                    break;
                case 'J':
                    if (country == BorderStyle2.Germany)
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append('J');
                    }
                    break;
                case 'T':
                    if (country == BorderStyle2.Germany)
                    {
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append('T');
                    }
                    break;
                default:
                    builder.Append(format[i]);
                    break;
            }
            i++;
        }
        string result = builder.ToString();
        if (country == BorderStyle2.Germany && result.StartsWith(""))
        {
            result = result.Replace("", "");
        }
        return result;
    }

    /// <summary>
    /// Lowercase h and s, and ':', are the only characters that turn a neighbouring m run into
    /// minutes. An uppercase H beside m does not count.
    /// </summary>
    internal static bool IsDatePartChar(char value)
    {
        return value == 'h' || value == 's' || value == ':';
    }

    /// <summary>
    /// Chooses output by formatIndex, which covers 0 through 58; any other index, or a type code
    /// that a case does not handle, returns null. Int32 and Double values are first widened to
    /// number, and other type codes leave number at 0. negated is precomputed for the branches that
    /// print a sign or brackets themselves. Cases that return directly skip the shared return at
    /// the end.
    /// </summary>
    internal static string FormatValue(int formatIndex, string format, object value, TypeCode typeCode, bool isDate1904, BorderStyle2 country, CultureInfo culture, bool limitDigits)
    {
        string result = null;
        if (culture == null)
        {
            culture = CultureInfo.CurrentCulture;
        }
        double number = 0d;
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
            case 0:
                if (typeCode == TypeCode.Int32)
                {
                    result = ((int)value).ToString();
                }
                else if (typeCode == TypeCode.Double)
                {
                    // An explicit format takes priority even for index 0, and it is rendered
                    // without keeping padding.
                    if (!string.IsNullOrEmpty(format))
                    {
                        result = FormatNumberSection(format, number, isDate1904, false);
                    }
                    else if (number > 1e11)
                    {
                        return number.ToString();
                    }
                    else
                    {
                        // Counts integer digits to keep about ten significant characters. For
                        // 12345.678, Log10(12345) truncates to 4, giving 6 decimal places in the
                        // pattern. A negative value adds one because the sign uses a position.
                        if (limitDigits && Math.Abs(number) > 1d)
                        {
                            int digits = (int)Math.Log10((int)Math.Abs(number));
                            if (number < 0d)
                            {
                                digits++;
                            }
                            int decimals = 10 - digits;
                            if (decimals > 0)
                            {
                                StringBuilder pattern = new StringBuilder(10);
                                pattern.Append("");
                                for (int k = 0; k < decimals; k++)
                                {
                                    pattern.Append("");
                                }
                                return number.ToString(pattern.ToString());
                            }
                        }
                        result = number.ToString("");
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 9:
            case 10:
            case 37:
            case 38:
            case 39:
            case 40:
                result = number.ToString("");
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                // The currency symbol comes from NumberFormatInfo.CurrentInfo rather than the
                // culture argument; zero takes the non-positive branch with negated.
                if (!string.IsNullOrEmpty(format))
                {
                    result = FormatNumberSection(format, number, isDate1904, limitDigits);
                }
                else if (number > 0d)
                {
                    result = NumberFormatInfo.CurrentInfo.CurrencySymbol + number.ToString("");
                }
                else
                {
                    result = "" + NumberFormatInfo.CurrentInfo.CurrencySymbol + negated.ToString("") + "";
                }
                break;
            case 11:
            case 48:
                if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Double)
                {
                    result = FormatDouble(number, "", "");
                }
                break;
            case 12:
            case 13:
                if (typeCode == TypeCode.Int32)
                {
                    result = ((int)value).ToString("");
                }
                else if (typeCode == TypeCode.Double)
                {
                    // Only Double values go through FormatFraction; Int32 values never have a
                    // fractional part to show.
                    result = FormatFraction("", number);
                }
                break;
            case 23:
            case 24:
            case 25:
            case 26:
                // Zero takes the non-negative branch here, while cases 41 to 44 below give zero
                // its own result.
                if (number >= 0d)
                {
                    result = "" + number.ToString("");
                }
                else
                {
                    result = "" + negated.ToString("") + "";
                }
                break;
            case 41:
            case 43:
                if (number > 0d)
                {
                    result = number.ToString("");
                }
                else if (number != 0d)
                {
                    result = negated.ToString("");
                }
                else
                {
                    result = "";
                }
                break;
            case 42:
            case 44:
                if (number > 0d)
                {
                    result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + number.ToString("");
                }
                else if (number != 0d)
                {
                    result = NumberFormatInfo.CurrentInfo.CurrencySymbol + "" + negated.ToString("");
                }
                else
                {
                    result = "";
                }
                break;
            case 49:
                if (typeCode == TypeCode.Int32)
                {
                    result = ((int)value).ToString();
                }
                else if (typeCode == TypeCode.Double)
                {
                    // This is the only numeric case that formats with the supplied culture.
                    result = number.ToString("", culture);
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
                    DateTime date;
                    // Numeric values are converted with DateConverter.asia using the 1904 flag;
                    // any other value is unboxed as DateTime, which throws InvalidCastException
                    // for a value of another type.
                    if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Double)
                    {
                        date = DateConverter.asia(number, isDate1904);
                    }
                    else
                    {
                        date = (DateTime)value;
                    }
                    switch (formatIndex)
                    {
                        case 14:
                            // Indexes 14 and 22 take their pattern from NumberFormatter3.ardn
                            // keyed by the country's integer value, and format with the current
                            // culture.
                            return date.ToString(NumberFormatter3.ardn(14, (int)country));
                        case 15:
                        case 16:
                        case 18:
                            // Germany uses the caller's culture for these indexes; every other
                            // country gets invariant output.
                            if (country == BorderStyle2.Germany)
                            {
                                return date.ToString("", culture);
                            }
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 17:
                        case 19:
                        case 20:
                        case 21:
                            return date.ToString("", CultureInfo.InvariantCulture);
                        case 22:
                            return date.ToString(NumberFormatter3.ardn(22, (int)country));
                        case 46:
                            {
                                // Shows total elapsed hours: the double that DateConverter.asia
                                // returns for the date is multiplied by 24 and truncated. If it
                                // returns 1.5, for example, 36 is shown, followed by the rest of
                                // the time.
                                double days = DateConverter.asia(date, isDate1904);
                                result = (int)(days * 24d) + "" + date.ToString("");
                                break;
                            }
                        default:
                            result = date.ToString("");
                            break;
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only the first ';'-separated section is used; a format without ';' yields one section equal
    /// to the whole string, so both branches format the same text.
    /// </summary>
    internal static string FormatDateSection(string format, DateTime date, BorderStyle2 country, bool isDate1904)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length == 1)
        {
            return FormatDateCore(format, date, country, isDate1904);
        }
        return FormatDateCore(sections[0], date, country, isDate1904);
    }

    /// <summary>
    /// Returns an empty string for a null or empty format. Otherwise it normalises the format and
    /// then handles a delimited section located by the two IndexOf searches, if there is one.
    /// Without such a section, it formats with a DateTimeFormatInfo chosen by country.
    /// </summary>
    private static string FormatDateCore(string format, DateTime date, BorderStyle2 country, bool isDate1904)
    {
        if (format == null || format == "")
        {
            return "";
        }
        bool hasDayNames;
        format = NormalizeFormat(format, country, out hasDayNames);
        if (format == "")
        {
            return date.ToString("");
        }
        int start = format.IndexOf("");
        if (start != -1)
        {
            int end = format.IndexOf("");
            if (end == -1)
            {
                return date.ToString();
            }
            // A section exactly one h or H wide (end - start == 2) means elapsed hours. For
            // example, with start 0 and end 2, no prefix is formatted, the total hours are
            // appended, and the text from index 3 on is formatted with invariant info.
            if (end - start == 2 && (format[start + 1] == 'h' || format[start + 1] == 'H'))
            {
                StringBuilder builder = new StringBuilder();
                if (start != 0)
                {
                    builder.Append(date.ToString(format.Substring(0, start), DateTimeFormatInfo.InvariantInfo));
                }
                int hours = (int)(DateConverter.asia(date, isDate1904) * 24d);
                builder.Append(hours.ToString(DateTimeFormatInfo.InvariantInfo));
                if (end != format.Length - 1)
                {
                    builder.Append(date.ToString(format.Substring(end + 1), DateTimeFormatInfo.InvariantInfo));
                }
                return builder.ToString();
            }
            string inner = format.Substring(start + 1, end - start - 1);
            // Any other delimited section is cut out, delimiters included, before the remaining
            // format is used with the current culture's date info.
            format = format.Remove(start, end - start + 1);
            if (inner == "" && format == "")
            {
                return string.Concat(date.ToString("")[0], "", date.ToString(""));
            }
            return date.ToString(format, DateTimeFormatInfo.CurrentInfo);
        }
        DateTimeFormatInfo formatInfo;
        switch (country)
        {
            case BorderStyle2.Italy:
                // Each country gets a fresh culture built with useUserOverride false, so local
                // user settings do not change the output.
                formatInfo = new CultureInfo("", false).DateTimeFormat;
                break;
            case BorderStyle2.Germany:
                formatInfo = new CultureInfo("", false).DateTimeFormat;
                break;
            case BorderStyle2.Thailand:
                formatInfo = new CultureInfo("", false).DateTimeFormat;
                break;
            case BorderStyle2.Korea:
                // Korean day names need the culture's date info; without day names, invariant info
                // keeps the remaining digits and separators unaffected by culture.
                if (hasDayNames)
                {
                    formatInfo = new CultureInfo("", false).DateTimeFormat;
                }
                else
                {
                    formatInfo = DateTimeFormatInfo.InvariantInfo;
                }
                break;
            case BorderStyle2.SaudiArabia:
                formatInfo = new CultureInfo("", false).DateTimeFormat;
                break;
            default:
                formatInfo = DateTimeFormatInfo.InvariantInfo;
                break;
        }
        return date.ToString(format, formatInfo);
    }

    /// <summary>
    /// Passes the value by reference to the two-argument FormatValue. The returned format and the
    /// possibly updated value then drive FormatNumberCore.
    /// </summary>
    internal static string FormatNumberSection(string format, double value, bool isDate1904, bool keepPadding)
    {
        string adjusted = FormatValue(ref value, format);
        return FormatNumberCore(adjusted, value, isDate1904, keepPadding);
    }

    private static string FormatNumberCore(string format, double value, bool isDate1904, bool keepPadding)
    {
        if (format == null || format == "")
        {
            return "";
        }
        // Country is fixed to UnitedStates here, so the Germany and Italy letter mappings never
        // apply to number sections.
        object[] section = SplitFormatSection(format, BorderStyle2.UnitedStates, keepPadding);
        format = (string)section[0];
        ValueKind6 kind = (ValueKind6)section[1];
        bool quoted = (bool)section[2];
        switch (kind)
        {
            case ValueKind6.Text:
                return value.ToString();
            case ValueKind6.Date:
                return DateConverter.asia(value, isDate1904).ToString(format);
            case ValueKind6.Fraction:
                return FormatFraction(format, value);
            case ValueKind6.Scientific:
                return value.ToString(format);
            case ValueKind6.Literal:
                // A Literal section has no placeholders, so the format text itself, minus the _-
                // and _) padding pairs, is the output and the value is not shown.
                format = format.Replace("_-", null);
                format = format.Replace("_)", null);
                return format;
        }
        if (!quoted)
        {
            return FormatWithConditions(format, value, quoted);
        }
        // Splits on double-quoted literals. Each literal is copied without its quotes, and each
        // span between literals is formatted separately with the value.
        StringBuilder builder = new StringBuilder();
        int start = 0;
        for (int i = 0; i < format.Length; i++)
        {
            if (format[i] != '"')
            {
                continue;
            }
            if (start < i)
            {
                builder.Append(FormatWithConditions(format.Substring(start, i - start), value, quoted));
            }
            for (i++; i < format.Length; i++)
            {
                if (format[i] == '"')
                {
                    start = i + 1;
                    break;
                }
                builder.Append(format[i]);
            }
        }
        // For the last span, a negative value is formatted as its absolute value with '-' inserted
        // at the very front. Example: "USD "0.00 with -5 gives -USD 5.00. Spans before the last
        // literal still receive the signed value.
        if (start < format.Length)
        {
            if (value < 0d)
            {
                builder.Insert(0, '-');
                builder.Append(FormatWithConditions(format.Substring(start), -value, quoted));
            }
            else
            {
                builder.Append(FormatWithConditions(format.Substring(start), value, quoted));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Trailing thousands separators divide the value first: #,##0, with 1234567 formats 1234.567
    /// with #,##0, giving 1,235. When the cached regex matches, the group 1 and group 3 texts are
    /// placed around the value formatted with the group 2 pattern. When it does not match, the
    /// whole format is passed to double.ToString.
    /// </summary>
    internal static string FormatWithConditions(string format, double value, bool quoted)
    {
        object[] trimmed = TrimRepeatedChar(format, ',');
        int scale = (int)trimmed[0];
        if (scale > 1)
        {
            value /= scale;
            format = (string)trimmed[1];
        }
        format = ReturnSame(format);
        Match match = GetCachedRegex().Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }
        return match.Groups[1].Value + value.ToString(match.Groups[2].Value) + match.Groups[3].Value;
    }

    /// <summary>
    /// Text before the first space is the integer-part format, and the rest is the fraction
    /// pattern. Without an integer format, the whole value goes into the numerator, so 1.5 with ?/?
    /// gives 3 over 2.
    /// </summary>
    private static string FormatFraction(string format, double value)
    {
        int spaceIndex = format.IndexOf(' ');
        string integerFormat = null;
        double integerPart = Math.Floor(value);
        double fractionPart = value - integerPart;
        if (spaceIndex != -1)
        {
            integerFormat = format.Substring(0, spaceIndex);
            format = format.Substring(spaceIndex + 1);
        }
        StringBuilder builder = new StringBuilder();
        // Whole numbers skip the fraction entirely and use the integer format, or the fixed
        // pattern when there is none.
        if (integerPart == value)
        {
            if (integerFormat == null)
            {
                return value.ToString("");
            }
            return value.ToString(integerFormat);
        }
        if (integerFormat != null)
        {
            builder.Append(integerPart.ToString(integerFormat));
            builder.Append(' ');
            value -= integerPart;
        }
        string[] parts = format.Split(new char[] { '/' });
        if (parts.Length == 1)
        {
            return builder.ToString();
        }
        int numerator;
        int denominator = 2;
        if (parts[1].IndexOf('?') != -1)
        {
            // '?' denominators are searched from 2 up to one less than 10^(number of characters),
            // which is 9 for ? and 99 for ??. The search keeps the first candidate with the
            // smallest distance to a whole numerator. For 2.25 with # ?/?, candidate 4 reaches
            // zero error, so the result is 2 followed by 1 over 4.
            int limit = (int)Math.Pow(10d, parts[1].Length);
            double bestError = 1d;
            for (int candidate = 2; candidate < limit; candidate++)
            {
                double error = fractionPart * candidate;
                error -= (int)error;
                if (!(error < 0.5))
                {
                    error = 1d - error;
                }
                if (error < bestError)
                {
                    bestError = error;
                    denominator = candidate;
                }
            }
            numerator = (int)(value * denominator + 0.5);
            if (numerator == 0)
            {
                return "";
            }
            builder.Append(numerator);
            builder.Append("");
            builder.Append(denominator);
            return builder.ToString();
        }
        // A fixed denominator is parsed from the pattern. When rounding reaches it, as with 2.97
        // and eighths (numerator 8), the next integer is returned instead. A zero numerator
        // returns only what was built so far, such as the integer part and its space.
        denominator = int.Parse(parts[1]);
        numerator = (int)(value * denominator + 0.5);
        if (numerator == denominator)
        {
            return (integerPart + 1d).ToString(integerFormat);
        }
        if (numerator == 0)
        {
            return builder.ToString();
        }
        builder.Append(numerator);
        builder.Append("");
        builder.Append(parts[1]);
        return builder.ToString();
    }

    /// <summary>
    /// value must be non-null because its runtime TypeCode decides the route. An Int32 is widened
    /// to double for number formatting, and only Int32, Double and DateTime can use the explicit
    /// format.
    /// </summary>
    internal static string FormatValue(int formatIndex, string format, object value, bool isDate1904, BorderStyle2 country, CultureInfo culture, bool limitDigits)
    {
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (!string.IsNullOrEmpty(format))
        {
            switch (typeCode)
            {
                case TypeCode.Int32:
                    return FormatNumberSection(format, (int)value, isDate1904, limitDigits);
                case TypeCode.Double:
                    return FormatNumberSection(format, (double)value, isDate1904, limitDigits);
                case TypeCode.DateTime:
                    return FormatDateSection(format, (DateTime)value, country, isDate1904);
            }
        }
        return FormatValue(formatIndex, format, value, typeCode, isDate1904, country, culture, limitDigits);
    }

    /// <summary>
    /// Formats with double.ToString(format) under the current culture.
    /// </summary>
    internal static string FormatDouble(double value, string format, string unused)
    {
        return value.ToString(format);
    }
}
