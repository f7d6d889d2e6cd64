/*
 * Maps the CSS white-space keywords normal, pre, nowrap, pre-wrap and pre-line to the WhiteSpace
 * enum. It reads them either from the current token of a TokenReader or from a string.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WhiteSpaceConverter : CssValueConverter<WhiteSpace>
{
	public override string Format(WhiteSpace value)
	{
		// Any value outside the five named members, such as an integer cast to WhiteSpace, reaches
		// the default branch and throws.
		switch (value)
		{
		case WhiteSpace.Normal:
			return "";
		case WhiteSpace.Pre:
			return "";
		case WhiteSpace.Nowrap:
			return "";
		case WhiteSpace.PreWrap:
			return "";
		case WhiteSpace.PreLine:
			return "";
		default:
			throw new ArgumentException("");
		}
	}

	public override bool TryReadToken(TokenReader reader, out WhiteSpace result)
	{
		// Only the current token's type is examined; an unrecognised type sets result to Normal
		// and returns false.
		TokenType tokenType = reader.CurrentTokenType();
		if (tokenType == TokenType.KeywordNormal)
		{
			result = WhiteSpace.Normal;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordPre:
			result = WhiteSpace.Pre;
			return true;
		case TokenType.KeywordNowrap:
			result = WhiteSpace.Nowrap;
			return true;
		case TokenType.KeywordPreWrap:
			result = WhiteSpace.PreWrap;
			return true;
		case TokenType.KeywordPreLine:
			result = WhiteSpace.PreLine;
			return true;
		default:
			result = WhiteSpace.Normal;
			return false;
		}
	}

	public override bool TryParse(string value, out WhiteSpace result)
	{
		// The text is lowercased first, so "Pre-Wrap" matches. A null value fails at this call,
		// and any unmatched text throws ArgumentException instead of returning false.
		string text = value.ToLower();
		if (text == "normal")
		{
			result = WhiteSpace.Normal;
			return true;
		}
		if (text == "pre")
		{
			result = WhiteSpace.Pre;
			return true;
		}
		if (text == "nowrap")
		{
			result = WhiteSpace.Nowrap;
			return true;
		}
		if (text == "pre-wrap")
		{
			result = WhiteSpace.PreWrap;
			return true;
		}
		if (text == "pre-line")
		{
			result = WhiteSpace.PreLine;
			return true;
		}
		throw new ArgumentException("");
	}
}
