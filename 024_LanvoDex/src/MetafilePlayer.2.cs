/*
 * Keeps GDI-style mapping state (map mode, window and viewport origins and extents, and a world
 * transform) and turns it into one combined matrix for mapping coordinates. SetMapMode dispatches
 * to abstract per-mode setup methods, and the origin and extent setters are abstract too, so
 * subclasses maintain the fields this class reads. Each transform call rebuilds the combined
 * matrix from the current fields, which requires a nonzero window extent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class MetafilePlayer {
    protected GdiMapMode mapMode;
    protected SizeF windowExtent;
    protected PointF windowOrigin;
    protected SizeF viewportExtent;
    protected PointF viewportOrigin;
    protected TransformMatrix2 transform;

    /// <summary>
    /// Extents keep their default of zero, so the window extent must be set before any transform
    /// method runs, or EnsureWindowExtent throws.
    /// </summary>
    protected MetafilePlayer() {
        viewportOrigin = default(PointF);
        windowOrigin = default(PointF);
        transform = new TransformMatrix2();
    }

    protected abstract void ApplyTwipsMode();
    protected abstract void ApplyHiEnglishMode();
    protected abstract void ApplyLoEnglishMode();
    protected abstract void ApplyHiMetricMode();
    protected abstract void ApplyLoMetricMode();
    protected abstract void ApplyTextMode();
    public abstract void SetWindowExtent(SizeF size);
    public abstract void SetViewportExtent(SizeF size);
    public abstract void SetViewportOrigin(PointF @new);
    public abstract void SetWindowOrigin(PointF @new);

    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix2 GetCombinedTransform() {
        TransformMatrix2 combined = ComputeMappingTransform();
        combined.alhe(this.transform, MatrixOrder.Prepend);
        return combined;
    }

    public MetafilePlayer Clone() {
        // MemberwiseClone copies the struct fields by value but leaves transform pointing at the
        // original's object; when the alhe condition holds, the clone gets the result of alho
        // instead.
        MetafilePlayer clone = (MetafilePlayer)MemberwiseClone();
        if (TransformMatrix2.alhe(this.transform, (TransformMatrix2)null)) {
            clone.transform = this.transform.alho();
        }
        return clone;
    }

    public virtual void SetMapMode(GdiMapMode value) {
        const int messageKey = 4;
        if (this.mapMode == value) {
            return;
        }
        // The mode is stored before the switch, so it stays set even when the default branch
        // throws.
        this.mapMode = value;
        switch (this.mapMode) {
            case GdiMapMode.Text:
                this.ApplyTextMode();
                return;
            case GdiMapMode.LoMetric:
                this.ApplyLoMetricMode();
                return;
            case GdiMapMode.HiMetric:
                this.ApplyHiMetricMode();
                return;
            case GdiMapMode.LoEnglish:
                this.ApplyLoEnglishMode();
                return;
            case GdiMapMode.HiEnglish:
                this.ApplyHiEnglishMode();
                return;
            case GdiMapMode.Twips:
                this.ApplyTwipsMode();
                return;
            // Isotropic runs the same setup as LoMetric, while Anisotropic only records the mode
            // and leaves extents and origins as they are.
            case GdiMapMode.Isotropic:
                this.ApplyLoMetricMode();
                return;
            case GdiMapMode.Anisotropic:
                return;
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
    }

    public virtual void AdjustViewportOrigin(SizeF offset) {
        // Routes the shifted origin through the abstract setter, so a subclass handles it as it
        // would an absolute origin.
        SetViewportOrigin(GeneralUtils.AddSize(this.viewportOrigin, offset));
    }

    public virtual void AdjustWindowOrigin(SizeF offset) {
        SetWindowOrigin(GeneralUtils.AddSize(this.windowOrigin, offset));
    }

    public virtual void SetWindowRectangle(PageBounds bounds) {
        SetWindowOrigin(bounds.Scale(this.viewportExtent));
    }

    public virtual void SetViewportRectangle(PageBounds bounds) {
        SetViewportOrigin(bounds.Scale(this.windowExtent));
    }

    public void ApplyTransform(TransformMatrix2 matrix, GdiTransformMode mode) {
        // Unlisted modes fall to default and leave the transform untouched; Set stores the
        // caller's instance itself, not a copy.
        switch (mode) {
            case GdiTransformMode.LeftMultiply:
                this.transform.alhe(matrix, MatrixOrder.Prepend);
                return;
            case GdiTransformMode.Identity:
                this.transform = new TransformMatrix2();
                return;
            default:
                return;
            case GdiTransformMode.RightMultiply:
                this.transform.alhe(matrix, MatrixOrder.Append);
                return;
            case GdiTransformMode.Set:
                this.transform = matrix;
                return;
        }
    }

    public RectangleF TransformRectangle(RectangleF rect) {
        return GetCombinedTransform().alhe(rect);
    }

    public void TransformPoints(PointF[] points) {
        this.GetCombinedTransform().alhe(points);
    }

    public PointF TransformPoint(PointF point) {
        return this.GetCombinedTransform().alhe(point);
    }

    private TransformMatrix2 ComputeMappingTransform() {
        EnsureWindowExtent();
        // Each axis scale is window extent over viewport extent, with a zero viewport size giving
        // 0 instead of a division. For example, window width 1000 over viewport width 200 gives
        // scaleX 5.
        float scaleX = this.viewportExtent.Width == 0f ? 0f : this.windowExtent.Width / this.viewportExtent.Width;
        float scaleY = this.viewportExtent.Height == 0f ? 0f : this.windowExtent.Height / this.viewportExtent.Height;
        TransformMatrix2 mapping = new TransformMatrix2();
        // Appended in order: the negated viewport origin, then scaleX and scaleY, then the window
        // origin; reordering the steps changes the resulting matrix.
        mapping.alhe(-this.viewportOrigin.X, -this.viewportOrigin.Y, MatrixOrder.Append);
        mapping.alhg(scaleX, scaleY, MatrixOrder.Append);
        mapping.alhe(this.windowOrigin.X, this.windowOrigin.Y, MatrixOrder.Append);
        return mapping;
    }

    private void EnsureWindowExtent() {
        const int messageKey = 9;
        // A zero window extent on either axis rejects the mapping before any scale is derived from
        // it.
        if (this.windowExtent.Width == 0f) {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
        if (this.windowExtent.Height == 0f) {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
    }
}
