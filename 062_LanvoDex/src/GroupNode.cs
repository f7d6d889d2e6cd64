/// <summary>
/// Evaluates its child nodes in insertion order into a single DocumentNode, then restores the
/// document's graphics state twice before returning that node. CreateState creates one
/// Transformable on its first call and returns that same instance on every later call.
/// </summary>
internal class GroupNode : ParentedNode
{
    private Transformable state;

    public override ContentItem Evaluate(LayoutContext context)
    {
        DocumentNode result = new DocumentNode();
        foreach (ParentedNode child in children)
        {
            result.Add3(child.Evaluate(context));
        }
        context.Document.GetGraphicsState().Restore();
        context.Document.GetGraphicsState().Restore();
        return result;
    }

    public override Transformable CreateState()
    {
        if (state == null)
        {
            state = new Transformable();
        }
        return state;
    }

    private readonly System.Collections.ArrayList children = new System.Collections.ArrayList();

    internal void Add(ParentedNode child)
    {
        children.Add(child);
    }
}
