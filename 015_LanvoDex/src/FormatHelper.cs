/*
 * Static helpers that convert between text and dates, integers, doubles and booleans, most using
 * the invariant culture. Some use the current culture instead, and those results follow the
 * thread's culture settings. Many format strings come from PdfNamedAction.DecodeString. Parsers
 * report failure through sentinels rather than exceptions: NaN, 0.0, int.MinValue or
 * DateTime.MinValue. ParseIntInvariant, ParseLongInvariant, ParseHexInt, ParseBool and
 * ParseDateExact are the exceptions and throw on bad input. The group-separator formatter rewrites
 * a culture-specific pattern into invariant symbols through ConvertToInvariantFormat, then formats
 * with the current culture.
 */
using System;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal class FormatHelper
{
    /// <summary>
    /// The private constructor allows no instances; every member is static.
    /// </summary>
    private FormatHelper()
    {
    }

    public static string FormatDatePattern5(DateTime date)
    {
        // Date formatters use the invariant culture, so the output does not depend on the user's
        // locale.
        return date.ToString(PdfNamedAction.DecodeString(" o«««««", 5), CultureInfo.InvariantCulture);
    }

    public static string FormatDatePattern19(DateTime date)
    {
        return date.ToString(PdfNamedAction.DecodeString(" o«««««(««««", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatDatePattern8(DateTime date)
    {
        return date.ToString(PdfNamedAction.DecodeString("«««««««í", 8), CultureInfo.InvariantCulture);
    }

    public static DateTime ParseDateInvariant(string text)
    {
        return ParseDate(text, CultureInfo.InvariantCulture);
    }

    public static string FormatDateWithoutColon(DateTime date)
    {
        // Only the last colon in the formatted text is removed; any earlier colons stay.
        string str = date.ToString(PdfNamedAction.DecodeString(" o«««««««««««ó’ó’ó", 15), DateTimeFormatInfo.InvariantInfo);
        str = str.Remove(str.LastIndexOf(':'), 1);
        return str;
    }

    public static DateTime ParseDateExact(string text)
    {
        // Unlike the TryParse-based readers, ParseExact throws FormatException when the text does
        // not fit the pattern exactly.
        return DateTime.ParseExact(text, PdfNamedAction.DecodeString(" o«««««««««««ó’ó’ó", 0), DateTimeFormatInfo.InvariantInfo);
    }

    public static string FormatIntAsString(int value)
    {
        return FormatIntInvariant(value);
    }

    public static string FormatUInt(uint value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static int ParseRoundedInt(string text)
    {
        // Unparsable text does not fail here: it becomes 0.0 first, and that value is what
        // NameComparer.RoundToInt receives.
        return NameComparer.RoundToInt(ParseDoubleOrZero(text));
    }

    public static double ParseDoubleOrZero(string text)
    {
        // NaN marks a failed parse. A successfully parsed "NaN" is therefore also turned into 0.0.
        double num = TryParseDoubleInvariant(text);
        if (!double.IsNaN(num))
            return num;
        return 0.0;
    }

    public static double ParseDoubleSafe(string text)
    {
        return ParseDoubleOrZero(text);
    }

    public static double TryParseDoubleInvariant(string text)
    {
        double result;
        // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding spaces
        // but no thousands separator. So "1,5" fails and yields NaN.
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return double.NaN;
        return result;
    }

    public static double ParseDoubleCurrentCulture(string text)
    {
        double result;
        // Under a culture such as de-DE, "1,5" parses to 1.5, whereas the invariant reader rejects
        // it.
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            return double.NaN;
        return result;
    }

    public static bool IsValidNumberString(string text)
    {
        double result;
        // NumberStyles.None accepts digits only. "12" is valid, but "-1", "1.5" and " 12" are not.
        return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result);
    }

    public static int ParseIntOrMin(string text)
    {
        double result;
        // The text is parsed as a double with integer styles and then rounded. int.MinValue is the
        // failure sentinel, and ParseSignedNumber relies on it.
        if (!double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            return int.MinValue;
        return NameComparer.RoundToInt(result);
    }

    public static int ParseSignedNumber(string text)
    {
        int result = int.MinValue;
        // Trailing characters are dropped one at a time until a prefix parses. "42px" tries "42px"
        // and "42p", then returns 42. Empty or wholly unparsable text gives int.MinValue.
        while (text.Length > 0)
        {
            result = ParseIntOrMin(text);
            if (result != int.MinValue)
                return result;
            text = text.Substring(0, text.Length - 1);
        }
        return result;
    }

    public static double ParseCurrencyDouble(string text)
    {
        double result;
        // Currency style also allows a currency symbol, thousands separators and parentheses for
        // negatives. Under en-US, "($1,234.50)" gives -1234.5.
        if (!double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result))
            return double.NaN;
        return result;
    }

    public static DateTime ParseDateCurrent(string text)
    {
        return ParseDate(text, CurrentDateTimeFormat());
    }

    private static DateTime ParseDate(string text, IFormatProvider provider)
    {
        DateTime result;
        // AdjustToUniversal converts the parsed time to UTC. A failed parse returns
        // DateTime.MinValue rather than throwing.
        if (DateTime.TryParse(text, provider, DateTimeStyles.AdjustToUniversal, out result))
            return result;
        return DateTime.MinValue;
    }

    public static int ParseIntInvariant(string text)
    {
        // Throws on malformed or out-of-range text, unlike the TryParse-based readers above.
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static long ParseLongInvariant(string text)
    {
        return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static int ParseHexInt(string text)
    {
        // HexNumber takes bare hex digits with no "0x" prefix. "ff" gives 255, and "FFFFFFFF"
        // gives -1 because the bits fill a signed int.
        return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static int TryParseHexInt(string text)
    {
        int result;
        // Same parsing as ParseHexInt, but failure, for example "0x1F", returns int.MinValue
        // instead of throwing.
        if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
            return int.MinValue;
        return result;
    }

    public static bool ParseBool(string text)
    {
        // bool.Parse accepts "true" or "false" in any letter case plus surrounding spaces, and
        // throws for anything else.
        return bool.Parse(text);
    }

    public static string FormatBoolText(bool flag)
    {
        // False and true map to two distinct decoded strings.
        if (!flag)
            return PdfNamedAction.DecodeString("ň", 17);
        return PdfNamedAction.DecodeString("y", 17);
    }

    public static string FormatIntInvariant(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatLongInvariant(long value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern8(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("↚↚↛↚↛↚↚", 8), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern9(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("", 9), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern16(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("\u2000", 16), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern16Alt(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" ", 16), CultureInfo.InvariantCulture);
    }

    public static string FormatIntOrEmpty(int value)
    {
        // Zero is the only value rendered as an empty string; every other value, including
        // negatives, uses the invariant form.
        if (value != 0)
            return FormatIntInvariant(value);
        return "";
    }

    public static string FormatIntPattern6(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("â(ššš˜", 6), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern11(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("²š¹èžĶô—", 11), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern7(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("\u0019\u0014", 7), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern3(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString("ššš", 3), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern17(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" y«««««yy", 17), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern11Alt(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" «««««««««ò", 11), CultureInfo.InvariantCulture);
    }

    public static string FormatIntPattern19(int value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" «««««««««’ŽŽŽŽ", 19), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleInvariant(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern5(double value)
    {
        return value.ToString(PdfNamedAction.DecodeString("«yyò", 5), CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern12(double value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" y«««««««««yy", 12), CultureInfo.InvariantCulture);
    }

    public static string FormatDoublePattern7(double value)
    {
        return value.ToString(PdfNamedAction.DecodeString(" y«««««", 7), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern2(float value)
    {
        return value.ToString(PdfNamedAction.DecodeString("yð", 2), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern18(float value)
    {
        // The float is widened to double before formatting, so the digits come from the widened
        // value. For example, 0.1f becomes 0.100000001490116….
        double number = value;
        return number.ToString(PdfNamedAction.DecodeString("yy·y¶n¼ŸĪwy ¢٪®yy", 18), CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern16(float value)
    {
        double number = value;
        return number.ToString(PdfNamedAction.DecodeString("yy·y¶n¼೭5yvy ¢٪®yy", 16), CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithOptions(double value, bool useFirstFormat, bool useSecondFormat)
    {
        string str;
        if (useFirstFormat)
            str = PdfNamedAction.DecodeString("XYZ[", 13);
        else if (useSecondFormat)
            str = PdfNamedAction.DecodeString("XYZ[", 13);
        else
            str = PdfNamedAction.DecodeString("XYZ[", 13);
        // This formatter uses the current culture, unlike the invariant int and double formatters
        // above.
        return value.ToString(str, CultureInfo.CurrentCulture);
    }

    public static string FormatDoubleWithGroupSeparators(double value, string format, bool keepPattern)
    {
        // The incoming pattern is written with the user's own symbols. After conversion, '.' and
        // ',' are the invariant pattern characters that ToString understands. Under de-DE,
        // "#.##0,00" becomes "#,##0.00", and 1234.5 is then printed as "1.234,50".
        string str = ConvertToInvariantFormat(format);
        // The replacement happens only when the first decoded substring is present and the second
        // is absent, and only when keepPattern is false.
        bool matches = str.IndexOf(PdfNamedAction.DecodeString("", 13)) >= 0
            && str.IndexOf(PdfNamedAction.DecodeString("", 13)) < 0;
        if (matches && !keepPattern)
            str = str.Replace(PdfNamedAction.DecodeString("", 13), PdfNamedAction.DecodeString("", 13));
        // A pattern starting with ',' or '.' gets the decoded prefix prepended; other patterns are
        // left as they are.
        if (NameComparer.IsNotEmpty(str) && (str[0] == ',' || str[0] == '.'))
            str = PdfNamedAction.DecodeString("", 13) + str;
        return value.ToString(str, CultureInfo.CurrentCulture);
    }

    private static string ConvertToInvariantFormat(string format)
    {
        NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;
        StringBuilder stringBuilder = new StringBuilder();
        int index = 0;
        // The pattern is scanned left to right, and the first matching culture symbol wins. The
        // decimal separator is checked before the group separator, percent and per-mille symbols.
        // Multi-character symbols are consumed whole, and any other character is copied unchanged.
        while (index < format.Length)
        {
            if (MatchesAt(format, index, numberFormat.NumberDecimalSeparator))
            {
                stringBuilder.Append('.');
                index += numberFormat.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(format, index, numberFormat.NumberGroupSeparator))
            {
                stringBuilder.Append(',');
                index += numberFormat.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(format, index, numberFormat.PercentSymbol))
            {
                stringBuilder.Append('%');
                index += numberFormat.PercentSymbol.Length;
            }
            else if (MatchesAt(format, index, numberFormat.PerMilleSymbol))
            {
                stringBuilder.Append('‰');
                index += numberFormat.PerMilleSymbol.Length;
            }
            else
            {
                stringBuilder.Append(format[index]);
                index++;
            }
        }
        return stringBuilder.ToString();
    }

    private static bool MatchesAt(string text, int index, string value)
    {
        // The comparison covers the symbol's full length starting at the given index of the
        // pattern.
        return TextHelper.RegionMatches(text, index, value, 0, value.Length);
    }

    public static string GetShortDatePattern()
    {
        return CurrentDateTimeFormat().ShortDatePattern;
    }

    public static string GetShortTimePatternNoSeparator()
    {
        string shortTimePattern = CurrentDateTimeFormat().ShortTimePattern;
        // Replaces one decoded substring of the current short-time pattern with another.
        return shortTimePattern.Replace(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3));
    }

    public static string GetShortDatePatternOnly()
    {
        return CurrentDateTimeFormat().ShortDatePattern;
    }

    public static string GetLongTimePattern()
    {
        return CurrentDateTimeFormat().LongTimePattern;
    }

    public static string GetTimeSeparator()
    {
        return CurrentDateTimeFormat().TimeSeparator;
    }

    private static DateTimeFormatInfo CurrentDateTimeFormat()
    {
        // CurrentInfo follows the current thread's culture, so every pattern getter above changes
        // if that culture changes.
        return DateTimeFormatInfo.CurrentInfo;
    }

    public static char GetDecimalSeparatorChar()
    {
        string decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        // An empty separator falls back to '.'. Otherwise only the first character of a possibly
        // multi-character separator is returned.
        if (!NameComparer.IsNotEmpty(decimalSeparator))
            return '.';
        return decimalSeparator[0];
    }

    public static char GetGroupSeparatorChar()
    {
        string numberGroupSeparator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        // Same rule as the decimal separator: the first character is returned, with ',' used when
        // the separator is empty.
        if (NameComparer.IsNotEmpty(numberGroupSeparator))
            return numberGroupSeparator[0];
        return ',';
    }

    public static string GetCurrencySymbol()
    {
        return NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }

    public static string NormalizeSeparators(string text)
    {
        string cultureName = ResourceLoader.GetCultureName();
        // The replacement runs only when the current culture name equals the decoded name and the
        // text contains the decoded substring. Otherwise the text is returned unchanged.
        if (PdfNamedAction.DecodeString("", 3).Equals(cultureName)
            && text.IndexOf(PdfNamedAction.DecodeString("ò,", 3)) >= 0)
        {
            text = text.Replace(PdfNamedAction.DecodeString("ò,", 3), PdfNamedAction.DecodeString("0,", 3));
        }
        return text;
    }
}
