/*
 * Formats elapsed-minute tokens written as one to seven "m" characters inside brackets. Parse
 * matches that pattern at the index, and ApplyFormat turns a day-based value into whole minutes.
 */
using System;
using MellaRio;
using MellaRio.Core.FormatParser.FormatTokens;
using System.Text.RegularExpressions;
using System.Globalization;
using MellaRio.Core.FormatParser;

internal class MinuteFormatter: FormatPart
{
	#region Const

	private static readonly Regex s_regexp = new Regex(@"\[m{1,7}\]", RegexOptions.Compiled);

	#endregion 

	#region Methods

	public override int Parse(string format, int index)
	{
		return Match(s_regexp, format, index);
	}
	
	public override string ApplyFormat(ref double value, bool showHiddenNames, CultureInfo culture, NumberFormat2 fractionSettings)
	{
		// The value counts days, so multiplying by 1440 minutes per day and truncating toward zero
		// gives, for example, 0.5 → 720 and 1.25 → 1800.
		double minutes = value * 1440;
		return ((int)minutes).ToString();
	}
     

	public override string ApplyFormat( string value, bool showHiddenNames)
	{
		// String input has no minute count, so it renders as empty.
		return String.Empty;
	}

	#endregion

	#region Properties

	internal override TokenType TokenType
	{
		get { return TokenType.MinuteTotal; }
	}

	#endregion
}
