/*
 * Evaluate is true only when the length in pixels exactly equals the width reference's Width; the
 * AtLeast and AtMost subclasses override this check.
 */
using System;

using LanvoDex.General.Paper.Css.Model;

internal class WidthEqualsCondition : WidthCondition, ICondition {
    public WidthEqualsCondition(ComponentValue2 feature, ComponentValue2 value)
        : base(feature, value) {
	}

	public override Boolean Evaluate(LayoutContext context) {
		return this.GetLength().ToPixels() == context.GetWidthReference().Width;
	}

}
