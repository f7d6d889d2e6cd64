/*
 * Converts numbers, dates and booleans to and from text, mostly under the invariant culture, with
 * a few helpers that read the current thread culture's separators, symbols and date patterns. The
 * lenient parsers turn failure into 0 or DateTime.MinValue, while the strict ones let the
 * framework's parse exceptions through. For general-style output, ToGeneralString builds a
 * scientific candidate with ToScientificString and a fixed candidate with ToFixedString, then
 * keeps whichever parses back closer to the input. FitToWidth and FitScientificToWidth shrink
 * already formatted text to a character width, falling back to '#' runs or fixed strings when
 * nothing fits. FormatPatterns is filled once by the static constructor and then only read by
 * FormatWithPattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;


internal static partial class NumberFormatter3
{
    /// <summary>
    /// Holds eleven composite patterns set by the static constructor; FormatWithPattern indexes it
    /// directly, so its index argument must be 0 to 10 or an IndexOutOfRangeException follows.
    /// </summary>
    private static readonly string[] FormatPatterns;

    public static string FormatDateTime(DateTime A_0)
    {
		// The invariant culture keeps the output the same whatever the thread's culture is.
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), CultureInfo.InvariantCulture);
	}

	public static string FormatDateTimeAlternate(DateTime A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatDateTimeWithCompactOffset(DateTime A_0)
	{
        string text = A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), DateTimeFormatInfo.InvariantInfo);
		// Drops only the last colon, so formatted text ending in 12:30 would end in 1230; if the
		// text has no colon, LastIndexOf gives -1 and Remove throws ArgumentOutOfRangeException.
		text = text.Remove(text.LastIndexOf(':'), 1);
		return text;
	}

	public static DateTime ParseDateTimeInvariant(string A_0)
	{
		DateTime result;
		// A failed parse gives DateTime.MinValue instead of an exception, so callers cannot tell
		// bad input from a real MinValue.
		if (!TryParseDateTime(A_0, CultureInfo.InvariantCulture, out result))
		{
			result = DateTime.MinValue;
		}
		return result;
	}

	public static string IntToString(int A_0)
	{
		return IntToInvariantString(A_0);
	}

	public static int ParseInt(string A_0)
	{
		// Goes through ParseDouble, so "3.7" becomes 3 (truncated toward zero) and text that does
		// not parse becomes 0.
		return (int)ParseDouble(A_0);
	}

	public static string DoubleToString(double A_0)
	{
		return DoubleToInvariantString(A_0);
	}

	public static string DoubleToDisplayString(double A_0)
	{
		return FormatDouble4(A_0);
	}

	public static double ParseDouble(string A_0)
	{
		// NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal point and
		// an exponent but no group separators: "1e3" gives 1000, while "1,000" and null give 0.
		if (double.TryParse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
		{
			return result;
		}
		return 0.0;
	}

	public static bool IsDigitsOnly(string A_0)
	{
		double result;
		// NumberStyles.None allows only digits, so "123" is true while "-1", " 1", "1.5" and ""
		// are false.
		return double.TryParse(A_0, NumberStyles.None, CultureInfo.InvariantCulture, out result);
	}

	private static bool TryParseDouble(string A_0, CultureInfo A_1, out double A_2)
	{
		// Shared by the invariant and current-culture wrappers; only the culture differs, which
		// decides whether '.' or ',' is the decimal separator.
		return double.TryParse(A_0, NumberStyles.Float, A_1, out A_2);
	}

	public static bool TryParseDoubleInvariant(string A_0, out double A_1)
	{
		return TryParseDouble(A_0, CultureInfo.InvariantCulture, out A_1);
	}

	public static bool TryParseDoubleCurrentCulture(string A_0, out double A_1)
	{
		return TryParseDouble(A_0, CultureInfo.CurrentCulture, out A_1);
	}

	public static bool TryParseInt(string A_0, out int A_1)
	{
		A_1 = 0;
		double result;
		// NumberStyles.Integer allows whitespace and a sign but no decimal point, so "12.5" fails
		// and leaves A_1 at 0.
		if (double.TryParse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			A_1 = (int)result;
			return true;
		}
		return false;
	}

	public static bool TryParseFloat(string A_0, out float A_1)
	{
		A_1 = 0f;
		double result;
		if (!double.TryParse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return false;
		}
		// Rejects values a float cannot hold, so "1e39" returns false with A_1 still 0 rather than
		// becoming infinity.
		if (float.MinValue > result || result > float.MaxValue)
		{
			return false;
		}
		A_1 = (float)result;
		return true;
	}

	public static bool TryParseCurrency(string A_0, out double A_1)
	{
		// Currency style under the current culture accepts that culture's currency symbol, group
		// separators, decimal point and parenthesized negatives.
		return double.TryParse(A_0, NumberStyles.Currency, CultureInfo.CurrentCulture, out A_1);
	}

	public static bool ContainsCurrencySymbol(string A_0)
	{
		// True when the current culture's currency symbol occurs anywhere in A_0.
		return !(A_0.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) == -1);
	}

	public static bool ContainsGroupSeparator(string A_0)
	{
		return !(A_0.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) == -1);
	}

	public static string GetGroupSeparator()
	{
		return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
	}

	public static bool TryParseDateTime(string A_0, out DateTime A_1)
	{
		return TryParseDateTime(A_0, CultureInfo.CurrentCulture, out A_1);
	}

	private static bool TryParseDateTime(string A_0, CultureInfo A_1, out DateTime A_2)
	{
		// AdjustToUniversal converts a time that carries zone or offset information to UTC.
		return DateTime.TryParse(A_0, A_1, DateTimeStyles.AdjustToUniversal, out A_2);
	}

	public static double ParseDoubleStrict(string A_0)
	{
		// Unlike ParseDouble, bad or out-of-range input throws FormatException or
		// OverflowException instead of falling back to 0.
		return double.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static int ParseIntStrict(string A_0)
	{
		return int.Parse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static int ParseHex(string A_0)
	{
        // Expects bare hex digits without a "0x" prefix: "FF" gives 255 and "1A" gives 26, while
        // "0xFF" throws FormatException.
        return int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	public static bool ParseBool(string A_0)
	{
		// Accepts "true" or "false" in any letter case, with surrounding whitespace; anything else
		// throws FormatException.
		return bool.Parse(A_0);
	}

	public static string BoolToString(bool A_0)
	{
		if (A_0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
	}

	public static string IntToInvariantString(int A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatWithPattern(int A_0, int A_1)
	{
		// The stored pattern is used as composite format text with A_0 as argument {0}, formatted
		// under the current culture because no provider is passed.
		return string.Format(FormatPatterns[A_1], A_0);
	}

	public static string FormatDouble6(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
	}

	public static string IntToStringOrEmpty(int A_0)
	{
		// Zero maps to an empty string, so 0 gives "" and 42 gives "42".
		if (A_0 == 0)
		{
			return "";
		}
		return IntToInvariantString(A_0);
	}

	public static string FormatInt1(int A_0)
	{
		// Each FormatInt method takes its format text from RecordTableEnumerator.b under the
		// invariant culture, and the second argument chooses which text is used.
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), CultureInfo.InvariantCulture);
	}

	public static string FormatInt2(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), CultureInfo.InvariantCulture);
	}

	public static string FormatInt3(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
	}

	public static string FormatInt4(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), CultureInfo.InvariantCulture);
	}

	public static string FormatInt5(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatInt6(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), CultureInfo.InvariantCulture);
	}

	public static string FormatInt7(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatInt8(int A_0)
	{
		return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), CultureInfo.InvariantCulture);
	}

	public static string DoubleToInvariantString(double A_0)
	{
		// With no format string, the invariant culture gives '.' as the decimal point and no group
		// separators.
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	public static string FormatDouble1(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble2(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble3(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble4(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CultureInfo.InvariantCulture);
	}

	public static string FormatDouble5(double A_0)
	{
        return A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), CultureInfo.InvariantCulture);
	}

	public static string FormatFloat1(float A_0)
	{
        // The float is widened to double before formatting, so formats that show many digits
        // expose the widening error, for example 0.1f becoming 0.100000001490116...
        double num = A_0;
        return num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), CultureInfo.InvariantCulture);
	}

	public static string FormatFloat2(float A_0)
	{
        double num = A_0;
        return num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), CultureInfo.InvariantCulture);
	}

	public static string FormatValue(object A_0, string A_1, bool A_2)
	{
		if (!A_2)
		{
            // When A_2 is false, the pattern first goes through a regex substitution whose pattern
            // and replacement both come from RecordTableEnumerator.b.
            A_1 = Regex.Replace(A_1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		// A_0 must implement IFormattable or the cast throws InvalidCastException; the current
		// culture sets the separators in the output.
		return ((IFormattable)A_0).ToString(A_1, CultureInfo.CurrentCulture);
	}

	public static string FormatDoubleWithStyle(double A_0, bool A_1, bool A_2)
	{
		string format;
		if (A_1)
		{
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		}
		else if (A_2)
		{
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		}
		else
		{
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		}
		return FormatValue(A_0, format, false);
	}

	public static string FormatDoubleWithPattern(double A_0, string A_1)
	{
		// The pattern is written with the current culture's symbols and translated to invariant
		// ones before formatting; under de-DE, "#.##0,00" becomes "#,##0.00".
		return FormatValue(A_0, ToInvariantPattern(A_1), false);
	}

	/// <summary>
	/// Scans left to right, tries the decimal, group, percent and per-mille symbols in that order
	/// at each position, and skips past the first that matches; when symbols share leading
	/// characters, the earlier check wins.
	/// </summary>
	private static string ToInvariantPattern(string A_0)
	{
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		while (num < A_0.Length)
		{
			if (MatchesAt(A_0, num, currentInfo.NumberDecimalSeparator))
			{
				stringBuilder.Append('.');
				num += currentInfo.NumberDecimalSeparator.Length;
			}
			else if (MatchesAt(A_0, num, currentInfo.NumberGroupSeparator))
			{
				stringBuilder.Append(',');
				num += currentInfo.NumberGroupSeparator.Length;
			}
			else if (MatchesAt(A_0, num, currentInfo.PercentSymbol))
			{
				stringBuilder.Append('%');
				num += currentInfo.PercentSymbol.Length;
			}
			else if (MatchesAt(A_0, num, currentInfo.PerMilleSymbol))
			{
				stringBuilder.Append('€');
				num += currentInfo.PerMilleSymbol.Length;
			}
			else
			{
				// Text matching none of the culture symbols is copied one character at a time.
				stringBuilder.Append(A_0[num]);
				num++;
			}
		}
		return stringBuilder.ToString();
	}

	private static bool MatchesAt(string A_0, int A_1, string A_2)
	{
		// Compares the whole of A_2 against A_0 starting at position A_1, through
		// StringCompareHelper.SegmentEquals.
		return StringCompareHelper.SegmentEquals(A_0, A_1, A_2, 0, A_2.Length);
	}

	public static string GetShortDatePattern()
	{
		// Read on every call from the thread's current culture, so a culture change between calls
		// changes the result.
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

	public static string GetBuiltInFormat(int A_0, int A_1)
	{
		int num = A_0;
		// Only the ids 14 and 22 give a pattern; any other id returns null, which callers must
		// handle.
		if (num == 14)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		}
		if (num == 22)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		}
		return null;
	}

	internal static string ToGeneralString(double A_0)
	{
		string result = "";
		// Width 10 for the scientific candidate and 11 for the fixed one; each candidate is parsed
		// back so its error against A_0 can be measured.
		string text = ToScientificString(A_0, 10);
		string text2 = ToFixedString(A_0, 11);
		double num = double.Parse(text, NumberFormatInfo.InvariantInfo);
		double num2 = double.Parse(text2, NumberFormatInfo.InvariantInfo);
		// Compares absolute values, so sign is ignored; a tie keeps the fixed text, since the
		// scientific text wins only when strictly closer.
		if (Math.Abs(Math.Abs(num) - Math.Abs(A_0)) < Math.Abs(Math.Abs(num2) - Math.Abs(A_0)))
		{
			result = text;
		}
		else
		{
			result = text2;
		}
		return result;
	}

	internal static string ToFixedString(double A_0, int A_1)
	{
		// The cast truncates toward zero, so -0.5 gives 0 and its text "0" loses the minus sign,
		// which the next step restores.
		long integerPart = (long)A_0;
		string text = integerPart.ToString(NumberFormatInfo.InvariantInfo);
		int decimals = 0;
		if (integerPart == 0L && A_0 < 0.0)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + text;
		}
		// One character is kept for the decimal point: for 123.456 with A_1 = 11, "123" leaves 11
		// - 1 - 3 = 7 decimals; an integer part of 10 or more digits leaves 0 decimals.
		if (text.Length < A_1 - 1)
		{
			decimals = A_1 - 1 - text.Length;
		}
		string result = A_0.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + decimals, NumberFormatInfo.InvariantInfo);
		int length = result.Length;
		if (decimals > 0)
		{
			// Trims trailing zeros, then a trailing '.' or ',', so formatted text "123.4560000"
			// becomes "123.456" and "5.0000000" becomes "5".
			for (int i = result.Length - 1; i >= 0; i--)
			{
				char c = result[i];
				if (c == '0')
				{
					length = i;
					continue;
				}
				if (c == '.' || c == ',')
				{
					length = i;
				}
				break;
			}
		}
		return result.Substring(0, length);
	}

	internal static string ToScientificString(double A_0, int A_1)
	{
		// Below width 7 the value is truncated to an int and formatted with the current culture,
		// since no provider is passed.
		if (A_1 < 7)
		{
			int integerValue = (int)A_0;
			return integerValue.ToString();
		}
		string format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		// Adds A_1 - 6 optional '#' digits between the two parts read from
		// RecordTableEnumerator.b; A_1 = 10 adds four.
		for (int i = 0; i < A_1 - 6; i++)
		{
			format = format + '#';
		}
		format += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		string text = A_0.ToString(format, NumberFormatInfo.InvariantInfo);
		// Zero is checked after formatting, so it returns its own fixed text and never reaches the
		// trimming below.
		if (A_0 == 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		}
		// Relies on the formatted text holding an uppercase 'E'; without one, the Substring calls
		// below would throw.
		int exponentIndex = text.IndexOf('E');
		int end = exponentIndex;
		// Trims trailing mantissa zeros and a bare separator while keeping the exponent, so
		// formatted text "1.2300E+005" would become "1.23E+005".
		for (int i = exponentIndex - 1; i >= 0; i--)
		{
			char c = text[i];
			if (c == '0')
			{
				end = i;
				continue;
			}
			if (c == '.' || c == ',')
			{
				end = i;
			}
			break;
		}
		return text.Substring(0, end) + text.Substring(exponentIndex);
	}

	internal static string FitScientificToWidth(int A_0, string A_1, int A_2, char A_3)
	{
		// Widths under 5 are handled apart: values at or above 1 in magnitude become A_0 copies of
		// one fixed string, and smaller values get fixed strings chosen by width and sign.
		if (A_0 < 5)
		{
			double value = double.Parse(A_1, NumberFormatInfo.InvariantInfo);
			if (Math.Abs(value) < 1.0)
			{
				if (A_0 >= 2)
				{
					if (!(value > 0.0))
					{
						return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
					}
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				}
				if (A_0 == 1)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				}
			}
			else
			{
				if (A_0 < 1)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				}
				A_1 = "";
				for (int i = 0; i < A_0; i++)
				{
					A_1 += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
				}
				return A_1;
			}
		}
		// Text that already fits is returned unchanged.
		if (A_1.Length <= A_0)
		{
			return A_1;
		}
		int exponentIndex = A_1.ToLower().IndexOf('e');
		int exponentLength = A_1.Length - exponentIndex;
		// Keeps A_0 - 1 - exponentLength decimals: for "1.23456E+005" with width 8, the exponent
		// "E+005" is 5 characters long, leaving 2 decimals, so the mantissa is 1.23. A negative
		// decimal count makes Math.Round throw ArgumentOutOfRangeException.
		double mantissa = Math.Round(double.Parse(A_1.Substring(0, exponentIndex), NumberFormatInfo.InvariantInfo), A_0 - 1 - exponentLength);
		string mantissaText;
		string exponentText;
		if (Math.Abs(mantissa) >= 10.0)
		{
			if (mantissa > 0.0)
			{
				mantissaText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			else
			{
				mantissaText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			// Rounding carried the mantissa up to 10, as 9.996 at 2 decimals does, so the exponent
			// is raised by one to keep the value the same.
			int exponent = int.Parse(A_1.Substring(exponentIndex + 1), NumberFormatInfo.InvariantInfo);
			exponent++;
			exponentText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + exponent.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), NumberFormatInfo.InvariantInfo);
		}
		else
		{
			mantissaText = mantissa.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), NumberFormatInfo.InvariantInfo);
			exponentText = A_1.Substring(exponentIndex);
		}
		return mantissaText + exponentText;
	}

	public static string RoundToLength(string A_0, int A_1)
	{
		double value = double.Parse(A_0, NumberFormatInfo.InvariantInfo);
		int pointIndex = A_0.IndexOf('.');
		// A point at index A_1 - 1 would leave it dangling as the last character, so only the
		// integer digits are kept: "123.456" at length 4 gives "123".
		if (pointIndex == A_1 - 1)
		{
			return A_0.Substring(0, pointIndex);
		}
		if (pointIndex < A_1)
		{
			// The decimals fill what remains after the point: "123.456" at length 6 gives 6 - 3 -
			// 1 = 2 decimals.
			int decimals = A_1 - pointIndex - 1;
			string format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + decimals;
			return value.ToString(format, NumberFormatInfo.InvariantInfo);
		}
		// An empty string signals that the integer part alone does not fit in A_1 characters.
		return "";
	}

	public static string FitToWidth(int A_0, string A_1, int A_2, char A_3)
	{
		if (A_1.Length <= A_0)
		{
			return A_1;
		}
		string text = RoundToLength(A_1, A_0);
		// Zeros are trimmed only when a point follows at least one leading character, so "12.50"
		// becomes "12.5" while integer text keeps its zeros.
		if (text.IndexOf('.') > 0)
		{
			text = text.TrimEnd(new char[1] { '0' });
		}
		if (text.Length != 0)
		{
			return text;
		}
		// When RoundToLength returned nothing, the field is filled with A_0 '#' characters, so
		// width 3 gives "###".
		for (int i = 0; i < A_0; i++)
		{
			text = text + '#';
		}
		return text;
	}

	public static int Compare(object[] A_0, object[] A_1)
	{
		return -1;
	}

	static NumberFormatter3()
	{
		// Runs once before the class is first used, so FormatPatterns is complete before
		// FormatWithPattern can read it.
		FormatPatterns = new string[11]
		{
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)
		};
	}
}
