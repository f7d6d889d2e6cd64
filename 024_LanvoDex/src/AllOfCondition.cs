/// <summary>
/// Matches a context only when both conditions match: the left condition is checked first, and the
/// right one is checked only when the left returns true.
/// </summary>
internal class AllOfCondition : CompositeCondition, ICondition {
    public AllOfCondition(ICondition left, ICondition right) {
        thv = left;
        thw = right;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context) {
        if (thv.__n785f3ec7eb32f30b90cd0fcf(context)) {
            return thw.__n785f3ec7eb32f30b90cd0fcf(context);
        } else return false;
    }

    public override string ToString() {
        return string.Concat(thv, -32218 + "", thw);
    }
}
