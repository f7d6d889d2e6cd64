internal partial class ShapeNode : ImageTarget, GraphicsStateElement
{
    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    public ResourceElement Style()
    {
        while (1 != 0)
        {
            return style;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(ResourceElement value)
    {
        while (1 != 0)
        {
            style = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeGeometry Geometry()
    {
        while (1 != 0)
        {
            return geometry;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Geometry(ShapeGeometry value)
    {
        while (1 != 0)
        {
            geometry = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public ImageSource2 Fill()
    {
        while (1 != 0)
        {
            return fill;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(ImageSource2 value)
    {
        while (1 != 0)
        {
            fill = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public AttributeKey Stroke()
    {
        while (1 != 0)
        {
            return stroke;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Stroke(AttributeKey value)
    {
        while (1 != 0)
        {
            stroke = value;
            return;
        }

    }

    /// <summary>
    /// Renders children between BeginNode and EndNode, and picks the case from the geometry. With
    /// no geometry, it renders once and keeps the fill. With fixed geometry, it renders once and
    /// clears the fill. With geometry outside the bounds, it renders nothing and clears the fill.
    /// Otherwise the geometry may span several passes.
    /// </summary>
    public override void Render(RenderContext context)
    {
        if (Geometry() == null)
        {
            context.BeginNode(this);
            base.RenderChildren(context);
            context.EndNode(this);
            return;
        }

        if (Geometry().IsFixed(context.Bounds))
        {
            context.BeginNode(this);
            base.RenderChildren(context);
            context.EndNode(this);
            if (ImageSource2.IsDifferent(this.Fill(), (ImageSource2)null))
            {
                Fill((ImageSource2)null);
            }
            return;
        }

        // Geometry outside the current bounds skips BeginNode and EndNode entirely and drops the
        // fill.
        if (!Geometry().Intersects(context.Bounds))
        {
            if (ImageSource2.IsDifferent(this.Fill(), (ImageSource2)null))
            {
                Fill((ImageSource2)null);
            }
            return;
        }

        // A RepeatCount of 0 marks geometry that has not yet been measured for these bounds. If
        // GetRepeatCount returns 3, RepeatCount becomes 3, RepeatIndex starts at 1, and the node
        // is queued in PendingNodes for later passes. A result of 0 or 1 is stored as a single
        // pass.
        if (Geometry().RepeatCount == 0)
        {
            int repeatCount = Geometry().GetRepeatCount(context.Bounds);
            if (repeatCount > 1)
            {
                Geometry().RepeatCount = repeatCount;
                Geometry().RepeatIndex = 1;
                context.PendingNodes.Add(this);
            }
            else
            {
                Geometry().RepeatCount = 1;
                Geometry().RepeatIndex = 1;
            }
        }

        context.BeginNode(this);
        base.RenderChildren(context);
        context.EndNode(this);
        // While RepeatIndex is below RepeatCount, for example 1 of 3, the fill is kept for the
        // remaining passes. This method never advances RepeatIndex.
        if (Geometry().RepeatCount > Geometry().RepeatIndex)
        {
            return;
        }

        if (ImageSource2.IsDifferent(this.Fill(), (ImageSource2)null))
        {
            Fill((ImageSource2)null);
        }
    }
    /// <summary>
    /// Items are inserted in order from index, with the position moving up by one each time, so [a,
    /// b] at 2 puts a at 2 and b at 3. A null array throws on Length.
    /// </summary>
    public void AddItems(int index, ChartElement[] items)
    {
        if (items.Length == 0)
        {
            return;
        }

        for (int i = 0; i < items.Length; i++)
        {
            this.InsertItem(index++, items[i]);
        }
    }
    /// <summary>
    /// MemberwiseClone copies each field as it is, so reference-typed members such as geometry are
    /// shared with this node.
    /// </summary>
    public ShapeNode Duplicate() { 
while(1!=0)
{
return((ShapeNode)this.MemberwiseClone());}
}
    /// <summary>
    /// Starts from the base deep clone, then gives the copy its own fill and stroke when present,
    /// leaving style and geometry as the base clone set them.
    /// </summary>
    public override ChartElement CloneDeep()
    {
        ShapeNode copy = (ShapeNode)base.CloneDeep();
        if (ImageSource2.IsDifferent(this.Fill(), (ImageSource2)null))
        {
            copy.Fill(this.Fill().Clone());
        }

        if (this.Stroke() != null)
        {
            copy.Stroke((AttributeKey)this.Stroke().CloneDeep());
        }

        return copy;
    }
}
