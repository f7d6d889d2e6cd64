/*
 * Converts marquee speeds between the MarqueeSpeed enum and the CSS keywords slow, normal and
 * fast. ToCssText writes an enum value as its keyword, one TryConvert reads a parsed token by its
 * token type, and the other reads raw text case-insensitively.
 */
using System;

internal class MarqueeSpeedParser : ValueConverter<LanvoDex.General.Paper.Css.Model.MarqueeSpeed>
{
	public override string ToCssText(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
			return "slow";
		case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
			return "normal";
		case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
			return "fast";
		default:
			// Values outside the three named speeds throw instead of producing text.
			throw new ArgumentException("none");
		}
	}

	public override bool TryConvert(ComponentValue2 component, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed speed)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = component.GetTokenType();
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
			return true;
		// Any other token kind reports false, with speed left as Slow.
		default:
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
			return false;
		}
	}

	public override bool TryConvert(string text, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed speed)
	{
		// Text is lowercased first, so "FAST" matches Fast; unlike the token overload, unknown
		// text throws ArgumentException instead of returning false.
		switch (text.ToLower())
		{
		case "slow":
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
			return true;
		case "normal":
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
			return true;
		case "fast":
			speed = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
			return true;
		default:
			throw new ArgumentException("none");
		}
	}
}
