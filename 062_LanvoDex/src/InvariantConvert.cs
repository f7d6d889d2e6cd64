/*
 * Converts numbers, dates and booleans to and from text, mostly under the invariant culture so the
 * result does not depend on machine settings; the members that use the current culture cover some
 * parsing and formatting, currency, separators and date patterns. Lenient parsers report failure
 * with a sentinel instead of throwing: NaN for doubles, int.MinValue for integers and
 * DateTime.MinValue for dates. ParseIntStrict, ParseLong, ParseHexInt, ParseDateExact and
 * ParseBool instead let framework exceptions propagate. Most format patterns are fetched from
 * PdfNamedAction.DecryptString on each call, and FormatDoubleWithCustomFormat relies on
 * ToInvariantFormat to rewrite a culture-specific pattern before formatting.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class InvariantConvert
{
    /// <summary>
    /// Quoting the colons makes them literal, so the time separator stays ':' whatever culture
    /// formats the value.
    /// </summary>
    private const string RfcDateFormat = "ddd, d MMM yyyy HH':'mm':'ss zzzz";
    private const string SwissFrenchCulture = "fr-CH";
    private const string SwissFrancSymbol = "SFr.";
    private const string FrancAbbreviation = "fr.";

    /// <summary>
    /// Private, so code outside the class cannot create instances; the members here are all static.
    /// </summary>
    private InvariantConvert()
    {
    }

    public static string FormatDateTimeLong(DateTime value)
    {
        // The pattern comes from DecryptString on every call, and invariant culture fixes day and
        // month names and the date and time separators regardless of user settings.
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), CultureInfo.InvariantCulture);
    }

    public static string FormatDateTimeInvariant(DateTime value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), CultureInfo.InvariantCulture);
    }

    public static string FormatDateTimeShort(DateTime value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), CultureInfo.InvariantCulture);
    }

    public static DateTime ParseDateTime(string value)
    {
        // Goes through ParseDateTimeOrMin with invariant culture, so unparsable or null text
        // yields DateTime.MinValue instead of an exception.
        return ParseDateTimeOrMin(value, CultureInfo.InvariantCulture);
    }

    public static string FormatDateTimeOffset(DateTime value)
    {
        string text = value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), DateTimeFormatInfo.InvariantInfo);
        // Drops only the last colon of the formatted text, e.g. a text ending in +02:00 ends in
        // +0200; if the text has no colon, LastIndexOf gives -1 and Remove throws
        // ArgumentOutOfRangeException.
        text = text.Remove(text.LastIndexOf(':'), 1);
        return text;
    }

    public static DateTime ParseDateExact(string value)
    {
        // Unlike the lenient parsers, ParseExact throws FormatException when the text does not
        // match the pattern exactly and ArgumentNullException on null.
        return DateTime.ParseExact(value, LanvoDex.Actions.PdfNamedAction.DecryptString("", 4), DateTimeFormatInfo.InvariantInfo);
    }

    public static string FormatIntCurrent(int value)
    {
        // Formats with invariant culture, not the current one, because it only delegates to
        // FormatIntInvariant.
        return FormatIntInvariant(value);
    }

    public static string FormatUInt(uint value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static int ParseRoundedInt(string value)
    {
        // Unparsable text reaches CommonUtils.TruncateToInt as 0, because ParseDoubleOrZero has
        // already replaced the failure value.
        return CommonUtils.TruncateToInt(ParseDoubleOrZero(value));
    }

    public static double ParseDoubleOrZero(string value)
    {
        double result = TryParseDoubleInvariant(value);
        // NaN is the failure sentinel from TryParseDoubleInvariant, so text that itself parses to
        // NaN, such as "NaN", also returns 0.
        if (!double.IsNaN(result))
        {
            return result;
        }
        return 0d;
    }

    public static double ParseDoubleSafe(string value)
    {
        return ParseDoubleOrZero(value);
    }

    public static double TryParseDoubleInvariant(string value)
    {
        double result;
        // NumberStyles.Float allows surrounding whitespace, a leading sign, a decimal point and an
        // exponent but no group separators: "1.5e3" gives 1500, while "1,000" and null both give
        // NaN.
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return double.NaN;
        }
        return result;
    }

    public static double TryParseDoubleCurrent(string value)
    {
        double result;
        // Same rules as TryParseDoubleInvariant but with the current culture's separators, so
        // "1,5" parses as 1.5 only where ',' is the decimal separator.
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
        {
            return double.NaN;
        }
        return result;
    }

    public static bool TryParseNumberPlain(string value)
    {
        double result;
        // NumberStyles.None accepts digits only: "12" is true, while " 12", "-1" and "1.5" are
        // false; the parsed value is discarded.
        return double.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out result);
    }

    public static int ParseIntInvariant(string value)
    {
        double result;
        // Parsing into a double with NumberStyles.Integer accepts surrounding whitespace and a
        // leading sign but no decimal point; int.MinValue marks failure, and a parsed value goes
        // through CommonUtils.TruncateToInt.
        if (!double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            return int.MinValue;
        }
        return CommonUtils.TruncateToInt(result);
    }

    public static int ParseIntTrimmed(string value)
    {
        int result = int.MinValue;
        // Drops the last character until the prefix parses, e.g. "42px" fails, "42p" fails, "42"
        // gives 42; empty text, or text such as "px42" whose prefixes never parse, returns
        // int.MinValue, and null throws on value.Length.
        while (value.Length > 0)
        {
            result = ParseIntInvariant(value);
            if (result != int.MinValue)
            {
                break;
            }
            value = value.Substring(0, value.Length - 1);
        }
        return result;
    }

    public static double ParseCurrencyDouble(string value)
    {
        double result;
        // NumberStyles.Currency under the current culture also allows the currency symbol, group
        // separators and parentheses for negatives, e.g. "$1,234.50" gives 1234.5 under en-US.
        if (!double.TryParse(value, NumberStyles.Currency, CultureInfo.CurrentCulture, out result))
        {
            return double.NaN;
        }
        return result;
    }

    public static DateTime ParseDateTimeCurrent(string value)
    {
        return ParseDateTimeOrMin(value, GetDateTimeFormat());
    }

    private static DateTime ParseDateTimeOrMin(string value, IFormatProvider provider)
    {
        DateTime result;
        // AdjustToUniversal converts text carrying an offset or zone to UTC and leaves text
        // without zone information unconverted; failure gives DateTime.MinValue.
        if (!DateTime.TryParse(value, provider, DateTimeStyles.AdjustToUniversal, out result))
        {
            return DateTime.MinValue;
        }
        return result;
    }

    public static int ParseIntStrict(string value)
    {
        // The strict parsers throw FormatException on bad text and OverflowException outside the
        // type's range, unlike the sentinel-returning ones.
        return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static long ParseLong(string value)
    {
        return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static int ParseHexInt(string value)
    {
        // HexNumber takes hex digits only, with no 0x prefix or sign: "FF" gives 255, "FFFFFFFF"
        // gives -1, and "0xFF" throws FormatException.
        return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static int TryParseHexInt(string value)
    {
        int result;
        if (!int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
        {
            // int.MinValue marks failure, including null, empty text and values too large for 32
            // bits.
            return int.MinValue;
        }
        return result;
    }

    public static bool ParseBool(string value)
    {
        // bool.Parse accepts "True" or "False" in any case with surrounding whitespace and throws
        // FormatException otherwise.
        return bool.Parse(value);
    }

    public static string FormatBool(bool value)
    {
        if (!value)
        {
            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 9);
        }
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 9);
    }

    public static string FormatIntInvariant(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatLong(long value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithPattern(int value)
    {
        // This and the later FormatIntWith methods differ only in the number passed to
        // DecryptString, whose result is used as the numeric format under invariant culture; a
        // null or empty result falls back to the general "G" format.
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithShortPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithLongPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithFullPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatIntOrEmpty(int value)
    {
        if (value != 0)
        {
            return FormatIntInvariant(value);
        }
        return "";
    }

    public static string FormatIntWithAltPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithSpacedPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithSignPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithPadPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithGroupPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithZeroPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), CultureInfo.InvariantCulture);
    }

    public static string FormatIntWithDefaultPattern(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleInvariant(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithPattern(double value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithShortPattern(double value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithSixPattern(double value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatWithPattern(float value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatWithDigits(float value)
    {
        // Widening to double keeps the float's exact binary value, so 0.1f becomes
        // 0.100000001490116..., and the format sees those extra digits.
        double number = value;
        return number.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatWithRoundTrip(float value)
    {
        double number = value;
        return number.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithOptions(double value, bool firstOption, bool secondOption)
    {
        string format;
        if (firstOption)
        {
            format = LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);
        }
        else if (secondOption)
        {
            format = LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);
        }
        else
        {
            format = LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);
        }
        // Formats with the current culture, unlike most members here, so the decimal separator
        // follows the user's settings.
        return value.ToString(format, CultureInfo.CurrentCulture);
    }

    public static string FormatDoubleWithCustomFormat(double value, string format, bool keepFormat)
    {
        // ToInvariantFormat first turns the culture's separators into '.' and ',' placeholders.
        string pattern = ToInvariantFormat(format);
        bool needsReplace = pattern.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)) >= 0
            && pattern.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)) < 0;
        // A true keepFormat always skips this replacement.
        if (needsReplace && !keepFormat)
        {
            pattern = pattern.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17), LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
        // The emptiness check guards pattern[0]; an empty pattern skips the prefix and is
        // formatted in the general format.
        if (CommonUtils.IsNotNullOrEmpty(pattern) && (pattern[0] == ',' || pattern[0] == '.'))
        {
            pattern = LanvoDex.Actions.PdfNamedAction.DecryptString("", 17) + pattern;
        }
        // Current culture turns the '.' and ',' placeholders back into the user's own separators
        // in the output.
        return value.ToString(pattern, CultureInfo.CurrentCulture);
    }

    private static string ToInvariantFormat(string format)
    {
        NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;
        StringBuilder builder = new StringBuilder();
        int index = 0;
        // Checks the decimal separator before the group separator and consumes each match over its
        // full length, e.g. under a culture with ',' decimal and '.' group, "#.##0,00" becomes
        // "#,##0.00"; a null format throws on format.Length.
        while (index < format.Length)
        {
            if (MatchesAt(format, index, numberFormat.NumberDecimalSeparator))
            {
                builder.Append('.');
                index += numberFormat.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(format, index, numberFormat.NumberGroupSeparator))
            {
                builder.Append(',');
                index += numberFormat.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(format, index, numberFormat.PercentSymbol))
            {
                builder.Append('%');
                index += numberFormat.PercentSymbol.Length;
            }
            else if (MatchesAt(format, index, numberFormat.PerMilleSymbol))
            {
                builder.Append('‰');
                index += numberFormat.PerMilleSymbol.Length;
            }
            else
            {
                builder.Append(format[index]);
                index++;
            }
        }
        return builder.ToString();
    }

    private static bool MatchesAt(string text, int index, string part)
    {
        return StringUtils.RegionEquals(text, index, part, 0, part.Length);
    }

    public static string GetShortDatePattern()
    {
        return GetDateTimeFormat().ShortDatePattern;
    }

    public static string GetShortTimePattern()
    {
        string pattern = GetDateTimeFormat().ShortTimePattern;
        return pattern.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    public static string GetDatePattern()
    {
        return GetDateTimeFormat().ShortDatePattern;
    }

    public static string GetLongTimePattern()
    {
        return GetDateTimeFormat().LongTimePattern;
    }

    public static string GetTimeSeparator()
    {
        return GetDateTimeFormat().TimeSeparator;
    }

    private static DateTimeFormatInfo GetDateTimeFormat()
    {
        // CurrentInfo is read on every call, so the pattern and separator getters follow the
        // current thread's culture at that moment rather than a cached one.
        return DateTimeFormatInfo.CurrentInfo;
    }

    public static char GetDecimalSeparator()
    {
        string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        // When CommonUtils.IsNotNullOrEmpty rejects the separator, '.' is returned; otherwise only
        // its first character, so a longer separator is cut to one char.
        if (!CommonUtils.IsNotNullOrEmpty(separator))
        {
            return '.';
        }
        return separator[0];
    }

    public static char GetGroupSeparator()
    {
        string separator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        // Falls back to ','; a culture whose group separator is a space returns that space
        // character.
        if (!CommonUtils.IsNotNullOrEmpty(separator))
        {
            return ',';
        }
        return separator[0];
    }

    public static string GetCurrencySymbol()
    {
        return NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }

    public static string NormalizeDecimalSeparator(string value)
    {
        string cultureName = EnvironmentHelper.GetCurrentCultureName();
        // Changes value only when the culture name from EnvironmentHelper equals one DecryptString
        // result, compared ordinally and case-sensitively, and value contains another; otherwise
        // value comes back unchanged.
        if (LanvoDex.Actions.PdfNamedAction.DecryptString("", 5).Equals(cultureName)
            && value.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)) >= 0)
        {
            value = value.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
        return value;
    }
}
