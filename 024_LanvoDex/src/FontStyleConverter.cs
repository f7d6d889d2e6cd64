/*
 * Converts FontStyle values to and from CSS keyword text for the CssEnumAttribute base: Format
 * gives the lowercase keyword, TryRead maps the current token's type, and TryParse matches
 * lowercased text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class FontStyleConverter : CssEnumAttribute<FontStyle>
{
	public override string Format(FontStyle value)
	{
		string result;
		switch (value)
		{
		case FontStyle.Normal:
			result = "normal";
			break;
		case FontStyle.Italic:
			result = "italic";
			break;
		case FontStyle.Oblique:
			result = "oblique";
			break;
		default:
			// Any value other than the three named members, such as an integer cast to FontStyle,
			// ends here.
			throw new ArgumentException("value");
		}
		return result;
	}

	public override bool TryRead(TokenReader token, out FontStyle value)
	{
		TokenType tokenType = token.GetTokenType();
		if (tokenType == TokenType.KeywordNormal)
		{
			value = FontStyle.Normal;
			return true;
		}
		if (tokenType == TokenType.KeywordItalic)
		{
			value = FontStyle.Italic;
			return true;
		}
		if (tokenType == TokenType.KeywordOblique)
		{
			value = FontStyle.Oblique;
			return true;
		}
		// The out value must be assigned even on failure, so Normal here is only a placeholder and
		// callers must check the returned bool.
		value = FontStyle.Normal;
		return false;
	}

	public override bool TryParse(string value, out FontStyle fontStyle)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == "")
			{
				fontStyle = FontStyle.Italic;
				return true;
			}
			if (text == "")
			{
				fontStyle = FontStyle.Normal;
				return true;
			}
			if (text == "")
			{
				fontStyle = FontStyle.Oblique;
				return true;
			}
		}
		// Text matching none of the checks throws rather than returning false.
		throw new ArgumentException("");
	}
}
