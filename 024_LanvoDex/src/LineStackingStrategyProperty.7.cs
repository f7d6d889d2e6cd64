/*
 * Defines the line-stacking-strategy property, which is built from parsed values or from a given
 * enum value and defaults to InlineLineHeight. The private empty constructor is used only by
 * CreateInstance, which returns a blank instance to the base class.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : CssProperty<LineStackingStrategy>
{
	internal LineStackingStrategyProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.LineStackingStrategy, value, values) { }

	internal LineStackingStrategyProperty(LineStackingStrategy value)
		: base(PropertyType.LineStackingStrategy, value) { }

	private LineStackingStrategyProperty() { }

	protected override CssProperty2<ValueBox<LineStackingStrategy>> CreateInstance() => new LineStackingStrategyProperty();

	[SpecialName]
	public static LineStackingStrategyProperty CreateDefault() => new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
}
