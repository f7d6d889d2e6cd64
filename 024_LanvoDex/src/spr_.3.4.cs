/*
 * Converts the two WordWrap values to and from text, and reads one from a parser token. The
 * strings come from PdfNamedAction.b with fixed keys.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class spr᭱ : sprᤍ<WordWrap>
{
	public override string ᜀ(WordWrap A_0)
	{
		int key = 17;
		switch (A_0)
		{
		case WordWrap.Normal:
			return PdfNamedAction.b("", key);
		case WordWrap.BreakWord:
			return PdfNamedAction.b("", key);
		// Values other than Normal and BreakWord throw.
		default:
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
	}

	public override bool ᜀ(string A_0, out WordWrap A_1)
	{
		int key = 18;
		// Lowering makes the match case-insensitive; text that matches neither value throws rather
		// than returning false.
		string text = A_0.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", key))
			{
				A_1 = WordWrap.Normal;
				return true;
			}
			if (text == PdfNamedAction.b("", key))
			{
				A_1 = WordWrap.BreakWord;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", key));
	}

	public override bool ᜀ(ady A_0, out WordWrap A_1)
	{
		TokenType tokenType = A_0.ᜅ();
		if (tokenType == TokenType.KeywordNormal)
		{
			A_1 = WordWrap.Normal;
			return true;
		}
		if (tokenType == TokenType.KeywordBreakWord)
		{
			A_1 = WordWrap.BreakWord;
			return true;
		}
		// An unrecognised token gives false, with Normal as the placeholder output.
		A_1 = WordWrap.Normal;
		return false;
	}
}
