/// <summary>
/// Matches when the left source's value exactly equals the width of the layout context's bounds.
/// </summary>
internal class BoundsWidthCondition : BinaryNodeCondition, INodeCondition {
    public BoundsWidthCondition(NodeSource left, NodeSource right) : base(left, right) {
    }
    public override bool MatchesWidth(LayoutContext context) {
        return GetLeft().GetValue() == context.GetBounds().Width;
    }
}
