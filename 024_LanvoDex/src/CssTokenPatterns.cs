/*
 * Builds TokenEnumerator collections of TokenPattern entries that list which tokens a CSS value
 * may consist of. Each factory labels a new enumerator with the given description and adds
 * patterns to it, and CreateNumeric chooses its patterns from NumberType bit flags.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Provides helper methods to cover parts of CSS parser
/// </summary>
internal static class CssTokenPatterns
{
	public static TokenEnumerator CreateNumeric(string description, NumberType type)
	{
		TokenEnumerator col = new TokenEnumerator(description);

		// Each flag is tested on its own, so Number | Percent adds the nine number and unit
		// patterns and then the percent pattern, ten in all, while a type of zero returns an empty
		// enumerator.
		if ((type & NumberType.Number) == NumberType.Number)
		{
			col.Add(TokenPattern.ForType(TokenType.Number));
			col.Add(TokenPattern.ForType(TokenType.ValueEms));
			col.Add(TokenPattern.ForType(TokenType.ValueExs));
			col.Add(TokenPattern.ForType(TokenType.ValuePx));
			col.Add(TokenPattern.ForType(TokenType.ValueCm));
			col.Add(TokenPattern.ForType(TokenType.ValueMm));
			col.Add(TokenPattern.ForType(TokenType.ValueIn));
			col.Add(TokenPattern.ForType(TokenType.ValuePt));
			col.Add(TokenPattern.ForType(TokenType.ValuePc));
		}
		if ((type & NumberType.Percent) == NumberType.Percent)
		{
			col.Add(TokenPattern.ForType(TokenType.ValuePercent));
		}
		if ((type & NumberType.Auto) == NumberType.Auto)
		{
			col.Add(TokenPattern.ForType(TokenType.KeywordAuto));
		}
		return col;
	}

	public static TokenEnumerator CreateString(string description)
	{
		TokenEnumerator col = new TokenEnumerator(description);
		col.Add(TokenPattern.ForType(TokenType.String));
		return col;
	}

	public static TokenEnumerator CreateIdentifier(string description)
	{
		TokenEnumerator col = new TokenEnumerator(description);
		// Only the identifier pattern carries a regex, built by joining the description text into
		// the expression.
		col.Add(new TokenPattern(TokenType.Ident, new Regex(@"(?>|    )" + description + @"")));
		col.Add(TokenPattern.ForType(TokenType.S));
		col.Add(TokenPattern.ForType(TokenType.Plus));
		col.Add(TokenPattern.ForType(TokenType.Minus));
		col.Add(TokenPattern.ForType(TokenType.Integer));
		return col;
	}

	public static TokenEnumerator CreateSequence(string description, params TokenType[] types)
	{
		TokenEnumerator col = new TokenEnumerator(description);

		// Patterns are added in the order the types are passed, and with no types the enumerator
		// stays empty.
		foreach(TokenType type in types)
		{
			col.Add(TokenPattern.ForType(type));
		}
		return col;
	}

	/// <summary>
	/// The values are separate bits, so callers can combine them with the | operator.
	/// </summary>
	internal enum NumberType 
	{
		Number = 0x01, // Numbers + units
		Percent = 0x02, // Percentages
		Auto = 0x04  // The keyword 'auto'
	}
}
