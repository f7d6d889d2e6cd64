/*
 * Converts WordWrap values Normal and BreakWord to and from fixed strings and keyword tokens.
 * TryParse lowercases its input before comparing it with the strings that Format returns.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WordWrapConverter : sprើ<WordWrap>
{
	public override string Format(WordWrap value)
	{
		switch (value)
		{
			case WordWrap.Normal:
				return "eng.ᜃ";
			case WordWrap.BreakWord:
				return "eng.ᜄ";
		}
		throw new ArgumentException("eng");
	}

	public override bool TryParse(string value, out WordWrap result)
	{
		string text;
		// Unmatched text throws ArgumentException rather than returning false, and a null value
		// throws on ToLower.
		if ((text = value.ToLower()) != null)
		{
			if (text == "eng.ᜃ")
			{
				result = WordWrap.Normal;
				return true;
			}

			if (text == "eng.ᜄ")
			{
				result = WordWrap.BreakWord;
				return true;
			}
		}
		throw new ArgumentException("eng");
	}

	public override bool TryParseToken(CssTokenReader token, out WordWrap result)
	{
		switch (token.ᜅ())
		{
			case TokenType.KeywordNormal:
				result = WordWrap.Normal;
				return true;

			case TokenType.KeywordBreakWord:
				result = WordWrap.BreakWord;
				return true;

			// An unknown token does not throw: result is set to Normal and false is returned, so
			// callers must check the return value.
			default:
				result = WordWrap.Normal;
				return false;
		}
	}
}
