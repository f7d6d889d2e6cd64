/*
 * Converts JustifyContent between enum values, text and lexer tokens for the five flex alignment
 * values listed. Format and the string TryParse take their texts from PdfNamedAction.b, with keys
 * 5 and 9. The token TryParse switches on the token's Kind.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class JustifyContentConverter : ValueParser2<JustifyContent>
{
	public override string Format(JustifyContent value)
	{
		int key = 5;
		// Unlisted enum values skip every case and reach the ArgumentException below.
		switch (value)
		{
		case JustifyContent.FlexStart:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case JustifyContent.FlexEnd:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case JustifyContent.Center:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case JustifyContent.SpaceBetween:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case JustifyContent.SpaceAround:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(string value, out JustifyContent result)
	{
		int key = 9;
		// The input is lowercased once, so the comparisons ignore case. A null input throws here,
		// and a string that matches nothing throws ArgumentException below rather than returning
		// false.
		string text = value.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = JustifyContent.FlexStart;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = JustifyContent.FlexEnd;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = JustifyContent.Center;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = JustifyContent.SpaceBetween;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = JustifyContent.SpaceAround;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(Token token, out JustifyContent result)
	{
		TokenType tokenType = token.Kind;
		// Center is tested apart from the switch, but the kinds are distinct, so
		// KeywordSpaceAround, for example, still reaches its case and yields SpaceAround.
		if (tokenType == TokenType.KeywordCenter)
		{
			result = JustifyContent.Center;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordFlexStart:
			result = JustifyContent.FlexStart;
			return true;
		case TokenType.KeywordFlexEnd:
			result = JustifyContent.FlexEnd;
			return true;
		case TokenType.KeywordSpaceBetween:
			result = JustifyContent.SpaceBetween;
			return true;
		case TokenType.KeywordSpaceAround:
			result = JustifyContent.SpaceAround;
			return true;
		}
		// FlexStart only fills the out parameter, and the false return is what marks the failure.
		result = JustifyContent.FlexStart;
		return false;
	}
}
