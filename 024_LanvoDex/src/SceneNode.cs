/// <summary>
/// Holds a scene node's context, layout, line style and geometry on top of a container of shapes,
/// and drives a visitor through it. Accept calls the visitor's two __n hooks around base.icw, and
/// uses Layout's abwp, abwr and abwn/abwo counters to decide whether to visit and whether to drop
/// Parent afterwards. Clone copies Parent and Geometry, while ShallowCopy shares them.
/// </summary>
internal class SceneNode : ContainerNode, IVisitable
{
    private RenderContext2 context;
    private LayoutInfo layout;
    private LineStyle parent;
    private GeometryShape geometry;

    public RenderContext2 Context
    {
        get { return context; }
        set { context = value; }
    }

    public LayoutInfo Layout
    {
        get { return layout; }
        set { layout = value; }
    }

    public LineStyle Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public GeometryShape Geometry
    {
        get { return geometry; }
        set { geometry = value; }
    }

    public override void Accept(NodeVisitor visitor)
    {
        if (Layout == null)
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.icw(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }

        if (Layout.abwp(visitor.hpa))
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.icw(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            if (LineStyle.ajas(Parent, null))
            {
                Parent = null;
            }
            return;
        }

        if (!Layout.abwr(visitor.hpa))
        {
            if (LineStyle.ajas(Parent, null))
            {
                Parent = null;
            }
            return;
        }

        // On the first pass abwn is 0, so it is filled from abwq. For example, abwq returning 3
        // gives abwn=3, abwo=1, and the node is added to visitor.hoz.
        if (Layout.abwn == 0)
        {
            int count = Layout.abwq(visitor.hpa);
            if (count <= 1)
            {
                Layout.abwn = 1;
                Layout.abwo = 1;
            }
            else
            {
                Layout.abwn = count;
                Layout.abwo = 1;
                visitor.hoz.Add(this);
            }
        }

        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.icw(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);

        // While abwn exceeds abwo, such as 3 against 1, Parent is kept after the visit.
        if (Layout.abwn > Layout.abwo)
        {
            return;
        }

        if (LineStyle.ajas(Parent, null))
        {
            Parent = null;
        }
    }

    public void InsertItems(int index, Shape[] items)
    {
        // Items go in at consecutive positions starting at index, in array order. An empty array
        // inserts nothing.
        for (int i = 0; i < items.Length; i++)
        {
            icw(index++, items[i]);
        }
    }

    public SceneNode ShallowCopy()
    {
        // MemberwiseClone copies fields only, so the copy shares Parent, Geometry and the other
        // references with this node.
        return (SceneNode) MemberwiseClone();
    }

    public override Shape Clone()
    {
        SceneNode copy = (SceneNode) base.Clone();
        if (LineStyle.ajas(Parent, null))
        {
            copy.Parent = Parent.ajbc();
        }

        if (Geometry != null)
        {
            copy.Geometry = (GeometryShape) Geometry.Clone();
        }

        return copy;
    }

    public SceneNode()
    {
    }
}
