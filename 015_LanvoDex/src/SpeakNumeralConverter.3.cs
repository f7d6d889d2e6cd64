/*
 * Converts the two SpeakNumeral members, Digits and Continuous, to and from CSS text. It uses
 * PdfNamedAction.b strings for output and string comparison, and keyword token types for parsing.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class SpeakNumeralConverter : EnumValueConverter<SpeakNumeral>
{
	public override string ToCssString(SpeakNumeral val)
	{
		switch (val)
		{
			case SpeakNumeral.Digits:
				return PdfNamedAction.b("踧", 8);
			case SpeakNumeral.Continuous:
				return PdfNamedAction.b("踧", 8);
			default:
				throw new ArgumentException(PdfNamedAction.b("踧", 8));
		}
	}

	/// <summary>
	/// Any token type other than the two keywords returns false with result set to Digits.
	/// </summary>
	public override bool TryParseToken(TokenReader list, out SpeakNumeral result)
	{
		TokenType tokenType = list.CurrentType();
		switch (tokenType)
		{
		case TokenType.KeywordDigits:
			result = SpeakNumeral.Digits;
			return true;
		case TokenType.KeywordContinuous:
			result = SpeakNumeral.Continuous;
			return true;
		default:
			result = SpeakNumeral.Digits;
			return false;
		}
	}

	public override bool TryParseString(string val, out SpeakNumeral result)
	{
		string text;
		// Continuous is tested before Digits. The first test also stores the lowercased input that
		// the second reuses. Unmatched text throws ArgumentException.
		if (PdfNamedAction.b("踧", 14) == (text = val.ToLower()))
		{
			result = SpeakNumeral.Continuous;
			return true;
		}
		if (PdfNamedAction.b("踧", 14) == text)
		{
			result = SpeakNumeral.Digits;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("踧", 14));
	}
}
