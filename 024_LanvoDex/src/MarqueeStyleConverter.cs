/*
 * Converts MarqueeStyle values to and from CSS keyword text for the CssEnumAttribute base: Format
 * gives the lowercase keyword, TryRead maps a token type and TryParse matches lowercased text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class MarqueeStyleConverter : CssEnumAttribute<MarqueeStyle>
{
	public override string Format(MarqueeStyle value)
	{
		string result;
		switch (value)
		{
		case MarqueeStyle.Scroll:
			result = "scroll";
			break;
		case MarqueeStyle.Slide:
			result = "slide";
			break;
		case MarqueeStyle.Alternate:
			result = "alternate";
			break;
		default:
			// Any value outside Scroll, Slide and Alternate throws rather than producing text.
			throw new ArgumentException("value");
		}
		return result;
	}

	public override bool TryRead(TokenReader token, out MarqueeStyle value)
	{
		TokenType tokenType = token.GetTokenType();
		if (tokenType == TokenType.KeywordScroll)
		{
			value = MarqueeStyle.Scroll;
			return true;
		}
		if (tokenType == TokenType.KeywordSlide)
		{
			value = MarqueeStyle.Slide;
			return true;
		}
		if (tokenType == TokenType.KeywordAlternate)
		{
			value = MarqueeStyle.Alternate;
			return true;
		}
		// Scroll is only a placeholder so the out parameter is assigned, and callers must check
		// the returned bool.
		value = MarqueeStyle.Scroll;
		return false;
	}

	public override bool TryParse(string value, out MarqueeStyle mstyle)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == "")
			{
				mstyle = MarqueeStyle.Scroll;
				return true;
			}
			if (text == "")
			{
				mstyle = MarqueeStyle.Slide;
				return true;
			}
			if (text == "")
			{
				mstyle = MarqueeStyle.Alternate;
				return true;
			}
		}
		// Text that matches none of the checks throws ArgumentException instead of returning
		// false.
		throw new ArgumentException("");
	}
}
