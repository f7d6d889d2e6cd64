/*
 * Converts the TextDecoration enum to CSS text and back. Format maps each enum member to a string
 * obtained from PdfNamedAction.GetString. TryParseToken maps the current token's type from a
 * TokenReader to a member. TryParse lowercases a string and compares it in turn against GetString
 * results. The three methods share no state, so they can be called in any order.
 */
using System;

/// <summary>
/// Converter of <see cref="T:LanvoDex.General.Paper.Css.Model.TextDecoration" />.
/// </summary>
internal class TextDecorationConverter : CssConverter<LanvoDex.General.Paper.Css.Model.TextDecoration>
{
	/// <summary>
	/// CSS String converter.
	/// </summary>
	/// <param name="value">Value to convert from.</param>
	/// <returns>CSS representation.</returns>
	public override string Format(LanvoDex.General.Paper.Css.Model.TextDecoration value)
	{
		// Each of the five named members returns its own lookup; any other numeric value cast to
		// the enum skips every case and reaches the throw.
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.TextDecoration.None:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
		case LanvoDex.General.Paper.Css.Model.TextDecoration.Underline:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
		case LanvoDex.General.Paper.Css.Model.TextDecoration.Overline:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
		case LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
		case LanvoDex.General.Paper.Css.Model.TextDecoration.Blink:
			return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
	}

	/// <summary>
	/// Tries to convert from Token.
	/// </summary>
	/// <param name="source">Source represented in CSS.</param>
	/// <param name="result">Result or None if not parsed.</param>
	/// <returns>If parsed true, otherwise false.</returns>
	public override bool TryParseToken(TokenReader source, out LanvoDex.General.Paper.Css.Model.TextDecoration result)
	{
		// Only the token's type is examined, so the token is matched by its kind and its text is
		// never compared.
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = source.GetTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Underline;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Overline;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Blink;
			return true;
		}
		// An unrecognised token sets result to None and returns false, so callers must check the
		// return value, because None is also a valid parsed result.
		result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
		return false;
	}

	/// <summary>
	/// Tries to convert from String in CSS representation.
	/// </summary>
	/// <param name="source">Value in CSS format from source.</param>
	/// <param name="result">Result of value.</param>
	/// <returns>Returns whether value was parsed.</returns>
	public override bool TryParse(string source, out LanvoDex.General.Paper.Css.Model.TextDecoration result)
	{
		// Lowercasing makes the match case-insensitive, and source must not be null because
		// ToLower is called on it directly; the checks run in order and the first equal comparison
		// sets result.
		string text = source.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 12))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 12))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Underline;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 12))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Blink;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 12))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.Overline;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.GetString("", 12))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough;
			return true;
		}
		// Text matching none of the comparisons throws ArgumentException and does not return
		// false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 12));
	}
}
