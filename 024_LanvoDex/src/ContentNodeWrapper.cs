/// <summary>
/// Wraps an IContentNode as an sprΩ and INode; the InnerNode getter creates a default spr᳝ when
/// none is set, so the members below never get null from it. AddChild forwards to the inner node,
/// Clone puts the result of an inner-node call into a new wrapper, and Lookup asks the inner node
/// for a Color from two context values, which CreateAccessor wraps.
/// </summary>
internal class ContentNodeWrapper : sprΩ, INode
{
    public ContentNodeWrapper()
        : base()
    {
    }

    public ContentNodeWrapper(IContentNode node)
        : this()
    {
        innerNode = node;
    }

    public IContentNode InnerNode
    {
        get
        {
            if (innerNode == null)
            {
                innerNode = new spr᳝();
            }
            return innerNode;
        }
        set
        {
            innerNode = value;
        }
    }

    public override EvaluationResult CreateAccessor(EvaluationContext context)
    {
        Color a = Lookup(context);
        return new AccessorResult(a);
    }

    public override void AddChild(IContentNode child)
    {
        InnerNode.__ndaa8f60f065c43639695d66b(child);
    }

    public override sprΩ Clone()
    {
        ContentNodeWrapper a = new ContentNodeWrapper();
        a.InnerNode = InnerNode.__n9ba8e90e2376b82eff7294a5();
        return a;
    }

    public override Color Lookup(EvaluationContext context)
    {
        return InnerNode.ᜀ(context.ᜈ(), context.ᜇ());
    }
}
