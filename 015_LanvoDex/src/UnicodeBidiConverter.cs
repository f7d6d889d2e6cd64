/*
 * Converts the three unicode-bidi enum members to text and parses them back from parser tokens or
 * lowercased strings. Unknown tokens return false with Normal as a placeholder. Unmatched strings
 * and undeclared enum values throw ArgumentException.
 */
using System;

internal class UnicodeBidiConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.UnicodeBidi>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.UnicodeBidi value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal:
			return "";
		case LanvoDex.General.Paper.Css.Model.UnicodeBidi.Embed:
			return "";
		case LanvoDex.General.Paper.Css.Model.UnicodeBidi.BidiOverride:
			return "";
		default:
			throw new System.ArgumentException("");
		}
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.UnicodeBidi result)
	{
		// Only the three keyword kinds succeed; every other kind falls to default and returns
		// false.
		switch (token.Kind)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEmbed:
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.Embed;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBidiOverride:
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.BidiOverride;
			return true;
		default:
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal;
			return false;
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.UnicodeBidi result)
	{
		// The input is lowercased once, and the three checks stop at the first match. Null input
		// throws NullReferenceException.
		string keyword = value.ToLower();
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.Embed;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.UnicodeBidi.BidiOverride;
			return true;
		}
		throw new System.ArgumentException("");
	}

	public UnicodeBidiConverter()
	{
	}
}
