/*
 * Converts LineStackingStrategy values to and from text and CSS tokens. ToText maps each of four
 * values to a fixed literal and throws ArgumentException for anything else. TryParseToken maps the
 * reader's current keyword token. TryParse lowercases the text, tests literals in order and throws
 * when none matches, so it never returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingStrategyParser : CssValueParser<LineStackingStrategy>
{
	public override string ToText(LineStackingStrategy value)
	{
		switch (value)
		{
		case LineStackingStrategy.InlineLineHeight:
			return "";
		case LineStackingStrategy.BlockLineHeight:
			return "";
		case LineStackingStrategy.MaxHeight:
			return "";
		case LineStackingStrategy.GridHeight:
			return "";
		}
		throw new ArgumentException("");
	}

	public override bool TryParseToken(CssTokenReader reader, out LineStackingStrategy value)
	{
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordInlineLineHeight:
			value = LineStackingStrategy.InlineLineHeight;
			return true;
		case TokenType.KeywordBlockLineHeight:
			value = LineStackingStrategy.BlockLineHeight;
			return true;
		case TokenType.KeywordMaxHeight:
			value = LineStackingStrategy.MaxHeight;
			return true;
		case TokenType.KeywordGridHeight:
			value = LineStackingStrategy.GridHeight;
			return true;
		}
		// Unknown tokens return false, with InlineLineHeight only as a placeholder for the out
		// parameter, so callers must check the result.
		value = LineStackingStrategy.InlineLineHeight;
		return false;
	}

	public override bool TryParse(string text, out LineStackingStrategy value)
	{
		string lower = text.ToLower();
		if (lower == "")
		{
			value = LineStackingStrategy.InlineLineHeight;
			return true;
		}
		if (lower == "")
		{
			value = LineStackingStrategy.BlockLineHeight;
			return true;
		}
		if (lower == "")
		{
			value = LineStackingStrategy.MaxHeight;
			return true;
		}
		if (lower == "")
		{
			value = LineStackingStrategy.GridHeight;
			return true;
		}
		throw new ArgumentException("");
	}
}
