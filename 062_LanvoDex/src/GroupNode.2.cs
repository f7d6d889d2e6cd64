/// <summary>
/// Visits a group, then its children, then processes the group.
/// </summary>
internal class GroupNode : CompositeNode
{
    public override void Accept(Visitor visitor)
    {
        visitor.Visit(this);
        base.Accept(visitor);
        visitor.Process(this);
    }
}
