/*
 * Converts the three CSSTextAlign values to and from text, and reads one from a parser token. Each
 * string comes from PdfNamedAction.b with a fixed key, so a new value needs a case in all three
 * methods.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class spr᷇ : sprᤍ<CSSTextAlign>
{
	public override string ᜀ(CSSTextAlign A_0)
	{
		int key = 17;
		// Any value outside the three named cases throws, so a new enum member must be added here
		// as well.
		switch (A_0)
		{
		case CSSTextAlign.HTb:
			return PdfNamedAction.b("", key);
		case CSSTextAlign.VRl:
			return PdfNamedAction.b("", key);
		case CSSTextAlign.VLr:
			return PdfNamedAction.b("", key);
		default:
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
	}

	public override bool ᜀ(string A_0, out CSSTextAlign A_1)
	{
		int key = 2;
		// Input is lowered first, so matching ignores case; text that matches nothing throws below
		// rather than returning false.
		string text = A_0.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", key))
			{
				A_1 = CSSTextAlign.HTb;
				return true;
			}
			if (text == PdfNamedAction.b("", key))
			{
				A_1 = CSSTextAlign.VRl;
				return true;
			}
			if (text == PdfNamedAction.b("", key))
			{
				A_1 = CSSTextAlign.VLr;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", key));
	}

	public override bool ᜀ(ady A_0, out CSSTextAlign A_1)
	{
		TokenType tokenType = A_0.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordHorizontalTb:
			A_1 = CSSTextAlign.HTb;
			return true;
		case TokenType.KeywordVerticalRl:
			A_1 = CSSTextAlign.VRl;
			return true;
		case TokenType.KeywordVerticalLr:
			A_1 = CSSTextAlign.VLr;
			return true;
		// An unrecognised token returns false with HTb as a placeholder output, so callers must
		// check the result.
		default:
			A_1 = CSSTextAlign.HTb;
			return false;
		}
	}
}
