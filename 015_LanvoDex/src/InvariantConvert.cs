/*
 * Converts dates, integers, doubles and booleans to and from strings, mostly under the invariant
 * culture, with some current-culture variants and accessors for current-culture separators and
 * patterns. Many parse methods return a sentinel on failure instead of throwing: NaN for doubles,
 * int.MinValue for integers, DateTime.MinValue for dates, and 0 from the lenient wrappers.
 * ParseIntInvariant, ParseLongInvariant, ParseHexInt, ParseBool and ParseDateExact let the
 * framework throw. Format strings are produced by PdfNamedAction.b at each call.
 * FormatDoubleWithSeparator first rewrites a current-culture pattern into invariant symbols
 * through ToInvariantPattern, then formats with the current culture.
 */
using System;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal class InvariantConvert
{
	private const string DateTimePattern = "ddd, d MMM yyyy HH':'mm':'ss zzzz";

	private const string SwissFrenchCulture = "fr-CH";

	private const string SwissFrancSymbol = "SFr.";

	private const string FrancSymbol = "fr.";

	/// <summary>
	/// Private so the class is never instantiated; every member is static.
	/// </summary>
	private InvariantConvert()
	{
	}

	public static string FormatDateInvariant(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ԠԡԢ", 18), CultureInfo.InvariantCulture);
	}

	public static string FormatDateCompact(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ԣԤԥ\u0556ՙ՘, դդ ՟ՠ", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatDateShort(DateTime value)
	{
		return value.ToString(PdfNamedAction.b("ՈՏՍԽ՚ՠ", 8), CultureInfo.InvariantCulture);
	}

	public static DateTime ParseDateInvariant(string text)
	{
		return ParseDate(text, CultureInfo.InvariantCulture);
	}

	public static string FormatDateTimeTrimmed(DateTime value)
	{
		string text = value.ToString(PdfNamedAction.b("ԡԦԥԪԤ", 12), DateTimeFormatInfo.InvariantInfo);
		// LastIndexOf returns -1 when the formatted text has no colon, and Remove(-1, 1) then
		// throws ArgumentOutOfRangeException, so the format must always produce at least one
		// colon.
		text = text.Remove(text.LastIndexOf(':'), 1);
		return text;
	}

	public static DateTime ParseDateExact(string text)
	{
		return DateTime.ParseExact(text, PdfNamedAction.b("ԣԤԥ\u0556ՙ՘, դդ ՟ՠ", 9), DateTimeFormatInfo.InvariantInfo);
	}

	public static string IntToCurrentString(int value)
	{
		return IntToInvariantString(value);
	}

	public static string UIntToInvariantString(uint value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static int ParseIntLenient(string text)
	{
		// Failed parses become 0.0 before DataUtilities.ToInt32, so "abc" yields whatever ToInt32
		// returns for zero and not an error.
		return DataUtilities.ToInt32(ParseDoubleOrZero(text));
	}

	public static double ParseDoubleOrZero(string text)
	{
		double num = ParseDoubleOrNaN(text);
		if (!double.IsNaN(num))
		{
			return num;
		}
		return 0.0;
	}

	public static double ParseDoubleLenient(string text)
	{
		return ParseDoubleOrZero(text);
	}

	public static double ParseDoubleOrNaN(string text)
	{
		// NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal point and
		// an exponent but no group separators: "1e3" gives 1000, while "1,000" fails and gives
		// NaN.
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			return double.NaN;
		}
		return result;
	}

	public static double ParseDoubleCurrent(string text)
	{
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var result))
		{
			return double.NaN;
		}
		return result;
	}

	public static bool IsParsableDouble(string text)
	{
		double result;
		// NumberStyles.None allows digits only, so "12" is true but "-1", "1.5" and " 12" are
		// false.
		return double.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out result);
	}

	public static int ParseIntOrMin(string text)
	{
		// NumberStyles.Integer rejects a decimal point, so "12.5" fails and returns int.MinValue;
		// "-7" and " 7 " are accepted.
		if (!double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			return int.MinValue;
		}
		return DataUtilities.ToInt32(result);
	}

	/// <summary>
	/// Drops one trailing character at a time until the remaining prefix parses. For "42px", "42px"
	/// and "42p" fail and "42" returns 42. For "abc" every prefix fails, and when the text becomes
	/// empty int.MinValue is returned. Empty input returns int.MinValue at once. Null input throws
	/// when Length is read.
	/// </summary>
	public static int ParseIntSafe(string text)
	{
		int result = int.MinValue;
		while (true)
		{
			if (text.Length <= 0)
			{
				return result;
			}
			result = ParseIntOrMin(text);
			if (result != int.MinValue)
			{
				break;
			}
			text = text.Substring(0, text.Length - 1);
		}
		return result;
	}

	public static double ParseCurrencyDouble(string text)
	{
		// NumberStyles.Currency under the current culture also accepts that culture's currency
		// symbol, group separators, and parentheses for negative values.
		if (!double.TryParse(text, NumberStyles.Currency, CultureInfo.CurrentCulture, out var result))
		{
			return double.NaN;
		}
		return result;
	}

	public static DateTime ParseDateCurrent(string text)
	{
		return ParseDate(text, GetCurrentDateTimeFormat());
	}

	private static DateTime ParseDate(string text, IFormatProvider provider)
	{
		// With AdjustToUniversal, a text that carries a zone or offset is converted to UTC. An
		// unparsable text returns DateTime.MinValue, which callers cannot tell apart from a real
		// minimum date.
		if (!DateTime.TryParse(text, provider, DateTimeStyles.AdjustToUniversal, out var result))
		{
			return DateTime.MinValue;
		}
		return result;
	}

	public static int ParseIntInvariant(string text)
	{
		// Throws FormatException or OverflowException on bad input instead of returning a
		// sentinel.
		return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static long ParseLongInvariant(string text)
	{
		return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static int ParseHexInt(string text)
	{
		// HexNumber takes no "0x" prefix and no sign. "FF" gives 255 and "FFFFFFFF" gives -1,
		// because the digits fill the 32 bits directly.
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	public static int TryParseHexIntOrMin(string text)
	{
		// "80000000" parses to int.MinValue, the same value returned on failure, so that input
		// looks like a failed parse.
		if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var result))
		{
			return int.MinValue;
		}
		return result;
	}

	public static bool ParseBool(string text)
	{
		// bool.Parse accepts "True" or "False" in any case, with surrounding whitespace, and
		// throws FormatException for anything else.
		return bool.Parse(text);
	}

	public static string BoolToString(bool value)
	{
		if (value)
		{
			return PdfNamedAction.b("ԡԢԣԱԴԻ", 6);
		}
		return PdfNamedAction.b("զէէՉՈԻ", 6);
	}

	public static string IntToInvariantString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string LongToInvariantString(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternA(int value)
	{
		return value.ToString(PdfNamedAction.b("ԱԳԥէԩԶԽԪԷԴ", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternB(int value)
	{
		return value.ToString(PdfNamedAction.b("Ըթ", 2), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternC(int value)
	{
		return value.ToString(PdfNamedAction.b("ԧէԩԶԽԪԷԴԠիմԼԼ", 18), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternD(int value)
	{
		return value.ToString(PdfNamedAction.b("ԦիԱԩ\u0554", 7), CultureInfo.InvariantCulture);
	}

	public static string IntToStringOrEmpty(int value)
	{
		// Zero becomes an empty string rather than "0"; every other value uses invariant digits.
		if (value != 0)
		{
			return IntToInvariantString(value);
		}
		return "";
	}

	public static string FormatIntPatternE(int value)
	{
		return value.ToString(PdfNamedAction.b("Ղ\u0557Ր", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternF(int value)
	{
		return value.ToString(PdfNamedAction.b("ԣԤԥԦ\u0557", 0), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternG(int value)
	{
		return value.ToString(PdfNamedAction.b("ԠԡԢԣԤԥԦԪՐԠ", 19), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternH(int value)
	{
		return value.ToString(PdfNamedAction.b("\u0554ԫԫէԱԭԣԪԴ \u0557", 12), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternI(int value)
	{
		return value.ToString(PdfNamedAction.b("Ժ|~|q㋹ԋԆ㋲", 15), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternJ(int value)
	{
		return value.ToString(PdfNamedAction.b("{֞ԖՌվ", 5), CultureInfo.InvariantCulture);
	}

	public static string FormatIntPatternK(int value)
	{
		return value.ToString(PdfNamedAction.b("վվվ", 3), CultureInfo.InvariantCulture);
	}

	public static string DoubleToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatDoublePatternA(double value)
	{
		return value.ToString(PdfNamedAction.b("֘֝ת֙֜\u0558", 6), CultureInfo.InvariantCulture);
	}

	public static string FormatDoublePatternB(double value)
	{
		return value.ToString(PdfNamedAction.b("ժ\u0559֞Փ֘վ֛֚֘\u0558", 11), CultureInfo.InvariantCulture);
	}

	public static string FormatDoublePatternC(double value)
	{
		return value.ToString(PdfNamedAction.b("ժ\u0559֞Փ֘վ֛֚֘\u0558", 6), CultureInfo.InvariantCulture);
	}

	public static string FormatFloatPatternA(float value)
	{
		return value.ToString(PdfNamedAction.b("֟֒֍ԩֻ֘Կ֗֙ի", 19), CultureInfo.InvariantCulture);
	}

	public static string FormatFloatPatternB(float value)
	{
		// Widening to double keeps the float's exact binary value, so 0.1f formats as
		// 0.10000000149011612 when enough digits are requested.
		return ((double)value).ToString(PdfNamedAction.b("վվվ", 3), CultureInfo.InvariantCulture);
	}

	public static string FormatFloatPatternC(float value)
	{
		return ((double)value).ToString(PdfNamedAction.b("ժ\u0559\u0559ժ֚\u0558վ", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatDoubleWithOptions(double value, bool primary, bool secondary)
	{
		string format = "";
		if (primary)
		{
			format = PdfNamedAction.b("փ", 5);
		}
		else if (secondary)
		{
			format = PdfNamedAction.b("փ", 5);
		}
		else
		{
			format = PdfNamedAction.b("փ", 5);
		}
		// Uses the current culture, so the decimal and group separators follow the thread's
		// culture at call time.
		return value.ToString(format, CultureInfo.CurrentCulture);
	}

	public static string FormatDoubleWithSeparator(double value, string pattern, bool grouping)
	{
		// The pattern is first turned into invariant symbols so the checks and replacements below
		// can look for fixed characters whatever the current culture.
		string text = ToInvariantPattern(pattern);
		bool flag = text.IndexOf(PdfNamedAction.b("փ", 17)) >= 0 && text.IndexOf(PdfNamedAction.b("\u0558վվվ", 17)) < 0;
		// The replacement runs only when the first substring is present, the second is absent, and
		// grouping was not requested.
		if (flag && !grouping)
		{
			text = text.Replace(PdfNamedAction.b("վվ֊", 17), PdfNamedAction.b("֜֋֞\u0559ժ", 17));
		}
		// A pattern that begins with ',' or '.' gets a prefix so it no longer starts with a
		// separator.
		if (DataUtilities.IsNonEmpty(text) && (text[0] == ',' || text[0] == '.'))
		{
			text = PdfNamedAction.b("֚", 17) + text;
		}
		// Formatting with the current culture turns the invariant '.' and ',' back into that
		// culture's separators in the output.
		return value.ToString(text, CultureInfo.CurrentCulture);
	}

	/// <summary>
	/// Walks the pattern and, at each position, tests the current decimal separator, then the group
	/// separator, percent and per-mille symbols. A match becomes the invariant symbol and the walk
	/// skips the whole token; any other character is copied. For a culture with decimal "," and
	/// group ".", "#.##0,00" becomes "#,##0.00". Because the decimal separator is tested first, it
	/// wins when both separators match at the same position.
	/// </summary>
	private static string ToInvariantPattern(string pattern)
	{
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		while (num < pattern.Length)
		{
			if (MatchesAt(pattern, num, currentInfo.NumberDecimalSeparator))
			{
				stringBuilder.Append('.');
				num += currentInfo.NumberDecimalSeparator.Length;
			}
			else if (MatchesAt(pattern, num, currentInfo.NumberGroupSeparator))
			{
				stringBuilder.Append(',');
				num += currentInfo.NumberGroupSeparator.Length;
			}
			else if (MatchesAt(pattern, num, currentInfo.PercentSymbol))
			{
				stringBuilder.Append('%');
				num += currentInfo.PercentSymbol.Length;
			}
			else if (MatchesAt(pattern, num, currentInfo.PerMilleSymbol))
			{
				stringBuilder.Append('‰');
				num += currentInfo.PerMilleSymbol.Length;
			}
			else
			{
				stringBuilder.Append(pattern[num]);
				num++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool MatchesAt(string text, int index, string part)
	{
		// Compares part.Length characters of text starting at index with the whole of part, using
		// StringUtil.EqualsRange.
		return StringUtil.EqualsRange(text, index, part, 0, part.Length);
	}

	public static string GetShortDatePattern()
	{
		return GetCurrentDateTimeFormat().ShortDatePattern;
	}

	public static string GetShortTimePattern()
	{
		// Replaces one fixed substring of the current culture's short time pattern with another;
		// patterns without that substring are returned unchanged.
		return GetCurrentDateTimeFormat().ShortTimePattern.Replace(PdfNamedAction.b("ԦիԪիԫԨԩ", 6), PdfNamedAction.b("Բԯԯ԰\u0557Բԧ", 6));
	}

	public static string GetCurrentShortDatePattern()
	{
		return GetCurrentDateTimeFormat().ShortDatePattern;
	}

	public static string GetLongTimePattern()
	{
		return GetCurrentDateTimeFormat().LongTimePattern;
	}

	public static string GetTimeSeparator()
	{
		return GetCurrentDateTimeFormat().TimeSeparator;
	}

	/// <summary>
	/// Every culture-dependent date accessor and ParseDateCurrent reads through this, so the
	/// current culture at call time decides the result.
	/// </summary>
	private static DateTimeFormatInfo GetCurrentDateTimeFormat()
	{
		return DateTimeFormatInfo.CurrentInfo;
	}

	public static char GetDecimalSeparatorChar()
	{
		string numberDecimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		// An empty separator falls back to '.', and for a multi-character separator only the first
		// character is returned.
		if (!DataUtilities.IsNonEmpty(numberDecimalSeparator))
		{
			return '.';
		}
		return numberDecimalSeparator[0];
	}

	public static char GetGroupSeparatorChar()
	{
		string numberGroupSeparator = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
		if (!DataUtilities.IsNonEmpty(numberGroupSeparator))
		{
			return ',';
		}
		return numberGroupSeparator[0];
	}

	public static string GetCurrencySymbol()
	{
		return NumberFormatInfo.CurrentInfo.CurrencySymbol;
	}

	public static string NormalizeNumberString(string text)
	{
		string cultureName = EnvironmentHelper.GetCurrentCultureName();
		// The rewrite applies only when the current culture name equals one specific string and
		// the text contains a given substring; in every other case the text comes back unchanged.
		if (!PdfNamedAction.b("ԠԡԢԣԤԱԤԦԱԧԦ", 9).Equals(cultureName))
		{
			return text;
		}
		if (text.IndexOf(PdfNamedAction.b("ԫԠԻԩԫԥǺԲԲԵԲ", 9)) < 0)
		{
			return text;
		}
		return text.Replace(PdfNamedAction.b("սյջսրմձ", 9), PdfNamedAction.b("շտյ\u0559վգ\u0558ժջրյստյ", 9));
	}
}
