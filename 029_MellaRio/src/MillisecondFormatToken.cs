/*
 * Formats the millisecond part of an OLE Automation date as a number-format token, scaling the
 * milliseconds to the number of places in fbo.
 */
using MellaRio.Core.Converter.Spreadsheet;

internal class MillisecondFormatToken : FormatToken2
{
	private const string DefaultPattern = "000";

	private const string DecimalSeparator = ".";

	private static readonly int MaxDigits;

	public MillisecondFormatToken()
	{
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool showHiddenSymbols, System.Globalization.CultureInfo culture, NumberFormatter3 formatter)
	{
		System.DateTime dateTime = System.DateTime.FromOADate(value);
		int milliseconds = dateTime.Millisecond;
		int length = fbo.Length;
		string format = string.Empty;
		string suffix = string.Empty;
		if (length < MaxDigits)
		{
			int shift = MaxDigits - length;
			// A shorter pattern drops trailing digits with half-away-from-zero rounding. If fbo is
			// one place short of MaxDigits, 456 ms becomes 45.6 and rounds to 46.
			milliseconds = (int)NumberFormatter3.RoundHalfAwayFromZero(milliseconds / System.Math.Pow(10.0, shift));
			format = fbo.Substring(1, length - 1);
		}
		else
		{
			format = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
			// A longer pattern keeps the full milliseconds, and the characters of fbo past
			// MaxDigits are appended unchanged.
			suffix = fbo.Substring(MaxDigits);
		}
		return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19) + milliseconds.ToString(format) + suffix;
	}

	public override string __n5feceb66ffc86f38d952786c(string value, bool showHiddenSymbols)
	{
		// Text values produce no output for this token.
		return string.Empty;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType __n5feceb66ffc86f38d952786c()
	{
		return MellaRio.Core.FormatParser.FormatTokens.TokenType.MilliSecond;
	}

	static MillisecondFormatToken()
	{
		MaxDigits = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2).Length;
	}
}
