/*
 * Converts SpeakNumeral values, Digits and Continuous, to and from text and CSS tokens. ToText and
 * TryParseText take their strings from PdfNamedAction.b, while TryParseToken reads only the
 * reader's current token type.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakNumeralConverter : CssValueConverter<SpeakNumeral>
{
	public override string ToText(SpeakNumeral value)
	{
		switch (value)
		{
		case SpeakNumeral.Digits:
			return PdfNamedAction.b("", 12);
		case SpeakNumeral.Continuous:
			return PdfNamedAction.b("", 12);
		default:
			// Values other than the two named members throw.
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
	}

	public override bool TryParseToken(TokenReader reader, out SpeakNumeral result)
	{
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordDigits:
			result = SpeakNumeral.Digits;
			return true;
		case TokenType.KeywordContinuous:
			result = SpeakNumeral.Continuous;
			return true;
		default:
			// Unknown tokens return false, with Digits assigned to satisfy the out parameter.
			result = SpeakNumeral.Digits;
			return false;
		}
	}

	public override bool TryParseText(string value, out SpeakNumeral result)
	{
		// ToLower makes the comparison case-insensitive; null input throws at this call.
		string text = value.ToLower();
		if (text != null)
		{
			if (text == PdfNamedAction.b("", 1))
			{
				result = SpeakNumeral.Continuous;
				return true;
			}
			if (text == PdfNamedAction.b("", 1))
			{
				result = SpeakNumeral.Digits;
				return true;
			}
		}
		// Unmatched text throws ArgumentException rather than returning false.
		throw new ArgumentException(PdfNamedAction.b("", 1));
	}
}
