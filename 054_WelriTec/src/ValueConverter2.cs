internal partial class ValueConverter2
{
    /// <summary>
    /// Custom date pattern: abbreviated day name, day without padding, abbreviated month name,
    /// four-digit year, 24-hour time with quoted colons so the culture's time separator is not
    /// used, then the UTC offset.
    /// </summary>
    private const string RfcDatePattern = "ddd, d MMM yyyy HH':'mm':'ss zzzz";

    private const string SwissFrenchCulture = "fr-CH";

    private const string SwissFrancSymbol = "SFr.";

    private const string FrancSymbol = "fr.";

    /// <summary>
    /// Base year for the packed date format; PackDateTime and UnpackDateTime use the same value
    /// written as a literal.
    /// </summary>
    private const int MinimumYear = 1900;

    /// <summary>
    /// Only a private constructor is declared, so the class cannot be created from outside; every
    /// member is static.
    /// </summary>
    private ValueConverter2()
    {
    }

    public static string FormatDateLong(System.DateTime date)
    {
        // The format string comes from BookmarkStart.b, and the invariant culture keeps month and
        // day names and digits the same whatever the thread culture is.
        return date.ToString(WelriTec.BookmarkStart.b("", 18), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDateShort(System.DateTime date)
    {
        return date.ToString(WelriTec.BookmarkStart.b("", 1), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDateMedium(System.DateTime date)
    {
        return date.ToString(WelriTec.BookmarkStart.b("", 15), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns DateTime.MinValue rather than throwing when the text does not parse, so callers must
    /// test for that value.
    /// </summary>
    public static System.DateTime ParseDateUniversal(string text)
    {
        return ParseDateWithProvider(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDateTrimmedColon(System.DateTime date)
    {
        // The format text must contain at least one colon: with none, LastIndexOf returns -1 and
        // Remove throws ArgumentOutOfRangeException.
        string result = date.ToString(WelriTec.BookmarkStart.b("", 1), (System.IFormatProvider)System.Globalization.DateTimeFormatInfo.InvariantInfo);
        // Removes only the last colon, so "a:b:c" becomes "a:bc" and earlier colons stay.
        result = result.Remove(result.LastIndexOf(':'), 1);
        return result;
    }

    /// <summary>
    /// Unlike ParseDateUniversal, a mismatch with the exact pattern throws FormatException instead
    /// of returning a sentinel.
    /// </summary>
    public static System.DateTime ParseDateExact(string text)
    {
        return System.DateTime.ParseExact(text, WelriTec.BookmarkStart.b("", 6), (System.IFormatProvider)System.Globalization.DateTimeFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Packs a date into one int, dropping seconds: bits 0-5 minute, 6-10 hour, 11-15 day, 16-19
    /// month, 20-28 year minus 1900 and 29-31 day of week.
    /// </summary>
    public static int PackDateTime(System.DateTime date)
    {
        // Years before 1900 would give a negative offset, so they map to 0, which UnpackDateTime
        // reads back as DateTime.MinValue.
        if (date.Year < 1900)
        {
            return 0;
        }

        int num = 0;
        num |= date.Minute;
        // Hour 14 and minute 30 give 30 | (14 << 6) = 926 in the low eleven bits.
        num |= date.Hour << 6;
        num |= date.Day << 11;
        num |= date.Month << 16;
        // The year offset has nine bits, 0 to 511, so only years 1900 to 2411 round-trip.
        num |= (date.Year - 1900) << 20;
        // Day of week 4 or more sets bit 31, so the packed value is negative for those days.
        return num | ((int)date.DayOfWeek << 29);
    }

    public static System.DateTime UnpackDateTime(int value)
    {
        // Zero is the packed form of "no date", matching the 0 that PackDateTime returns for early
        // years.
        if (value == 0)
        {
            return System.DateTime.MinValue;
        }

        // The masks are 0x3F, 0x7C0, 0xF800, 0xF0000 and 0x1FF00000, matching the shifts in
        // PackDateTime; the day-of-week bits are ignored because DateTime derives the day of week
        // itself.
        int minute = (value & 63);
        int hour = (value & 1984) >> 6;
        int day = (value & 63488) >> 11;
        int month = (value & 983040) >> 16;
        int year = ((value & 535822336) >> 20) + 1900;

        System.DateTime result;
        // Bit fields can hold values that form no real date, such as month 0 or day 31 in a 30-day
        // month; the constructor throws for these and the result falls back to DateTime.MinValue.
        try
        {
            result = new System.DateTime(year, month, day, hour, minute, 0, 0);
        }
        catch (System.Exception)
        {
            result = System.DateTime.MinValue;
        }

        return result;
    }

    public static string FormatIntegerDefault(int value)
    {
        return FormatIntegerInvariant(value);
    }

    public static string FormatLongDefault(long value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatUnsignedDefault(uint value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Parses through ParseSingleOrZero, so unparsable text becomes 0 before StringHelper.nnn
    /// converts it to an int.
    /// </summary>
    public static int ParseRoundedInt(string text)
    {
        return StringHelper.nnn((double)ParseSingleOrZero(text));
    }

    public static double ParseDoubleOrZero(string text)
    {
        double num = ParseDoubleInvariant(text);
        // The text "NaN" itself parses to NaN and is also turned into 0, the same as a parse
        // failure.
        if (!double.IsNaN(num))
        {
            return num;
        }

        return 0.0;
    }

    public static float ParseSingleOrZero(string text)
    {
        // The double is narrowed to float, so magnitudes beyond the float range become infinity
        // instead of NaN and are returned as they are.
        float num = System.Convert.ToSingle(ParseDoubleInvariant(text));
        if (!float.IsNaN(num))
        {
            return num;
        }

        return 0f;
    }

    public static float ParseSingle(string text)
    {
        return ParseSingleOrZero(text);
    }

    /// <summary>
    /// Returns NaN on failure; the OrZero wrappers above rely on this sentinel.
    /// </summary>
    public static double ParseDoubleInvariant(string text)
    {
        if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            return double.NaN;
        }

        return result;
    }

    /// <summary>
    /// Same as ParseDoubleInvariant but uses the thread culture, so "1,5" parses as 1.5 under a
    /// comma-decimal culture.
    /// </summary>
    public static double ParseDoubleCurrent(string text)
    {
        if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out var result))
        {
            return double.NaN;
        }

        return result;
    }

    public static bool IsDecimalText(string text)
    {
        // NumberStyles.None allows digits only: no sign, decimal point, group separator or
        // surrounding whitespace, so "12.5" and "-3" both return false.
        return double.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var _);
    }

    public static int ParseIntegerOrMin(string text)
    {
        // Parsing as double with the Integer style accepts a sign and surrounding whitespace but
        // no decimal point, and values beyond the int range still parse before StringHelper.nnn
        // converts them.
        if (!double.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            // int.MinValue marks failure, so the text "-2147483648" cannot be told apart from bad
            // input.
            return int.MinValue;
        }

        return StringHelper.nnn(result);
    }

    /// <summary>
    /// Drops trailing characters one at a time until a prefix parses: "42px" tries "42px", "42p",
    /// then returns 42. Empty text returns int.MinValue without a parse attempt.
    /// </summary>
    public static int ParseIntegerTrimming(string text)
    {
        int result = int.MinValue;
        while (text.Length > 0)
        {
            result = ParseIntegerOrMin(text);
            if (result != int.MinValue)
            {
                return result;
            }

            text = text.Substring(0, text.Length - 1);
        }

        return result;
    }

    public static double ParseCurrencyAmount(string text)
    {
        // The Currency style accepts the current culture's currency symbol, group separators, a
        // decimal point and parentheses for negative amounts.
        if (!double.TryParse(text, System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.CurrentCulture, out var result))
        {
            return double.NaN;
        }

        return result;
    }

    public static System.DateTime ParseDateCurrent(string text)
    {
        return ParseDateWithProvider(text, CurrentDateTimeFormat());
    }

    private static System.DateTime ParseDateWithProvider(string text, System.IFormatProvider provider)
    {
        // AdjustToUniversal converts text that carries an offset or zone to UTC; failure gives
        // DateTime.MinValue, the same sentinel used by UnpackDateTime.
        if (!System.DateTime.TryParse(text, provider, System.Globalization.DateTimeStyles.AdjustToUniversal, out var result))
        {
            return System.DateTime.MinValue;
        }

        return result;
    }

    public static int ParseIntegerStrict(string text)
    {
        // Throws FormatException or OverflowException instead of returning a sentinel;
        // TryParseInteger is the form that does not throw.
        return int.Parse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool TryParseInteger(string text, out int value)
    {
        return int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value);
    }

    public static long ParseLongInvariant(string text)
    {
        return long.Parse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int ParseHexInteger(string text)
    {
        // HexNumber takes bare hex digits with no "0x" prefix or sign; "FFFFFFFF" parses to -1.
        return int.Parse(text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int ParseHexOrMin(string text)
    {
        // "80000000" parses to int.MinValue, which looks the same as a failure here.
        if (!int.TryParse(text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            return int.MinValue;
        }

        return result;
    }

    public static bool ParseBoolean(string text)
    {
        // bool.Parse ignores case and surrounding whitespace but throws FormatException for
        // anything other than true or false.
        return bool.Parse(text);
    }

    public static string FormatBoolean(bool value)
    {
        if (value)
        {
            return WelriTec.BookmarkStart.b("", 13);
        }

        return WelriTec.BookmarkStart.b("", 13);
    }

    public static string FormatIntegerInvariant(int value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatLongInvariant(long value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthFive(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 5), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPlain(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 0), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthEight(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthSeven(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 7), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerOrEmpty(int value)
    {
        // Zero is written as an empty string, not "0".
        if (value != 0)
        {
            return FormatIntegerInvariant(value);
        }

        return "";
    }

    public static string FormatIntegerWidthFiveAlt(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 5), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthEightAlt(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthNine(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 9), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerWidthNineteen(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 19), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPadEight(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPadNineteen(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 19), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatIntegerPadSeven(int value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 7), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Without a format string the shortest round-trippable form is produced, with '.' as the
    /// decimal point.
    /// </summary>
    public static string FormatDoubleInvariant(double value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWidthEighteen(double value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 18), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWidthFour(double value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 4), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWidthTen(double value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 10), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatSingleWidthEight(float value)
    {
        return value.ToString(WelriTec.BookmarkStart.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatSingleWidthThirteen(float value)
    {
        // The float is widened to double before formatting, so the output shows the exact binary
        // value: 0.1f formats with digits beyond 0.1.
        double num = value;
        return num.ToString(WelriTec.BookmarkStart.b("", 13), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatSingleFixed(float value)
    {
        double num = value;
        return num.ToString(WelriTec.BookmarkStart.b("", 8), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDoubleWithFlags(double value, bool firstFlag, bool secondFlag)
    {
        string format;

        if (firstFlag)
        {
            format = WelriTec.BookmarkStart.b("", 8);
        }
        else if (secondFlag)
        {
            format = WelriTec.BookmarkStart.b("", 8);
        }
        else
        {
            format = WelriTec.BookmarkStart.b("", 8);
        }

        // Unlike most formatters here, this one uses the thread culture, so the decimal and group
        // characters in the output vary with it.
        return value.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
    }

    public static string FormatDoubleWithPattern(double value, string pattern, bool keepPattern)
    {
        // The pattern is written with the current culture's symbols; .NET custom numeric formats
        // always use '.', ',', '%' and '‰' as placeholders, so they are mapped back before
        // formatting.
        string text = NormalizeNumberPattern(pattern);
        bool flag = text.IndexOf(WelriTec.BookmarkStart.b("", 16)) >= 0;
        bool flag2 = flag ? (text.IndexOf(WelriTec.BookmarkStart.b("", 16)) < 0) : false;
        if (flag2 && !keepPattern)
        {
            text = text.Replace(WelriTec.BookmarkStart.b("", 16), WelriTec.BookmarkStart.b("", 16));
        }

        // When StringHelper.nns accepts the pattern, one leading '.' or ',' gets a prefix string
        // from BookmarkStart.b placed before it.
        if (StringHelper.nns(text))
        {
            if (text[0] == '.')
            {
                text = WelriTec.BookmarkStart.b("", 16) + text;
            }
            else if (text[0] == ',')
            {
                text = WelriTec.BookmarkStart.b("", 16) + text;
            }
        }

        // Formatting with CurrentCulture turns the invariant placeholders back into the culture's
        // own separators in the result.
        return value.ToString(text, System.Globalization.CultureInfo.CurrentCulture);
    }

    private static string NormalizeNumberPattern(string pattern)
    {
        System.Globalization.NumberFormatInfo currentInfo = System.Globalization.NumberFormatInfo.CurrentInfo;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int i = 0;
        // The decimal separator is tested before the group separator, so if both begin with the
        // same characters the decimal one wins. Under a culture with ',' as decimal and '.' as
        // group, "#.##0,00" becomes "#,##0.00".
        for (; i < pattern.Length; i++)
        {
            if (MatchesAt(pattern, i, currentInfo.NumberDecimalSeparator))
            {
                stringBuilder.Append('.');
                // Adding Length - 1 skips the rest of a multi-character symbol; the loop's own
                // increment moves past its last character.
                i += currentInfo.NumberDecimalSeparator.Length - 1;
            }
            else if (MatchesAt(pattern, i, currentInfo.NumberGroupSeparator))
            {
                stringBuilder.Append(',');
                i += currentInfo.NumberGroupSeparator.Length - 1;
            }
            else if (MatchesAt(pattern, i, currentInfo.PercentSymbol))
            {
                stringBuilder.Append('%');
                i += currentInfo.PercentSymbol.Length - 1;
            }
            else if (MatchesAt(pattern, i, currentInfo.PerMilleSymbol))
            {
                stringBuilder.Append('‰');
                i += currentInfo.PerMilleSymbol.Length - 1;
            }
            else
            {
                stringBuilder.Append(pattern[i]);
            }
        }

        return stringBuilder.ToString();
    }

    private static bool MatchesAt(string text, int index, string part)
    {
        // Compares part against text from index onward for the full length of part, using
        // StringHelper.EqualsSubstring.
        return StringHelper.EqualsSubstring(text, index, part, 0, part.Length);
    }

    public static string GetShortDatePattern()
    {
        return CurrentDateTimeFormat().ShortDatePattern;
    }

    public static string GetShortTimePattern()
    {
        string shortTimePattern = CurrentDateTimeFormat().ShortTimePattern;
        // Returns the short time pattern after replacing one string from BookmarkStart.b with
        // another.
        return shortTimePattern.Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
    }

    public static string GetShortDateFormatText()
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

    private static System.Globalization.DateTimeFormatInfo CurrentDateTimeFormat()
    {
        // CurrentInfo follows the culture of the calling thread, so every date pattern getter here
        // can return different values on different threads.
        return System.Globalization.DateTimeFormatInfo.CurrentInfo;
    }

    public static char GetDecimalSeparatorChar()
    {
        string numberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        // Falls back to '.' when StringHelper.nns rejects the separator; for a multi-character
        // separator only its first character is returned.
        if (!StringHelper.nns(numberDecimalSeparator))
        {
            return '.';
        }

        return numberDecimalSeparator[0];
    }

    public static char GetGroupSeparatorChar()
    {
        string numberGroupSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        if (!StringHelper.nns(numberGroupSeparator))
        {
            // Falls back to ',' when StringHelper.nns rejects the separator, and otherwise returns
            // only the first character.
            return ',';
        }

        return numberGroupSeparator[0];
    }

    public static string GetCurrencySymbol()
    {
        return System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }

    public static string NormalizeCurrencySymbol(string text)
    {
        string symbol = CultureHelper.GetCultureName();
        // The replacement runs only when the culture name from CultureHelper equals the string
        // from BookmarkStart.b and that string occurs in the text; otherwise the text is returned
        // unchanged.
        if (WelriTec.BookmarkStart.b("", 2).Equals(symbol) && text.IndexOf(WelriTec.BookmarkStart.b("", 2)) >= 0)
        {
            text = text.Replace(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        }

        return text;
    }
}
