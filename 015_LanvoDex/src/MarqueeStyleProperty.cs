/*
 * Wraps marquee-style as a MarqueeStyle enumeration value, with Scroll as the default. Parsing is
 * inherited from CssStructValue, and CreateInstance builds an instance through the private
 * parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeStyleProperty : CssStructValue<MarqueeStyle>
{
	internal MarqueeStyleProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.MarqueeStyle, keyword, tokens)
	{
	}

	internal MarqueeStyleProperty(MarqueeStyle value)
		: base(PropertyType.MarqueeStyle, value)
	{
	}

	private MarqueeStyleProperty()
	{
	}

	protected override CssPropertyValue<StructValue<MarqueeStyle>> CreateInstance()
	{
		return new MarqueeStyleProperty();
	}

	public static MarqueeStyleProperty CreateDefault()
	{
		return new MarqueeStyleProperty(MarqueeStyle.Scroll);
	}
}
