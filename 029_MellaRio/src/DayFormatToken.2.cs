/*
 * Formats the day part of a number format. Parse matches the day pattern at the given index and
 * keeps the matched text in lower case. FormatNumber turns the serial number into a date and
 * renders it with that text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.License;
using System.Runtime.CompilerServices;
using MellaRio.Core.FormatParser.FormatTokens;

internal class DayFormatToken : FormatPartBase
{
	private static readonly Regex DayRegex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x9", 19), RegexOptions.Compiled);
	private string dayFormat;

	public DayFormatToken()
	{ }

	public override int Parse(string value, int index)
	{
		int result = FormatString(DayRegex, value, index);
		// When nothing matches, index comes back unchanged and dayFormat keeps its previous value.
		if (result != index)
			dayFormat = FormatText.ToLower();
		return result;
	}

	public override string FormatNumber(ref double value, bool bShowApproxTime,
		CultureInfo culture,
		FormatOptions2 group)
	{
		return FormatDate(value, culture);
	}

	public override string Text(string value, bool isRowEnd)
	{
		return string.Empty;
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.Day;
		}
	}

	private string FormatDate(double value, CultureInfo culture)
	{
		DateTime date = DateTime.Now;
		// Serials outside the range DateTime.FromOADate accepts are clamped to MaxValue or
		// MinValue, because FromOADate would throw on them.
		if (value > 2958465.99999999)
			date = DateTime.MaxValue;
		else if (value < (-657435))
			date = DateTime.MinValue;
		else
			date = DateTime.FromOADate(value);

		return date.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + dayFormat, culture).Substring(1);
	}
}
