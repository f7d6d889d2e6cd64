/*
 * Converts dates, integers, floating-point numbers and booleans to and from text, mostly with the
 * invariant culture, and packs a DateTime into one 32-bit int. The parse methods use different
 * failure rules: some throw, others return DateTime.MinValue, double.NaN, int.MinValue or zero, so
 * each caller must check the rule of the method it calls. The numbered Format methods take their
 * format string from BookmarkStart.b for a fixed key. The pattern-based FormatNumber rewrites a
 * current-culture pattern into invariant symbols through ToInvariantPattern and then formats with
 * the current culture. The culture getters read the current thread's format info on every call,
 * and the class holds no mutable state.
 */
using System;
using System.Globalization;
using System.Text;
using WelriTec;

internal class FormatHelper
{
	private const string RfcDateFormat = "ddd, d MMM yyyy HH':'mm':'ss zzzz";

	private const string SwissFrenchCultureName = "fr-CH";

	private const string SwissFrancSymbol = "SFr.";

	private const string FrancSymbol = "fr.";

	private const int MinimumYear = 1900;

	/// <summary>
	/// The private constructor blocks instances, because every member is static.
	/// </summary>
	private FormatHelper()
	{
	}

	public static string FormatDate1(DateTime value)
	{
		int key = 5;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatDate2(DateTime value)
	{
		int key = 0;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatDate3(DateTime value)
	{
		int key = 2;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static DateTime ParseInvariantDate(string text)
	{
		return ParseDate(text, CultureInfo.InvariantCulture);
	}

	public static string FormatDateWithOffset(DateTime value)
	{
		// Only the final ':' of the formatted text is deleted. If there is none, LastIndexOf
		// returns -1 and Remove throws ArgumentOutOfRangeException.
		string text = value.ToString(BookmarkStart.b("", 15), DateTimeFormatInfo.InvariantInfo);
		text = text.Remove(text.LastIndexOf(':'), 1);
		return text;
	}

	public static DateTime ParseExactDate(string text)
	{
		int key = 12;
		// Unlike ParseDate, ParseExact throws FormatException when the text does not match,
		// instead of returning DateTime.MinValue.
		return DateTime.ParseExact(text, BookmarkStart.b("", key), DateTimeFormatInfo.InvariantInfo);
	}

	/// <summary>
	/// Bit layout: minute in bits 0-5, hour in 6-10, day in 11-15, month in 16-19, year minus 1900
	/// in 20-28 (fits years 1900 to 2411) and day of week in 29-31. Seconds are dropped. Example:
	/// Friday 2024-03-15 14:30 gives 30 | 14&lt;&lt;6 | 15&lt;&lt;11 | 3&lt;&lt;16 | 124&lt;&lt;20
	/// = 130251678 before the weekday bits. Years before 1900 give 0, which UnpackDateTime maps to
	/// DateTime.MinValue.
	/// </summary>
	public static int PackDateTime(DateTime value)
	{
		if (value.Year < 1900)
		{
			return 0;
		}
		int packed = 0;
		packed |= value.Minute;
		packed |= value.Hour << 6;
		packed |= value.Day << 11;
		packed |= value.Month << 16;
		packed |= (value.Year - 1900) << 20;
		// The shift is done in long and then truncated to int, so weekdays of 4 or more set bit 31
		// and the packed value is negative.
		return packed | (int)((long)value.DayOfWeek << 29);
	}

	public static DateTime UnpackDateTime(int packed)
	{
		if (packed == 0)
		{
			return DateTime.MinValue;
		}
		// The masks skip bits 29-31, so the stored weekday is ignored and the weekday is
		// recomputed from the date.
		int minute = packed & 0x3F;
		int hour = (packed & 0x7C0) >> 6;
		int day = (packed & 0xF800) >> 11;
		int month = (packed & 0xF0000) >> 16;
		int year = ((packed & 0x1FF00000) >> 20) + 1900;
		DateTime result;
		// Fields that form no real date, such as day 0 or month 13, make the constructor throw,
		// and the catch turns that into DateTime.MinValue.
		try
		{
			result = new DateTime(year, month, day, hour, minute, 0, 0);
		}
		catch (Exception)
		{
			result = DateTime.MinValue;
		}
		return result;
	}

	public static string IntToString(int value)
	{
		// Overload resolution picks the int overload of ToInvariantString.
		return ToInvariantString(value);
	}

	public static string LongToString(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string ToInvariantString(uint value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static int ParseRoundedInt(string text)
	{
		// The text goes through float first, so precision is limited to about 7 digits. For
		// example, "16777217" becomes 16777216 before conversion.
		return NumericConverter.ᜀ((double)ParseFloatOrZero(text));
	}

	public static double ParseDoubleOrZero(string text)
	{
		double value = ParseDouble(text);
		// Both unparsable text and text that parses to NaN yield 0.
		if (double.IsNaN(value))
		{
			return 0.0;
		}
		return value;
	}

	public static float ParseFloatOrZero(string text)
	{
		// Values outside float range become infinity, not zero. Only NaN is replaced.
		float value = Convert.ToSingle(ParseDouble(text));
		if (float.IsNaN(value))
		{
			return 0f;
		}
		return value;
	}

	public static float ParseFloat(string text)
	{
		return ParseFloatOrZero(text);
	}

	public static double ParseDouble(string text)
	{
		// NumberStyles.Float allows whitespace, a leading sign, a decimal point and an exponent,
		// but no thousands separators. "1.5e3" gives 1500, while "1,000" and null give NaN.
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			return double.NaN;
		}
		return result;
	}

	public static double ParseCurrentCultureDouble(string text)
	{
		// Results depend on the thread culture. "1,5" parses as 1.5 under a culture whose decimal
		// separator is a comma.
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var result))
		{
			return result;
		}
		return double.NaN;
	}

	public static bool IsUnsignedNumber(string text)
	{
		// NumberStyles.None accepts digits only. "12" is true, while "-1", " 12" and "1.5" are
		// false.
		return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var _);
	}

	public static int ParseInteger(string text)
	{
		// Parsing as double lets digit strings beyond int range succeed before the conversion.
		// int.MinValue is the failure value.
		if (!double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			return int.MinValue;
		}
		return NumericConverter.ᜀ(result);
	}

	public static int ParseLeadingInteger(string text)
	{
		int result = int.MinValue;
		// The last character is cut off until a prefix parses. "42px" tries "42px", then "42p",
		// then "42" and returns 42. "px42" never succeeds and returns int.MinValue, as does an
		// empty string. Null text throws on Length.
		while (text.Length > 0)
		{
			result = ParseInteger(text);
			if (result != int.MinValue)
			{
				break;
			}
			text = text.Substring(0, text.Length - 1);
		}
		return result;
	}

	public static double ParseCurrency(string text)
	{
		// NumberStyles.Currency also allows the culture's currency symbol, thousands separators
		// and parentheses for negatives.
		if (double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out var result))
		{
			return result;
		}
		return double.NaN;
	}

	public static DateTime ParseCurrentCultureDate(string text)
	{
		return ParseDate(text, GetDateTimeFormat());
	}

	private static DateTime ParseDate(string text, IFormatProvider provider)
	{
		// AdjustToUniversal converts the parsed value to UTC. DateTime.MinValue is the failure
		// value.
		if (!DateTime.TryParse(text, provider, DateTimeStyles.AdjustToUniversal, out var result))
		{
			return DateTime.MinValue;
		}
		return result;
	}

	public static int ParseInt(string text)
	{
		// Throws FormatException on bad text and OverflowException outside int range.
		return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static bool TryParseInt(string text, out int value)
	{
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	public static long ParseLong(string text)
	{
		return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static int ParseHex(string text)
	{
		// The hex style does not accept a "0x" prefix. "FF" gives 255 and "FFFFFFFF" gives -1.
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	public static int ParseHexOrMinValue(string text)
	{
		// "80000000" also yields int.MinValue, so it cannot be told apart from a failure.
		if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var result))
		{
			return int.MinValue;
		}
		return result;
	}

	public static bool ParseBool(string text)
	{
		// Only "true" or "false" are accepted, in any case and with surrounding whitespace. "1"
		// throws FormatException.
		return bool.Parse(text);
	}

	public static string BoolToString(bool value)
	{
		int key = 6;
		if (value)
		{
			return BookmarkStart.b("", key);
		}
		return BookmarkStart.b("", key);
	}

	public static string ToInvariantString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string ToInvariantString(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatInteger1(int value)
	{
		int key = 3;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger2(int value)
	{
		int key = 13;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger3(int value)
	{
		int key = 4;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger4(int value)
	{
		int key = 14;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string IntToStringOrEmpty(int value)
	{
		// Zero becomes an empty string, and every other value becomes invariant digits, for
		// example -5 becomes "-5".
		if (value != 0)
		{
			return ToInvariantString(value);
		}
		return "";
	}

	public static string FormatInteger5(int value)
	{
		int key = 1;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger6(int value)
	{
		int key = 12;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger7(int value)
	{
		int key = 4;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger8(int value)
	{
		int key = 8;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger9(int value)
	{
		int key = 7;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger10(int value)
	{
		int key = 13;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatInteger11(int value)
	{
		int key = 13;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string ToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatDouble1(double value)
	{
		int key = 9;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble2(double value)
	{
		int key = 6;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble3(double value)
	{
		int key = 12;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatSingle1(float value)
	{
		int key = 14;
		return value.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatSingle2(float value)
	{
		int key = 5;
		// Widening to double exposes float rounding. For example, 0.1f becomes 0.100000001490116…,
		// which shows when the format asks for many digits.
		double widened = value;
		return widened.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatSingle3(float value)
	{
		int key = 10;
		double widened = value;
		return widened.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
	}

	public static string FormatNumber(double value, bool firstOption, bool secondOption)
	{
		int key = 6;
		string format;
		if (firstOption)
		{
			format = BookmarkStart.b("", key);
		}
		else if (secondOption)
		{
			format = BookmarkStart.b("", key);
		}
		else
		{
			format = BookmarkStart.b("", key);
		}
		return value.ToString(format, CultureInfo.CurrentCulture);
	}

	public static string FormatNumber(double value, string pattern, bool keepPattern)
	{
		int key = 3;
		// The rewritten pattern uses invariant symbols, and the later ToString with CurrentCulture
		// maps them back to the culture's own symbols in the output.
		string format = ToInvariantPattern(pattern);
		bool flag;
		if (format.IndexOf(BookmarkStart.b("", key)) < 0)
		{
			flag = false;
		}
		else
		{
			flag = format.IndexOf(BookmarkStart.b("", key)) < 0;
		}
		if (flag && !keepPattern)
		{
			format = format.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		if (NumericConverter.ᜋ(format) && (format[0] == ',' || format[0] == '.'))
		{
			format = BookmarkStart.b("", key) + format;
		}
		// Formatting uses the current culture, so separators in the result follow the thread
		// culture.
		return value.ToString(format, CultureInfo.CurrentCulture);
	}

	/// <summary>
	/// Each occurrence of the culture's decimal separator, group separator, percent symbol and
	/// per-mille symbol is replaced with '.', ',', '%' and '‰'. Example: under de-DE, where the
	/// decimal separator is ',' and the group separator is '.', "#.##0,00" becomes "#,##0.00".
	/// </summary>
	private static string ToInvariantPattern(string pattern)
	{
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		StringBuilder stringBuilder = new StringBuilder();
		int index = 0;
		while (index < pattern.Length)
		{
			// The decimal separator is tested before the group separator, so it wins where both
			// could match at the same index. A multi-character symbol is consumed whole by
			// advancing by its length.
			if (MatchesAt(pattern, index, currentInfo.NumberDecimalSeparator))
			{
				stringBuilder.Append('.');
				index += currentInfo.NumberDecimalSeparator.Length;
			}
			else if (MatchesAt(pattern, index, currentInfo.NumberGroupSeparator))
			{
				stringBuilder.Append(',');
				index += currentInfo.NumberGroupSeparator.Length;
			}
			else if (MatchesAt(pattern, index, currentInfo.PercentSymbol))
			{
				stringBuilder.Append('%');
				index += currentInfo.PercentSymbol.Length;
			}
			else if (MatchesAt(pattern, index, currentInfo.PerMilleSymbol))
			{
				stringBuilder.Append('‰');
				index += currentInfo.PerMilleSymbol.Length;
			}
			else
			{
				stringBuilder.Append(pattern[index]);
				index++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool MatchesAt(string text, int index, string value)
	{
		return StringSearcher.ᜀ(text, index, value, 0, value.Length);
	}

	public static string GetShortDatePattern()
	{
		return GetDateTimeFormat().ShortDatePattern;
	}

	public static string GetShortTimePattern()
	{
		string shortTimePattern = GetDateTimeFormat().ShortTimePattern;
		return shortTimePattern.Replace(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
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
		// Not cached: a change of the thread culture affects the next call.
		return DateTimeFormatInfo.CurrentInfo;
	}

	public static char GetDecimalSeparator()
	{
		string numberDecimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		// Falls back to '.' when NumericConverter.ᜋ rejects the separator. A multi-character
		// separator is reduced to its first character.
		if (!NumericConverter.ᜋ(numberDecimalSeparator))
		{
			return '.';
		}
		return numberDecimalSeparator[0];
	}

	public static char GetGroupSeparator()
	{
		string numberGroupSeparator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
		// Falls back to ',' in the same way, and keeps only the first character of the culture's
		// group separator.
		if (!NumericConverter.ᜋ(numberGroupSeparator))
		{
			return ',';
		}
		return numberGroupSeparator[0];
	}

	public static string GetCurrencySymbol()
	{
		return NumberFormatInfo.CurrentInfo.CurrencySymbol;
	}

	public static string NormalizeForCulture(string text)
	{
		int key = 8;
		string separator = CultureSeparators.ᜂ();
		// The text is rewritten only when the value from CultureSeparators.ᜂ equals the key-8
		// string and that string occurs in the text. Otherwise it is returned unchanged.
		if (BookmarkStart.b("", key).Equals(separator) && text.IndexOf(BookmarkStart.b("", key)) >= 0)
		{
			text = text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		return text;
	}
}
