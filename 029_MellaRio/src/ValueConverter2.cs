/*
 * Converts between primitive values and their text forms: it parses strings into numbers, booleans
 * and dates, and formats numbers and dates with fixed patterns. Most formatting methods pass a
 * pattern taken from RecordTableEnumerator.b to ToString with the invariant culture, so output
 * does not shift with the user's locale. The currency, group-separator, pattern-normalizing and
 * culture-query methods read the current culture instead. The width-fitting helpers depend on each
 * other: ChooseClosestRepresentation compares the outputs of FormatDoubleToDigits and
 * FormatDoubleWithPrecision, and TruncateNumericText relies on RoundNumericText returning an empty
 * string when a number cannot fit. The only shared state is the template array that the static
 * constructor fills once.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

internal partial class ValueConverter2
{
    /// <summary>
    /// Holds eleven composite format templates that FormatIntegerWithTemplate indexes; the array is
    /// filled once and never reassigned.
    /// </summary>
    private static readonly string[] integerTemplates;

    /// <summary>
    /// Runs once before any member is first used, so every template exists before
    /// FormatIntegerWithTemplate can index the array.
    /// </summary>
    static ValueConverter2()
    {
        int num = 5;
        integerTemplates = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) };
    }

    /// <summary>
    /// The private constructor keeps the type from being instantiated; callers go through its
    /// static members.
    /// </summary>
    private ValueConverter2()
    {
    }

    public static string DateTimeToFullString(DateTime value)
    {
        int num = 0x13;
        // The invariant culture makes the result the same on every machine, whatever its regional
        // settings.
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DateTimeToShortString(DateTime value)
    {
        int num = 1;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DateTimeToStringWithoutSeconds(DateTime value)
    {
        int num = 13;
        // Formats with invariant date symbols, then deletes exactly one character at the last
        // colon. The formatted text must contain a colon, because LastIndexOf returns -1 otherwise
        // and Remove then throws ArgumentOutOfRangeException.
        string str = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), DateTimeFormatInfo.InvariantInfo);
        return str.Remove(str.LastIndexOf(':'), 1);
    }

    public static DateTime ParseDateTime(string text)
    {
        DateTime time;
        // Parses with the invariant culture and AdjustToUniversal, so a string carrying a
        // time-zone offset is converted to UTC. Text that does not parse, including null, yields
        // DateTime.MinValue instead of an exception.
        if (!TryParseDateTime(text, CultureInfo.InvariantCulture, out time))
        {
            time = DateTime.MinValue;
        }
        return time;
    }

    public static string IntegerToPlainString(int value)
    {
        return IntegerToInvariantString(value);
    }

    public static int ParseIntegerLoose(string text)
    {
        // Parsing goes through double, so text such as "3.9" or "1e2" is accepted. The cast
        // truncates toward zero, giving 3 and 100, and text that does not parse gives 0.
        return (int) ParseDoubleOrZero(text);
    }

    public static string DoubleToPlainString(double value)
    {
        return DoubleToInvariantString(value);
    }

    public static string DoubleToFormattedString(double value)
    {
        return DoubleToCompactString(value);
    }

    public static double ParseDoubleOrZero(string text)
    {
        double num;
        // The Float style allows surrounding white space, a sign, a decimal point and an exponent,
        // but not group separators, so "1,000" fails and 0.0 is returned.
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
        {
            return 0.0;
        }
        return num;
    }

    public static bool IsUnsignedNumber(string text)
    {
        double num;
        // NumberStyles.None accepts digits only: "12" is true, while "-1", "1.5", " 7" and "1e3"
        // are false. The parsed value is thrown away.
        return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out num);
    }

    private static bool TryParseDouble(string text, CultureInfo culture, out double result)
    {
        return double.TryParse(text, NumberStyles.Float, culture, out result);
    }

    public static bool TryParseDoubleInvariant(string text, out double result)
    {
        return TryParseDouble(text, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Uses the same Float style as the invariant variant but the current culture's separators, so
    /// "1,5" parses as 1.5 where the comma is the decimal separator.
    /// </summary>
    public static bool TryParseDoubleCurrent(string text, out double result)
    {
        return TryParseDouble(text, CultureInfo.CurrentCulture, out result);
    }

    public static bool TryParseInteger(string text, out int result)
    {
        // Sets result to 0 first, so every failing path leaves it at 0.
        result = 0;
        double num;
        // The Integer style permits white space and a leading sign but no decimal point, so "-42"
        // succeeds and "4.2" fails. The text is parsed as a double and then cast to int.
        if (double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
        {
            result = (int) num;
            return true;
        }
        return false;
    }

    public static bool TryParseSingle(string text, out float result)
    {
        double num = 0.0;
        result = 0f;
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
        {
            return false;
        }
        // These range checks reject values outside float's range, so "1e39" returns false instead
        // of being cast to infinity. Values inside the range are rounded to the nearest float.
        if (float.MinValue > num)
        {
            return false;
        }
        if (num > float.MaxValue)
        {
            return false;
        }
        result = (float) num;
        return true;
    }

    public static bool TryParseCurrencyDouble(string text, out double result)
    {
        // The Currency style with the current culture accepts the local currency symbol, group
        // separators and parentheses around negative numbers.
        return double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result);
    }

    public static bool ContainsCurrencySymbol(string text)
    {
        // string.IndexOf(string) compares using the current culture's rules, and text must not be
        // null.
        return (text.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) != -1);
    }

    public static bool ContainsGroupSeparator(string text)
    {
        return (text.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) != -1);
    }

    public static string GetGroupSeparator()
    {
        return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
    }

    public static bool TryParseDateTime(string text, out DateTime result)
    {
        return TryParseDateTime(text, CultureInfo.CurrentCulture, out result);
    }

    private static bool TryParseDateTime(string text, CultureInfo culture, out DateTime result)
    {
        return DateTime.TryParse(text, culture, DateTimeStyles.AdjustToUniversal, out result);
    }

    public static double ParseDoubleInvariant(string text)
    {
        // Unlike ParseDoubleOrZero, this throws FormatException on bad text and
        // ArgumentNullException on null.
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public static int ParseInteger(string text)
    {
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static int ParseHexInteger(string text)
    {
        // HexNumber accepts hex digits without a "0x" prefix. "FF" gives 255, and "80000000" gives
        // int.MinValue because the bits are read as a signed value.
        return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static bool ParseBoolean(string text)
    {
        // bool.Parse accepts "True" or "False" in any letter case, with surrounding white space,
        // and throws on anything else.
        return bool.Parse(text);
    }

    public static string BooleanToText(bool value)
    {
        int num = 5;
        if (!value)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
    }

    public static string IntegerToInvariantString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWithTemplate(int value, int templateIndex)
    {
        // string.Format fills the template's placeholders with value. templateIndex must be 0 to
        // 10, or the array access throws IndexOutOfRangeException.
        return string.Format(integerTemplates[templateIndex], value);
    }

    public static string DoubleToLongString(double value)
    {
        int num = 0x13;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToOptionalString(int value)
    {
        // Zero is written as no text at all; every other value uses the invariant integer form.
        if (value == 0)
        {
            return "";
        }
        return IntegerToInvariantString(value);
    }

    public static string IntegerToPaddedString(int value)
    {
        int num = 3;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToAlternateString(int value)
    {
        int num = 7;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToGroupedString(int value)
    {
        int num = 14;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToSpacedString(int value)
    {
        int num = 15;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToTrimmedString(int value)
    {
        int num = 11;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToCompactString(int value)
    {
        int num = 0;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToWideString(int value)
    {
        int num = 14;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string IntegerToCodedString(int value)
    {
        int num = 5;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DoubleToInvariantString(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string DoubleToPaddedString(double value)
    {
        int num = 13;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DoubleToSpacedString(double value)
    {
        int num = 5;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DoubleToTrimmedString(double value)
    {
        int num = 0;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DoubleToCompactString(double value)
    {
        int num = 9;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string DoubleToWideString(double value)
    {
        int num = 9;
        return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), CultureInfo.InvariantCulture);
    }

    public static string SingleToWideString(float value)
    {
        int num2 = 0x10;
        // Widening a float to a double is exact, so the double formatting shows the float's stored
        // binary value. When enough digits are printed, 0.1f appears as about 0.100000001490116
        // rather than 0.1.
        double num = value;
        return num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), CultureInfo.InvariantCulture);
    }

    public static string SingleToCompactString(float value)
    {
        int num2 = 0;
        double num = value;
        return num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), CultureInfo.InvariantCulture);
    }

    public static string FormatObjectWithPattern(object value, string pattern, bool keepPattern)
    {
        int num2 = 0x12;
        if (!keepPattern)
        {
            // Unless keepPattern is set, a regular expression first rewrites the pattern, with
            // both its search and replacement texts taken from b. The rewrite runs on every call.
            pattern = Regex.Replace(pattern, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2));
        }
        // The cast throws InvalidCastException when value is not IFormattable. Formatting uses the
        // current culture, so separators in the output follow the user's locale.
        return ((IFormattable) value).ToString(pattern, CultureInfo.CurrentCulture);
    }

    public static string FormatDoubleWithOptions(double value, bool firstOption, bool secondOption)
    {
        string str;
        int num2 = 0x11;
        // firstOption takes precedence, so when both flags are true the second branch is never
        // reached. Each branch picks its own pattern, and the regular-expression rewrite is then
        // applied because keepPattern is passed as false.
        if (firstOption)
        {
            str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2);
        }
        else if (secondOption)
        {
            str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2);
        }
        else
        {
            str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2);
        }
        return FormatObjectWithPattern(value, str, false);
    }

    public static string FormatDoubleWithPattern(double value, string pattern)
    {
        return FormatObjectWithPattern(value, NormalizePattern(pattern), false);
    }

    private static string NormalizePattern(string pattern)
    {
        // Walks the pattern once and turns the current culture's decimal separator, group
        // separator and percent symbol into the '.', ',' and '%' that .NET custom numeric patterns
        // expect. A character that matches none of the symbols is copied unchanged. The decimal
        // separator is tested first, which matters for cultures that swap the two symbols: with
        // decimal ',' and group '.', "#.##0,00" becomes "#,##0.00".
        NumberFormatInfo info = NumberFormatInfo.CurrentInfo;
        StringBuilder builder = new StringBuilder();
        int num = 0;
        while (num < pattern.Length)
        {
            if (MatchesAt(pattern, num, info.NumberDecimalSeparator))
            {
                builder.Append('.');
                // Advancing by the symbol's full length stops a separator of several characters
                // from being matched again partway through.
                num += info.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(pattern, num, info.NumberGroupSeparator))
            {
                builder.Append(',');
                num += info.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(pattern, num, info.PercentSymbol))
            {
                builder.Append('%');
                num += info.PercentSymbol.Length;
            }
            else if (MatchesAt(pattern, num, info.PerMilleSymbol))
            {
                builder.Append('€');
                num += info.PerMilleSymbol.Length;
            }
            else
            {
                builder.Append(pattern[num]);
                num++;
            }
        }
        return builder.ToString();
    }

    private static bool MatchesAt(string text, int index, string value)
    {
        return SubstringMatcher.RangeEquals(text, index, value, 0, value.Length);
    }

    public static string GetShortDatePattern()
    {
        // Reads the calling thread's culture on every call, so the result changes if that thread's
        // culture is switched.
        return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
    }

    public static string GetShortTimePattern()
    {
        return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
    }

    public static string GetListSeparator()
    {
        return Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
    }

    public static string SelectSpecialText(int code, int option)
    {
        int num3 = 11;
        // Only codes 14 and 22 have text; every other code returns null, so callers must handle
        // null.
        if (code == 14)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3);
        }
        if (code == 0x16)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3);
        }
        return null;
    }

    internal static string ChooseClosestRepresentation(double value)
    {
        // Builds two candidates, one from FormatDoubleToDigits with 10 digits and one from
        // FormatDoubleWithPrecision with precision 11. Both are parsed back with invariant rules
        // to measure how far each lands from value.
        string digitsText = FormatDoubleToDigits(value, 10);
        string precisionText = FormatDoubleWithPrecision(value, 11);
        double num = double.Parse(digitsText, NumberFormatInfo.InvariantInfo);
        double num2 = double.Parse(precisionText, NumberFormatInfo.InvariantInfo);
        // Only magnitudes are compared, so signs are ignored. The digits candidate wins only when
        // it is strictly closer, so a tie returns the precision candidate.
        if (Math.Abs(Math.Abs(num) - Math.Abs(value)) < Math.Abs(Math.Abs(num2) - Math.Abs(value)))
        {
            return digitsText;
        }
        return precisionText;
    }

    internal static string FormatDoubleWithPrecision(double value, int precision)
    {
        int num = 0x13;
        // Casting to long truncates toward zero, so 123.9 gives 123 and -0.5 gives 0. The number
        // of integer digits decides how many decimals still fit within precision.
        long integerPart = (long) value;
        string integerText = integerPart.ToString(NumberFormatInfo.InvariantInfo);
        int decimals = 0;
        // For values between -1 and 0 the truncated part "0" loses the minus sign. A prefix from b
        // is therefore added before the length is measured, which lowers decimals by the prefix's
        // length.
        if (integerPart == 0L && value < 0.0)
        {
            integerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + integerText;
        }
        // The decimals fill the remaining width. For 123.456 with precision 11, integerText is
        // "123", so decimals = 11 - 1 - 3 = 7. When the integer part alone takes precision - 1
        // characters or more, decimals stays 0.
        if (integerText.Length < precision - 1)
        {
            decimals = precision - 1 - integerText.Length;
        }
        // The pattern is b's text with the decimals count appended as digits.
        string text = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + decimals, NumberFormatInfo.InvariantInfo);
        int length = text.Length;
        // Trailing zeros are stripped only when decimals were requested. The scan runs from the
        // end: each '0' is dropped, a '.' or ',' reached after them is dropped as well, and any
        // other character stops the scan. So "2.5000000" becomes "2.5" and "7.0000000" becomes
        // "7".
        if (decimals > 0)
        {
            for (int i = text.Length - 1; i >= 0; i--)
            {
                char ch = text[i];
                if (ch == '0')
                {
                    length = i;
                    continue;
                }
                if (ch == '.' || ch == ',')
                {
                    length = i;
                }
                break;
            }
        }
        return text.Substring(0, length);
    }

    internal static string FormatDoubleToDigits(double value, int digits)
    {
        int num = 3;
        // Below 7 digits no exponent pattern is built. The value is truncated to int and printed
        // with the current culture, so 12.8 gives "12".
        if (digits < 7)
        {
            int integerValue = (int) value;
            return integerValue.ToString();
        }
        string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        // Adds one '#' for each digit beyond six, between two fixed pieces from b; for digits 10
        // that is four '#'.
        for (int i = 0; i < digits - 6; i++)
        {
            pattern += '#';
        }
        pattern += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        string text = value.ToString(pattern, NumberFormatInfo.InvariantInfo);
        // Zero returns a fixed text before the exponent scan, even though the formatted string has
        // already been computed.
        if (value == 0.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        // The scan needs an uppercase 'E' in the formatted text. Without one, exponentIndex is -1
        // and the final Substring throws.
        int exponentIndex = text.IndexOf('E');
        int end = exponentIndex;
        // Walks left from just before the exponent, dropping trailing zeros and then a lone '.' or
        // ','. The exponent is then rejoined unchanged, so "1.2300E+05" would become "1.23E+05".
        for (int i = exponentIndex - 1; i >= 0; i--)
        {
            char ch = text[i];
            if (ch == '0')
            {
                end = i;
                continue;
            }
            if (ch == '.' || ch == ',')
            {
                end = i;
            }
            break;
        }
        return text.Substring(0, end) + text.Substring(exponentIndex);
    }

    internal static string PadNumericText(int width, string text, int startIndex, char fillChar)
    {
        int num = 12;
        // Widths under 5 are handled with fixed texts instead of rounding a mantissa against an
        // exponent.
        if (width < 5)
        {
            double value = double.Parse(text, NumberFormatInfo.InvariantInfo);
            // For magnitudes below 1, a width of 2 to 4 picks one of two texts depending on
            // whether the value is positive, and width 1 has its own text. A width of 0 or less
            // falls through to the general path.
            if (Math.Abs(value) < 1.0)
            {
                if (width >= 2)
                {
                    if (double.Parse(text, NumberFormatInfo.InvariantInfo) > 0.0)
                    {
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    }
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
                if (width == 1)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
            }
            else
            {
                // For magnitudes of 1 or more, a width below 1 gives a fixed text. Otherwise b's
                // text is repeated width times, so width 3 yields three copies.
                if (width < 1)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
                text = "";
                for (int i = 0; i < width; i++)
                {
                    text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
                return text;
            }
        }
        // Text that already fits is returned as it is, without looking for an exponent.
        if (text.Length <= width)
        {
            return text;
        }
        // The exponent marker is found in either case, and exponentLength counts from the 'e' to
        // the end, marker included. Text longer than width must contain an exponent, or Substring
        // with -1 throws.
        int exponentIndex = text.ToLower().IndexOf('e');
        int exponentLength = text.Length - exponentIndex;
        // Rounds the mantissa to the decimals left after one leading digit and the exponent. For
        // "1.23456789E+005" at width 10, exponentLength is 5, and 10 - 1 - 5 = 4 decimals give
        // 1.2346. Math.Round throws if this count is negative, so width must be at least
        // exponentLength + 1.
        double mantissa = Math.Round(double.Parse(text.Substring(0, exponentIndex), NumberFormatInfo.InvariantInfo), width - 1 - exponentLength);
        // A mantissa that is still under 10 is reformatted, and the original exponent text is
        // kept.
        if (Math.Abs(mantissa) < 10.0)
        {
            return mantissa.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), NumberFormatInfo.InvariantInfo) + text.Substring(exponentIndex);
        }
        // Rounding can carry the mantissa up to 10, as 9.99996 rounded to 4 decimals does. In that
        // case the exponent is parsed, incremented and rebuilt after a prefix chosen by sign, so
        // "+005" becomes 6.
        string prefix;
        if (mantissa > 0.0)
        {
            prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        else
        {
            prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        int exponent = int.Parse(text.Substring(exponentIndex + 1), NumberFormatInfo.InvariantInfo);
        exponent++;
        return prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + exponent.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), NumberFormatInfo.InvariantInfo);
    }

    public static string RoundNumericText(string text, int length)
    {
        int num = 2;
        // text must parse as an invariant number, or double.Parse throws before any length check
        // is made.
        double value = double.Parse(text, NumberFormatInfo.InvariantInfo);
        int pointIndex = text.IndexOf('.');
        // When the point falls on the last allowed position, the digits before it are returned
        // without rounding, so "12.7" with length 3 gives "12".
        if (pointIndex == length - 1)
        {
            return text.Substring(0, pointIndex);
        }
        // Otherwise the digits after the point that still fit become the decimals count: "3.14159"
        // with length 5 has the point at 1, giving 5 - 1 - 1 = 3 decimals. Text with no point has
        // pointIndex -1, so all length positions become decimals.
        if (pointIndex < length)
        {
            int decimals = length - pointIndex - 1;
            string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + decimals;
            return value.ToString(pattern, NumberFormatInfo.InvariantInfo);
        }
        // A point at or beyond length means the integer part cannot fit. The empty result tells
        // TruncateNumericText to fill the field with '#'.
        return "";
    }

    public static string TruncateNumericText(int width, string text, int startIndex, char fillChar)
    {
        if (text.Length <= width)
        {
            return text;
        }
        string str = RoundNumericText(text, width);
        // Trailing zeros are trimmed only when a point follows at least one character, so "3.10"
        // becomes "3.1" while integer results keep their zeros.
        if (str.IndexOf('.') > 0)
        {
            str = str.TrimEnd(new char[] { '0' });
        }
        // An empty result means the number could not fit, so width '#' characters are returned
        // instead; "123456.7" at width 4 gives "####".
        if (str.Length != 0)
        {
            return str;
        }
        for (int i = 0; i < width; i++)
        {
            str += '#';
        }
        return str;
    }

    public static int CompareObjectArrays(object[] first, object[] second)
    {
        return -1;
    }
}
