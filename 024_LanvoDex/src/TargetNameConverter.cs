/*
 * Converts the TargetName enumeration to and from CSS for CssKeywordConverter. Format maps each of
 * the five values to text, TryParse maps lowercased text back to a value, and TryParseToken does
 * the same from the token type a CssTokenReader reports. Every string is fetched from
 * PdfNamedAction.b by index.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNameConverter : CssKeywordConverter<TargetName>
{
	public override string Format(TargetName value)
	{
		switch (value)
		{
		case TargetName.Current:
			return PdfNamedAction.b(string.Empty, 12);
		case TargetName.Root:
			return PdfNamedAction.b(string.Empty, 12);
		case TargetName.Parent:
			return PdfNamedAction.b(string.Empty, 12);
		case TargetName.New:
			return PdfNamedAction.b(string.Empty, 12);
		case TargetName.Modal:
			return PdfNamedAction.b(string.Empty, 12);
		// Only the five named members are handled; any other value, such as an integer cast to
		// TargetName, throws.
		default:
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 12));
		}
	}

	public override bool TryParse(string value, out TargetName result)
	{
		// A null value throws at ToLower; otherwise the lowercased text is compared against five
		// strings in a fixed order, Current through Modal, and the first equal one decides the
		// result.
		string text = value.ToLower();
		if (text == PdfNamedAction.b(string.Empty, 106))
		{
			result = TargetName.Current;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 42))
		{
			result = TargetName.Root;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 82))
		{
			result = TargetName.Parent;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 134))
		{
			result = TargetName.New;
			return true;
		}
		if (text == PdfNamedAction.b(string.Empty, 26))
		{
			result = TargetName.Modal;
			return true;
		}
		// Unmatched text throws an ArgumentException rather than returning false, so callers never
		// see false from this method.
		throw new ArgumentException(PdfNamedAction.b(string.Empty, 106));
	}

	public override bool TryParseToken(CssTokenReader reader, out TargetName result)
	{
		TokenType tokenType = reader.GetTokenType();
		switch (tokenType)
		{
		case TokenType.KeywordCurrent:
			result = TargetName.Current;
			return true;
		case TokenType.KeywordRoot:
			result = TargetName.Root;
			return true;
		case TokenType.KeywordParent:
			result = TargetName.Parent;
			return true;
		case TokenType.KeywordNew:
			result = TargetName.New;
			return true;
		case TokenType.KeywordModal:
			result = TargetName.Modal;
			return true;
		default:
			// The out parameter still needs a value, so an unrecognised token gives
			// TargetName.Current together with false; the return value, not result, tells whether
			// parsing succeeded.
			result = TargetName.Current;
			return false;
		}
	}
}
