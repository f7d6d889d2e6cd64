/*
 * Maps the SpeakHeader enum to and from CSS. Format turns a member into a string, TryParse turns
 * lowercased text into a member, and TryReadToken turns the next token type from a CssTokenReader
 * into a member. The methods share no state.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Css.Model;
using System;

internal class SpeakHeaderConverter : CssValueConverter<SpeakHeader>
{
	public override string Format(SpeakHeader value)
	{
		switch (value)
		{
		case SpeakHeader.Once:
			return Pdf3DRendermode.b("", 11);
		case SpeakHeader.Always:
			return Pdf3DRendermode.b("", 11);
		}
		// Reached only for values other than Once and Always, such as an integer cast to
		// SpeakHeader.
		throw new ArgumentException(Pdf3DRendermode.b("", 11));
	}

	public override bool TryReadToken(CssTokenReader reader, out SpeakHeader result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ReadTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways)
		{
			result = SpeakHeader.Always;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOnce)
		{
			result = SpeakHeader.Once;
			return true;
		}
		// The out value must be assigned even on failure, so Once fills it, and callers should
		// trust only the false return.
		result = SpeakHeader.Once;
		return false;
	}

	public override bool TryParse(string text, out SpeakHeader result)
	{
		string keyword = text.ToLower();
		if (keyword == null)
		{
			throw new ArgumentException(Pdf3DRendermode.b("", 7));
		}
		if (keyword == Pdf3DRendermode.b("", 7))
		{
			result = SpeakHeader.Once;
			return true;
		}
		if (keyword == Pdf3DRendermode.b("", 7))
		{
			result = SpeakHeader.Always;
			return true;
		}
		throw new ArgumentException(Pdf3DRendermode.b("", 7));
	}
}
