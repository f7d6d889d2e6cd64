/*
 * Ties the LineStackingStrategy property type to its enum through CssEnumProperty; no ParseValue
 * is overridden here, so turning tokens into a value is left to the base class. CreateInstance
 * supplies an empty instance and CreateInlineLineHeight builds the property set to
 * LineStackingStrategy.InlineLineHeight.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>
{
	internal LineStackingStrategyProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy, nameToken, valueTokens)
	{
	}

	internal LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy, value)
	{
	}

	private LineStackingStrategyProperty()
	{
	}

	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>> CreateInstance()
	{
		return new LineStackingStrategyProperty();
	}

	public static LineStackingStrategyProperty CreateInlineLineHeight()
	{
		return new LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight);
	}
}
