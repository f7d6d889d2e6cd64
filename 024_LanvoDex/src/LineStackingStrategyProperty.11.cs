/*
 * Holds the CSS line-stacking-strategy value as an enum. The enum property base parses it from a
 * name token and value tokens, or it is created from an enum value. CreateProperty returns a blank
 * instance through the private constructor, and CreateDefault yields InlineLineHeight.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingStrategyProperty : CssEnumProperty<LineStackingStrategy>
{
	internal LineStackingStrategyProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.LineStackingStrategy, name, values)
	{
	}

	internal LineStackingStrategyProperty(LineStackingStrategy value)
		: base(PropertyType.LineStackingStrategy, value)
	{
	}

	private LineStackingStrategyProperty()
	{
	}

	protected override CssProperty<CssValue<LineStackingStrategy>> CreateProperty()
	{
		return new LineStackingStrategyProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static LineStackingStrategyProperty CreateDefault()
	{
		return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
	}
}
