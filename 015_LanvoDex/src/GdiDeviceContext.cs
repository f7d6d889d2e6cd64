/*
 * Holds the GDI-style window, viewport and world-transform state a metafile player tracks while
 * replaying records, and turns it into a matrix for mapping points. Mapping builds the
 * viewport-to-window matrix in CreateMapping and prepends the world Transform, so points pass
 * through the world transform first. Subclasses decide how each fixed map mode and each extent or
 * origin setter changes the state, and SetMapMode dispatches to them. The window extent must be
 * non-zero on both axes before any transform call, or it throws.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class GdiDeviceContext
{
    protected GdiMapMode MapMode;
    protected SizeF WindowExtent;
    protected PointF WindowOrigin;
    protected SizeF ViewportExtent;
    protected PointF ViewportOrigin;
    protected TransformMatrix Transform;
    protected abstract void ApplyTwips();
    protected abstract void ApplyHiEnglish();
    protected abstract void ApplyLoEnglish();
    protected abstract void ApplyHiMetric();
    protected abstract void ApplyLoMetric();
    protected abstract void ApplyText();
    public abstract void SetViewportExtent(SizeF extent);
    public abstract void SetWindowExtent(SizeF extent);
    public abstract void SetWindowOrigin(PointF origin);
    public abstract void SetViewportOrigin(PointF origin);
    protected GdiDeviceContext()
    {
        ViewportOrigin = new PointF();
        WindowOrigin = new PointF();
        Transform = new TransformMatrix();
    }
    public TransformMatrix Mapping
    {
        get
        {
            TransformMatrix matrix = CreateMapping();
            matrix.Multiply(Transform, MatrixOrder.Prepend);
            return matrix;
        }
    }
    public GdiDeviceContext Clone()
    {
        // MemberwiseClone copies the struct fields by value but shares the Transform reference, so
        // the matrix is cloned to keep the copy independent.
        GdiDeviceContext copy = (GdiDeviceContext)MemberwiseClone();
        if (Transform != null)
            copy.Transform = Transform.Clone();
        return copy;
    }
    public virtual void SetMapMode(GdiMapMode mode)
    {
        // Setting the mode already in effect does nothing, so extents changed since then are not
        // reset.
        if (MapMode == mode)
            return;
        MapMode = mode;
        GdiMapMode current = MapMode;
        switch (current)
        {
            case GdiMapMode.Text:
                ApplyText();
                return;
            case GdiMapMode.LoMetric:
                ApplyLoMetric();
                return;
            case GdiMapMode.HiMetric:
                ApplyHiMetric();
                return;
            case GdiMapMode.LoEnglish:
                ApplyLoEnglish();
                return;
            case GdiMapMode.HiEnglish:
                ApplyHiEnglish();
                return;
            case GdiMapMode.Twips:
                ApplyTwips();
                return;
            // Isotropic starts from the LoMetric presets, while Anisotropic leaves the current
            // extents untouched.
            case GdiMapMode.Isotropic:
                ApplyLoMetric();
                return;
            case GdiMapMode.Anisotropic:
                return;
            default:
                // MapMode has already been assigned when this throws.
                throw new InvalidOperationException("MapMode");
        }
    }
    public virtual void OffsetViewportBy(SizeF offset)
    {
        SetWindowOrigin(DataUtilities.OffsetPoint(ViewportOrigin, offset));
    }
    public virtual void OffsetWindowBy(SizeF offset)
    {
        SetViewportOrigin(DataUtilities.OffsetPoint(WindowOrigin, offset));
    }
    public virtual void SetViewportRect(IntRect rect)
    {
        SetViewportExtent(rect.Scale(ViewportExtent));
    }
    public virtual void SetWindowRect(IntRect rect)
    {
        SetWindowExtent(rect.Scale(WindowExtent));
    }
    /// <summary>
    /// Set stores the caller's matrix object itself, so later multiply calls change that object;
    /// LeftMultiply applies the new matrix before the current one, RightMultiply after it. Unknown
    /// modes are ignored.
    /// </summary>
    public void ApplyTransform(TransformMatrix matrix, GdiTransformMode mode)
    {
        switch (mode)
        {
            case GdiTransformMode.Identity:
                Transform = new TransformMatrix();
                return;
            case GdiTransformMode.Set:
                Transform = matrix;
                return;
            case GdiTransformMode.LeftMultiply:
                Transform.Multiply(matrix, MatrixOrder.Prepend);
                return;
            case GdiTransformMode.RightMultiply:
                Transform.Multiply(matrix, MatrixOrder.Append);
                return;
        }
    }
    public RectangleF TransformRectangle(RectangleF rect)
    {
        // Mapping is rebuilt on every call, so each transform reflects the current state and
        // throws if the window extent is zero.
        return Mapping.TransformRectangle(rect);
    }
    public void TransformPoints(PointF[] points)
    {
        Mapping.TransformPoints(points);
    }
    public PointF TransformPoint(PointF point)
    {
        return Mapping.TransformPoint(point);
    }
    private TransformMatrix CreateMapping()
    {
        // Subtracts the viewport origin, scales by window extent over viewport extent, then adds
        // the window origin. With viewport origin (10,10), viewport extent 100x100, window extent
        // 200x50 and window origin (0,0), the point (60,30) becomes (50,20), then (100,10).
        float scaleX;
        // Only the window extent is checked; a zero viewport extent gives a scale of 0, collapsing
        // that axis onto the window origin.
        ValidateWindowExtent();
        if (ViewportExtent.Width != 0f)
        {
            scaleX = WindowExtent.Width / ViewportExtent.Width;
        }
        else
        {
            scaleX = 0f;
        }
        float scaleY;
        if (ViewportExtent.Height != 0f)
        {
            scaleY = WindowExtent.Height / ViewportExtent.Height;
        }
        else
        {
            scaleY = 0f;
        }
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(-ViewportOrigin.X, -ViewportOrigin.Y, MatrixOrder.Append);
        matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
        matrix.Translate(WindowOrigin.X, WindowOrigin.Y, MatrixOrder.Append);
        return matrix;
    }
    private void ValidateWindowExtent()
    {
        if (WindowExtent.Width == 0f)
            throw new InvalidOperationException("Window");
        if (WindowExtent.Height == 0f)
            throw new InvalidOperationException("Window");
    }
}
