/*
 * Converts TextTransform values to and from CSS keyword text. ToText writes the keyword for each
 * of the five members. TryParse switches on the lowercased text and throws ArgumentException when
 * no case matches. TryParseToken switches on the reader's token type and returns false on no
 * match.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformConverter : sprᴊ<TextTransform>
{
	public override string ToText(TextTransform value)
	{
		// Each of the five members maps to one keyword, and any other value throws
		// ArgumentException.
		return value switch
		{
			TextTransform.None => "none", 
			TextTransform.Capitalize => "capitalize", 
			TextTransform.Uppercase => "uppercase", 
			TextTransform.Lowercase => "lowercase", 
			TextTransform.FullWidth => "fullWidth", 
			_ => throw new ArgumentException("TextTransform"), 
		};
	}

	public override bool TryParse(string text, out TextTransform value)
	{
		// The case labels are compared against the lowercased text, so "UPPERCASE" yields
		// Uppercase.
		switch (text.ToLower())
		{
		case "capitalize":
			value = TextTransform.Capitalize;
			return true;
		case "lowercase":
			value = TextTransform.Lowercase;
			return true;
		case "none":
			value = TextTransform.None;
			return true;
		case "uppercase":
			value = TextTransform.Uppercase;
			return true;
		case "fullWidth":
			value = TextTransform.FullWidth;
			return true;
		// Unmatched text throws here instead of returning false.
		default:
			throw new ArgumentException("TextTransform");
		}
	}

	public override bool TryParseToken(TokenReader reader, out TextTransform value)
	{
		// Each of the five keyword token types maps to the matching TextTransform member.
		TokenType tokenType = reader.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordNone:
			value = TextTransform.None;
			return true;
		case TokenType.KeywordLowercase:
			value = TextTransform.Lowercase;
			return true;
		case TokenType.KeywordUppercase:
			value = TextTransform.Uppercase;
			return true;
		case TokenType.KeywordFullWidth:
			value = TextTransform.FullWidth;
			return true;
		case TokenType.KeywordCapitalize:
			value = TextTransform.Capitalize;
			return true;
		// Capitalize is only a placeholder for the out parameter, because this branch returns
		// false.
		default:
			value = TextTransform.Capitalize;
			return false;
		}
	}
}
