/*
 * Converts MarqueeDirection values to text and reads them back from plain text or from CSS tokens,
 * by overriding the base converter's ToText, TryParseToken and TryParseText. Each method handles
 * the same two members, Forward and Reverse.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeDirectionConverter : sprើ<MarqueeDirection>
{
	public override string ToText(MarqueeDirection value)
	{
		switch (value)
		{
			case MarqueeDirection.Forward:
				return PdfNamedAction.b(757, 1);
			case MarqueeDirection.Reverse:
				return PdfNamedAction.b(758, 1);
		}
		// Any value other than the two named members, such as an undefined integer cast to the
		// enum, reaches this exception.
		throw new ArgumentException(PdfNamedAction.b(759, 1));
	}

	public override bool TryParseToken(CssTokenReader token, out MarqueeDirection result)
	{
		switch (token.ᜅ())
		{
			case TokenType.KeywordReverse:
				result = MarqueeDirection.Reverse;
				return true;
			case TokenType.KeywordForward:
				result = MarqueeDirection.Forward;
				return true;
		}
		// An unmatched token still sets result to Reverse, so callers must rely on the false
		// return, not on the out value.
		result = MarqueeDirection.Reverse;
		return false;
	}

	public override bool TryParseText(string text, out MarqueeDirection result)
	{
		// Lowering the input once lets mixed-case text match the same branch as lower-case text.
		string lowered = text.ToLower();
		if (lowered == PdfNamedAction.b(760, 19))
		{
			result = MarqueeDirection.Reverse;
			return true;
		}
		if (lowered == PdfNamedAction.b(779, 19))
		{
			result = MarqueeDirection.Forward;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b(798, 19));
	}
}
