internal partial class ClipRegion : BoundedShape
{
    /// <summary>
    /// Bounds goes to the base class; the region field stays null until Combine first builds one.
    /// </summary>
    public ClipRegion(System.Drawing.RectangleF bounds) : base(bounds)
    {
    }

    /// <summary>
    /// After Reset, GetRegion returns null until the next Combine creates a new region, and
    /// listeners are told through OnChanged.
    /// </summary>
    public void Reset()
    {
        region = null;
        OnChanged();
    }

    public void Combine(System.Drawing.Region other, System.Drawing.Drawing2D.CombineMode mode)
    {
        // A null region is first replaced by a new Region, which System.Drawing makes infinite, so
        // a first Intersect leaves just the other area and a first Union stays infinite.
        EnsureRegion();
        switch (mode)
        {
        // Replace stores the caller's Region instance itself, not a copy, so later combines on
        // this object also change that instance.
        case System.Drawing.Drawing2D.CombineMode.Replace:
            region = other;
            break;
        case System.Drawing.Drawing2D.CombineMode.Intersect:
            region.Intersect(other);
            break;
        case System.Drawing.Drawing2D.CombineMode.Union:
            region.Union(other);
            break;
        case System.Drawing.Drawing2D.CombineMode.Xor:
            region.Xor(other);
            break;
        case System.Drawing.Drawing2D.CombineMode.Exclude:
            region.Exclude(other);
            break;
        case System.Drawing.Drawing2D.CombineMode.Complement:
            region.Complement(other);
            break;
        default:
            // A value outside the six CombineMode members throws here, so OnChanged is not raised
            // for it.
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("",18));
        }
        OnChanged();
    }

    public void Offset(System.Drawing.SizeF delta)
    {
        // A zero delta, or a null region, leaves the shape as it is and raises no change
        // notification.
        if (delta.IsEmpty)
        {
            return;
        }
        if (region != null)
        {
            region.Translate(delta.Width, delta.Height);
            OnChanged();
        }
    }

    public ClipRegion Clone()
    {
        // The copy gets the same Bounds and its own Region.Clone, so later combines on either
        // object leave the other alone; a null region stays null in the copy.
        ClipRegion copy = new ClipRegion(Bounds);
        if (region != null)
        {
            copy.region = region.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (region == null)
        {
            region = new System.Drawing.Region();
        }
    }

    protected override System.Drawing.Region GetRegion()
    {
        return region;
    }
}
