/*
 * Converts TextCombineMode values to CSS keyword strings and back, from raw text or from a token.
 * ToCssString and TryParseText throw ArgumentException when nothing matches, while TryParseToken
 * returns false with Auto.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts text-combine keywords.
/// </summary>
internal class TextCombineModeConverter : KeywordConverter<TextCombineMode>
{
	public override string ToCssString(TextCombineMode value)
	{
		switch (value)
		{
			case TextCombineMode.Auto:
				return PdfNamedAction.DecodeString("", 7);
			case TextCombineMode.Compress:
				return PdfNamedAction.DecodeString("", 7);
			case TextCombineMode.UseGlyphs:
				return PdfNamedAction.DecodeString("", 7);
			case TextCombineMode.NoCompress:
				return PdfNamedAction.DecodeString("", 7);
		}
		// Reached only for values outside the four named members.
		throw new ArgumentException(PdfNamedAction.DecodeString("", 7));
	}

	public override bool TryParseText(string text, out TextCombineMode value)
	{
		// Text is lowercased first, so mixed-case input matches the same keywords.
		string lower = text.ToLower();
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = TextCombineMode.Auto;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = TextCombineMode.Compress;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = TextCombineMode.UseGlyphs;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = TextCombineMode.NoCompress;
			return true;
		}
		// Unmatched text throws here instead of returning false.
		throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
	}

	public override bool TryParseToken(TokenReader token, out TextCombineMode value)
	{
		TokenType type = token.GetTokenType();
		// Auto is checked before the switch and gives the same result as a case in it would.
		if (type == TokenType.KeywordAuto)
		{
			value = TextCombineMode.Auto;
			return true;
		}
		switch (type)
		{
			case TokenType.KeywordCompress:
				value = TextCombineMode.Compress;
				return true;
			case TokenType.KeywordUseGlyphs:
				value = TextCombineMode.UseGlyphs;
				return true;
			case TokenType.KeywordNoCompress:
				value = TextCombineMode.NoCompress;
				return true;
		}
		// Auto fills the required out value when the result is false.
		value = TextCombineMode.Auto;
		return false;
	}
}
