/*
 * Recognises runs of d, t, g, f or slash in a format code and renders a numeric value as a date
 * through them. Match stores the lower-cased run it consumed, and Convert reuses that run, so
 * Match must run first.
 */
#region Usings
using System;
using System.Globalization;

#endregion
internal class DateFormatRule : FormatToken2
{

	#region Fields
	private static readonly System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("d+|t+|g+|f+|/+", System.Text.RegularExpressions.RegexOptions.Compiled);

	private string lastMatch;
	#endregion

	#region Methods
	public override int Match(string text, int offset)
	{
		int first = FirstMatch(regex, text, offset);
		// An unchanged offset means no run matched, so the previously stored run is kept.
		if (first != offset)
		{
			lastMatch = this.matchedValue.ToLower();
		}
		return first;
	}

	public override string Convert(ref double rValue, bool hasColorToken, CultureInfo ci, NumberFormatter3 hideCalculator)
	{
		DateTime dateTime = DateTime.FromOADate(rValue);
		return dateTime.ToString(DefValue + lastMatch, ci).Substring(1);
	}

	public override string Convert(string value, bool bTruncate)
	{
		return String.Empty;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TypeOf
	{
		get { return MellaRio.Core.FormatParser.FormatTokens.TokenType.Day; }
	}
	#endregion
}
