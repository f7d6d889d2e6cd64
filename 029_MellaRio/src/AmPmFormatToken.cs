/*
 * Handles the "tt" AM/PM element of date-time formats. Parse takes the token from format text, the
 * double overload of ApplyFormat turns an OLE Automation date into the culture's AM or PM
 * designator, and Replace rewrites "AM/PM" to "tt" when the current culture's short time pattern
 * uses "tt".
 */
using System;
using System.Globalization;
using System.Threading;
using MellaRio.Core.FormatParser.FormatTokens;

internal class AmPmFormatToken : FormatPartBase
{
	private const string AmToken = "tt";

	private const string AmPmToken = "AM/PM";

	private const int NoonHour = 12;

	private const string AM = "AM";

	private const string PM = "PM";

	private static readonly int PmLength = "tt".Length;

	/// <summary>
	/// On a case-insensitive "tt" match at startIndex, records the token and returns the index just
	/// past it; otherwise returns startIndex unchanged.
	/// </summary>
	public override int Parse(string text, int startIndex)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		int num = text.Length;
		if (num == 0)
		{
			throw new ArgumentException("Text cannot be empty.", "text");
		}
		if (startIndex < 0 || startIndex > num - 1)
		{
			throw new ArgumentOutOfRangeException("startIndex", "startIndex");
		}
		if (string.Compare(text, startIndex, "tt", 0, PmLength, StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			FormatText = AmToken;
			startIndex += PmLength;
		}
		return startIndex;
	}

	public override string ApplyFormat(ref double value, bool is24Hour, CultureInfo culture, FormatOptions2 provider)
	{
		// Clamps values outside the range DateTime.FromOADate accepts so that it does not throw.
		DateTime dateTime;
		if (value > 2958465.999999942)
		{
			dateTime = DateTime.MaxValue;
		}
		else if (value < -657435.0)
		{
			dateTime = DateTime.MinValue;
		}
		else
		{
			dateTime = DateTime.FromOADate(value);
		}
		// Hours 12 to 23 give PM: 0.5 (noon) and 0.75 (18:00) yield PM, while 0.25 (06:00) yields
		// AM.
		int num = dateTime.Hour;
		if (num >= NoonHour)
		{
			return culture.DateTimeFormat.PMDesignator;
		}
		return culture.DateTimeFormat.AMDesignator;
	}

	public override string ApplyFormat(string numberFormat, bool is24Hour)
	{
		throw new NotSupportedException();
	}

	internal static string Replace(string format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(format);
		}
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		int startIndex = new LeadingScanner().FindEndTextPosition(format, 0);
		int index = new MinuteFormatPart().Parse(format, startIndex);
		int val = new NumberFormatPart12().FindEndTextPosition(format, index);
		// Each scanner starts where the previous one stopped; if all three stop at position 0, the
		// format is returned unchanged.
		bool flag = startIndex != 0 || index != 0 || val != 0;
		if (!flag)
		{
			return format;
		}
		if (!format.Contains(AmPmToken))
		{
			return format;
		}
		// For example, "h:mm AM/PM" becomes "h:mm tt" only when the short time pattern contains
		// "tt".
		if (!currentCulture.DateTimeFormat.ShortTimePattern.Contains(AmToken))
		{
			return format;
		}
		return format.Replace(AmPmToken, AmToken);
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.AmPm;
		}
	}
}
