/*
 * Keeps a GDI+ clip Region on top of the RectangleBase bounds, created on the first Combine and
 * discarded by Clear. Every change ends with a call to the base ᜄ method, and GetRegion returns
 * null until a region exists.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class Frame : RectangleBase
{
    // Fields
    private Region region;

    // Methods
    public Frame(RectangleF bounds) : base(bounds)
    {
    }

    public void Clear()
    {
        this.region = null;
        this.ᜄ();
    }

    public void Combine(Region other, CombineMode mode)
    {
        // A new Region() is infinite, so a first Intersect with a rectangle leaves just that
        // rectangle.
        this.EnsureRegion();
        switch (mode)
        {
            case CombineMode.Exclude:
                this.region.Exclude(other);
                break;

            case CombineMode.Xor:
                this.region.Xor(other);
                break;

            case CombineMode.Replace:
                // Replace keeps the caller's Region object itself, so later combines modify that
                // same object.
                this.region = other;
                break;

            case CombineMode.Intersect:
                this.region.Intersect(other);
                break;

            case CombineMode.Union:
                this.region.Union(other);
                break;

            case CombineMode.Complement:
                this.region.Complement(other);
                break;

            default:
                throw new ArgumentOutOfRangeException("combineMode");
        }
        this.ᜄ();
    }

    public void Translate(SizeF offset)
    {
        if (!offset.IsEmpty)
        {
            if (this.region != null)
            {
                this.region.Translate(offset.Width, offset.Height);
                this.ᜄ();
            }
        }
    }

    public Frame Clone()
    {
        Frame copy = new Frame(this.lpa);
        if (this.region != null)
        {
            // The region is cloned so that the copy can be clipped independently of the original.
            copy.region = this.region.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        if (this.region == null)
        {
            this.region = new Region();
        }
    }

    protected override Region GetRegion()
    {
        return this.region;
    }
}
