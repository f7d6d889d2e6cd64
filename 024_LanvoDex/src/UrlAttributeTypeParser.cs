/*
 * Converts CssAttributes.UrlAttributeType to and from text and CSS tokens, recognizing Repeat and
 * Mix. ToText and the string TryParse take their text from PdfNamedAction.b, and the token
 * TryParse reads a single token type.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlAttributeTypeParser : sprើ<CssAttributes.UrlAttributeType>
{
	public override string ToText(CssAttributes.UrlAttributeType value)
	{
		int num = 3;
		switch (value)
		{
		case CssAttributes.UrlAttributeType.Repeat:
			return PdfNamedAction.b("", num);
		case CssAttributes.UrlAttributeType.Mix:
			return PdfNamedAction.b("", num);
		// Any value other than Repeat or Mix throws ArgumentException.
		default:
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
	}

	public override bool TryParse(CssTokenReader reader, out CssAttributes.UrlAttributeType result)
	{
		switch (reader.ᜅ())
		{
		case TokenType.KeywordRepeat:
			result = CssAttributes.UrlAttributeType.Repeat;
			return true;
		case TokenType.KeywordMix:
			result = CssAttributes.UrlAttributeType.Mix;
			return true;
		}
		// For an unrecognized token, result is still set to Mix but false is returned, so callers
		// must check the return value.
		result = CssAttributes.UrlAttributeType.Mix;
		return false;
	}

	public override bool TryParse(string text, out CssAttributes.UrlAttributeType result)
	{
		int num = 7;
		string lowered;
		// ToLower makes the comparison case-insensitive, and a null text throws before any
		// comparison.
		if ((lowered = text.ToLower()) != null)
		{
			if (lowered == PdfNamedAction.b("", num))
			{
				result = CssAttributes.UrlAttributeType.Mix;
				return true;
			}
			if (lowered == PdfNamedAction.b("", num))
			{
				result = CssAttributes.UrlAttributeType.Repeat;
				return true;
			}
		}
		// Text that matches neither comparison throws ArgumentException instead of returning
		// false.
		throw new ArgumentException(PdfNamedAction.b("", num));
	}
}
