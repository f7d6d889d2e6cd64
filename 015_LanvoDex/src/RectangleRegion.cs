/*
 * Keeps an optional GDI+ Region, built up by combine operations, over fixed clip bounds. The
 * region is null until Combine first runs and again after Reset. Each path that changes it calls
 * ResetCache, and CreateRegion returns it as is, possibly null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class RectangleRegion : ClipRegionBase
{
    public RectangleRegion(RectangleF bounds) : base(bounds) { }

    public void Reset()
    {
        this.vxn = null;
        this.ResetCache();
    }

    public void Combine(Region region, CombineMode mode)
    {
        // A new Region has an infinite interior, so a first Intersect yields just the argument;
        // this runs before the mode check, so an unknown mode still leaves a region behind.
        this.EnsureRegion();
        switch (mode)
        {
        case CombineMode.Replace:
            // The caller's Region is stored by reference, so later combines change that same
            // object.
            this.vxn = region;
            break;
        case CombineMode.Intersect:
            this.vxn.Intersect(region);
            break;
        case CombineMode.Union:
            this.vxn.Union(region);
            break;
        case CombineMode.Xor:
            this.vxn.Xor(region);
            break;
        case CombineMode.Exclude:
            this.vxn.Exclude(region);
            break;
        case CombineMode.Complement:
            this.vxn.Complement(region);
            break;
        default:
            throw new ArgumentOutOfRangeException("combineMode");
        }
        this.ResetCache();
    }

    public void Translate(SizeF offset)
    {
        if (offset.IsEmpty || this.vxn == null)
        {
            return;
        }
        this.vxn.Translate(offset.Width, offset.Height);
        this.ResetCache();
    }

    public RectangleRegion Clone()
    {
        RectangleRegion copy = new RectangleRegion(this.ClipBounds);
        if (this.vxn != null)
        {
            copy.vxn = this.vxn.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (this.vxn == null)
        {
            this.vxn = new Region();
        }
    }

    protected override Region CreateRegion()
    {
        return this.vxn;
    }
}
