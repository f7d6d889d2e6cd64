/*
 * Converts FontStyle to and from its three keywords: Format writes the lowercase word, one
 * TryParse maps lexer token kinds, and the other matches text without regard to case, so Format
 * output parses back to the same value.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontStyleConverter : ValueParser2<FontStyle>
{
	public override string Format(FontStyle value)
	{
		switch (value)
		{
		case FontStyle.Normal:
			return "normal";
		case FontStyle.Italic:
			return "italic";
		case FontStyle.Oblique:
			return "oblique";
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string value, out FontStyle result)
	{
		string lowered;
		if ((lowered = value.ToLower()) == null)
			throw new ArgumentException("value");
		if (lowered == "normal")
		{
			result = FontStyle.Normal;
			return true;
		}
		if (lowered == "italic")
		{
			result = FontStyle.Italic;
			return true;
		}
		if (lowered == "oblique")
		{
			result = FontStyle.Oblique;
			return true;
		}
		// Unmatched text throws instead of returning false.
		throw new ArgumentException("value");
	}

	public override bool TryParse(Token value, out FontStyle result)
	{
		switch (value.Kind)
		{
		case TokenType.KeywordNormal:
			result = FontStyle.Normal;
			return true;
		case TokenType.KeywordItalic:
			result = FontStyle.Italic;
			return true;
		case TokenType.KeywordOblique:
			result = FontStyle.Oblique;
			return true;
		default:
			// Normal only fills the out parameter when the token kind is not one of the three
			// keywords.
			result = FontStyle.Normal;
			return false;
		}
	}
}
