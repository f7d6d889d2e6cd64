#pragma warning disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// Provides methods for converting values between strings and other types.
/// </summary>
internal class FormattingHelper
{
    #region "Localized format strings"

    private const string RfcDateTimePattern = "ddd, d MMM yyyy HH':'mm':'ss zzzz";
    private const string SwissFrenchCulture = "fr-CH";
    private const string SwissFrancSymbol = "SFr.";
    private const string FrancSymbol = "fr.";

    #endregion


    #region "Constructors"

    private FormattingHelper()
    {
    }

    #endregion


    #region "Public date conversion methods"

    /// <summary>
    /// Converts the given date/time to a string using the invariant culture.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public  static string FormatDateTimeLong(DateTime value)
    {
        return value.ToString("o", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts the given date/time to a string using the invariant culture.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public  static string FormatDateTimeMedium(DateTime value)
    {
        return value.ToString("r", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts the given date/time to a string using the invariant culture.
    /// </summary>
    /// <param name="value">Date/time value to convert</param>
    /// <returns></returns>
    public  static string FormatDateTimeShort(DateTime value)
    {
        return value.ToString("u", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts string value to date/time value using the invariant culture.
    /// </summary>
    /// <param name="value">String value to convert</param>
    /// <returns></returns>
    public  static DateTime ParseDateTime(string value)
    {
        return ConvertStringToDateTime(value, CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts date/time to an invariant string and removes the last colon from it.
    /// </summary>
    /// <param name="value">Date/time value to convert</param>
    /// <returns></returns>
    public  static string FormatDateTimeNoColon(DateTime value)
    {
        string retval = value.ToString("s", DateTimeFormatInfo.InvariantInfo);
        retval = retval.Remove(retval.LastIndexOf(':'), 1);

        return retval;
    }


    /// <summary>
    /// Converts the given value into a DateTime object using the invariant culture.
    /// </summary>
    /// <param name="value">Value to convert, in the format 'yyyy-MM-dd HH:mm:ss'.</param>
    /// <returns></returns>
    public  static DateTime ParseDateTimeExact(string value)
    {
        return DateTime.ParseExact(value, "yyyy-MM-dd HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo);
    }

    #endregion

    #region "Public number conversion methods"

    /// <summary>
    /// Converts an integer value to it's string representation
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static string FormatIntCurrent(int value)
    {
        return FormatIntInvariant(value);
    }

    /// <summary>
    /// Converts an unsigned integer value to it's string representation
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static string FormatUInt32(uint value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns the integer represented by the given string. If the string does not 
    /// represent a valid value, zero is returned.
    /// </summary>
    /// <param name="value">The string to convert to its integer representation.</param>
    /// <returns></returns>
    public static int ParseRoundedInt(string value)
    {
        return DataUtils.TruncateToInt(ParseDoubleOrZero(value));
    }


    /// <summary>
    /// Returns the double represented by the given string using invariant number format, 
    /// or zero if not a valid double.
    /// </summary>
    /// <param name="value">The string to convert to its double representation.</param>
    public static double ParseDoubleOrZero(string value)
    {
        double returnVal = ParseDoubleInvariant(value);
        if (double.IsNaN(returnVal))
            return 0;
        else
            return returnVal;
    }


    /// <summary>
    /// Returns the double represented by the given string
    /// </summary>
    /// <param name="value">The string to convert to its double representation.</param>
    public static double ParseDouble(string value)
    {
        return ParseDoubleOrZero(value);
    }


    /// <summary>
    /// Converts a string to double using the invariant culture, or NaN if not a valid double.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static double ParseDoubleInvariant(string value)
    {
        double returnVal;
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out returnVal))
        {
            return double.NaN;
        }
        return returnVal;
    }


    /// <summary>
    /// Converts a string value to double, using the current culture, or NaN if not a valid double.
    /// </summary>
    /// <param name="value">Value to convert</param>
    public static double ParseDoubleCurrent(string value)
    {
        double returnVal;
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out returnVal))
        {
            return double.NaN;
        }

        return returnVal;
    }


    /// <summary>
    /// Returns true if the string given is a number (using invariant culture)
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsPlainNumber(string value)
    {
        double retval;
        return double.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out retval);
    }


    /// <summary>
    /// Converts a string value to signed integer.
    /// If the string does not represent a valid number, an Int32.MinValue is returned.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static int ParseIntegerSafe(string value)
    {
        double temp;
        if (!double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out temp))
        {
            return int.MinValue;
        }

        return DataUtils.TruncateToInt(temp);
    }

    /// <summary>
    /// Converts a string value to a signed integer, dropping trailing characters
    /// until the rest is a valid number. Returns Int32.MinValue if no such rest exists.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static int ParseIntegerSanitized(string value)
    {
        int retval = int.MinValue;
        while (value.Length > 0)
        {
            retval = ParseIntegerSafe(value);
            if (retval != int.MinValue)
            {
                break;
            }

            value = value.Substring(0, value.Length - 1);
        }

        return retval;
    }


    /// <summary>
    /// Converts a string value to double, treating the string as currency value.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns></returns>
    public static double ParseCurrencyDouble(string value)
    {
        double returnVal;
        if (!double.TryParse(value, NumberStyles.Currency, CultureInfo.CurrentCulture, out returnVal))
        {
            return double.NaN;
        }

        return returnVal;
    }


    /// <summary>
    /// Converts a string value to integer using the invariant culture.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static int ParseIntInvariant(string value)
    {
        return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts a string value to long using the invariant culture.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static long ParseLongInvariant(string value)
    {
        return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts a hexadecimal string value to integer.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static int ParseHexInt(string value)
    {
        return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Converts a hexadecimal string value to integer.
    /// If the string does not represent a valid number, an Int32.MinValue is returned.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static int TryParseHexInt(string value)
    {
        int retval;
        if (!int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out retval))
        {
            return int.MinValue;
        }

        return retval;
    }

    #endregion

    #region "Public culture-sensitive conversion methods"

    /// <summary>
    /// Converts string value to date/time value, according to the current culture.
    /// </summary>
    /// <param name="value">String value to convert</param>
    public static DateTime ParseDateTimeCurrent(string value)
    {
        return ConvertStringToDateTime(value, CurrentDateTimeFormat());
    }

    #endregion

    #region "Public boolean conversion methods"

    /// <summary>
    /// Converts the string to boolean value by using <see cref="Boolean.Parse"/> 
    /// </summary>
    /// <param name="value">Value to convert</param>
    public static bool ParseBool(string value)
    {
        return Boolean.Parse(value);
    }


    /// <summary>
    /// Converts the given boolean value into "true" or "false" string
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static string FormatBool(bool value)
    {
        return value ? "true" : "false";
    }

    #endregion

    #region "Public integer conversion methods"

    /// <summary>
    /// Converts an integer value to string using the invariant culture
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static string FormatIntInvariant(Int32 value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts a long value to string using the invariant culture
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns></returns>
    public static string FormatInt64(Int64 value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    #endregion

    #region "Public formatting methods"

    /// <summary>
    /// Returns the given value with leading zeroes.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntPadded(int value)
    {
        return value.ToString("D5", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value with thousand delimiters.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntGrouped(Int32 value)
    {
        return value.ToString("N14", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value as signed int.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntSigned(Int32 value)
    {
        return value.ToString("+#;-#", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value with a fixed number of digits.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntFixed(int value)
    {
        return value.ToString("D7", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value as string, or an empty string for zero.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FormatIntOrEmpty(int value)
    {
        return value == 0 ? "" : FormatIntInvariant(value);
    }


    /// <summary>
    /// Returns the given value in its short form.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntShort(int value)
    {
        return value.ToString("D1", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value in its long form.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FormatIntLong(int value)
    {
        return value.ToString("D9", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value as hexadecimal string.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntHex(Int32 value)
    {
        return value.ToString("X8", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value as compact hexadecimal string.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntCompact(Int32 value)
    {
        return value.ToString("X", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value in its wide form.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatIntWide(Int32 value)
    {
        return value.ToString("X6", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value in its spaced form.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FormatIntSpaced(int value)
    {
        return value.ToString("D1", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value in its plain form.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FormatIntPlain(int value)
    {
        return value.ToString("D", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given double value as string using the invariant culture
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatDoubleInvariant(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given value as padded double, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatDoublePadded(double value)
    {
        return value.ToString("00", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Formats the value given with a fixed precision, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatDoubleFixed(double value)
    {
        return value.ToString("##0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Formats the value given with a short precision, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatDoubleShort(double value)
    {
        return value.ToString("##0.#", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Formats the given float with a short precision, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatFloatShort(float value)
    {
        return value.ToString("##0.#", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Formats the given float as double with a high precision, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatFloatPrecise(float value)
    {
        return ((double) value).ToString("##0.######", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Formats the given float as padded double, in ISO format.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <returns></returns>
    public static string FormatFloatPadded(float value)
    {
        return ((double) value).ToString("##############.####", CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns the given double formatted as string.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <param name="fShowDecimalPoint">Indicates whether a decimal point should be written at all times</param>
    /// <param name="fShowPercent">Indicates whether a percent sign ('%') should be appended</param>
    /// <returns></returns>
    public static string FormatDoubleCulture(double value, bool fShowDecimalPoint, bool fShowPercent)
    {
        string format;
        if (fShowDecimalPoint)
        {
            format = "#############0.";
        }
        else if (fShowPercent)
        {
            format = "#############0%";
        }
        else
        {
            format = "#############0";
        }

        return value.ToString(format, CultureInfo.CurrentCulture);
    }


    /// <summary>
    /// Formats the given value as string, using a format written with the current culture's separators.
    /// </summary>
    /// <param name="value">Value to format</param>
    /// <param name="strByteFormat">Format definition</param>
    /// <param name="fAllowZeroValue">Indicates whether a value of 0 should be treated as is</param>
    /// <returns></returns>
    public static string FormatDoubleWithSeparators(double value, string strByteFormat, bool fAllowZeroValue)
    {
        string strFormat = ConvertToInvariantFormat(strByteFormat);

        bool fSingleSection;
        if (strFormat.IndexOf(";") < 0)
        {
            fSingleSection = false;
        }
        else
        {
            fSingleSection = strFormat.IndexOf(";;") < 0;
        }

        if (fSingleSection && !fAllowZeroValue)
        {
            strFormat = strFormat.Replace(";", ";;");
        }

        if (DataUtils.IsNonEmpty(strFormat) && (strFormat[0] == ',' || strFormat[0] == '.'))
        {
            strFormat = "0" + strFormat;
        }

        return value.ToString(strFormat, CultureInfo.CurrentCulture);
    }

    #endregion

    #region "Format retrieval methods"

    /// <summary>
    /// Returns the default date format of the system in C# notation
    /// </summary>
    /// <returns></returns>
    public static string ShortDatePattern()
    {
        return CurrentDateTimeFormat().ShortDatePattern;
    }


    /// <summary>
    /// Returns the default short time format of the system in C# notation
    /// </summary>
    /// <returns></returns>
    public static string ShortTimePatternClean()
    {
        string pattern = CurrentDateTimeFormat().ShortTimePattern;
        return pattern.Replace("t", "");
    }


    /// <summary>
    /// Returns the default short date format of the system in C# notation
    /// </summary>
    /// <returns></returns>
    public static string CurrentShortDatePattern()
    {
        return CurrentDateTimeFormat().ShortDatePattern;
    }


    /// <summary>
    /// Returns the default long time format of the system in C# notation
    /// </summary>
    /// <returns></returns>
    public static string LongTimePattern()
    {
        return CurrentDateTimeFormat().LongTimePattern;
    }


    /// <summary>
    /// Returns the time separator used by the system
    /// </summary>
    /// <returns></returns>
    public static string TimeSeparator()
    {
        return CurrentDateTimeFormat().TimeSeparator;
    }


    /// <summary>
    /// Returns the DateTimeFormatInfo for the current culture
    /// </summary>
    /// <returns></returns>
    private static DateTimeFormatInfo CurrentDateTimeFormat()
    {
        return DateTimeFormatInfo.CurrentInfo;
    }


    /// <summary>
    /// Returns the number decimal separator used by the system
    /// </summary>
    /// <returns></returns>
    public static char DecimalSeparatorChar()
    {
        string retval = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

        return (!DataUtils.IsNonEmpty(retval)) ? '.' : retval[0];
    }


    /// <summary>
    /// Returns the first number group separator used by the system
    /// </summary>
    /// <returns></returns>
    public static char GroupSeparatorChar()
    {
        string retval = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;

        return (!DataUtils.IsNonEmpty(retval)) ? ',' : retval[0];
    }


    /// <summary>
    /// Returns the system's currency symbol
    /// </summary>
    /// <returns></returns>
    public static string CurrencySymbol()
    {
        return NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }


    /// <summary>
    /// Replaces the Swiss franc symbol when running under the Swiss French culture
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string NormalizeNumberSeparators(string value)
    {
        string cultureName = CultureHelper.CurrentCultureName();
        if (SwissFrenchCulture.Equals(cultureName))
        {
            if (value.IndexOf(SwissFrancSymbol) >= 0)
            {
                value = value.Replace(SwissFrancSymbol, FrancSymbol);
            }
        }

        return value;
    }


    #endregion


    #region "Private helper methods"

    /// <summary>
    /// Converts string value to date/time value, or DateTime.MinValue if not valid.
    /// </summary>
    /// <param name="value">String value to convert</param>
    /// <param name="provider">Format provider to use</param>
    /// <returns></returns>
    private static DateTime ConvertStringToDateTime(string value, IFormatProvider provider)
    {
        DateTime convValue;
        if (!DateTime.TryParse(value, provider, DateTimeStyles.AdjustToUniversal, out convValue))
        {
            return DateTime.MinValue;
        }

        return convValue;
    }


    /// <summary>
    /// Replaces the current culture's decimal, group, percent and per mille symbols
    /// in the given format with their invariant counterparts
    /// </summary>
    /// <param name="byteFormat"></param>
    /// <returns></returns>
    private static string ConvertToInvariantFormat(string byteFormat)
    {
        NumberFormatInfo info = NumberFormatInfo.CurrentInfo;
        var format = new StringBuilder();
        int i = 0;

        while (i < byteFormat.Length)
        {
            if (MatchesAt(byteFormat, i, info.NumberDecimalSeparator))
            {
                format.Append('.');
                i += info.NumberDecimalSeparator.Length;
            }
            else if (MatchesAt(byteFormat, i, info.NumberGroupSeparator))
            {
                format.Append(',');
                i += info.NumberGroupSeparator.Length;
            }
            else if (MatchesAt(byteFormat, i, info.PercentSymbol))
            {
                format.Append('%');
                i += info.PercentSymbol.Length;
            }
            else if (MatchesAt(byteFormat, i, info.PerMilleSymbol))
            {
                format.Append('‰');
                i += info.PerMilleSymbol.Length;
            }
            else
            {
                format.Append(byteFormat[i]);
                i++;
            }
        }

        return format.ToString();
    }


    /// <summary>
    /// Returns true if the given symbol occurs in the text at the given position
    /// </summary>
    /// <param name="text"></param>
    /// <param name="index"></param>
    /// <param name="symbol"></param>
    /// <returns></returns>
    private static bool MatchesAt(string text, int index, string symbol)
    {
        return SubstringMatcher.MatchesSubstringAt(text, index, symbol, 0, symbol.Length);
    }

    #endregion
}
