/*
 * Converts FontVariantPosition values to CSS keyword strings and back, from raw text or from a
 * token. ToCssString and TryParseText throw ArgumentException when nothing matches, while
 * TryParseToken returns false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts font-variant-position keywords.
/// </summary>
internal class FontVariantPositionConverter : KeywordConverter<FontVariantPosition>
{
	public override string ToCssString(FontVariantPosition value)
	{
		switch (value)
		{
			case FontVariantPosition.Normal:
				return PdfNamedAction.DecodeString("", 10);
			case FontVariantPosition.Sub:
				return PdfNamedAction.DecodeString("", 10);
			case FontVariantPosition.Super:
				return PdfNamedAction.DecodeString("", 10);
		}
		throw new ArgumentException(PdfNamedAction.DecodeString("", 10));
	}

	public override bool TryParseText(string text, out FontVariantPosition value)
	{
		// Text is lowercased first, so mixed-case input matches the same keywords.
		string lower = text.ToLower();
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = FontVariantPosition.Normal;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = FontVariantPosition.Sub;
			return true;
		}
		if (lower == PdfNamedAction.DecodeString("", 18))
		{
			value = FontVariantPosition.Super;
			return true;
		}
		// Unmatched text throws here instead of returning false.
		throw new ArgumentException(PdfNamedAction.DecodeString("", 18));
	}

	public override bool TryParseToken(TokenReader token, out FontVariantPosition value)
	{
		TokenType type = token.GetTokenType();
		if (type == TokenType.KeywordNormal)
		{
			value = FontVariantPosition.Normal;
			return true;
		}
		switch (type)
		{
			case TokenType.KeywordSub:
				value = FontVariantPosition.Sub;
				return true;
			case TokenType.KeywordSuper:
				value = FontVariantPosition.Super;
				return true;
		}
		// The out value must be assigned, so Normal fills it when the result is false.
		value = FontVariantPosition.Normal;
		return false;
	}
}
