/// <summary>
/// Every step is an empty hook, so subclasses override only what they need.
/// </summary>
internal class Visitor
{
    public virtual void Visit(VisitItem actionInfo)
    {
    }

    public virtual void Process(VisitItem actionInfo)
    {
    }

    public virtual void Process(VisitNode actionInfo)
    {
    }

    public virtual void Visit(VisitNode actionInfo)
    {
    }

#if LANVODEX_062_UNNAMED_DECLS // Visit(RotatedNode): RotatedNode is held nowhere and no compiled file calls it
    public virtual void Visit(RotatedNode actionInfo)
    {
    }
#endif
}
