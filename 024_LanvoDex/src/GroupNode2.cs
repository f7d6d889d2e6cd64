/// <summary>
/// Visits a group by calling visitor.Enter, visiting its children in order, then calling
/// visitor.Leave.
/// </summary>
internal class GroupNode2 : CompositeNode
{
    public override void Visit(ChartVisitor visitor)
    {
        visitor.Enter(this);
        base.VisitChildren(visitor);
        visitor.Leave(this);
    }
}
