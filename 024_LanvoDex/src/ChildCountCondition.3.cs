/// <summary>
/// Matches on the current node's child count. The constructor rejects a negative count, and an
/// expected count of zero, which the one-argument constructor sets, matches any node that has at
/// least one child.
/// </summary>
internal class ChildCountCondition : CountConditionBase, IMediaCondition {
    public ChildCountCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
        if (GetExpectedCount() < 0) {
            throw new CssParseException(valueToken);
        }
    }

    public ChildCountCondition(CssToken nameToken) : base(nameToken, 0) {
    }

    public override bool Matches(LayoutContext context) {
        if (GetExpectedCount() == 0) {
            return context.GetCurrentNode().GetChildCount() > GetExpectedCount();
        }

        return context.GetCurrentNode().GetChildCount() == GetExpectedCount();
    }
}
