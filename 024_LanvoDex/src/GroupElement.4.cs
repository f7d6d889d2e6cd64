internal partial class GroupElement : LayoutNode
{
    /// <summary>
    /// Lays out each child in insertion order and collects the results in an ElementList2. It then
    /// pops the pass's transform stack twice, after all children are done.
    /// </summary>
    public override DrawableElement Layout(LayoutPass A_0)
    {
        ElementList2 a = new ElementList2();
        LayoutNode b;
        System.Collections.IEnumerator c = children.GetEnumerator();
        while (c.MoveNext())
        {
            b = (LayoutNode)c.Current;
            a.Add(b.Layout(A_0));
        }
        A_0.GetState().GetTransformStack().Pop();
        A_0.GetState().GetTransformStack().Pop();
        return (a);
    }

    public override NodeFactory Factory()
    {
        // The node factory is created on first use and reused on later calls.
        if (factory == null)
        {
            factory = new NodeFactory();
        }
        return (factory);
    }

    internal void AddChild(LayoutNode A_0)
    {
        children.Add(A_0);
    }

    public GroupElement()
    {
        children = new System.Collections.ArrayList();
    }
}
