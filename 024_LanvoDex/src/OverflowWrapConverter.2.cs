/*
 * Converts OverflowWrap values to and from the keywords "normal" and "break-word", reading either
 * a plain string or the token type taken from a CssTokenReader.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OverflowWrapConverter : sprើ<OverflowWrap>
{
	public override string Format(OverflowWrap A_0)
	{
		switch (A_0)
		{
		case OverflowWrap.Normal:
			return "normal";
		case OverflowWrap.BreakWord:
			return "break-word";
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string A_0, out OverflowWrap A_1)
	{
		// Lowercasing lets "Break-Word" match; unknown text throws ArgumentException, so this
		// method never returns false.
		string text = A_0.ToLower();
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
		throw new ArgumentException("value");
	}

	public override bool TryParseToken(CssTokenReader A_0, out OverflowWrap A_1)
	{
		TokenType tokenType = A_0.ᜅ();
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
		// Any other token yields Normal together with false, so callers must check the result.
		A_1 = OverflowWrap.Normal;
		return false;
	}
}
