/*
 * Evaluates a container node. Its Sprite state, created lazily, is pushed onto the context
 * metrics, and each child is evaluated in insertion order into a new group. The state is popped
 * even when a child throws.
 */
using System.Collections;

internal abstract class ContainerNode : FilledNode
{
    private readonly ArrayList children = new ArrayList();

    private Sprite state;

    protected abstract ContentGroup CreateGroup();

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList Children()
    {
        return children;
    }

    public override Transformable CreateState()
    {
        // The state is created once and reused, unless it is replaced through State.
        if (state == null)
        {
            state = new Sprite();
        }
        return state;
    }

    internal void State(Sprite A_0)
    {
        state = A_0;
    }

    public override RenderNode Evaluate(RenderContext A_0)
    {
        ContentGroup group;
        A_0.get_Metrics().PushState(CreateState());
        try
        {
            group = CreateGroup();
            // Each child's Evaluate runs while this container's state is on the stack.
            foreach (ParentedNode child in Children())
            {
                RenderNode node = child.Evaluate(A_0);
                group.Add3(node);
            }
            return group;
        }
        finally
        {
            A_0.get_Metrics().PopState();
        }
    }

    internal void AddChild(ParentedNode A_0)
    {
        // Null children are skipped. Duplicates are not checked, so a child added twice is
        // evaluated twice. Adding also sets the child's parent to this container.
        if (A_0 != null)
        {
            children.Add(A_0);
            A_0.ParentNode((ParentedNode)this);
        }
    }
}
