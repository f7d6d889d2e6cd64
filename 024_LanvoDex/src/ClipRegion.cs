/*
 * Keeps a clip in two layers: a pending region that CombineRegion and TranslateRegion change, and
 * a committed clip that CommitClip folds the pending one into. GetClipRegion reports the overlap
 * of both layers, and CloneClip copies each one. Every change to the pending region is followed by
 * a call to fpj.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Find;
using LanvoDex.General.Render;
using LanvoDex.io;

internal partial class ClipRegion : RectangleShape {
    public ClipRegion(RectangleF bounds) : base(bounds) {
    }
    public void ResetRegion() {
        mow = null;
        fpj();
    }
    /// <summary>
    /// EnsureRegion creates the pending region on first use, so the mode passed here also sets its
    /// starting value. Copy replaces it with a clone of the argument.
    /// </summary>
    public void CombineRegion(Region region, GdiRegionMode mode) {
        EnsureRegion(mode);
        switch (mode) {
            case GdiRegionMode.And: mow.Intersect(region);
                break;
            case GdiRegionMode.Or: mow.Union(region);
                break;
            case GdiRegionMode.Xor: mow.Xor(region);
                break;
            case GdiRegionMode.Diff:
                mow.Exclude(region);
                break;
            case GdiRegionMode.Copy: mow = region.Clone();
                break;
        }
        fpj();
    }

    /// <summary>
    /// Does nothing once a pending region exists. For And it starts from new Region(), which GDI+
    /// makes infinite, so the first intersection yields the argument's area. Or, Xor and Diff start
    /// from fpg.
    /// </summary>
    private void EnsureRegion(GdiRegionMode mode) {
        if (mow != null) {
            return;
        }
        switch (mode) {
            case GdiRegionMode.And: mow = new Region();
                break;
            case GdiRegionMode.Or:
            case GdiRegionMode.Xor:
            case GdiRegionMode.Diff: mow = new Region(fpg);
                break;
            case GdiRegionMode.Copy: break;
        }
    }

    public void TranslateRegion(PointF offset) {
        if (!offset.IsEmpty) {
            if (mow != null) {
                mow.Translate(offset.X, offset.Y);
                fpj();
            }
        }
    }

    /// <summary>
    /// With no committed clip yet, the pending object itself becomes the clip. Clearing the pending
    /// field afterwards keeps the two fields from sharing it. If both are null the clip stays null.
    /// </summary>
    public void CommitClip() {
        if (mox != null) {
            if (mow != null) {
                mox.Intersect(mow);
            }
        } else {
            mox = mow;
        }
        mow = null;
    }

    public ClipRegion CloneClip() {
        ClipRegion clone = new ClipRegion(fpg);
        if (mow != null) {
            clone.mow = mow.Clone();
        }
        if (mox != null) {
            clone.mox = mox.Clone();
        }
        return clone;
    }

    /// <summary>
    /// When one layer is null the other is returned as it is, without a copy. Only when both exist
    /// is a new intersected clone built.
    /// </summary>
    protected override Region GetClipRegion() {
        if (mow == null) {
            return mox;
        }
        if (mox == null) {
            return mow;
        }
        Region result = mox.Clone();
        result.Intersect(mow);
        return result;
    }
}
