/// <summary>
/// A renderable node that carries a parent, a bounding range, a style and extension data, and lets
/// a visitor walk its children clipped to the visitor's Bounds. A range that partly overlaps
/// several cells is split into parts and queued in the visitor's PendingElements for later passes.
/// Style is cleared once the node is fully handled or lies outside the bounds.
/// </summary>
class ElementNode3 : ElementBase, IRenderable
{
    public ParentNode Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public BoundsRectangle Range
    {
        get { return range; }
        set { range = value; }
    }

    public ChartTransform Style
    {
        get { return style; }
        set { style = value; }
    }

    public ExtensionData Extension
    {
        get { return extension; }
        set { extension = value; }
    }

    public override void Accept(ElementVisitor2 visitor)
    {
        // With no range the node is always visited, and its Style is kept.
        if (Range == null)
        {
            visitor.Enter(this);
            base.VisitChildren(visitor);
            visitor.Leave(this);
            return;
        }

        // The range lies wholly inside the visitor bounds, so one visit covers it and the style
        // can be dropped.
        if (Range.Contains(visitor.Bounds))
        {
            visitor.Enter(this);
            base.VisitChildren(visitor);
            visitor.Leave(this);
            if (Style != null)
            {
                Style = null;
            }
            return;
        }

        // With no overlap the children are skipped, but the style is still cleared.
        if (!Range.Intersects(visitor.Bounds))
        {
            if (Style != null)
            {
                Style = null;
            }
            return;
        }

        // PartCount 0 means this node has not yet been split; a range touching 3 cells gets
        // PartCount 3 and PartIndex 1, and it is queued as pending.
        if (Range.PartCount == 0)
        {
            int count = Range.CountIntersectingCells(visitor.Bounds);
            if (count <= 1)
            {
                Range.PartCount = 1;
                Range.PartIndex = 1;
            }
            else
            {
                Range.PartCount = count;
                Range.PartIndex = 1;
                visitor.PendingElements.Add(this);
            }
        }

        visitor.Enter(this);
        base.VisitChildren(visitor);
        visitor.Leave(this);
        // Style stays set while parts remain, for example part 1 of 3, and is cleared only once
        // PartIndex reaches PartCount.
        if (Range.PartCount > Range.PartIndex)
        {
            return;
        }
        if (Style != null)
        {
            Style = null;
        }
    }

    /// <summary>
    /// Shallow copy: the clone shares Parent, Range, Style and Extension with this node.
    /// </summary>
    public ElementNode3 Clone()
    {
        return (ElementNode3)MemberwiseClone();
    }

    /// <summary>
    /// Starts from the base deep copy, then gives the copy its own Style and Extension; Parent and
    /// Range are not re-cloned here.
    /// </summary>
    public override ChartDrawingElement DeepClone()
    {
        ElementNode3 copy = (ElementNode3)base.DeepClone();
        if (Style != null)
        {
            copy.Style = Style.Clone();
        }
        if (Extension != null)
        {
            copy.Extension = (ExtensionData)Extension.DeepClone();
        }
        return copy;
    }

    ParentNode parent;
    BoundsRectangle range;
    ChartTransform style;
    ExtensionData extension;
}
