/*
 * Converts the CSS backface-visibility property between the BackfaceVisibility enum and the
 * keywords visible and hidden, from text via Format and TryParse and from a token stream via
 * TryParseToken.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class BackfaceVisibilityConverter : PropertyBuilder<BackfaceVisibility>
{
	public override string Format(BackfaceVisibility value)
	{
		switch (value)
		{
		case BackfaceVisibility.Visible:
			return "visible";
		case BackfaceVisibility.Hidden:
			return "hidden";
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string stringValue, out BackfaceVisibility result)
	{
		string text = stringValue.ToLower();
		if (text == null)
		{
			throw new ArgumentException("value");
		}
		// Matching runs on the lowercased text, so "HIDDEN" yields Hidden; any other text throws
		// rather than returning false.
		if (text == "visible")
		{
			result = BackfaceVisibility.Visible;
			return true;
		}
		if (text == "hidden")
		{
			result = BackfaceVisibility.Hidden;
			return true;
		}
		throw new ArgumentException("value");
	}

	public override bool TryParseToken(TokenReader parser, out BackfaceVisibility result)
	{
		TokenType tokenType = parser.Token();
		TokenType tokenType2 = tokenType;
		if (tokenType2 != TokenType.KeywordHidden)
		{
			if (tokenType2 == TokenType.KeywordVisible)
			{
				result = BackfaceVisibility.Visible;
				return true;
			}
			// Tokens other than the two keywords return false, with Visible set only to satisfy
			// the out parameter.
			result = BackfaceVisibility.Visible;
			return false;
		}
		else
		{
			result = BackfaceVisibility.Hidden;
		}
		return true;
	}
}
