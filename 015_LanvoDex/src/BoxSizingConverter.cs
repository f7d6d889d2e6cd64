/*
 * Converts BoxSizing between enum, text and token forms through three overloads that share the
 * name __n5feceb66ffc86f38d952786c and differ only in their parameter lists. One takes the enum
 * and returns text, one parses a string, and one reads a Token.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxSizingConverter : ValueParser2<BoxSizing>
{
	public override string __n5feceb66ffc86f38d952786c(BoxSizing value)
	{
		switch (value)
		{
		case BoxSizing.ContentBox:
			return PdfNamedAction.b("", 3);
		case BoxSizing.PaddingBox:
			return PdfNamedAction.b("", 3);
		case BoxSizing.BorderBox:
			return PdfNamedAction.b("", 3);
		}
		throw new ArgumentException(PdfNamedAction.b("", 3));
	}

	public override bool __n5feceb66ffc86f38d952786c(string value, out BoxSizing result)
	{
		// The comparisons run on the lowercased input, so case is ignored, and text that matches
		// nothing throws at the end.
		string lower = value.ToLower();
		if (lower == PdfNamedAction.b("", 18))
		{
			result = BoxSizing.ContentBox;
			return true;
		}
		if (lower == PdfNamedAction.b("", 18))
		{
			result = BoxSizing.PaddingBox;
			return true;
		}
		if (lower == PdfNamedAction.b("", 18))
		{
			result = BoxSizing.BorderBox;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("", 18));
	}

	public override bool __n5feceb66ffc86f38d952786c(Token token, out BoxSizing result)
	{
		switch (token.Kind())
		{
		case TokenType.KeywordBorderBox:
			result = BoxSizing.BorderBox;
			return true;
		case TokenType.KeywordPaddingBox:
			result = BoxSizing.PaddingBox;
			return true;
		case TokenType.KeywordContentBox:
			result = BoxSizing.ContentBox;
			return true;
		}
		// Any other token kind returns false and leaves ContentBox in the out value.
		result = BoxSizing.ContentBox;
		return false;
	}
}
