/*
 * Maps TextCombineHorizontalType to and from five keywords. Format writes each member's lowercase
 * keyword, TryParse compares a lowercased string against each keyword in turn, and TryParseToken
 * maps keyword token types to the same members. The string path and the token path accept the same
 * five keywords.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineHorizontalConverter : sprើ<TextCombineHorizontalType>
{
	public override string Format(TextCombineHorizontalType A_0)
	{
		switch (A_0)
		{
		case TextCombineHorizontalType.Numeric:
			return "numeric";
		case TextCombineHorizontalType.Digits:
			return "digits";
		case TextCombineHorizontalType.Alpha:
			return "alpha";
		case TextCombineHorizontalType.Latin:
			return "latin";
		case TextCombineHorizontalType.Alphanumeric:
			return "alphanumeric";
		default:
			// Any value other than the five named members throws.
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string A_0, out TextCombineHorizontalType A_1)
	{
		// "LATIN" lowers to "latin" and yields Latin; each test is exact equality, so
		// "alphanumeric" never matches the "alpha" branch.
		string text = A_0.ToLower();
		if (text == "alpha")
		{
			A_1 = TextCombineHorizontalType.Alpha;
			return true;
		}
		if (text == "alphanumeric")
		{
			A_1 = TextCombineHorizontalType.Alphanumeric;
			return true;
		}
		if (text == "digits")
		{
			A_1 = TextCombineHorizontalType.Digits;
			return true;
		}
		if (text == "latin")
		{
			A_1 = TextCombineHorizontalType.Latin;
			return true;
		}
		if (text == "numeric")
		{
			A_1 = TextCombineHorizontalType.Numeric;
			return true;
		}
		// Text that matches none of the five keywords throws, so true is the only value this
		// method returns.
		throw new ArgumentException("value");
	}

	public override bool TryParseToken(CssTokenReader A_0, out TextCombineHorizontalType A_1)
	{
		TokenType tokenType = A_0.ᜅ();
		// Digits is tested before the switch, but the result is the same as if it were one more
		// case.
		if (tokenType == TokenType.KeywordDigits)
		{
			A_1 = TextCombineHorizontalType.Digits;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordAlpha:
			A_1 = TextCombineHorizontalType.Alpha;
			return true;
		case TokenType.KeywordAlphanumeric:
			A_1 = TextCombineHorizontalType.Alphanumeric;
			return true;
		case TokenType.KeywordLatin:
			A_1 = TextCombineHorizontalType.Latin;
			return true;
		case TokenType.KeywordNumeric:
			A_1 = TextCombineHorizontalType.Numeric;
			return true;
		default:
			// A non-keyword token yields Numeric together with false.
			A_1 = TextCombineHorizontalType.Numeric;
			return false;
		}
	}
}
