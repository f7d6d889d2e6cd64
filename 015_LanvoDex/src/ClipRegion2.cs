/*
 * Tracks a clip for metafile playback as two GDI+ regions: xsz holds the clip being built and xta
 * the clip already committed. CombineClip merges a region into xsz using the given GdiRegionMode,
 * creating xsz first when it is null, and Translate shifts only xsz. CommitClip folds xsz into xta
 * by intersection and clears xsz, so later committed steps can only narrow the committed area.
 * CreateRegion gives the base class the intersection of both, and each change to xsz is followed
 * by ResetCache.
 */
using System.Drawing;

internal partial class ClipRegion2 : ClipRegionBase {
    private System.Drawing.Region xsz;

    private System.Drawing.Region xta;

    public ClipRegion2(System.Drawing.RectangleF bounds) : base(bounds) {
    }

    /// <summary>
    /// Drops only the pending region; the committed xta is left as it is.
    /// </summary>
    public void ClearClip() {
        this.xsz = null;
        this.ResetCache();
    }

    public void CombineClip(System.Drawing.Region region, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode) {
        // With And on a null xsz, EnsureRegion starts from the parameterless Region constructor,
        // which in GDI+ is infinite, so the intersection yields the given region itself; Or, Xor
        // and Diff start from ClipBounds instead, and Copy skips creation because it replaces xsz
        // with a clone.
        this.EnsureRegion(mode);
        switch (mode) {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
            this.xsz.Intersect(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
            this.xsz.Union(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
            this.xsz.Xor(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
            this.xsz.Exclude(region);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy:
            this.xsz = region.Clone();
            break;
        }
        this.ResetCache();
    }

    private void EnsureRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode) {
        if (this.xsz != null) {
            return;
        }
        switch (mode) {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
            this.xsz = new System.Drawing.Region();
            return;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
            this.xsz = new System.Drawing.Region(this.ClipBounds);
            break;
        }
    }

    public void Translate(System.Drawing.PointF offset) {
        if (offset.IsEmpty) {
            return;
        }
        if (this.xsz != null) {
            this.xsz.Translate(offset.X, offset.Y);
            this.ResetCache();
        }
    }

    public void CommitClip() {
        if (this.xta == null) {
            // When xta is null it takes the xsz object itself; clearing xsz right after keeps the
            // two fields from holding the same object.
            this.xta = this.xsz;
        } else if (this.xsz != null) {
            this.xta.Intersect(this.xsz);
        }
        this.xsz = null;
    }

    public ClipRegion2 Clone() {
        ClipRegion2 region = new ClipRegion2(this.ClipBounds);
        if (this.xsz != null) {
            region.xsz = this.xsz.Clone();
        }
        if (this.xta != null) {
            region.xta = this.xta.Clone();
        }
        return region;
    }

    protected override System.Drawing.Region CreateRegion() {
        if (this.xta == null) {
            return this.xsz;
        }
        if (this.xsz == null) {
            return this.xta;
        }
        // Both regions are set here, so the intersection is built on a clone and xta itself stays
        // unchanged.
        System.Drawing.Region result = this.xta.Clone();
        result.Intersect(this.xsz);
        return result;
    }
}
