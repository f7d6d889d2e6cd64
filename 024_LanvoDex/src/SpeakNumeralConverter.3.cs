/*
 * Converts between the SpeakNumeral enum and CSS text or tokens. Format gives a string for Digits
 * or Continuous, and TryReadToken matches a KeywordDigits or KeywordContinuous token type read
 * from a CssTokenReader. TryParse compares lowercased text against keyword strings.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Css.Model;
using System;

internal class SpeakNumeralConverter : CssValueConverter<SpeakNumeral>
{
	public override string Format(SpeakNumeral value)
	{
		switch (value)
		{
		case SpeakNumeral.Digits:
			return Pdf3DRendermode.b("", 1);
		case SpeakNumeral.Continuous:
			return Pdf3DRendermode.b("", 1);
		}
		throw new ArgumentException(Pdf3DRendermode.b("", 1));
	}

	public override bool TryReadToken(CssTokenReader reader, out SpeakNumeral result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ReadTokenType();
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDigits:
			result = SpeakNumeral.Digits;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContinuous:
			result = SpeakNumeral.Continuous;
			return true;
		}
		// Any other token type yields false with Digits as a placeholder, since an out parameter
		// must be set before returning.
		result = SpeakNumeral.Digits;
		return false;
	}

	public override bool TryParse(string text, out SpeakNumeral result)
	{
		// Text matching neither comparison throws ArgumentException rather than returning false.
		string keyword = text.ToLower();
		if (keyword == null)
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 7));
		}
		if (keyword == Pdf3DRendermode.b("", 7))
		{
			result = SpeakNumeral.Continuous;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 7))
		{
			result = SpeakNumeral.Digits;
			return true;
		}
		throw new ArgumentException(Pdf3DRendermode.b("", 7));
	}
}
