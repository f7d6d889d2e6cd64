/// <summary>
/// The parent link is set by ContainerNode.AddChild and is null for a root node.
/// </summary>
internal abstract class ParentedNode
{
    private ParentedNode parentNode;

    public abstract RenderNode Evaluate(RenderContext A_0);

    public abstract Transformable CreateState();

    [System.Runtime.CompilerServices.SpecialName]
    public ParentedNode ParentNode()
    {
        return parentNode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ParentNode(ParentedNode A_0)
    {
        parentNode = A_0;
    }
}

#if LANVODEX_062_FILLEDNODE // out (LanvoDex.Graphics.props): a filled node base nothing compiled names or derives from (its subclass 062 ContainerNode is outside the build)
internal abstract class FilledNode : ParentedNode, IFillSource
{
    private FillProvider fill;

    [System.Runtime.CompilerServices.SpecialName]
    public FillProvider Fill()
    {
        if (fill == null)
        {
            fill = new DefaultStyleProvider();
        }
        return fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(FillProvider A_0)
    {
        fill = A_0;
    }

    /// <summary>
    /// An inherited fill is resolved through the parents until a concrete fill is found. It returns
    /// null if a parent does not implement IFillSource or there is no parent.
    /// </summary>
    FillProvider IFillSource.ResolveFill()
    {
        ParentedNode parent = default;
        if (Fill() is InheritedFill)
        {
            parent = ParentNode();
            if (parent is IFillSource)
            {
                return ((IFillSource)parent).ResolveFill();
            }
            return null;
        }
        return Fill();
    }
}
#endif
