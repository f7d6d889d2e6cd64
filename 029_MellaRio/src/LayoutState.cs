using System;

internal class LayoutState : ICloneable, IDisplayState
{
    private double scale;
    private BlendMode kind;
    private Alignment8 priority;
    private AnchorPoint anchor;
    private Border2 target;
    private Coordinate origin;
    private Fill2 offset;
    private Font2 extent;
    private Coordinate pivot;
    private Fill2 margin;
    private Font2 bounds;

    /// <summary>
    /// Sets priority to BottomLeft and every other assigned field to zero or its type default;
    /// anchor and target are not assigned here, so they keep their field defaults until their
    /// setters run.
    /// </summary>
    internal LayoutState()
    {
        this.scale = 0.0;
        this.kind = default(BlendMode);
        this.priority = Alignment8.BottomLeft;
        this.origin = default(Coordinate);
        this.offset = default(Fill2);
        this.extent = default(Font2);
        this.pivot = default(Coordinate);
        this.margin = default(Fill2);
        this.bounds = default(Font2);
    }

    public double Scale()
    {
        return this.scale;
    }

    /// <summary>
    /// A stored scale strictly between 0 and 1 blocks the next assignment: with scale 0.5,
    /// Scale(2.0) stores 1.0 and discards 2.0, and only a second Scale(2.0) stores 2.0. When the
    /// stored scale is 0, negative or at least 1, the incoming value is stored as given, even one
    /// between 0 and 1.
    /// </summary>
    public void Scale(double value)
    {
        if (this.scale > 0.0 && this.scale < 1.0)
        {
            this.scale = 1.0;
            return;
        }
        this.scale = value;
    }

    public BlendMode Kind()
    {
        return this.kind;
    }

    public void Kind(BlendMode value)
    {
        this.kind = value;
    }

    public Alignment8 Priority()
    {
        return this.priority;
    }

    public void Priority(Alignment8 value)
    {
        this.priority = value;
    }

    public AnchorPoint Anchor()
    {
        return this.anchor;
    }

    public void Anchor(AnchorPoint value)
    {
        this.anchor = value;
    }

    public Border2 Target()
    {
        return this.target;
    }

    public void Target(Border2 value)
    {
        this.target = value;
    }

    public Coordinate Origin()
    {
        return this.origin;
    }

    public void Origin(Coordinate value)
    {
        this.origin = value;
    }

    public Fill2 Offset()
    {
        return this.offset;
    }

    public void Offset(Fill2 value)
    {
        this.offset = value;
    }

    public Font2 Extent()
    {
        return this.extent;
    }

    public void Extent(Font2 value)
    {
        this.extent = value;
    }

    public Coordinate Pivot()
    {
        return this.pivot;
    }

    public void Pivot(Coordinate value)
    {
        this.pivot = value;
    }

    public Fill2 Margin()
    {
        return this.margin;
    }

    public void Margin(Fill2 value)
    {
        this.margin = value;
    }

    public Font2 Bounds()
    {
        return this.bounds;
    }

    public void Bounds(Font2 value)
    {
        this.bounds = value;
    }

    /// <summary>
    /// Compares all eleven values through their getters and returns false at the first difference;
    /// a null other throws once its getters are called. Scale uses double inequality, so a NaN
    /// scale never matches.
    /// </summary>
    internal bool SameAs(LayoutState other)
    {
        if (this.Scale() != other.Scale())
        {
            return false;
        }
        if (this.Kind() != other.Kind())
        {
            return false;
        }
        if (this.Priority() != other.Priority())
        {
            return false;
        }
        if (this.Anchor() != other.Anchor())
        {
            return false;
        }
        if (this.Target() != other.Target())
        {
            return false;
        }
        if (this.Origin() != other.Origin())
        {
            return false;
        }
        if (this.Offset() != other.Offset())
        {
            return false;
        }
        if (this.Extent() != other.Extent())
        {
            return false;
        }
        if (this.Pivot() != other.Pivot())
        {
            return false;
        }
        if (this.Margin() != other.Margin())
        {
            return false;
        }
        if (this.Bounds() != other.Bounds())
        {
            return false;
        }
        // Passing all eleven comparisons is not enough, because both states must also have Origin
        // and Pivot equal to their defaults; two identical states with a non-default origin or
        // pivot still return false.
        if (this.Origin() != default(Coordinate))
        {
            return false;
        }
        return this.Pivot() == default(Coordinate);
    }

    /// <summary>
    /// Builds a new LayoutState through the constructor, then copies each of the eleven values
    /// across through its setter.
    /// </summary>
    public object Clone()
    {
        LayoutState copy = new LayoutState();
        // The new copy starts with scale 0.0, which lies outside the 0-to-1 range the setter
        // guards, so this call stores the source scale unchanged.
        copy.Scale(this.Scale());
        copy.Kind(this.Kind());
        copy.Priority(this.Priority());
        copy.Anchor(this.Anchor());
        copy.Target(this.Target());
        copy.Origin(this.Origin());
        copy.Offset(this.Offset());
        copy.Extent(this.Extent());
        copy.Pivot(this.Pivot());
        copy.Margin(this.Margin());
        copy.Bounds(this.Bounds());
        return copy;
    }
}
