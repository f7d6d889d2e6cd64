/*
 * Turns a spreadsheet date serial number into text with a stored format pattern, and reports
 * itself as a month token. Parsing matches input against one compiled regex, and the pattern in
 * fbo is upper-cased after the base step runs.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class DateFormatToken : FormatToken2
{
	private const string TwoDigitFormat = "00";
	private const int FullNameLength = 4;
	private const int ShortNameLength = 3;
	private const int AbbreviationLength = 3;
	private const string DefaultFormat = "00";

	private static readonly Regex TokenRegex = new Regex(CellsColor.b("", 7), RegexOptions.Compiled);

	public DateFormatToken()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		return __n5feceb66ffc86f38d952786c(TokenRegex, A_0, A_1);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, NumberFormatter3 A_3)
	{
		DateTime dateTime = DateTime.FromOADate(A_0);
		// DateTime.FromOADate reads the double as an OLE Automation date and throws
		// ArgumentException outside that range. The fixed text is put in front of fbo, and the
		// first character of the result is then cut off. A_0 is not changed.
		return dateTime.ToString(CellsColor.b("", 13) + fbo, A_2).Substring(1);
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType __n5feceb66ffc86f38d952786c()
	{
		return MellaRio.Core.FormatParser.FormatTokens.TokenType.Month;
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		base.__n4e07408562bedb8b60ce05c1();
		// Upper-casing turns .NET minute specifiers into month ones, so mm becomes MM, which
		// matches the Month token type.
		fbo = fbo.ToUpper();
	}
}
