/*
 * Compares a media feature value with a number given in the condition. Negative numbers are
 * rejected at construction.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class ValueMatchCondition : ValueCondition, ICondition {
	public ValueMatchCondition(ComponentValue2 feature, ComponentValue2 value)
		: base(feature, value) {
		if (this.GetConditionValue() < 0) {
			throw new TokenException(value);
		}
	}

	public ValueMatchCondition(ComponentValue2 feature)
		: base(feature, 0) {
	}

	public override Boolean Evaluate(LayoutContext context) {
		// A value of zero, which the feature-only constructor also sets, means the feature value
		// must be above zero. Any other value must match exactly.
		if (this.GetConditionValue() == 0) {
			return context.GetMediaInfo().GetFeatureValue() > this.GetConditionValue();
		}

		return context.GetMediaInfo().GetFeatureValue() == this.GetConditionValue();
	}
}
