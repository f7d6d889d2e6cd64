/*
 * Converts between the eight PageSize values and text. Serialize maps each value to a string from
 * PdfNamedAction.b. TryParse lowercases input and compares it with strings from the same source.
 * TryParseToken maps one keyword token type from a TokenReader to the matching size.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
class PageSizeParser : sprᴊ<PageSize>
{
	public override string Serialize(PageSize value)
	{
		switch (value)
		{
		case PageSize.A5:
			return PdfNamedAction.b("", 1);
		case PageSize.A4:
			return PdfNamedAction.b("", 1);
		case PageSize.A3:
			return PdfNamedAction.b("", 1);
		case PageSize.B5:
			return PdfNamedAction.b("", 1);
		case PageSize.B4:
			return PdfNamedAction.b("", 1);
		case PageSize.Letter:
			return PdfNamedAction.b("", 1);
		case PageSize.Legal:
			return PdfNamedAction.b("", 1);
		case PageSize.Ledger:
			return PdfNamedAction.b("", 1);
		default:
			// Any PageSize value other than the eight listed ends in an ArgumentException.
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
	}

	public override bool TryParse(string value, out PageSize result)
	{
		// ToLower uses the current culture, so matching ignores case under that culture's rules.
		string text = value.ToLower();
		if (text != null)
		{
			// The checks run from A5 down to Ledger, and the first equal string decides the
			// result.
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.A5;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.A4;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.A3;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.B5;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.B4;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.Letter;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.Legal;
				return true;
			}
			if (text == PdfNamedAction.b("", 5))
			{
				result = PageSize.Ledger;
				return true;
			}
		}
		// Text matching no check ends in an ArgumentException, so this method never returns false.
		throw new ArgumentException(PdfNamedAction.b("", 5));
	}

	public override bool TryParseToken(TokenReader reader, out PageSize result)
	{
		// Each token type from reader.ᜅ() maps to exactly one size, and the keyword names match
		// the enum values one for one.
		TokenType tokenType = reader.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordA5:
			result = PageSize.A5;
			return true;
		case TokenType.KeywordA4:
			result = PageSize.A4;
			return true;
		case TokenType.KeywordA3:
			result = PageSize.A3;
			return true;
		case TokenType.KeywordB5:
			result = PageSize.B5;
			return true;
		case TokenType.KeywordB4:
			result = PageSize.B4;
			return true;
		case TokenType.KeywordLetter:
			result = PageSize.Letter;
			return true;
		case TokenType.KeywordLegal:
			result = PageSize.Legal;
			return true;
		case TokenType.KeywordLedger:
			result = PageSize.Ledger;
			return true;
		default:
			// A5 is only a placeholder for the out value. The false return marks the token as not
			// a page size.
			result = PageSize.A5;
			return false;
		}
	}
}
