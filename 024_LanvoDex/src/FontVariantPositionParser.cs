/*
 * Converts FontVariantPosition values to and from text and CSS tokens. ToText returns a fixed
 * literal for each of three values and throws ArgumentException for any other. TryParse lowercases
 * the text and tests literals in order, throwing rather than returning false when none matches.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantPositionParser : CssValueParser<FontVariantPosition>
{
	public override string ToText(FontVariantPosition value)
	{
		switch (value)
		{
		case FontVariantPosition.Normal:
			return "";
		case FontVariantPosition.Sub:
			return "";
		case FontVariantPosition.Super:
			return "";
		}
		throw new ArgumentException("");
	}

	public override bool TryParse(string text, out FontVariantPosition value)
	{
		string lower = text.ToLower();
		if (lower == "")
		{
			value = FontVariantPosition.Normal;
			return true;
		}
		if (lower == "")
		{
			value = FontVariantPosition.Sub;
			return true;
		}
		if (lower == "")
		{
			value = FontVariantPosition.Super;
			return true;
		}
		throw new ArgumentException("");
	}

	public override bool TryParseToken(CssTokenReader reader, out FontVariantPosition value)
	{
		switch (reader.GetTokenType())
		{
		// Any other token still assigns Normal, as the out parameter requires, then breaks out to
		// return false.
		default:
			value = FontVariantPosition.Normal;
			break;
		case TokenType.KeywordNormal:
			value = FontVariantPosition.Normal;
			return true;
		case TokenType.KeywordSub:
			value = FontVariantPosition.Sub;
			return true;
		case TokenType.KeywordSuper:
			value = FontVariantPosition.Super;
			return true;
		}
		return false;
	}
}
