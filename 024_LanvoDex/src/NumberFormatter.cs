/*
 * Converts numbers, booleans and dates to text and back, mostly with the invariant culture so
 * output does not change with the machine's locale; a smaller group reads symbols and patterns
 * from the current culture. Many parse helpers return a sentinel on bad input instead of throwing:
 * NaN for doubles, int.MinValue for integers, DateTime.MinValue for dates. ParseInt, ParseLong,
 * ParseHexInt, ParseBool and ParseExactDate throw instead. FormatNumericString rewrites a
 * culture-specific mask into invariant symbols through FormatNumber_GetInvariantMask, then formats
 * with the current culture, which turns those symbols back into local ones. All methods are static
 * and share only constant data.
 */
using System;
using System.Text;
using System.Globalization;

class NumberFormatter
{
    /// <summary>
    /// Indexed by decimal count, so valid indexes are 0 to 9; "#0" keeps one integer digit, so 0.5
    /// rounded to 1 decimal prints "0.5", not ".5".
    /// </summary>
    static readonly string[] FLOAT_FORMATS =
    {
        "#0",       // 0 decimal
        "#0.0",     // 1 decimal
        "#0.00",    // 2 decimals
        "#0.000",   // 3 decimals
        "#0.0000",  // 4 decimals
        "#0.00000",
        "#0.000000",
        "#0.0000000",
        "#0.00000000",
        "#0.000000000"
    };

    private const string ddd_d___MMM_yyy_HH_mm_ss_zzzz = "ddd, d MMM yyyy HH':'mm':'ss zzzz";
    /// <summary>
    /// Used only by ReplaceDecimalSeparator: the culture name to match, the text to find and its
    /// replacement.
    /// </summary>
    private const string fr_CH = "fr-CH";
    private const string SFr_ = "SFr.";
    private const string FR_ = "fr.";

    /// <summary>
    /// Private so the class cannot be instantiated.
    /// </summary>
    private NumberFormatter() {}

    public static string FormatDateDefault(DateTime x)
    {
        // The invariant culture gives English day and month abbreviations whatever the current
        // locale is.
        return x.ToString("ddd, d MMM yyyy HH':'mm':'ss zzzz", CultureInfo.InvariantCulture);
    }

    public static string FormatRoundedDouble(double x, int decimals)
    {
        // Math.Round rounds midpoints to even, so 1.25 with 1 decimal gives 1.2 ("1.2"); negative
        // decimals throw here, and 10 or more throw IndexOutOfRangeException on the next line.
        x = Math.Round(x, decimals);
        return x.ToString(FLOAT_FORMATS[decimals], CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleFixedPoint(double x)
    {
        // "R" asks for text that parses back to the same double.
        return x.ToString("R", CultureInfo.InvariantCulture);
    }

    public static string FormatDateLongTime(DateTime x)
    {
        // The zzz offset is the local system offset, even when x has Kind Utc.
        return x.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffzzz", CultureInfo.InvariantCulture);
    }

    public static string FormatDateMinimal(DateTime x)
    {
        // With the invariant culture the unquoted ':' time separators print as ":", so the output
        // matches FormatDateLongTime.
        return x.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
    }

    public static DateTime ParseInvariantDate(string x)
    {
        return ParseDate(x, CultureInfo.InvariantCulture);
    }

    public static string FormatDateNoSeconds(DateTime x)
    {
        var s = x.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffzzz", DateTimeFormatInfo.InvariantInfo);
        // The last ':' is the one inside the zzz offset, so "+02:00" becomes "+0200"; the seconds
        // stay.
        s = s.Remove(s.LastIndexOf(':'), 1);
        return s;
    }

    public static DateTime ParseExactDate(string x)
    {
        // Throws FormatException unless the text matches the FormatDateLongTime layout exactly.
        return DateTime.ParseExact(x, "yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffzzz", DateTimeFormatInfo.InvariantInfo);
    }

    public static string FormatIntegerCurrent(int x)
    {
        // Uses the invariant culture, via FormatIntInvariant.
        return FormatIntInvariant(x);
    }
    public static string FormatUnsignedInt(uint x)
    {
        return x.ToString(CultureInfo.InvariantCulture);
    }

    public static int ParseInt32Loose(string x)
    {
        // Unparsable text gives 0; Convert.ToInt32 rounds half to even, so "2.5" gives 2 and "3.5"
        // gives 4, and values outside int range throw OverflowException.
        return Convert.ToInt32(ParseDoubleOrZero(x));
    }
    public static double ParseDoubleOrZero(string x)
    {
        double n = ParseDoubleInvariant(x);
        // A literal "NaN" string parses to NaN and also ends up as 0 here.
        if (!double.IsNaN(n))
            return n;

        return 0;
    }

    public static double ParseDoubleLoose(string x)
    {
        return ParseDoubleOrZero(x);
    }

    public static double ParseDoubleInvariant(string x)
    {
        double n;
        // NumberStyles.Float allows surrounding whitespace, a sign, a decimal point and an
        // exponent, but no group separators, so "1,000" gives NaN.
        if (!double.TryParse(x, NumberStyles.Float,
                             CultureInfo.InvariantCulture, out n))
            return double.NaN;

        return n;
    }

    public static double ParseDoubleCurrentCulture(string value)
    {
        double n;
        // Uses the local separators, so "1,5" is 1.5 in a culture whose decimal separator is a
        // comma.
        if (!double.TryParse(value, NumberStyles.Float,
                             CultureInfo.CurrentCulture, out n))
            return double.NaN;

        return n;
    }

    public static bool IsPlainDigits(string x)
    {
        double d;
        // NumberStyles.None accepts digits only, so "-1", " 1", "1.5" and "" all return false.
        return double.TryParse(x, NumberStyles.None,
                               CultureInfo.InvariantCulture, out d);
    }

    public static int ParseIntegerOrMin(string x)
    {
        double d;
        // Parsing into a double lets long digit strings succeed; Convert.ToInt32 then throws
        // OverflowException above int.MaxValue. Input "-2147483648" returns the same value as a
        // failure.
        if (!double.TryParse(x,
                             NumberStyles.Integer, CultureInfo.InvariantCulture, out d))
        {
            return int.MinValue;
        }

        return Convert.ToInt32(d);
    }

    public static int ParseIntegerTrimmed(string x)
    {
        int n = int.MinValue;
        // Drops one trailing character per pass until the remaining prefix parses: "42abc" tries
        // "42abc", "42ab", "42a" and then "42", returning 42. Empty input, or no parsable prefix,
        // gives int.MinValue.
        while (x.Length > 0)
        {
            n = ParseIntegerOrMin(x);
            if (n != int.MinValue)
            {
                return n;
            }
            x = x.Substring(0, x.Length - 1);
        }
        return n;
    }

    public static double ParseCurrency(string x)
    {
        double dblVal;
        // NumberStyles.Currency with the current culture accepts that culture's currency symbol,
        // group separators and parentheses for negatives.
        if (!double.TryParse(x,
                             NumberStyles.Currency, CultureInfo.CurrentCulture,
                             out dblVal))
        {
            return double.NaN;
        }

        return dblVal;
    }

    public static DateTime ParseDateCurrentCulture(string x)
    {
        return ParseDate(x, FormatDateProvider());
    }

    private static DateTime ParseDate(string dateString, IFormatProvider formatProvider)
    {
        DateTime result;
        // AdjustToUniversal converts the parsed time to UTC; on failure the caller gets
        // DateTime.MinValue.
        if (!DateTime.TryParse(dateString, formatProvider, DateTimeStyles.AdjustToUniversal, out result))
            return DateTime.MinValue;
        return result;
    }

    public static int ParseInt(string x)
    {
        return int.Parse(x, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static long ParseLong(string x)
    {
        return long.Parse(x, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public static int ParseHexInt(string x)
    {
        // HexNumber takes no "0x" prefix and no sign; "FFFFFFFF" gives -1.
        return int.Parse(x, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    public static int TryParseHexInt(string x)
    {
        int n;
        // "80000000" parses to int.MinValue, the same value returned on failure.
        if (!int.TryParse(x, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n))
            return int.MinValue;

        return n;
    }

    public static bool ParseBool(string x)
    {
        // Accepts only "true" or "false" in any case, so the "1" or "0" written by FormatBool
        // throws FormatException here.
        return Boolean.Parse(x);
    }

    public static string FormatBool(bool x)
    {
        return x ? "1" : "0";
    }
    public static string FormatLongInvariant(long x)
    {
        return x.ToString(CultureInfo.InvariantCulture);
    }
    public static string FormatIntInvariant(int x)
    {
        return x.ToString(CultureInfo.InvariantCulture);
    }
    public static string FormatIntPattern1(int x)
    {
        // The D width is a minimum: 42 gives "0042", 123456 stays "123456" and -42 gives "-0042".
        return x.ToString("D4", CultureInfo.InvariantCulture);
    }
    public static string FormatIntPattern8(int x)
    {
        return x.ToString("D4a", CultureInfo.InvariantCulture);
    }
    public static string FormatIntPattern11(int x)
    {
        return x.ToString("D5", CultureInfo.InvariantCulture);
    }
    public static string FormatIntPadded11(int x)
    {
        return x.ToString("D6", CultureInfo.InvariantCulture);
    }
    public static string FormatIntOrEmpty(int x)
    {
        // 0 gives an empty string; every other value gives its invariant digits.
        switch (x)
        {
            case 0:
                return "";
            default:
                return FormatIntInvariant(x);
        }
    }
    public static string FormatIntPattern0(int x)
    {
        return x.ToString("D8", CultureInfo.InvariantCulture);
    }
    public static string FormatIntShortPattern(int x)
    {
        return x.ToString("D10", CultureInfo.InvariantCulture);
    }
    public static string FormatIntLongPattern(int x)
    {
        return x.ToString("D11", CultureInfo.InvariantCulture);
    }
    public static string FormatIntSpacedPattern(int x)
    {
        // Negative values print the full 32-bit two's complement: -1 gives "FFFFFFFF" regardless
        // of the width.
        return x.ToString("X2", CultureInfo.InvariantCulture);
    }
    public static string FormatIntCompactPattern(int x)
    {
        return x.ToString("X4", CultureInfo.InvariantCulture);
    }
    public static string FormatIntWidePattern(int x)
    {
        return x.ToString("X6", CultureInfo.InvariantCulture);
    }
    public static string FormatIntFullPattern(int x)
    {
        // An empty format string acts as the general "G" format.
        return x.ToString("", CultureInfo.InvariantCulture);
    }
    public static string FormatDoubleInvariant(double x)
    {
        return x.ToString(CultureInfo.InvariantCulture);
    }
    public static string FormatDoublePattern6(double x)
    {
        // Fixed decimals, padded or rounded: 1.5 gives "1.500000".
        return x.ToString("F6", CultureInfo.InvariantCulture);
    }
    public static string FormatDoublePattern18(double x)
    {
        return x.ToString("F18", CultureInfo.InvariantCulture);
    }
    public static string FormatDoublePattern7(double x)
    {
        return x.ToString("F7", CultureInfo.InvariantCulture);
    }

    public static string FormatFloatPattern1(float x)
    {
        return x.ToString("F1", CultureInfo.InvariantCulture);
    }
    public static string FormatFloatPattern10(float x)
    {
        // Widening to double keeps the float's exact binary value before F formatting.
        double d = x;
        return d.ToString("F2", CultureInfo.InvariantCulture);
    }
    public static string FormatFloatPattern8(float x)
    {
        double d = x;
        return d.ToString("F6", CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithOptions(double value, bool allowGroupSeparators, bool allowDecimalPlaces)
    {
        string fmtString;
        // Grouping wins whatever allowDecimalPlaces is: in en-US, 1234.5678 gives "1,234.568"
        // here, "1234.568" with only decimals allowed and "1235" with neither.
        if (allowGroupSeparators)
        {
            fmtString = "#,0.###";
        }
        else
        {
            if (allowDecimalPlaces)
            {
                fmtString = "0.###";
            }
            else
            {
                fmtString = "0";
            }
        }
        return value.ToString(fmtString, CultureInfo.CurrentCulture);
    }

    public static string FormatNumericString(double value, string strCustomFormat, bool allowGroupSeparators)
    {
        string fmtString = FormatNumber_GetInvariantMask(strCustomFormat);

        // True only for masks that have a group mark but no decimal mark after translation.
        bool replaceSeparators = fmtString.IndexOf(",") >= 0 && fmtString.IndexOf(".") < 0;
        if (replaceSeparators && !allowGroupSeparators)
        {
            fmtString = fmtString.Replace(",", ",");
        }

        // A mask that starts with a separator gets a literal "+" in front: ".00" becomes "+.00",
        // so 0.5 prints "+.50" in a culture that uses "." as its decimal separator.
        if (fmtString.Length > 0 && (fmtString[0] == ',' || fmtString[0] == '.'))
        {
            fmtString = "+" + fmtString;
        }

        return value.ToString(fmtString, CultureInfo.CurrentCulture);
    }

    private static string FormatNumber_GetInvariantMask(string strMask)
    {
        NumberFormatInfo nfi = NumberFormatInfo.CurrentInfo;
        var sb = new StringBuilder();
        int i = 0;

        // Scans left to right and checks the decimal separator first, then group, percent and
        // per-mille. If two symbols share the same text, the earlier check wins. In de-DE,
        // "#.##0,00" becomes "#,##0.00".
        while (i < strMask.Length)
        {
            if (i < strMask.Length && FormatNumber_TestForSymbol(strMask, i, nfi.NumberDecimalSeparator))
            {
                sb.Append('.');
                i += nfi.NumberDecimalSeparator.Length;
                continue;
            }

            if (i < strMask.Length && FormatNumber_TestForSymbol(strMask, i, nfi.NumberGroupSeparator))
            {
                sb.Append(',');
                i += nfi.NumberGroupSeparator.Length;
                continue;
            }

            if (i < strMask.Length && FormatNumber_TestForSymbol(strMask, i, nfi.PercentSymbol))
            {
                sb.Append('%');
                i += nfi.PercentSymbol.Length;
                continue;
            }

            if (i < strMask.Length && FormatNumber_TestForSymbol(strMask, i, nfi.PerMilleSymbol))
            {
                // U+2030 is the invariant per-mille placeholder.
                sb.Append('\x2030');
                i += nfi.PerMilleSymbol.Length;
                continue;
            }

            sb.Append(strMask[i]);
            ++i;
        }

        return sb.ToString();
    }

    private static bool FormatNumber_TestForSymbol(string maskToTest, int indexInMask, string philler)
    {
        return StringHelpers.RegionEquals(maskToTest, indexInMask, philler, 0, philler.Length);
    }

    /// <summary>
    /// Short date format
    /// </summary>
    public static string GetShortDatePattern()
    {
        return DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
    }

    /// <summary>
    /// Short time format
    /// </summary>
    public static string GetShortTimePattern()
    {
        var s = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
        // Removes each "ss" but not the separator in front of it or a lone "s".
        return s.Replace("ss", "");
    }

    public static string GetDatePattern()
    {
        return DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
    }

    public static string GetLongTimePattern()
    {
        return DateTimeFormatInfo.CurrentInfo.LongTimePattern;
    }

    public static string GetTimeSeparator()
    {
        return DateTimeFormatInfo.CurrentInfo.TimeSeparator;
    }

    private static DateTimeFormatInfo FormatDateProvider()
    {
        return DateTimeFormatInfo.CurrentInfo;
    }

    /// <summary>
    /// Decimal Separator character
    /// </summary>
    public static char GetDecimalSeparatorChar()
    {
        string s = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        // Only the first character of a multi-character separator is returned; an empty separator
        // falls back to '.'.
        if (s.Length > 0)
            return s[0];
        return '.';
    }

    /// <summary>
    /// Thousands separator character
    /// </summary>
    public static char GetGroupSeparatorChar()
    {
        string s = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        if (s.Length > 0)
            return s[0];
        return ',';
    }

    public static string GetCurrencySymbol()
    {
        return NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }

    public static string ReplaceDecimalSeparator(string dataValue)
    {
        // The replacement happens only when the string from sprἶ.ᜂ() equals "fr-CH" exactly, case
        // included.
        if (fr_CH.Equals(sprἶ.ᜂ()))
        {
            if (dataValue.IndexOf(SFr_) >= 0)
            {
                // Replaces every "SFr." in the value with "fr.".
                dataValue = dataValue.Replace(SFr_, FR_);
            }
        }

        return dataValue;
    }
}
