/*
 * Converts LineStackingStrategy values to CSS keyword strings and back, from a token or from raw
 * text. Token parsing returns false on unknown input, while ToCssString and TryParseText throw
 * ArgumentException.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts line-stacking-strategy keywords.
/// </summary>
internal class LineStackingStrategyConverter : KeywordConverter<LineStackingStrategy>
{
	public override string ToCssString(LineStackingStrategy value)
	{
		switch (value)
		{
			case LineStackingStrategy.InlineLineHeight:
				return PdfNamedAction.DecodeString("", 4);
			case LineStackingStrategy.BlockLineHeight:
				return PdfNamedAction.DecodeString("", 4);
			case LineStackingStrategy.MaxHeight:
				return PdfNamedAction.DecodeString("", 4);
			case LineStackingStrategy.GridHeight:
				return PdfNamedAction.DecodeString("", 4);
		}
		// Reached only for values outside the four named members.
		throw new ArgumentException(PdfNamedAction.DecodeString("", 4));
	}

	public override bool TryParseToken(TokenReader token, out LineStackingStrategy value)
	{
		// The token's type alone picks the value; the token text is not read.
		switch (token.GetTokenType())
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
		// InlineLineHeight fills the required out value when the result is false.
		value = LineStackingStrategy.InlineLineHeight;
		return false;
	}

	public override bool TryParseText(string text, out LineStackingStrategy value)
	{
		// Text is lowercased before comparing, so mixed-case keywords match.
		string lower = text.ToLower();
		if (lower == PdfNamedAction.DecodeString("", 10))
		{
			value = LineStackingStrategy.InlineLineHeight;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 10))
		{
			value = LineStackingStrategy.BlockLineHeight;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 10))
		{
			value = LineStackingStrategy.MaxHeight;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 10))
		{
			value = LineStackingStrategy.GridHeight;
			return true;
		}
		// Unmatched text throws here instead of returning false.
		throw new ArgumentException(PdfNamedAction.DecodeString("", 10));
	}
}
