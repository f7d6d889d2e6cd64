/*
 * Holds a MarqueeDirection property value, built either from parsed tokens with their property
 * name or directly from an enum value, with PropertyType.MarqueeDirection fixed in both cases.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeDirectionProperty : sprᶈ<MarqueeDirection>
{
	internal MarqueeDirectionProperty(CssTokenReader name, System.Collections.Generic.IList<CssTokenReader> tokens)
		: base(PropertyType.MarqueeDirection, name, tokens)
	{
	}

	internal MarqueeDirectionProperty(MarqueeDirection direction)
		: base(PropertyType.MarqueeDirection, direction)
	{
	}

	private MarqueeDirectionProperty()
	{
	}

	/// <summary>
	/// Uses the private parameterless constructor, which sets no direction of its own.
	/// </summary>
	protected override CssProperty<EnumValue<MarqueeDirection>> CreateDefault()
	{
		return new MarqueeDirectionProperty();
	}

	/// <summary>
	/// Shortcut for a property fixed to MarqueeDirection.Reverse.
	/// </summary>
	public static MarqueeDirectionProperty CreateReverse()
	{
		return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
	}
}
