/*
 * Converts font-variant values between parser tokens, text and FontVariant. ToCssName reverses
 * TryParse for both supported keywords.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantConverter : EnumConvBase<FontVariant>
{
	public override bool ReadToken(TokenReader token, out FontVariant enm)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordNormal:
				enm = FontVariant.Normal;
				return true;
			case TokenType.KeywordSmallCaps:
				enm = FontVariant.SmallCaps;
				return true;
		}

		// Any other token type reports false, and Normal only fills the out value.
		enm = FontVariant.Normal;
		return false;
	}

	public override bool TryParse(string str, out FontVariant enm)
	{
		string lower;

		// Lowercasing makes the match case-insensitive, so "Small-Caps" gives SmallCaps. Unknown
		// text throws instead of returning false.
		lower = str.ToLower();
		if (lower == "normal")
		{
			enm = FontVariant.Normal;
			return true;
		}
		if (lower == "small-caps")
		{
			enm = FontVariant.SmallCaps;
			return true;
		}

		throw (new ArgumentException("the argument is an invalid value"));
	}

	public override string ToCssName(FontVariant enm)
	{
		switch (enm)
		{
			case FontVariant.Normal:
				return "normal";
			case FontVariant.SmallCaps:
				return "small-caps";
			default:
				throw (new ArgumentException("the argument is an invalid value"));
		}
	}
}
