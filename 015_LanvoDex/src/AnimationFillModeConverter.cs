/*
 * Maps the four animation fill modes between enum values, keyword text and lexer tokens. Format
 * writes the keyword text, the token overload chooses by token kind, and the string overload
 * compares the lowercased input against each keyword in turn.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationFillModeConverter : ValueParser2<AnimationFillMode>
{
	public override string Format(AnimationFillMode value)
	{
		switch (value)
		{
		case AnimationFillMode.None:
			return PdfNamedAction.b("", 3);
		case AnimationFillMode.Forwards:
			return PdfNamedAction.b("", 3);
		case AnimationFillMode.Backwards:
			return PdfNamedAction.b("", 3);
		case AnimationFillMode.Both:
			return PdfNamedAction.b("", 3);
		}
		throw new ArgumentException(PdfNamedAction.b("", 3));
	}

	public override bool TryParse(Token token, out AnimationFillMode result)
	{
		TokenType kind = token.Kind;
		// None and Both are tested before the switch, and the order does not change the result
		// because each kind maps to exactly one mode.
		if (kind == TokenType.KeywordNone)
		{
			result = AnimationFillMode.None;
			return true;
		}
		if (kind == TokenType.KeywordBoth)
		{
			result = AnimationFillMode.Both;
			return true;
		}
		switch (kind)
		{
		case TokenType.KeywordForwards:
			result = AnimationFillMode.Forwards;
			return true;
		case TokenType.KeywordBackwards:
			result = AnimationFillMode.Backwards;
			return true;
		}
		// An unrecognized token kind yields false, with None as the default out value.
		result = AnimationFillMode.None;
		return false;
	}

	public override bool TryParse(string value, out AnimationFillMode result)
	{
		string lower = value.ToLower();
		if (lower == PdfNamedAction.b("", 3))
		{
			result = AnimationFillMode.None;
			return true;
		}
		if (lower == PdfNamedAction.b("", 3))
		{
			result = AnimationFillMode.Forwards;
			return true;
		}
		if (lower == PdfNamedAction.b("", 3))
		{
			result = AnimationFillMode.Backwards;
			return true;
		}
		if (lower == PdfNamedAction.b("", 3))
		{
			result = AnimationFillMode.Both;
			return true;
		}
		// Unmatched text throws ArgumentException rather than returning false.
		throw new ArgumentException(PdfNamedAction.b("", 3));
	}
}
