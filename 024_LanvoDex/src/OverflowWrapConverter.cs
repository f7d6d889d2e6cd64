/*
 * Converts the overflow-wrap value between its enum form and CSS text. Format writes the keyword,
 * TryParse maps lowercased text back, and TryRead maps the type of the next token from a token
 * reader.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OverflowWrapConverter : CssValueConverter<OverflowWrap>
{
	public override string Format(OverflowWrap A_0)
	{
		switch (A_0)
		{
		case OverflowWrap.Normal:
			return "normal";
		case OverflowWrap.BreakWord:
			return "break-word";
		}
		throw new ArgumentException("");
	}

	public override bool TryParse(string A_0, out OverflowWrap A_1)
	{
		string text;
		if ((text = A_0.ToLower()) == null)
		{
			throw new ArgumentException("");
		}
		if (text == "normal")
		{
			A_1 = OverflowWrap.Normal;
			return true;
		}
		if (text == "break-word")
		{
			A_1 = OverflowWrap.BreakWord;
			return true;
		}
		// Any text other than the two keywords throws here instead of returning false, so a call
		// gives either true or an exception.
		throw new ArgumentException("");
	}

	public override bool TryRead(TokenReader A_0, out OverflowWrap A_1)
	{
		TokenType tokenType = A_0.NextTokenType();
		if (tokenType == TokenType.KeywordNormal)
		{
			A_1 = OverflowWrap.Normal;
			return true;
		}
		if (tokenType == TokenType.KeywordBreakWord)
		{
			A_1 = OverflowWrap.BreakWord;
			return true;
		}
		// With no matching keyword token, the out value falls back to Normal and false reports the
		// miss.
		A_1 = OverflowWrap.Normal;
		return false;
	}
}
