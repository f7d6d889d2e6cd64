/*
 * Evaluate is true when the condition's length in pixels is at least the width reference's Width.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class WidthAtLeastCondition : WidthEqualsCondition {
	public WidthAtLeastCondition(ComponentValue2 feature, ComponentValue2 value)
        : base(feature, value) {
	}

	public override Boolean Evaluate(LayoutContext context) {
		return this.GetLength().ToPixels() >= context.GetWidthReference().Width;
	}
}
