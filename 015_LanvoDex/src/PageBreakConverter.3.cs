/*
 * Converts PageBreak values to and from CSS text. ToCssString maps each enum member to a string
 * from PdfNamedAction.b. TryParseString lowercases its input and compares it against such strings,
 * and TryParseToken maps the reader's current keyword token type. The three methods share no
 * state, so each can be called on its own.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class PageBreakConverter : EnumValueConverter<PageBreak>
{
	public override string ToCssString(PageBreak val)
	{
		switch (val)
		{
			case PageBreak.Auto:
				return PdfNamedAction.b("츷", 6);
			case PageBreak.Always:
				return PdfNamedAction.b("츷", 6);
			case PageBreak.Avoid:
				return PdfNamedAction.b("츷", 6);
			case PageBreak.Left:
				return PdfNamedAction.b("츷", 6);
			case PageBreak.Right:
				return PdfNamedAction.b("츷", 6);
			default:
				// Reached for any value outside the five named members, such as an integer cast to
				// PageBreak.
				throw new ArgumentException(PdfNamedAction.b("츷", 6));
		}
	}

	/// <summary>
	/// The lowercased copy is assigned inside the first comparison, so that check must stay first
	/// or the later ones would read an unassigned local. A null val throws NullReferenceException.
	/// Text that matches nothing throws ArgumentException, so this method never returns false.
	/// </summary>
	public override bool TryParseString(string val, out PageBreak result)
	{
		string text;
		if (PdfNamedAction.b("츷", 6) == (text = val.ToLower()))
		{
			result = PageBreak.Always;
			return true;
		}
		if (PdfNamedAction.b("츷", 6) == text)
		{
			result = PageBreak.Auto;
			return true;
		}
		if (PdfNamedAction.b("츷", 6) == text)
		{
			result = PageBreak.Avoid;
			return true;
		}
		if (PdfNamedAction.b("츷", 6) == text)
		{
			result = PageBreak.Left;
			return true;
		}
		if (PdfNamedAction.b("츷", 6) == text)
		{
			result = PageBreak.Right;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("츷", 6));
	}

	/// <summary>
	/// Only reads the current token's type and does not move the reader. Any other type returns
	/// false with result set to Auto.
	/// </summary>
	public override bool TryParseToken(TokenReader list, out PageBreak result)
	{
		TokenType tokenType = list.CurrentType();
		switch (tokenType)
		{
		case TokenType.KeywordAuto:
			result = PageBreak.Auto;
			return true;
		case TokenType.KeywordAlways:
			result = PageBreak.Always;
			return true;
		case TokenType.KeywordAvoid:
			result = PageBreak.Avoid;
			return true;
		case TokenType.KeywordLeft:
			result = PageBreak.Left;
			return true;
		case TokenType.KeywordRight:
			result = PageBreak.Right;
			return true;
		default:
			result = PageBreak.Auto;
			return false;
		}
	}
}
