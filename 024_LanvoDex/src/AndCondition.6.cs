/*
 * Evaluate succeeds only when both wrapped conditions match, checking the second only if the first
 * passes; ToString joins them with AND.
 */
using System;

internal class AndCondition : CompositeCondition, ICondition {
    public AndCondition(ICondition left, ICondition right) {
		this.First = left;
		this.Second = right;
    }

	public override Boolean Evaluate(LayoutContext context) {
		if (!this.First.IsMatch(context)) {
			return false;
		} else {
			return this.Second.IsMatch(context);
		}
	}

    public override String ToString() {
		return this.First + " AND " + this.Second;
	}
}
