/*
 * Converts BoxSizing values to and from text, and reads them from a TokenReader. One ᜀ overload
 * turns a value into a string, one parses a string into a value, and one maps the TokenType
 * returned by the reader's ᜅ call to a value.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxSizingConverter : sprើ<BoxSizing>
{
	#region ContentType
	public override string ᜀ(BoxSizing A_0)
	{
		switch (A_0)
		{
			case BoxSizing.ContentBox: return PdfNamedAction.b("䧵䞐㟼梺ᵀ⫐ᡂऔ", 5);
			case BoxSizing.PaddingBox: return PdfNamedAction.b("䧵䞐㟼梺ᵀ⫖ᡠ़慢", 5);
			case BoxSizing.BorderBox: return PdfNamedAction.b("䧵䞐㟼梺ᵀ⫐⡂ड", 5);

			// Any value other than the three named members throws ArgumentException instead of
			// returning text.
			default: throw new ArgumentException(PdfNamedAction.b("䦏䞕㟇梽ᵅ⫁ᢡऍ慳㞶㷪⼡㳔", 5));
		}
	}
	#endregion
	
	#region Convert

	public override bool ᜀ(String A_0, out BoxSizing A_1)
	{
		// Lowercasing first makes the comparisons below case-insensitive.
		string value = A_0.ToLower();
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 16))
			{
				A_1 = BoxSizing.ContentBox;
				return true;
			}
			if (value == PdfNamedAction.b("", 16))
			{
				A_1 = BoxSizing.PaddingBox;
				return true;
			}
			if (value == PdfNamedAction.b("", 16))
			{
				A_1 = BoxSizing.BorderBox;
				return true;
			}
		}
		// Unmatched text always ends here, so this overload never returns false.
		throw new ArgumentException(PdfNamedAction.b("葨缁猣㨫⦣㯍ื먪讫」烷璺䢰鶽≠̓牃敔爡婙䬛樔㺊㙤ﰊ巔整≼资蚸䈪᳾Ἀ嶂釅輤橈Ḽ", 16));
	}
	
	#endregion

	#region LexicalValue

	public override Boolean ᜀ(TokenReader A_0, out BoxSizing A_1)
	{
		switch (A_0.ᜅ())
		{
			case TokenType.KeywordBorderBox:
				A_1 = BoxSizing.BorderBox;
				return true;

			case TokenType.KeywordPaddingBox:
				A_1 = BoxSizing.PaddingBox;
				return true;

			case TokenType.KeywordContentBox:
				A_1 = BoxSizing.ContentBox;
				return true;
		}

		// An unrecognised token still sets A_1 to ContentBox, so callers must check the false
		// result before using A_1.
		A_1 = BoxSizing.ContentBox;
		return false;
	}
	
	#endregion
}
