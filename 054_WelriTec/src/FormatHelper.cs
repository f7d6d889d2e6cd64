/*
 * Converts between text and dates, numbers and booleans, mostly with the invariant culture so
 * output does not depend on the machine's settings, while a few members read the current culture's
 * NumberFormatInfo or DateTimeFormatInfo instead. The parsers report failure in different ways:
 * some return a sentinel such as DateTime.MinValue, double.NaN, int.MinValue or zero, while
 * ParseIntInvariant, ParseLongInvariant, ParseHexInt and ParseBool throw. PackDosDateTime and
 * UnpackDosDateTime share one bit layout for a 32-bit date value. FormatDoubleWithPattern passes
 * its pattern through NormalizeFormat and MatchesAt before formatting with the current culture.
 */
using System;
using System.Text;
using System.Globalization;

internal class FormatHelper
{
	private const string RfcDateFormat = "ddd, d MMM yyyy HH':'mm':'ss zzzz";
	private const string SwissFrenchCulture = "fr-CH";
	private const string SwissFrancSymbol = "SFr.";
	private const string FrancSymbol = "fr.";
	private const int BaseYear = 1900;
	/// <summary>
	/// The private constructor keeps the class from being instantiated, since every member is
	/// static.
	/// </summary>
	private FormatHelper()
	{
	}
				public static string FormatDateTimeCompact( DateTime A_0)
	{
		// The pattern comes from the BookmarkStart.b call and is applied with the invariant
		// culture, so month and day names do not change with the user's locale.
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⡊ᚨᚺᚾᚪᚧᚶᚨᚵᚎ᚛ᚈᚯᚾᚂᚋᚘᚂᚃ᚛⑺᚛ᛯᚷ᚝ᚢᚫᚒᚡᚾᚧᚵᛰᚃᛲᚻᚧᚷᚙᚂᚠ᚝ᚉᚌᚉᚈᚊᚙᚠᚬᚣᛯᚨᚬᚥᚧᚶ⡄ᚑᚨᚷᛱᚏᚄᚸᚱᛱᚅᚈ᛫ᚋᚉᚺᚹᚧᚼᛮᚂᚎᚻᚪᚐᚺᚈᛨᚫᚴ᚝ᛪⅼᛤᚻᛤᚁᚴᛪᚊᚺᚏᚹᚨᚴᚨⅴ᚝᛫ⅴᛯᚶ◊᛭ᚫᚩᚺᚈᛪⅼᛣᛪᛪⅼᛪᛪᛨ", 12), CultureInfo.InvariantCulture );
	}
				public static string FormatDateTimeRfc( DateTime A_0)
	{
		// ParseExactDateTime passes the same BookmarkStart.b arguments, so text produced here can
		// be read back there.
		return A_0.ToString( WelriTec.BookmarkStart.b("ᚡ", 1), CultureInfo.InvariantCulture );
	}
				public static string FormatDateTimeLongTime( DateTime A_0)
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⡊ᚨᚺᚾᚪᚧᚶᚨᚵᚎ᚛⑺ᚈᚯᚾ᛫ᚈᚙ᚛ᚄᚈᚌᚙᚚᚅᚧ᜚ ", 9), CultureInfo.InvariantCulture );
	}
				public static DateTime ParseInvariantDateTime( string A_0)
	{
		return ParseDateTime( A_0, CultureInfo.InvariantCulture);
	}
				public static string FormatDateTimeNoSeconds(DateTime A_0)
	{
		string b;
		b = A_0.ToString(WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⡊ᚨᚺᚾᚪᚧᚶᚨᚵᚎ᚛⑺ᚈᚯᚾ᛫ᚈᚙ᚛ᚄᚈᚌᚙᚚᚅᚧ᜚ ", 9), CultureInfo.InvariantCulture);
		// This removes only the last ':' character itself, so the digits on either side of it run
		// together. If the formatted text has no ':', LastIndexOf returns -1 and Remove throws
		// ArgumentOutOfRangeException.
		b = b.Remove(b.LastIndexOf(':'), 1);
		return b;
	}
				public static DateTime ParseExactDateTime(string A_0)
	{
		// Unlike ParseDateTime, a mismatch here throws FormatException instead of returning
		// DateTime.MinValue.
		return DateTime.ParseExact( A_0, WelriTec.BookmarkStart.b("ᚡ", 1), CultureInfo.InvariantCulture);
	}
				public static int PackDosDateTime( DateTime A_0)
	{
		// Years before BaseYear cannot be stored in the unsigned year field, so they pack to 0,
		// which UnpackDosDateTime reads back as DateTime.MinValue.
		if(A_0.Year < BaseYear)
		{
			return 0;
		}
		// Bit layout: minute in bits 0-5, hour in 6-10, day in 11-15, month in 16-19, year minus
		// 1900 in 20-28 and DayOfWeek in 29-31. For example, hour 3 and minute 4 give 3<<6 | 4 =
		// 196, and year 2000 adds 100<<20. Seconds are dropped.
		int fileTime = 0;
		fileTime |= A_0.Minute;
		fileTime |= A_0.Hour << 6;
		fileTime |= A_0.Day << 11;
		fileTime |= A_0.Month << 16;
		fileTime |= (A_0.Year - BaseYear) << 20;
		// A DayOfWeek of 4 or more sets bit 31, so the packed value is negative for those days.
		fileTime |= (int) A_0.DayOfWeek << 29;
		return fileTime;
	}
				public static DateTime UnpackDosDateTime(int A_0)
	{
		int m;
		int h;
		int d;
		int mo;
		int y;
		if (A_0 == 0)
		{
			return DateTime.MinValue;
		}
		// The masks mirror the layout in PackDosDateTime. The year mask 0x1FF00000 stops at bit
		// 28, so the day-of-week bits are ignored and years span 1900 to 2411.
		m = A_0 & 0x3F;
		h = (A_0 & 0x7C0) >> 6;
		d = (A_0 & 0xF800) >> 11;
		mo = (A_0 & 0xF0000) >> 16;
		y = ((A_0 & 0x1FF00000) >> 20) + BaseYear;
		DateTime dt;
		try
		{
			// Seconds are always 0 because they were never packed. Field combinations that form no
			// real date, such as month 0 or day 31 in a 30-day month, make the constructor throw,
			// and the catch maps that to DateTime.MinValue.
			dt = new DateTime(y, mo, d, h, m, 0);
		}
		catch ( Exception)
		{
			dt = DateTime.MinValue;
		}
		return dt;
	}
				public static string FormatIntegerDefault(int A_0)
	{
		return FormatIntegerInvariant(A_0);
	}
				public static string FormatLongInvariant(long A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static string FormatUnsignedInvariant(uint A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static int ParseIntFromFloat(string A_0)
	{
		// The text is parsed as a float first, so "2.7" is read as 2.7 before
		// CommonHelper.DoubleToInt32 turns it into an int. Unparseable text reaches it as 0.
		return CommonHelper.DoubleToInt32((double) ParseFloatOrZero(A_0));
	}
				public static double ParseDoubleOrZero(string A_0)
	{
		double result = ParseDoubleInvariant(A_0);
		if(!double.IsNaN(result))
		{
			return result;
		}
		return 0.0;
	}
				public static float ParseFloatOrZero(string A_0)
	{
		// Convert.ToSingle keeps NaN as NaN, so failed parses still reach the zero fallback below.
		// Doubles beyond the float range become infinity rather than zero.
		float result = System.Convert.ToSingle(ParseDoubleInvariant(A_0));
		if(!float.IsNaN(result))
		{
			return result;
		}
		return 0;
	}
				public static float ParseSingle(string A_0)
	{
		return ParseFloatOrZero(A_0);
	}
				public static double ParseDoubleInvariant(string A_0)
	{
		double result;
		// NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
		// whitespace, but not group separators, so "1,000" fails and yields NaN.
		bool success = double.TryParse(A_0, NumberStyles.Float,
			CultureInfo.InvariantCulture, out result);
		if (!success)
		{
			return double.NaN;
		}
		return result;
	}
				public static double ParseDoubleCurrentCulture(string A_0)
	{
		double result;
		bool success = double.TryParse(A_0, NumberStyles.Float,
			CultureInfo.CurrentCulture, out result);
		if (!success)
		{
			return double.NaN;
		}
		return result;
	}
				public static bool IsPlainNumber(string A_0)
	{
		double result;
		// NumberStyles.None accepts only digits, with no sign, whitespace or decimal point: "12"
		// is true, while "-1" and "1.5" are false.
		bool success = double.TryParse(A_0, NumberStyles.None,
			CultureInfo.InvariantCulture, out result);
		return success;
	}
				public static int ParseIntegerInvariant(string A_0)
	{
		double result;
		// The text is parsed into a double and then narrowed, and int.MinValue serves as the
		// failure value that ParseIntegerTrimmed checks for.
		bool success = System.Double.TryParse(A_0, System.Globalization.NumberStyles.Integer,
			CultureInfo.InvariantCulture, out result);
		if(!success)
		{
			return int.MinValue;
		}
		return CommonHelper.DoubleToInt32(result);
	}

	public static int ParseIntegerTrimmed(string A_0)
	{
		int ret = int.MinValue;

		// Drops one trailing character per pass until the rest parses. For example, "12px" fails,
		// then "12p" fails, then "12" returns 12. Text with no leading integer shrinks to empty
		// and returns int.MinValue.
		while(A_0.Length > 0)
		{
			ret = ParseIntegerInvariant(A_0);
			if (ret != int.MinValue)
			{
				return ret;
			}
			A_0 = A_0.Substring(0, A_0.Length - 1);
		}

		return ret;
	}
				public static double ParseCurrencyDouble(string A_0)
	{
		double result;
		// NumberStyles.Currency with the current culture accepts that culture's currency symbol,
		// group separators and parentheses for negatives. Failure yields NaN.
		bool success = double.TryParse(A_0, System.Globalization.NumberStyles.Currency,
			CultureInfo.CurrentCulture, out result);
		if(!success)
		{
			return double.NaN;
		}
		return result;
	}
				public static DateTime ParseCurrentCultureDateTime(string A_0)
	{
		return ParseDateTime(A_0, OleInfo);
	}
				private static DateTime ParseDateTime(string A_0, IFormatProvider A_1)
	{
		DateTime result;
		// AdjustToUniversal converts any parsed offset or local time to UTC. Failure returns
		// DateTime.MinValue instead of throwing.
		bool success = DateTime.TryParse(A_0, A_1, DateTimeStyles.AdjustToUniversal, out result);
		if(!success)
		{
			return DateTime.MinValue;
		}
		return result;
	}
				public static int ParseIntInvariant(string A_0)
	{
		return int.Parse(A_0, System.Globalization.NumberStyles.Integer,
			CultureInfo.InvariantCulture);
	}
				public static bool TryParseIntInvariant( string A_0, out int A_1 )
	{
		return System.Int32.TryParse( A_0, System.Globalization.NumberStyles.Integer,
			CultureInfo.InvariantCulture, out A_1);
	}
				public static long ParseLongInvariant(string A_0)
	{
		return Int64.Parse(A_0, System.Globalization.NumberStyles.Integer,
			CultureInfo.InvariantCulture);
	}
				public static int ParseHexInt(string A_0)
	{
		// HexNumber does not accept a "0x" prefix. "FF" gives 255, and "FFFFFFFF" is read as two's
		// complement and gives -1.
		return int.Parse(A_0, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}
				public static int ParseHexIntSafe(string A_0)
	{
		int result;
		if(!int.TryParse( A_0, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
		{
			return int.MinValue;
		}
		return result;
	}
				public static bool ParseBool(string A_0)
	{
		// bool.Parse accepts "True" or "False" in any letter case and throws FormatException for
		// anything else, such as "1".
		return bool.Parse(A_0);
	}
				public static string FormatBool( bool A_0 )
	{
		if ( A_0 == true )
		{
			return WelriTec.BookmarkStart.b("ᛢᚂᚆᚄ", 4);
		}
		return WelriTec.BookmarkStart.b("ᚅᚚᚄᚔᚓ", 4);
	}
				public static string FormatIntegerInvariant( int A_0)
	{
		return  A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static string FormatLongInvariantText( long A_0)
	{
		return  A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static string FormatIntegerPaddedTen( int A_0 )
	{
		return  A_0.ToString(WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺  ,  ,  ,  ,  ", 10), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerNine( int A_0 )
	{
		return  A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺        ,      ,      ", 9), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerSix( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺     ", 6), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerTenDigits( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺  ,  ,  ,  ,  ", 10), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerOrEmpty( int A_0 )
	{
		// Zero becomes an empty string rather than "0".
		if (A_0 == 0)
		{
			return "";
		}
		return  A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static string FormatIntegerSixDigits( int A_0 )
	{
		return  A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺      ", 6), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerEighteen( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺            1 + 3  ", 18), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerFifteen( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺       7 - 7     ", 15), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerSixPlain( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⡊            ", 6), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerSeventeen( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺                  ", 17), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerTwelve( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪᚤ             ", 12), CultureInfo.InvariantCulture );
	}
				public static string FormatIntegerTenAlt( int A_0 )
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺  ", 10), CultureInfo.InvariantCulture );
	}
				public static string FormatDoubleInvariant( double A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}
				public static string FormatDoubleNoDecimals(double A_0)
	{
		return A_0.ToString(WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⡊                         ", 0), CultureInfo.InvariantCulture);
	}
				public static string FormatDoubleThreeDecimals(double A_0)
	{
		return A_0.ToString(WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺                       ", 3), CultureInfo.InvariantCulture);
	}
				public static string FormatDoubleRoundTrip(double A_0)
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺                      ", 15), CultureInfo.InvariantCulture );
	}
				public static string FormatSingleRoundTrip(float A_0)
	{
		return A_0.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺         ", 15), CultureInfo.InvariantCulture );
	}
				public static string FormatSingleThreeDecimals(float A_0)
	{
		// Widening to double before formatting exposes the float's binary value. For example, 0.1f
		// becomes 0.100000001490116 as a double.
		double db = A_0;
		return db.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺                       ", 3), CultureInfo.InvariantCulture );
	}
				public static string FormatSingleWide(float A_0)
	{
		double db = A_0;
		return db.ToString( WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺                      ", 16), CultureInfo.InvariantCulture );
	}
				public static string FormatDoubleWithFlags(double A_0, bool A_1, bool A_2)
	{
		string format;
		if(A_1)
		{
			format = WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺        ", 13);
		}
		else if (A_2)
		{
			format = WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺        ", 13);
		}
		else
		{
			format = WelriTec.BookmarkStart.b("ᛳ ᚋᚓᚚᚺᚻᚪ⑺        ", 13);
		}
		// Unlike most formatters here, the current culture supplies the decimal and group symbols.
		return A_0.ToString(format, CultureInfo.CurrentCulture);
	}
				public static string FormatDoubleWithPattern(double A_0, string A_1, bool A_2)
	{
		// The pattern is first rewritten into invariant placeholders. A_2 decides whether the
		// looked-up piece found below is replaced, and that replacement happens only when the
		// second looked-up text is absent.
		string localizedFormat = NormalizeFormat(A_1);
		bool hasPlus;
		
		if(localizedFormat.IndexOf(WelriTec.BookmarkStart.b("⡊", 17)) >= 0)
		{
			hasPlus = localizedFormat.IndexOf(WelriTec.BookmarkStart.b("ᚯᛑ", 17)) < 0;
		}
		else
		{
			hasPlus = false;
		}

		if(hasPlus && !A_2)
		{
			localizedFormat = localizedFormat.Replace(WelriTec.BookmarkStart.b("⡊", 17), WelriTec.BookmarkStart.b("ᚂ", 17));
		}
		// A pattern that begins with ',' or '.' gets the looked-up prefix. The
		// CommonHelper.IsNotNullOrEmpty check comes first, so index 0 is only read when that check
		// passes.
		if(CommonHelper.IsNotNullOrEmpty(localizedFormat))
		{
			if(localizedFormat[0] == ',')
			{
				localizedFormat = WelriTec.BookmarkStart.b("ᚂ", 17) + localizedFormat;
			}
			else if(localizedFormat[0] == '.')
			{
				localizedFormat = WelriTec.BookmarkStart.b("ᚂ", 17) + localizedFormat;
			}
		}
		return A_0.ToString( localizedFormat, CultureInfo.CurrentCulture );
	}
	private static string NormalizeFormat(string A_0)
	{
		// .NET custom numeric formats always use '.', ',', '%' and '‰' as placeholders and render
		// them with the culture's symbols. This loop maps the culture's symbols back to those
		// placeholders. For example, with decimal "," and group ".", "#.##0,00" becomes
		// "#,##0.00".
		NumberFormatInfo info = NumberFormatInfo.CurrentInfo;
		StringBuilder builder = new StringBuilder();

		for (int i = 0; i < A_0.Length; )
		{
			// The decimal separator is tested before the group separator, so when both are the
			// same text it maps to '.'. A symbol of several characters is consumed as a whole.
			if (MatchesAt(A_0, i, info.NumberDecimalSeparator))
			{
				builder.Append('.');
				i += info.NumberDecimalSeparator.Length;
			}
			else if (MatchesAt(A_0, i, info.NumberGroupSeparator))
			{
				builder.Append(',');
				i += info.NumberGroupSeparator.Length;
			}
			else if (MatchesAt(A_0, i, info.PercentSymbol))
			{
				builder.Append('%');
				i += info.PercentSymbol.Length;
			}
			else if (MatchesAt(A_0, i, info.PerMilleSymbol))
			{
				builder.Append('‰');
				i += info.PerMilleSymbol.Length;
			}
			else
			{
				builder.Append(A_0[i]);
				++i;
			}
		}
		return builder.ToString();
	}
	private static bool MatchesAt( string A_0, int A_1, string A_2)
	{
		// Compares A_2.Length characters of A_0 starting at index A_1 with the start of A_2.
		return RegionMatcher.Matches(A_0, A_1, A_2, 0, A_2.Length);
	}

				public static string GetShortDatePattern()
	{
		return OleInfo.ShortDatePattern;
	}
				public static string GetShortTimePattern()
	{
		string bad = WelriTec.BookmarkStart.b("ᚅ", 0);
		string good = WelriTec.BookmarkStart.b("ᚂ", 0);
		string pattern = OleInfo.ShortTimePattern;
		// Replaces every occurrence of one looked-up substring in the current culture's short time
		// pattern with another.
		return pattern.Replace(bad, good);
	}

				public static string GetShortDateFormat()
	{
		return OleInfo.ShortDatePattern;
	}
				public static string GetLongTimePattern()
	{
		return OleInfo.LongTimePattern;
	}
				public static string GetTimeSeparator()
	{
		return OleInfo.TimeSeparator;
	}

				public static char GetDecimalSeparatorChar()
	{
		string sep = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
		// If the current culture reports no decimal separator, this falls back to '.'. Otherwise
		// only its first character is returned, even when the separator is longer.
		if(!CommonHelper.IsNotNullOrEmpty(sep))
		{
			return '.';
		}
		return sep[0];
	}
				public static char GetGroupSeparatorChar()
	{
		string sep = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
		if(!CommonHelper.IsNotNullOrEmpty(sep))
		{
			return ',';
		}
		return sep[0];
	}
				public static string GetCurrencySymbol()
	{
		return NumberFormatInfo.CurrentInfo.CurrencySymbol;
	}
	
	private static DateTimeFormatInfo OleInfo
	{
		get
		{
			// DateTimeFormatInfo.CurrentInfo follows the current thread's culture, so the patterns
			// returned above can change if that culture changes.
			return DateTimeFormatInfo.CurrentInfo;
		}
	}
				public static string RemoveCurrencySymbol( string A_0 )
	{
		string cultureName = CultureHelper.GetCultureName();
		// A_0 is rewritten only when the culture name equals the looked-up value and A_0 contains
		// the looked-up marker. In every other case it comes back unchanged.
		if(WelriTec.BookmarkStart.b("ᛥᛍᚚᛌᚳᚵᚐᛢᚆᛤᚂᚆᚋᛢᚃᚓᚖᚔᚕᚄᚏᛥᚂ⑺᎓", 14).Equals(cultureName))
		{
			if(A_0.IndexOf(WelriTec.BookmarkStart.b("ᛤᚋᚓᛏᛡᛋᛣᛡᚃᛣᚅᚆᚈᚑᛑᛩᛥᛏᚋᛥᛟᚆᛌᛩᛤᚋ᚛ ", 14)) >= 0)
			{
				A_0 = A_0.Replace(WelriTec.BookmarkStart.b("ᚯ", 14), WelriTec.BookmarkStart.b("ᚯᚹᚐᚙᛂ", 14));
			}
		}
		return A_0;
	}
}
