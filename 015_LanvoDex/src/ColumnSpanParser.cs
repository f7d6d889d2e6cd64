/*
 * Converts between ColumnSpan values and text. Serialize maps One and All to strings from
 * PdfNamedAction.b, TryParseToken maps a keyword token type from a TokenReader, and TryParse
 * lowercases a string and compares it with strings from the same source.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
class ColumnSpanParser : sprᴊ<ColumnSpan>
{
	public override string Serialize(ColumnSpan value)
	{
		switch (value)
		{
		case ColumnSpan.One:
			return PdfNamedAction.b("", 9);
		case ColumnSpan.All:
			return PdfNamedAction.b("", 9);
		default:
			// Any other enum value ends in an ArgumentException instead of a string.
			throw new ArgumentException(PdfNamedAction.b("", 9));
		}
	}

	public override bool TryParseToken(TokenReader reader, out ColumnSpan result)
	{
		TokenType tokenType = reader.ᜅ();
		if (tokenType == TokenType.KeywordAll)
		{
			result = ColumnSpan.All;
			return true;
		}
		if (tokenType == TokenType.KeywordOne)
		{
			result = ColumnSpan.One;
			return true;
		}
		// The out value is set to One to satisfy C#, but false tells the caller to ignore it.
		result = ColumnSpan.One;
		return false;
	}

	public override bool TryParse(string value, out ColumnSpan result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 13))
			{
				result = ColumnSpan.One;
				return true;
			}
			if (text == PdfNamedAction.b("", 13))
			{
				result = ColumnSpan.All;
				return true;
			}
		}
		// Text matching neither check ends in an ArgumentException, so this method returns true or
		// throws.
		throw new ArgumentException(PdfNamedAction.b("", 13));
	}
}
