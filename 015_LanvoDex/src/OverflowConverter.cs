/*
 * Converts the four overflow enum members to and from text. Format maps each member to a literal.
 * The string TryParse lowercases its input and matches it against literals, and the token TryParse
 * maps the keyword token kinds produced by the CSS parser. The two parse paths fail differently:
 * text that matches nothing throws ArgumentException, while an unknown token returns false.
 */
using System;

internal class OverflowConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Overflow>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.Overflow value)
	{
		// Any value outside the four declared members, such as an integer cast to the enum,
		// reaches default and throws.
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.Overflow.Visible:
			return "";
		case LanvoDex.General.Paper.Css.Model.Overflow.Hidden:
			return "";
		case LanvoDex.General.Paper.Css.Model.Overflow.Scroll:
			return "";
		case LanvoDex.General.Paper.Css.Model.Overflow.Auto:
			return "";
		default:
			throw new System.ArgumentException("");
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Overflow result)
	{
		// Lowercasing first makes the match case-insensitive; a null value throws
		// NullReferenceException here.
		string keyword = value.ToLower();
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
			return true;
		}
		throw new System.ArgumentException("");
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Overflow result)
	{
		switch (token.Kind)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVisible:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
			return true;
		default:
			// Visible only fills the required out parameter, so callers must check the false
			// return.
			result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
			return false;
		}
	}

	public OverflowConverter()
	{
	}
}
