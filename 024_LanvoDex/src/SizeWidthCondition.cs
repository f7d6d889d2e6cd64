/// <summary>
/// Matches when the left source's value exactly equals the width of the context's size, not its
/// bounds.
/// </summary>
internal class SizeWidthCondition : BinaryNodeCondition, INodeCondition {
    public SizeWidthCondition(NodeSource left, NodeSource right) : base(left, right) {
    }
    public override bool MatchesWidth(LayoutContext context) {
        return GetLeft().GetValue() == context.GetSize().Width;
    }
}
