/*
 * Converts font-variant-position values between the enum and CSS, in both directions. ToCssString
 * returns a keyword string for each enum member, TryParseText compares lower-cased text against
 * keyword strings, and TryParseToken reads the current token type from a CssTokenReader instead of
 * text.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantPositionConverter : KeywordConverter<FontVariantPosition>
{
	public override string ToCssString(FontVariantPosition value)
	{
		switch (value)
		{
		case FontVariantPosition.Normal:
			return PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 15);
		case FontVariantPosition.Sub:
			return PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 15);
		case FontVariantPosition.Super:
			return PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 15);
		default:
			// Any value outside the three named members, such as a cast integer, throws here.
			throw new ArgumentException(PdfNamedAction.DecodeString("", 15));
		}
	}

	public override bool TryParseText(string text, out FontVariantPosition value)
	{
		// Lower-casing makes the comparison case-insensitive; a null text throws
		// NullReferenceException at this call.
		string keyword = text.ToLower();
		if (keyword == PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 17))
		{
			value = FontVariantPosition.Normal;
			return true;
		}
		if (keyword == PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 17))
		{
			value = FontVariantPosition.Sub;
			return true;
		}
		if (keyword == PdfNamedAction.DecodeString("₤ჩᣇ➅万㉘Ⳑ⾓㒥⤉♆ỡἩ⚥⭕户⶧㼩៫సﭯ™䦱䎳蚵衷", 17))
		{
			value = FontVariantPosition.Super;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.DecodeString("∵샏勵葕哠眶ﹷ", 17));
	}

	public override bool TryParseToken(CssTokenReader reader, out FontVariantPosition value)
	{
		TokenType type = reader.GetTokenType();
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
		// Any other token yields false, with value set to Normal because an out parameter must be
		// assigned.
		default:
			value = FontVariantPosition.Normal;
			return false;
		}
	}
}
