/// <summary>
/// Rebuilds a shape's segment, line-set and text structure inside a new IRenderPass by visiting it;
/// the original stroke and fill are set on the copy only when requested, otherwise null.
/// </summary>
internal class ShapeCloner : ShapeVisitor
{
    private IRenderPass root;
    /// <summary>
    /// Segment added last; later line sets and texts are appended to it, so a segment must be
    /// visited before them.
    /// </summary>
    private IEffectVisitor current;

    internal IRenderPass CloneShape(IRenderPass shape, bool copyStroke, bool copyFill)
    {
        root = new IRenderPass();
        ((IPathElement)shape).Accept(this);
        root.SetStroke(copyStroke ? shape.GetStroke() : null);
        root.SetFill(copyFill ? shape.GetFill() : null);
        return root;
    }

    public override void VisitSegment(IEffectVisitor segment)
    {
        current = new IEffectVisitor();
        current.SetStyle(segment.GetStyle());
        ((CompositeElement)root).AddChild(current);
    }

    public override void VisitLineSet(ILineSet lineSet)
    {
        ILineSet copy = new ILineSet();
        copy.GetPoints().AddRange(lineSet.GetPoints());
        ((CompositeElement)current).AddChild(copy);
    }

    public override void VisitText(TextElement text)
    {
        TextElement copy = new TextElement(text.GetEndpoints());
        ((CompositeElement)current).AddChild(copy);
    }
}
