/*
 * Keeps a clip region layered over a fixed base rectangle. ApplyNewClip combines incoming regions
 * into a working clip using a GDI combine mode. IntersectDp folds the working clip into an
 * accumulated clip by intersection and clears the working clip. GetFinalRegion intersects the two
 * clips when both exist. Changes to the working clip call InvalidateFinalRegion so that the base
 * class recomputes the result.
 */
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using Region = System.Drawing.Region;

internal class RectangleShextRegion : RectangleRegionHolder
{
    /// <summary>
    /// Working clip built by ApplyNewClip. It is null when no clip has been set since construction,
    /// ClearHistory or IntersectDp.
    /// </summary>
    private Region modifiedGdiClip;
    /// <summary>
    /// Accumulated clip: the intersection of every working clip folded in by IntersectDp.
    /// </summary>
    private Region modifiedDpClip;
    public RectangleShextRegion(RectangleF rect)
        : base(rect)
    {
    }
    public void ClearHistory()
    {
        this.modifiedGdiClip = null;
        this.InvalidateFinalRegion();
    }
    public void ApplyNewClip(Region region, GdiRegionMode mode)
    {
        // Seeds the working clip before combining, because And, Or, Xor and Diff need an existing
        // region to modify.
        this.SetModifiedClip(mode);
        switch (mode)
        {
            case GdiRegionMode.Copy:
                {
                    // Copy replaces any prior clip, so it needs no seed and clones the caller's
                    // region rather than keeping a reference to it.
                    this.modifiedGdiClip = region.Clone();
                    break;
                }
            case GdiRegionMode.And:
                {
                    this.modifiedGdiClip.Intersect(region);
                    break;
                }
            case GdiRegionMode.Or:
                {
                    this.modifiedGdiClip.Union(region);
                    break;
                }
            case GdiRegionMode.Xor:
                {
                    this.modifiedGdiClip.Xor(region);
                    break;
                }
            case GdiRegionMode.Diff:
                {
                    this.modifiedGdiClip.Exclude(region);
                    break;
                }
        }
        this.InvalidateFinalRegion();
    }
    private void SetModifiedClip(GdiRegionMode mode)
    {
        // Only the first combine after a reset needs a seed; later calls keep building on the
        // existing clip.
        if (this.modifiedGdiClip == null)
        {
            switch (mode)
            {
                case GdiRegionMode.And:
                    {
                        // The parameterless GDI+ Region is infinite, so the first And yields just
                        // the incoming region.
                        this.modifiedGdiClip = new Region();
                        break;
                    }
                case GdiRegionMode.Or:
                case GdiRegionMode.Xor:
                case GdiRegionMode.Diff:
                    {
                        // Other modes start from the base rectangle. For example, a first Diff
                        // gives the base rectangle minus the region.
                        this.modifiedGdiClip = new Region(this.BaseRegion);
                        break;
                    }
            }
        }
    }
    public void Translate(PointF p)
    {
        // A zero offset returns early, so the cached final region is not invalidated.
        if (p.IsEmpty)
        {
            return;
        }
        if (this.modifiedGdiClip == null)
        {
            return;
        }
        this.modifiedGdiClip.Translate(p.X, p.Y);
        this.InvalidateFinalRegion();
    }
    public void IntersectDp()
    {
        if (this.modifiedDpClip == null)
        {
            // The first fold keeps the working clip object itself. This is safe because the
            // working clip reference is cleared just below.
            this.modifiedDpClip = this.modifiedGdiClip;
        }
        else
        {
            this.modifiedDpClip.Intersect(this.modifiedGdiClip);
        }
        this.modifiedGdiClip = null;
    }
    public RectangleShextRegion CloneShextRegion()
    {
        // Copies both clips, so later changes to the clone do not touch this instance.
        RectangleShextRegion shextRegion = new RectangleShextRegion(this.BaseRegion);
        if (this.modifiedGdiClip != null)
        {
            shextRegion.modifiedGdiClip = this.modifiedGdiClip.Clone();
        }
        if (this.modifiedDpClip != null)
        {
            shextRegion.modifiedDpClip = this.modifiedDpClip.Clone();
        }
        return shextRegion;
    }
    protected override Region GetFinalRegion()
    {
        Region finalRegion;
        // Returns null when neither clip is set. With only one clip set, it returns that clip
        // object directly.
        if (this.modifiedDpClip == null)
        {
            return this.modifiedGdiClip;
        }
        if (this.modifiedGdiClip == null)
        {
            return this.modifiedDpClip;
        }
        // Clones first, so the intersection does not alter the stored working clip.
        finalRegion = this.modifiedGdiClip.Clone();
        finalRegion.Intersect(this.modifiedDpClip);
        return finalRegion;
    }
}
