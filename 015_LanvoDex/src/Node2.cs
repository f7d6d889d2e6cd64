/// <summary>
/// A content node that holds a transform target, a RectangleBox style, a hyperlink container and
/// bitmap data. Accept uses the style and the visitor's context to decide whether its children are
/// visited and whether the target is cleared afterwards. Clone is shallow, while DeepClone gives
/// the copy its own target and data.
/// </summary>
internal class Node2 : ContentNode, IVisitable
{
    private TransformMatrix target;
    private RectangleBox style;
    private PsHyperlink container;
    private BitmapData2 data;

    public PsHyperlink GetContainer()
    {
        return container;
    }

    public void SetContainer(PsHyperlink value)
    {
        container = value;
    }

    public RectangleBox GetStyle()
    {
        return style;
    }

    public void SetStyle(RectangleBox value)
    {
        style = value;
    }

    public TransformMatrix GetTarget()
    {
        return target;
    }

    public void SetTarget(TransformMatrix value)
    {
        target = value;
    }

    public BitmapData2 GetData()
    {
        return data;
    }

    public void SetData(BitmapData2 value)
    {
        data = value;
    }

    /// <summary>
    /// With no style, the node is visited once and the target is kept. With IsSingle, it is visited
    /// once and the target is then cleared. When not repeated, it is not visited and the target is
    /// cleared. Otherwise the node is visited and keeps its target while RepeatCount exceeds
    /// RepeatIndex.
    /// </summary>
    public override void Accept(sprẸ visitor)
    {
        if (GetStyle() == null)
        {
            visitor.BeginVisit(this);
            base.VisitChildren(visitor);
            visitor.EndVisit(this);
            return;
        }
        if (GetStyle().IsSingle(visitor.Context))
        {
            visitor.BeginVisit(this);
            base.VisitChildren(visitor);
            visitor.EndVisit(this);
            if (TransformMatrix.NotEquals(GetTarget(), null))
            {
                SetTarget(null);
            }
            return;
        }
        if (!GetStyle().IsRepeated(visitor.Context))
        {
            if (TransformMatrix.NotEquals(GetTarget(), null))
            {
                SetTarget(null);
            }
            return;
        }
        // A RepeatCount of 0 marks the first repeated visit. A CountRepeats result of 3 sets count
        // 3 and index 1 and registers the node in visitor.Repeated, so the target is kept. A
        // result of 0 or 1 sets both to 1, so the target is cleared.
        if (GetStyle().RepeatCount == 0)
        {
            int count = GetStyle().CountRepeats(visitor.Context);
            if (count <= 1)
            {
                GetStyle().RepeatCount = 1;
                GetStyle().RepeatIndex = 1;
            }
            else
            {
                GetStyle().RepeatCount = count;
                GetStyle().RepeatIndex = 1;
                visitor.Repeated.Add(this);
            }
        }
        visitor.BeginVisit(this);
        base.VisitChildren(visitor);
        visitor.EndVisit(this);
        if (GetStyle().RepeatCount > GetStyle().RepeatIndex)
        {
            return;
        }
        if (TransformMatrix.NotEquals(GetTarget(), null))
        {
            SetTarget(null);
        }
    }

    /// <summary>
    /// MemberwiseClone shares target, style, container and data with the original.
    /// </summary>
    public Node2 Clone()
    {
        return (Node2)MemberwiseClone();
    }

    /// <summary>
    /// Target and data are copied only when set; style and container stay as base.DeepClone left
    /// them.
    /// </summary>
    public override PathSegment DeepClone()
    {
        Node2 copy = (Node2)base.DeepClone();
        if (TransformMatrix.NotEquals(GetTarget(), null))
        {
            copy.SetTarget(GetTarget().Clone());
        }
        if (GetData() != null)
        {
            copy.SetData((BitmapData2)GetData().DeepClone());
        }
        return copy;
    }

    public Node2()
    {
    }
}
