/*
 * Converts the Speak enumeration to and from CSS for CssKeywordConverter. Format turns a value
 * into text, TryParse matches a raw string, and TryParseToken maps the current token of a
 * CssTokenReader. All text, including exception messages, comes from PdfNamedAction.b by index.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakConverter : CssKeywordConverter<Speak>
{
	public override string Format(Speak value)
	{
		switch (value)
		{
		case Speak.None:
			return PdfNamedAction.b(string.Empty, 3);
		case Speak.Normal:
			return PdfNamedAction.b(string.Empty, 3);
		case Speak.SpellOut:
			return PdfNamedAction.b(string.Empty, 3);
		default:
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 3));
		}
	}

	public override bool TryParse(string value, out Speak result)
	{
		// Lowercasing happens before any comparison, and a null value throws here; each known
		// string is then checked in turn and the first match wins.
		string text = value.ToLower();
		if (text == PdfNamedAction.b(string.Empty, 14))
		{
			result = Speak.None;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 14))
		{
			result = Speak.Normal;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 150))
		{
			result = Speak.SpellOut;
			return true;
		}
		// Text that matches none of the three strings ends in an ArgumentException instead of a
		// false return.
		throw new ArgumentException(PdfNamedAction.b(string.Empty, 14));
	}

	public override bool TryParseToken(CssTokenReader reader, out Speak result)
	{
		TokenType tokenType = reader.GetTokenType();
		if (tokenType == TokenType.KeywordNone)
		{
			result = Speak.None;
			return true;
		}
		if (tokenType == TokenType.KeywordNormal)
		{
			result = Speak.Normal;
			return true;
		}
		if (tokenType == TokenType.KeywordSpellOut)
		{
			result = Speak.SpellOut;
			return true;
		}
		// An out parameter must be assigned, so an unknown token yields Speak.None with false, and
		// callers must check the return value before using result.
		result = Speak.None;
		return false;
	}
}
