/*
 * Converts TextWrap values Normal, None and Avoid between text and CSS tokens. ToText and
 * TryParseText use strings from PdfNamedAction.b, and the parse compares a lowercased copy of the
 * input. TryParseToken switches on the reader's token type.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextWrapConverter : CssValueConverter<TextWrap>
{
	public override string ToText(TextWrap value)
	{
		switch (value)
		{
		case TextWrap.Normal:
			return PdfNamedAction.b("", 15);
		case TextWrap.None:
			return PdfNamedAction.b("", 15);
		case TextWrap.Avoid:
			return PdfNamedAction.b("", 15);
		default:
			// Any other TextWrap value throws ArgumentException.
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
	}

	public override bool TryParseText(string value, out TextWrap result)
	{
		// Lowercasing makes the match case-insensitive; null input throws here.
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 11))
			{
				result = TextWrap.Normal;
				return true;
			}
			if (text == PdfNamedAction.b("", 11))
			{
				result = TextWrap.None;
				return true;
			}
			if (text == PdfNamedAction.b("", 11))
			{
				result = TextWrap.Avoid;
				return true;
			}
		}
		// Text that matches none of the three branches throws rather than returning false.
		throw new ArgumentException(PdfNamedAction.b("", 11));
	}

	public override bool TryParseToken(TokenReader reader, out TextWrap result)
	{
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordNormal:
			result = TextWrap.Normal;
			return true;
		case TokenType.KeywordNone:
			result = TextWrap.None;
			return true;
		case TokenType.KeywordAvoid:
			result = TextWrap.Avoid;
			return true;
		default:
			// Unrecognized token types return false with result defaulted to Normal, because the
			// out parameter must be assigned.
			result = TextWrap.Normal;
			return false;
		}
	}
}
