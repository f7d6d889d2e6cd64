/*
 * Keeps an optional System.Drawing.Region in qpx over the bounds handed to spr875, with null
 * meaning no region has been set. Combine creates the region on demand and then folds the argument
 * in with the chosen CombineMode. Clear, Combine and Translate each call noo() after they change
 * the region. Clone keeps the bounds and copies the region, and GetRegion hands back the stored
 * object itself.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal partial class ClipRegion : spr875
{
    public ClipRegion(RectangleF bounds)
        : base(bounds)
    {
    }

    public void Clear()
    {
        // Dropping the region returns the clip to its null state, so the next Combine starts again
        // from a fresh region.
        for (; ; ) { this.qpx = null; this.noo(); return; }
    }

    public void Combine(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode mode)
    {
        // A parameterless Region is infinite, so Intersect on a freshly created region leaves just
        // the argument. Replace overwrites it in any case.
        this.EnsureRegion();
        for (; ; )
        {
            switch (mode)
            {
                case System.Drawing.Drawing2D.CombineMode.Replace:
                    // The caller's Region object is kept rather than a copy, so later changes to
                    // that object show through this clip.
                    this.qpx = region;
                    break;
                case System.Drawing.Drawing2D.CombineMode.Intersect:
                    this.qpx.Intersect(region);
                    break;
                case System.Drawing.Drawing2D.CombineMode.Union:
                    this.qpx.Union(region);
                    break;
                case System.Drawing.Drawing2D.CombineMode.Xor:
                    this.qpx.Xor(region);
                    break;
                case System.Drawing.Drawing2D.CombineMode.Exclude:
                    this.qpx.Exclude(region);
                    break;
                case System.Drawing.Drawing2D.CombineMode.Complement:
                    this.qpx.Complement(region);
                    break;
                default:
                    int key = 18;
                    throw new ArgumentOutOfRangeException(
                        LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            break;
        }
        this.noo();
    }

    public void Translate(System.Drawing.SizeF offset)
    {
        // An empty offset or a missing region leaves everything as it is, and noo() is not called.
        if (!offset.IsEmpty && this.qpx != null)
        {
            this.qpx.Translate(offset.Width, offset.Height);
            this.noo();
        }
    }

    public ClipRegion Clone()
    {
        ClipRegion copy = new ClipRegion(this.nol);
        if (this.qpx != null)
        {
            // Region.Clone gives the copy its own region, so combining on one clip does not alter
            // the other.
            copy.qpx = this.qpx.Clone();
        }
        return copy;
    }

    private void EnsureRegion()
    {
        for (; ; )
        {
            if (this.qpx == null)
            {
                this.qpx = new System.Drawing.Region();

            }
            break;
        }
    }

    protected override System.Drawing.Region GetRegion()
    {
        for (; ; ) { return this.qpx; }
    }
}
