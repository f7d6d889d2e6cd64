/*
 * Holds the mapping state of a GDI metafile playback device context: map mode, window and viewport
 * origins and extents, and a world transform. Subclasses implement the per-mode setup and the
 * extent and origin setters. This base class routes SetMapMode to them and sends offsets and
 * mapped extents through those same setters. Each point or rectangle transform rebuilds the
 * combined matrix from the current state, applying the world transform first and then the
 * window-to-viewport mapping.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class MetafileDeviceContext
{
    protected GdiMapMode mapMode;
    protected SizeF viewportExtent;
    protected PointF viewportOrigin;
    protected SizeF windowExtent;
    protected PointF windowOrigin;
    /// <summary>
    /// ApplyTransform either replaces this matrix or multiplies it in place, and Clone copies it so
    /// that clones do not share the instance.
    /// </summary>
    protected TransformMatrix worldTransform;

    protected abstract void SetTwipsMode();
    protected abstract void SetHiEnglishMode();
    protected abstract void SetLoEnglishMode();
    protected abstract void SetHiMetricMode();
    protected abstract void SetLoMetricMode();
    protected abstract void SetTextMode();

    public abstract void SetViewportExtent(SizeF value);
    public abstract void SetWindowExtent(SizeF value);
    public abstract void SetWindowOrigin(PointF value);
    public abstract void SetViewportOrigin(PointF value);

    protected MetafileDeviceContext()
    {
        // Origins start at (0,0), and extents stay at default zero until set; transforming while
        // the viewport extent is zero throws.
        windowOrigin = default(PointF);
        viewportOrigin = default(PointF);
        worldTransform = new TransformMatrix();
    }

    public TransformMatrix GetCombinedTransform()
    {
        TransformMatrix result = GetWindowToViewportTransform();
        // Prepend places the world transform before the window-to-viewport mapping, so a point is
        // world-transformed first and then mapped to the viewport.
        result.Multiply(worldTransform, MatrixOrder.Prepend);
        return result;
    }

    public MetafileDeviceContext Clone()
    {
        // MemberwiseClone copies the struct fields and the map mode by value but shares the matrix
        // reference, so the matrix is cloned separately below.
        MetafileDeviceContext clone = (MetafileDeviceContext)MemberwiseClone();

        if (worldTransform != null)
        {
            clone.worldTransform = worldTransform.Clone();
        }

        return clone;
    }

    public virtual void SetMapMode(GdiMapMode value)
    {
        // Setting the mode that is already current returns early, so the mode-specific setup is
        // not run again.
        if (mapMode == value)
        {
            return;
        }

        // The mode is stored before dispatch, so the subclass method sees it as current; an
        // undefined enum value is stored and then raises InvalidOperationException.
        mapMode = value;

        switch (mapMode)
        {
            case GdiMapMode.Text:
                SetTextMode();
                break;

            case GdiMapMode.LoMetric:
                SetLoMetricMode();
                break;

            case GdiMapMode.HiMetric:
                SetHiMetricMode();
                break;

            case GdiMapMode.LoEnglish:
                SetLoEnglishMode();
                break;

            case GdiMapMode.HiEnglish:
                SetHiEnglishMode();
                break;

            case GdiMapMode.Twips:
                SetTwipsMode();
                break;

            // Isotropic runs the LoMetric setup, while Anisotropic runs none and keeps the
            // existing extents.
            case GdiMapMode.Isotropic:
                SetLoMetricMode();
                break;

            case GdiMapMode.Anisotropic:
                break;

            default:
                throw new System.InvalidOperationException("Unknows GdiMapMode.");
        }
    }

    public virtual void SetWindowOffset(SizeF value)
    {
        // The new origin is derived from the current one with StreamUtil.Offset and routed through
        // the abstract setter, so subclass handling of origin changes also applies to offsets.
        SetWindowOrigin(StreamUtil.Offset(windowOrigin, value));
    }

    public virtual void SetViewportOffset(SizeF value)
    {
        SetViewportOrigin(StreamUtil.Offset(viewportOrigin, value));
    }

    public virtual void SetViewportExtentMapped(CoordinateMapper value)
    {
        // The viewport extent is derived from the current window extent; SetWindowExtentMapped
        // does the reverse.
        SetViewportExtent(value.MapSize(windowExtent));
    }

    public virtual void SetWindowExtentMapped(CoordinateMapper value)
    {
        SetWindowExtent(value.MapSize(viewportExtent));
    }

    public void ApplyTransform(TransformMatrix value, GdiTransformMode mode)
    {
        switch (mode)
        {
            // Identity installs a fresh matrix, and Set stores the caller's matrix itself, so
            // later in-place multiplies also change that object; any other mode value leaves the
            // transform as it is.
            case GdiTransformMode.Identity:
                worldTransform = new TransformMatrix();
                break;

            case GdiTransformMode.LeftMultiply:
                worldTransform.Multiply(value, MatrixOrder.Prepend);
                break;

            case GdiTransformMode.RightMultiply:
                worldTransform.Multiply(value, MatrixOrder.Append);
                break;

            case GdiTransformMode.Set:
                worldTransform = value;
                break;
        }
    }

    public RectangleF TransformRectangle(RectangleF rect)
    {
        // The combined matrix is rebuilt on each call, so it reflects the latest state and throws
        // if either viewport dimension is zero.
        return GetCombinedTransform().TransformRectangle(rect);
    }

    public void TransformPoints(PointF[] points)
    {
        GetCombinedTransform().TransformPoints(points);
    }

    public PointF TransformPoint(PointF point)
    {
        return GetCombinedTransform().TransformPoint(point);
    }

    private TransformMatrix GetWindowToViewportTransform()
    {
        CheckZeroExtent();

        // The scale is viewport extent over window extent; a window width of 1000 and a viewport
        // width of 500 give kX = 0.5, and a zero window extent gives scale 0 instead of dividing.
        float kX = windowExtent.Width == 0f ? 0f : viewportExtent.Width / windowExtent.Width;
        float kY = windowExtent.Height == 0f ? 0f : viewportExtent.Height / windowExtent.Height;

        TransformMatrix mtx = new TransformMatrix();

        // The steps are appended in order: shift the window origin to zero, scale, then move to
        // the viewport origin; with window origin x 100, kX 0.5 and viewport origin x 10, x = 300
        // maps to (300 - 100) * 0.5 + 10 = 110.
        mtx.Translate(-windowOrigin.X, -windowOrigin.Y, MatrixOrder.Append);
        mtx.Scale(kX, kY, MatrixOrder.Append);
        mtx.Translate(viewportOrigin.X, viewportOrigin.Y, MatrixOrder.Append);

        return mtx;
    }

    /// <summary>
    /// Only the viewport extent is checked, and a zero in either dimension throws
    /// InvalidOperationException.
    /// </summary>
    private void CheckZeroExtent()
    {
        if (viewportExtent.Width == 0f)
        {
            throw new System.InvalidOperationException("Zero division is forbidden");
        }

        if (viewportExtent.Height == 0f)
        {
            throw new System.InvalidOperationException("Zero division is forbidden");
        }
    }
}
