/*
 * Converts between SpeakPunctuation values and text. Serialize returns a PdfNamedAction.b string
 * for Code or None, TryParseToken maps the None and Code keyword tokens, and TryParse compares
 * lowercased input against strings from the same source.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
class SpeakPunctuationParser : sprᴊ<SpeakPunctuation>
{
	public override string Serialize(SpeakPunctuation value)
	{
		switch (value)
		{
		case SpeakPunctuation.Code:
			return PdfNamedAction.b("", 15);
		case SpeakPunctuation.None:
			return PdfNamedAction.b("", 15);
		default:
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
	}

	public override bool TryParseToken(TokenReader reader, out SpeakPunctuation result)
	{
		TokenType tokenType = reader.ᜅ();
		if (tokenType == TokenType.KeywordNone)
		{
			result = SpeakPunctuation.None;
			return true;
		}
		if (tokenType == TokenType.KeywordCode)
		{
			result = SpeakPunctuation.Code;
			return true;
		}
		// A token that is neither keyword still assigns Code, and the false return marks the value
		// as unusable.
		result = SpeakPunctuation.Code;
		return false;
	}

	public override bool TryParse(string value, out SpeakPunctuation result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 1))
			{
				result = SpeakPunctuation.Code;
				return true;
			}
			if (text == PdfNamedAction.b("", 1))
			{
				result = SpeakPunctuation.None;
				return true;
			}
		}
		// Unmatched text throws ArgumentException, so callers see true or an exception.
		throw new ArgumentException(PdfNamedAction.b("", 1));
	}
}
