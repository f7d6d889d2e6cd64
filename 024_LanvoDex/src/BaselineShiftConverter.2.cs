/*
 * Converts BaselineShift values to and from CSS. ToCssString turns a value into text from
 * PdfNamedAction.b, TryRead maps the current token of a CssTokenReader, and TryParse compares a
 * lower-cased string against text from PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BaselineShiftConverter: CssValueConverter<BaselineShift>
{
	public override string ToCssString(BaselineShift value)
	{
		int stringKey = 10;
		switch (value)
		{
		case BaselineShift.Baseline:
			return PdfNamedAction.b("", stringKey);
		case BaselineShift.Sub:
			return PdfNamedAction.b("", stringKey);
		case BaselineShift.Super:
			return PdfNamedAction.b("", stringKey);
		}
		// Only an integer cast to BaselineShift outside the three handled members gets here.
		throw new ArgumentException(PdfNamedAction.b("", stringKey));
	}

	public override bool TryRead(CssTokenReader token, out BaselineShift result)
	{
		switch (token.GetTokenType())
		{
		case TokenType.KeywordBaseline:
			result = BaselineShift.Baseline;
			return true;
		case TokenType.KeywordSub:
			result = BaselineShift.Sub;
			return true;
		case TokenType.KeywordSuper:
			result = BaselineShift.Super;
			return true;
		}
		// An unrecognised token still sets result to Baseline, so callers must check the returned
		// flag and not the value.
		result = BaselineShift.Baseline;
		return false;
	}

	public override bool TryParse(string text, out BaselineShift result)
	{
		int stringKey = 17;
		// Lower-casing makes the match case-insensitive; a null text throws NullReferenceException
		// here.
		string lowered = text.ToLower();
		if (lowered == PdfNamedAction.b("", stringKey))
		{
			result = BaselineShift.Baseline;
			return true;
		}
		if (lowered == PdfNamedAction.b("", stringKey))
		{
			result = BaselineShift.Sub;
			return true;
		}
		if (lowered == PdfNamedAction.b("", stringKey))
		{
			result = BaselineShift.Super;
			return true;
		}
		// When nothing matches, TryParse throws ArgumentException instead of returning false,
		// unlike TryRead.
		throw new ArgumentException(PdfNamedAction.b("", stringKey));
	}

}
