internal partial class LayoutNode : Canvas3, IDataProvider
{
    private TransformMatrix marker;
    private LinkElement2 parent;
    private ChartPath sibling;

    public LinkElement2 Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public LayoutBox Box
    {
        get { return box; }
        set { box = value; }
    }

    public TransformMatrix Primary
    {
        get { return marker; }
    }

    public TransformMatrix Marker
    {
        set { marker = value; }
    }

    public ChartPath Sibling
    {
        get { return sibling; }
        set { sibling = value; }
    }

    public override void Accept(ContentVisitor visitor)
    {
        if (Box == null)
        {
            visitor.Visit(this);
            // Primary reads the same field that the write-only Marker sets, so setting Marker to
            // null also makes Primary null.
            base.Accept(visitor);
            visitor.Visit2(this);
            return;
        }

        // A box already finished for the visitor's scope is visited in full and then its marker is
        // dropped.
        if (Box.IsFinished(visitor.Scope))
        {
            visitor.Visit(this);
            base.Accept(visitor);
            visitor.Visit2(this);
            if (Primary != null)
            {
                Marker = null;
            }
            return;
        }

        // A box outside the scope is not visited at all, not even its children, but its marker is
        // still cleared.
        if (!Box.Intersects(visitor.Scope))
        {
            if (Primary != null)
            {
                Marker = null;
            }
            return;
        }

        // This runs only while TotalParts is 0. Example: CountParts returning 3 sets TotalParts 3
        // and CurrentPart 1 and adds the node to PendingItems; a result of 0 or 1 is stored as one
        // part.
        if (Box.TotalParts == 0)
        {
            int parts = Box.CountParts(visitor.Scope);
            if (parts <= 1)
            {
                Box.TotalParts = 1;
                Box.CurrentPart = 1;
            }
            else
            {
                Box.TotalParts = parts;
                Box.CurrentPart = 1;
                visitor.PendingItems.Add(this);
            }
        }

        visitor.Visit(this);
        base.Accept(visitor);
        visitor.Visit2(this);

        // While parts remain (3 > 1 in the example above), the marker is kept for the later parts;
        // it is cleared only once the last part is reached.
        if (Box.TotalParts > Box.CurrentPart)
        {
            return;
        }

        if (Primary != null)
        {
            Marker = null;
        }
    }

    public void AddChildren(int index, ChartElement[] children)
    {
        // Because index is increased after each insert, the children land one after another in
        // array order, starting at index.
        for (int i = 0; i < children.Length; i++)
        {
            InsertChild(index++, children[i]);
        }
    }

    public LayoutNode Clone()
    {
        // MemberwiseClone is shallow, so the copy shares marker, sibling, parent and box with this
        // node.
        return (LayoutNode)MemberwiseClone();
    }

    public override ChartElement DeepCopy()
    {
        // Unlike Clone, this gives the copy its own marker and sibling when they are set.
        LayoutNode copy = (LayoutNode)base.DeepCopy();
        if (Primary != null)
        {
            copy.Marker = Primary.Clone();
        }
        if (Sibling != null)
        {
            copy.Sibling = (ChartPath)Sibling.DeepCopy();
        }
        return copy;
    }
}
