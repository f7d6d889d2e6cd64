/*
 * Builds TokenEnumerator instances over a CSS value string, each set up with the token patterns
 * that one kind of value may contain. Each factory method creates the enumerator, passes every
 * allowed TokenPattern to zck in a fixed order and returns it, so the set and order of patterns is
 * all that differs between them.
 */
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssValueFactory
{
	/// <summary>
	/// The values 1, 2 and 4 are separate bits, so callers can combine kinds with |; for example
	/// Number | Auto is 5.
	/// </summary>
	internal enum NumberType
	{
		Number = 1,
		Percent,
		Auto = 4
	}

	public static TokenEnumerator CreateNumeric(string value, NumberType types)
	{
		TokenEnumerator enumerator = new TokenEnumerator(value);
		// Each flag is tested on its own, so types of 5 adds the plain number, the eight unit
		// patterns and KeywordAuto while skipping ValuePercent, and 0 adds no patterns.
		if ((types & NumberType.Number) == NumberType.Number)
		{
			enumerator.zck(TokenPattern.ForType(TokenType.Number));
			enumerator.zck(TokenPattern.ForType(TokenType.ValueEms));
			enumerator.zck(TokenPattern.ForType(TokenType.ValueExs));
			enumerator.zck(TokenPattern.ForType(TokenType.ValuePx));
			enumerator.zck(TokenPattern.ForType(TokenType.ValueCm));
			enumerator.zck(TokenPattern.ForType(TokenType.ValueMm));
			enumerator.zck(TokenPattern.ForType(TokenType.ValueIn));
			enumerator.zck(TokenPattern.ForType(TokenType.ValuePt));
			enumerator.zck(TokenPattern.ForType(TokenType.ValuePc));
		}
		if ((types & NumberType.Percent) == NumberType.Percent)
		{
			enumerator.zck(TokenPattern.ForType(TokenType.ValuePercent));
		}
		if ((types & NumberType.Auto) == NumberType.Auto)
		{
			enumerator.zck(TokenPattern.ForType(TokenType.KeywordAuto));
		}
		return enumerator;
	}

	public static TokenEnumerator CreateString(string value)
	{
		TokenEnumerator enumerator = new TokenEnumerator(value);
		enumerator.zck(TokenPattern.ForType(TokenType.String));
		return enumerator;
	}

	public static TokenEnumerator CreateIdent(string value)
	{
		TokenEnumerator enumerator = new TokenEnumerator(value);
		// The identifier pattern is built from its own regex instead of ForType, and whitespace,
		// plus, minus and integer patterns are accepted beside it.
		enumerator.zck(new TokenPattern(TokenType.Ident, new Regex(PdfNamedAction.b("", 17))));
		enumerator.zck(TokenPattern.ForType(TokenType.S));
		enumerator.zck(TokenPattern.ForType(TokenType.Plus));
		enumerator.zck(TokenPattern.ForType(TokenType.Minus));
		enumerator.zck(TokenPattern.ForType(TokenType.Integer));
		return enumerator;
	}

	public static TokenEnumerator CreateTokens(string value, params TokenType[] types)
	{
		TokenEnumerator enumerator = new TokenEnumerator(value);
		// Patterns are passed in the order given; an empty array yields an enumerator with no
		// patterns.
		foreach (TokenType type in types)
		{
			enumerator.zck(TokenPattern.ForType(type));
		}
		return enumerator;
	}
}
