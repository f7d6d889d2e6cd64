/*
 * Converts Overflow values to text and reads them back from plain text or from CSS keyword tokens,
 * by overriding the same three members of the base converter. The four members Visible, Hidden,
 * Scroll and Auto each have one output branch, one text comparison and one keyword token case.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OverflowConverter : sprើ<Overflow>
{
	public override string ToText(Overflow value)
	{
		switch (value)
		{
			case Overflow.Visible:
				return PdfNamedAction.b(671, 12);
			case Overflow.Hidden:
				return PdfNamedAction.b(677, 12);
			case Overflow.Scroll:
				return PdfNamedAction.b(683, 12);
			case Overflow.Auto:
				return PdfNamedAction.b(689, 12);
		}
		// Any value outside the four handled members, such as an undefined integer cast to
		// Overflow, ends here with an exception.
		throw new ArgumentException(PdfNamedAction.b(695, 12));
	}

	public override bool TryParseText(string text, out Overflow result)
	{
		// The lowered text is compared once against each form in the order Hidden, Scroll, Auto,
		// Visible, and the first match sets result.
		string lowered = text.ToLower();
		if (lowered == PdfNamedAction.b(701, 11))
		{
			result = Overflow.Hidden;
			return true;
		}
		if (lowered == PdfNamedAction.b(712, 11))
		{
			result = Overflow.Scroll;
			return true;
		}
		if (lowered == PdfNamedAction.b(723, 11))
		{
			result = Overflow.Auto;
			return true;
		}
		if (lowered == PdfNamedAction.b(734, 11))
		{
			result = Overflow.Visible;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b(745, 11));
	}

	public override bool TryParseToken(CssTokenReader token, out Overflow result)
	{
		switch (token.ᜅ())
		{
			case TokenType.KeywordHidden:
				result = Overflow.Hidden;
				return true;
			case TokenType.KeywordScroll:
				result = Overflow.Scroll;
				return true;
			case TokenType.KeywordAuto:
				result = Overflow.Auto;
				return true;
			case TokenType.KeywordVisible:
				result = Overflow.Visible;
				return true;
		}
		// An unrecognised token sets result to Visible but returns false, so a Visible out value
		// on its own does not show that a keyword matched.
		result = Overflow.Visible;
		return false;
	}
}
