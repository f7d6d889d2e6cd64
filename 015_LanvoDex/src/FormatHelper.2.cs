/*
 * Static helpers that turn numbers, dates and booleans into text and back. Most use the invariant
 * culture; the currency, current-date, current-double and pattern-based members follow the
 * thread's current culture. Format strings come from PdfNamedAction.b lookups. The TryParse-based
 * parsers report failure through NaN, int.MinValue, DateTime.MinValue or 0, while the Parse-based
 * ones throw. FormatDoubleWithPattern relies on ToInvariantPattern to rewrite culture symbols
 * before formatting.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;

internal class FormatHelper
{
	private const string DateTimePattern = "ddd, d MMM yyyy HH':'mm':'ss zzzz";

	private const string SwissCultureName = "fr-CH";

	private const string SwissFrancSymbol = "SFr.";

	private const string SwissFrancShortSymbol = "fr.";

	/// <summary>
	/// Private so the class is never instantiated; every member is static.
	/// </summary>
	private FormatHelper()
	{
	}

	public static string FormatDateLong(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 3), CultureInfo.InvariantCulture);
	}

	public static string FormatDateCompact(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 12), CultureInfo.InvariantCulture);
	}

	public static string FormatDateAbbrev(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 6), CultureInfo.InvariantCulture);
	}

	public static DateTime ParseDateInvariant(string text)
	{
		return ParseDate(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Removes only the last colon of the formatted text and leaves any earlier ones. If the format
	/// yields no colon, LastIndexOf returns -1 and Remove throws ArgumentOutOfRangeException.
	/// </summary>
	public static string FormatDateNoColon(DateTime value)
	{
		string formatted = value.ToString(PdfNamedAction.b("ᜃ", 11), DateTimeFormatInfo.InvariantInfo);
		return formatted.Remove(formatted.LastIndexOf(':'), 1);
	}

	/// <summary>
	/// Throws FormatException when the text does not match the looked-up pattern exactly.
	/// </summary>
	public static DateTime ParseDateExact(string text)
	{
		return DateTime.ParseExact(text, PdfNamedAction.b("ᜃ", 19), DateTimeFormatInfo.InvariantInfo);
	}

	public static string FormatIntValue(int value)
	{
		return FormatIntCurrent(value);
	}

	public static string FormatUnsigned(uint value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Text that fails to parse reaches StreamHelper.ToInt as 0.0.
	/// </summary>
	public static int ParseRoundedInt(string text)
	{
		return StreamHelper.ToInt(ParseDoubleOrZero(text));
	}

	/// <summary>
	/// Maps NaN to 0.0, so unparsable text, and text that itself parses as NaN, look the same as a
	/// real zero.
	/// </summary>
	public static double ParseDoubleOrZero(string text)
	{
		double num = ParseDoubleInvariant(text);
		if (!double.IsNaN(num))
		{
			return num;
		}
		return 0.0;
	}

	public static double ParseDoubleSafe(string text)
	{
		return ParseDoubleOrZero(text);
	}

	/// <summary>
	/// NumberStyles.Float allows surrounding whitespace, a leading sign, a decimal point and an
	/// exponent, but no group separators. For example, "1.5e3" gives 1500, while "1,500" fails and
	/// yields NaN.
	/// </summary>
	public static double ParseDoubleInvariant(string text)
	{
		double result;
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return double.NaN;
		}
		return result;
	}

	public static double ParseDoubleCurrent(string text)
	{
		double result;
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
		{
			return double.NaN;
		}
		return result;
	}

	/// <summary>
	/// NumberStyles.None accepts digits only: "12" is true, while "-12", " 12", "1.0" and an empty
	/// string are false.
	/// </summary>
	public static bool IsNumericText(string text)
	{
		double result;
		return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result);
	}

	/// <summary>
	/// Parses through double with NumberStyles.Integer (whitespace and a leading sign, no decimal
	/// point), so digit strings beyond the int range still succeed before StreamHelper.ToInt
	/// converts them. Failure returns int.MinValue, which a genuine int.MinValue would also give.
	/// </summary>
	public static int ParseIntSafe(string text)
	{
		double result;
		if (!double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return int.MinValue;
		}
		return StreamHelper.ToInt(result);
	}

	/// <summary>
	/// Drops trailing characters one at a time until the rest parses: "42px" fails, then "42p"
	/// fails, then "42" gives 42. An empty string, or one with no numeric prefix, ends with
	/// int.MinValue.
	/// </summary>
	public static int ParseSignedInt(string text)
	{
		int num = int.MinValue;
		while (text.Length > 0)
		{
			num = ParseIntSafe(text);
			if (num != int.MinValue)
			{
				break;
			}
			text = text.Substring(0, text.Length - 1);
		}
		return num;
	}

	/// <summary>
	/// NumberStyles.Currency allows the current culture's currency symbol, group separators,
	/// decimals and parentheses for negatives; returns NaN on failure.
	/// </summary>
	public static double ParseCurrency(string text)
	{
		double result;
		if (!double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result))
		{
			return double.NaN;
		}
		return result;
	}

	public static DateTime ParseDateCurrent(string text)
	{
		return ParseDate(text, GetDateTimeFormat());
	}

	/// <summary>
	/// AdjustToUniversal converts text that carries a time-zone offset to UTC and leaves text
	/// without one unconverted. Failure yields DateTime.MinValue rather than an exception.
	/// </summary>
	private static DateTime ParseDate(string text, IFormatProvider provider)
	{
		DateTime result;
		if (!DateTime.TryParse(text, provider, DateTimeStyles.AdjustToUniversal, out result))
		{
			return DateTime.MinValue;
		}
		return result;
	}

	/// <summary>
	/// Unlike ParseIntSafe, this throws FormatException or OverflowException on bad or out-of-range
	/// text.
	/// </summary>
	public static int ParseIntInvariant(string text)
	{
		return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static long ParseLongValue(string text)
	{
		return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// NumberStyles.HexNumber takes hex digits with optional surrounding whitespace but no "0x"
	/// prefix. For example, "ff" gives 255, "FFFFFFFF" gives -1, and "0xff" throws FormatException.
	/// </summary>
	public static int ParseHexInt(string text)
	{
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns int.MinValue on failure, which "80000000" also yields on success.
	/// </summary>
	public static int TryParseHexInt(string text)
	{
		int result;
		if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
		{
			return int.MinValue;
		}
		return result;
	}

	/// <summary>
	/// bool.Parse accepts "True" or "False" in any letter case with surrounding whitespace, and
	/// throws FormatException otherwise.
	/// </summary>
	public static bool ParseBoolValue(string text)
	{
		return bool.Parse(text);
	}

	public static string FormatBoolValue(bool value)
	{
		if (value)
		{
			return PdfNamedAction.b("ᜃ", 7);
		}
		return PdfNamedAction.b("ᜃ", 7);
	}

	public static string FormatIntCurrent(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatLongValue(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatIntHex(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 16), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternSeven(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPlain(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 0), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternOne(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 1), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Zero becomes an empty string and anything else invariant digits: 0 gives "" and -5 gives
	/// "-5".
	/// </summary>
	public static string FormatIntOrEmpty(int value)
	{
		if (value != 0)
		{
			return FormatIntCurrent(value);
		}
		return "";
	}

	public static string FormatIntPatternFive(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 5), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternSix(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 6), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternEighteen(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 18), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternThirteen(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 13), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternTwo(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 2), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternThree(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 3), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternSeventeen(int value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleFixed(double value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 11), CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleGeneral(double value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleRound(double value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatFloat(float value)
	{
		return value.ToString(PdfNamedAction.b("ᜃ", 0), CultureInfo.InvariantCulture);
	}

	public static string FormatFloatDouble(float value)
	{
		return ((double)value).ToString(PdfNamedAction.b("ᜃ", 2), CultureInfo.InvariantCulture);
	}

	public static string FormatFloatRounded(float value)
	{
		return ((double)value).ToString(PdfNamedAction.b("ᜃ", 2), CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithOptions(double value, bool primary, bool secondary)
	{
		string format;
		if (primary)
		{
			format = PdfNamedAction.b("ᜃ", 5);
		}
		else if (secondary)
		{
			format = PdfNamedAction.b("ᜃ", 5);
		}
		else
		{
			format = PdfNamedAction.b("ᜃ", 5);
		}
		return value.ToString(format, CultureInfo.CurrentCulture);
	}

	/// <summary>
	/// The caller's pattern is written in current-culture symbols and is first rewritten to
	/// invariant ones. A pattern that then starts with ',' or '.' gets a looked-up prefix.
	/// Formatting uses the current culture, so the output's separators follow that culture again.
	/// </summary>
	public static string FormatDoubleWithPattern(double value, string pattern, bool keepPattern)
	{
		string format = ToInvariantPattern(pattern);
		bool needsReplace = format.IndexOf(PdfNamedAction.b("ᜃ", 17)) >= 0 && format.IndexOf(PdfNamedAction.b("ᜃ", 17)) < 0;
		if (needsReplace && !keepPattern)
		{
			format = format.Replace(PdfNamedAction.b("ᜃ", 17), PdfNamedAction.b("ᜃ", 17));
		}
		if (StreamHelper.HasText(format) && (format[0] == ',' || format[0] == '.'))
		{
			format = PdfNamedAction.b("ᜃ", 17) + format;
		}
		return value.ToString(format, CultureInfo.CurrentCulture);
	}

	/// <summary>
	/// Scans left to right and at each position tests the decimal separator, then the group
	/// separator, percent and per-mille symbols, consuming a whole multi-character symbol at once;
	/// other characters are copied. With a comma decimal and dot group separator, "#.##0,00"
	/// becomes "#,##0.00".
	/// </summary>
	private static string ToInvariantPattern(string pattern)
	{
		NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int index = 0;
		while (index < pattern.Length)
		{
			if (MatchesAt(pattern, index, numberFormat.NumberDecimalSeparator))
			{
				stringBuilder.Append('.');
				index += numberFormat.NumberDecimalSeparator.Length;
			}
			else if (MatchesAt(pattern, index, numberFormat.NumberGroupSeparator))
			{
				stringBuilder.Append(',');
				index += numberFormat.NumberGroupSeparator.Length;
			}
			else if (MatchesAt(pattern, index, numberFormat.PercentSymbol))
			{
				stringBuilder.Append('%');
				index += numberFormat.PercentSymbol.Length;
			}
			else if (MatchesAt(pattern, index, numberFormat.PerMilleSymbol))
			{
				stringBuilder.Append('‰');
				index += numberFormat.PerMilleSymbol.Length;
			}
			else
			{
				stringBuilder.Append(pattern[index]);
				index++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool MatchesAt(string text, int index, string token)
	{
		return TextHelper.RegionEquals(text, index, token, 0, token.Length);
	}

	public static string GetShortDatePattern()
	{
		return GetDateTimeFormat().ShortDatePattern;
	}

	public static string GetShortTimePattern()
	{
		string shortTimePattern = GetDateTimeFormat().ShortTimePattern;
		return shortTimePattern.Replace(PdfNamedAction.b("ᜃ", 5), PdfNamedAction.b("ᜃ", 5));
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

	/// <summary>
	/// Read on every call, so results follow changes to the thread's current culture.
	/// </summary>
	private static DateTimeFormatInfo GetDateTimeFormat()
	{
		return DateTimeFormatInfo.CurrentInfo;
	}

	/// <summary>
	/// Falls back to '.' when StreamHelper.HasText reports no separator, and keeps only the first
	/// character of a multi-character one.
	/// </summary>
	public static char GetDecimalSeparator()
	{
		string numberDecimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		if (!StreamHelper.HasText(numberDecimalSeparator))
		{
			return '.';
		}
		return numberDecimalSeparator[0];
	}

	public static char GetGroupSeparator()
	{
		string numberGroupSeparator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
		if (!StreamHelper.HasText(numberGroupSeparator))
		{
			return ',';
		}
		return numberGroupSeparator[0];
	}

	public static string GetCurrencySymbol()
	{
		return NumberFormatInfo.CurrentInfo.CurrencySymbol;
	}

	/// <summary>
	/// Rewrites the text only when the name from ResourceStreamOpener.GetCultureName matches a
	/// looked-up name and the text contains the looked-up substring; otherwise the text comes back
	/// unchanged.
	/// </summary>
	public static string NormalizeCurrency(string text)
	{
		string cultureName = ResourceStreamOpener.GetCultureName();
		if (PdfNamedAction.b("ᜃ", 11).Equals(cultureName) && text.IndexOf(PdfNamedAction.b("ᜃ", 11)) >= 0)
		{
			text = text.Replace(PdfNamedAction.b("ᜃ", 11), PdfNamedAction.b("ᜃ", 11));
		}
		return text;
	}
}
