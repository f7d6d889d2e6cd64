/*
 * Converts CssUrlValue.UrlAttributeType values (Mix or Repeat) to text and parses them back from
 * lexer tokens or strings. The texts come from PdfNamedAction.b.
 */
using System;

internal class MixRepeatConverter : ValueParser2<CssUrlValue.UrlAttributeType>
{
	public override string Format(CssUrlValue.UrlAttributeType value)
	{
		int key = 4;
		// Any enum value other than Mix or Repeat falls through to ArgumentException.
		switch (value)
		{
		case CssUrlValue.UrlAttributeType.Mix:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case CssUrlValue.UrlAttributeType.Repeat:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(Token token, out CssUrlValue.UrlAttributeType result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		// Only the token's Kind matters: KeywordRepeat gives Repeat with true, KeywordMix gives
		// Mix with true, and any other kind gives Mix with false.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat)
		{
			result = CssUrlValue.UrlAttributeType.Repeat;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMix)
		{
			result = CssUrlValue.UrlAttributeType.Mix;
			return true;
		}
		result = CssUrlValue.UrlAttributeType.Mix;
		return false;
	}

	public override bool TryParse(string value, out CssUrlValue.UrlAttributeType result)
	{
		int key = 13;
		// Lowercasing makes the matching case-insensitive. A null input throws here, and an
		// unmatched string throws ArgumentException instead of returning false.
		string text = value.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = CssUrlValue.UrlAttributeType.Mix;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = CssUrlValue.UrlAttributeType.Repeat;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
}
