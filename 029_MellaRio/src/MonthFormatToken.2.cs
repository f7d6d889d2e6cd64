/*
 * Formats the month part of a number format. Parse matches the month pattern at the given index.
 * FormatNumber clamps the serial number to the range DateTime supports, converts it to a date and
 * renders it using the token text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.License;
using MellaRio.Core.FormatParser.FormatTokens;

internal class MonthFormatToken : FormatPartBase
{
	private const string ShortFormat = @"00";
	private const int FullNameLength = 4;
	private const int ShortNameLength = 3;
	private const int AbbreviationLength = 3;
	private const string LongFormat = @"00";
	private static readonly Regex MonthRegex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\xD", 10), RegexOptions.Compiled);

	public MonthFormatToken()
	{ }

	public override int Parse(string value, int index)
	{
		return FormatString(MonthRegex, value, index);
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
			return TokenType.Month;
		}
	}

	private string FormatDate(double value, CultureInfo culture)
	{
		DateTime date = DateTime.Now;
		// FromOADate throws outside this range, so out-of-range serials become MaxValue or
		// MinValue instead.
		if (value > 2958465.99999999)
			date = DateTime.MaxValue;
		else if (value < (-657435))
			date = DateTime.MinValue;
		else
			date = DateTime.FromOADate(value);
		return date.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + FormatText,
			culture).Substring(1);
	}

	protected override void OnFormatChanged()
	{
		base.OnFormatChanged();

		// .NET date format strings read uppercase M as month and lowercase m as minutes, so the
		// text is uppercased before it is used in FormatDate.
		FormatText = FormatText.ToUpper();
	}
}
