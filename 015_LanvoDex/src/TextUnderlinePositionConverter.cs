/*
 * Maps the five underline-position enum members to text and back, from strings or from parser
 * tokens. The token overload is the non-throwing path: a kind outside its five keyword cases
 * returns false with Auto as the out value. The string overload instead throws ArgumentException
 * for unmatched text, and Format throws likewise for a value with no case.
 */
using System;

internal class TextUnderlinePositionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextUnderlinePosition>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.TextUnderlinePosition value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Auto:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Alphabetic:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Below:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Left:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Right:
			return "";
		default:
			throw new System.ArgumentException("");
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextUnderlinePosition result)
	{
		// Matching is case-insensitive: the input is lowercased once, then each literal is
		// compared in turn, returning on the first equality. Null input throws
		// NullReferenceException here.
		string keyword = value.ToLower();
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Auto;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Alphabetic;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Below;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Left;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Right;
			return true;
		}
		throw new System.ArgumentException("");
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextUnderlinePosition result)
	{
		// Token kinds are checked separately from the string literals. Adding an enum member
		// therefore needs a case in Format, a check in the string overload and a token kind here.
		switch (token.Kind)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Alphabetic;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Left;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Below;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Right;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Auto;
			return true;
		default:
			result = LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Auto;
			return false;
		}
	}

	public TextUnderlinePositionConverter()
	{
	}
}
