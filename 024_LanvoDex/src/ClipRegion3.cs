/// <summary>
/// Keeps two clip regions: a working clip changed by combine, offset and reset calls, and a
/// committed clip that collects each working clip handed to CommitClip by intersecting it in. The
/// effective region is the intersection of both, or whichever one exists, and Invalidate is called
/// after every change to the working clip. Clone deep-copies both regions so copies can change
/// independently.
/// </summary>
internal class ClipRegion3 : BoundedRegion {
    private System.Drawing.Region currentClip;
    private System.Drawing.Region committedClip;
    public ClipRegion3(System.Drawing.RectangleF bounds) : base(bounds) {
    }
    public void ResetClip() {
        // Only the working clip is dropped; anything already committed still limits the effective
        // region.
        currentClip = null;
        Invalidate();
    }
    public void CombineRegion(System.Drawing.Region region, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode) {
        EnsureRegion(mode);
        switch (mode) {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
            currentClip.Intersect(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
            currentClip.Union(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
            currentClip.Xor(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
            currentClip.Exclude(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy:
            // Cloned so later Intersect, Union and other calls on the working clip never change
            // the caller's region.
            currentClip = region.Clone();
            break;
        }
        Invalidate();
    }
    private void EnsureRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode) {
        if (currentClip == null) {
            switch (mode) {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
                // A parameterless Region is infinite, so the first And on an empty clip leaves
                // exactly the given region.
                currentClip = new System.Drawing.Region();
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
                // Other modes start from the full bounds, e.g. a first Diff yields the bounds
                // minus the region.
                currentClip = new System.Drawing.Region(Bounds);
                return;
            // Copy needs no seed because CombineRegion replaces the clip with a clone.
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy:
                return;
            }
        }
    }
    public void Offset(System.Drawing.PointF offset) {
        if (currentClip != null && !offset.IsEmpty) {
            currentClip.Translate(offset.X, offset.Y);
            Invalidate();
        }
    }
    public void CommitClip() {
        if (committedClip == null) {
            // The working region object is taken over, not copied; clearing currentClip below
            // keeps the two fields from sharing it.
            committedClip = currentClip;
        } else if (currentClip != null) {
            committedClip.Intersect(currentClip);
        }
        currentClip = null;
    }
    public ClipRegion3 Clone() {
        ClipRegion3 copy = new ClipRegion3(Bounds);
        if (committedClip != null) {
            copy.committedClip = committedClip.Clone();
        }
        if (currentClip != null) {
            copy.currentClip = currentClip.Clone();
        }
        return copy;
    }
    protected override System.Drawing.Region GetEffectiveRegion() {
        if (committedClip != null) {
            if (currentClip != null) {
                // The intersection goes into a clone so the committed region is not narrowed by a
                // clip that may later be reset.
                System.Drawing.Region combined = committedClip.Clone();
                combined.Intersect(currentClip);
                return combined;
            }
            // The stored instance is returned directly, not a copy.
            return committedClip;
        }
        return currentClip;
    }
}
