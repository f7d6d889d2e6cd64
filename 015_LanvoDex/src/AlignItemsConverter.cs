/*
 * Converts the five AlignItems values to and from keyword text and lexer tokens, so a style parser
 * can read an align-items value as raw text or as an already classified token and write it back
 * out. Text matching lowercases the input first, while token matching looks only at the token
 * kind.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignItemsConverter : ValueParser2<AlignItems>
{
	/// <summary>
	/// Each enum member maps to its own keyword text, and a value outside the five named members
	/// falls through to the throw.
	/// </summary>
	public override string Format(AlignItems value)
	{
		switch (value)
		{
		case AlignItems.FlexStart:
			return PdfNamedAction.b("", 4);
		case AlignItems.FlexEnd:
			return PdfNamedAction.b("", 4);
		case AlignItems.Center:
			return PdfNamedAction.b("", 4);
		case AlignItems.Baseline:
			return PdfNamedAction.b("", 4);
		case AlignItems.Stretch:
			return PdfNamedAction.b("", 4);
		}
		throw new ArgumentException(PdfNamedAction.b("", 4));
	}

	public override bool TryParse(string value, out AlignItems result)
	{
		// Lowercasing makes the comparisons ignore case, and a null value fails here before any
		// comparison.
		string lower = value.ToLower();
		if (lower == PdfNamedAction.b("", 10))
		{
			result = AlignItems.FlexStart;
			return true;
		}
		if (lower == PdfNamedAction.b("", 10))
		{
			result = AlignItems.FlexEnd;
			return true;
		}
		if (lower == PdfNamedAction.b("", 10))
		{
			result = AlignItems.Center;
			return true;
		}
		if (lower == PdfNamedAction.b("", 10))
		{
			result = AlignItems.Baseline;
			return true;
		}
		if (lower == PdfNamedAction.b("", 10))
		{
			result = AlignItems.Stretch;
			return true;
		}
		// Text that matches none of the five keywords throws instead of returning false, unlike
		// the token overload.
		throw new ArgumentException(PdfNamedAction.b("", 10));
	}

	public override bool TryParse(Token token, out AlignItems result)
	{
		switch (token.Kind)
		{
		case TokenType.KeywordFlexStart:
			result = AlignItems.FlexStart;
			return true;
		case TokenType.KeywordFlexEnd:
			result = AlignItems.FlexEnd;
			return true;
		case TokenType.KeywordCenter:
			result = AlignItems.Center;
			return true;
		case TokenType.KeywordBaseline:
			result = AlignItems.Baseline;
			return true;
		case TokenType.KeywordStretch:
			result = AlignItems.Stretch;
			return true;
		}
		// FlexStart only fills the out parameter here, so callers must check the false return.
		result = AlignItems.FlexStart;
		return false;
	}
}
