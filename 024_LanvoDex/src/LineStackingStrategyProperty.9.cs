/*
 * Holds a LineStackingStrategy enum value as a property. It is built from parsed component values
 * or from a given value, with InlineLineHeight as the default. The private constructor gives
 * CreateInstance an empty instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : CssEnumProperty<LineStackingStrategy> {
	internal LineStackingStrategyProperty(ComponentValue value, IList<ComponentValue> values) : base(PropertyType.LineStackingStrategy, value, values) {
	}
	internal LineStackingStrategyProperty(LineStackingStrategy value) : base(PropertyType.LineStackingStrategy, value) {
	}

	private LineStackingStrategyProperty() { }

	protected override PropertyBase<CssPropertyValue<LineStackingStrategy>> CreateInstance() {
		return new LineStackingStrategyProperty();
	}

	public static LineStackingStrategyProperty CreateInlineLineHeight() {
		return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
	}
}
