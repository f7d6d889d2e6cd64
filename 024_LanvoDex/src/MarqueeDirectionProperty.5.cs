/*
 * Typed CSS property holding one MarqueeDirection member. It is built from token streams or from a
 * given member, with parsing and storage handled by the enum base class.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeDirectionProperty : EnumPropertyBase<MarqueeDirection>
{
	internal MarqueeDirectionProperty(CssTokenStream _param1, System.Collections.Generic.IList<CssTokenStream> _param2)
		: base(PropertyType.MarqueeDirection, _param1, _param2)
	{
	}

	internal MarqueeDirectionProperty(MarqueeDirection _param1)
		: base(PropertyType.MarqueeDirection, _param1)
	{
	}

	private MarqueeDirectionProperty()
	{
	}

	protected sealed override PropertyBase<CssValue5<MarqueeDirection>> CreateEmpty()
	{
		return new MarqueeDirectionProperty();
	}

	/// <summary>
	/// Unlike the sibling enum properties, whose defaults are None, this default is Reverse.
	/// </summary>
	public static MarqueeDirectionProperty CreateDefault()
	{
		return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
	}
}
