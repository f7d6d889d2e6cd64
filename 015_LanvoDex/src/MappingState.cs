/*
 * Holds the mapping state used when replaying a GDI metafile: a map mode, window and viewport
 * origins and extents, and a world transform. Subclasses supply how each fixed map mode and each
 * extent or origin change updates these fields. GetCombinedTransform joins the world transform
 * with a page transform built from the current window and viewport. The Transform methods then map
 * points and rectangles through that joined matrix, and the window size must be nonzero before any
 * of them is called.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class MappingState
{
    /// <summary>
    /// Subclasses write these fields through the abstract setters, and CreatePageTransform reads
    /// them on every transform call.
    /// </summary>
    protected GdiMapMode MapMode;
    protected SizeF WindowSize;
    protected PointF ViewportOrigin;
    protected SizeF ViewportSize;
    protected PointF WindowOrigin;
    protected TransformMatrix2 Transform;

    protected abstract void SetTwipsMode();

    protected abstract void SetHiEnglishMode();

    protected abstract void SetLoEnglishMode();

    protected abstract void SetHiMetricMode();

    protected abstract void SetLoMetricMode();

    protected abstract void SetTextMode();

    public abstract void SetViewportSize(SizeF size);

    public abstract void SetWindowSize(SizeF size);

    public abstract void SetWindowOrigin(PointF origin);

    public abstract void SetViewportOrigin(PointF origin);

    /// <summary>
    /// Both origins start at zero and the world transform starts as identity. The two sizes keep
    /// their empty defaults, so the transform methods throw until a window size is set.
    /// </summary>
    protected MappingState()
    {
        WindowOrigin = new PointF();
        ViewportOrigin = new PointF();
        Transform = new TransformMatrix2();
    }

    /// <summary>
    /// The world transform is prepended, so points pass through it first and then through the
    /// window-to-viewport mapping.
    /// </summary>
    public TransformMatrix2 GetCombinedTransform()
    {
        TransformMatrix2 matrix = CreatePageTransform();
        matrix.Multiply(Transform, MatrixOrder.Prepend);
        return matrix;
    }

    /// <summary>
    /// MemberwiseClone copies the structs, but Transform is a reference that Multiply changes in
    /// place, so the clone needs its own copy to keep later changes apart.
    /// </summary>
    public MappingState Clone()
    {
        MappingState copy = (MappingState)MemberwiseClone();
        if (Transform != null)
        {
            copy.Transform = Transform.Clone();
        }
        return copy;
    }

    public virtual void SetMapMode(GdiMapMode mode)
    {
        // Setting the mode already in effect does nothing, so its setup method is not rerun.
        if (MapMode != mode)
        {
            MapMode = mode;
            switch (MapMode)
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
                // Isotropic starts from the LoMetric setup, while Anisotropic keeps whatever
                // extents are already set; any other value throws.
                case GdiMapMode.Isotropic:
                    SetLoMetricMode();
                    break;
                case GdiMapMode.Anisotropic:
                    break;
                default:
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ﾗㅓ䊠㑢㉤㰦㸨㈪㈬焮昰缲犴ꍦ째즺ﶼﺾﾀሎᄄ\uea46ꡈ\ufe4a브좎\ud090愒㈔귖㖘", 18));
            }
        }
    }

    public virtual void OffsetWindowOrigin(SizeF offset)
    {
        SetWindowOrigin(NameComparer.Offset(WindowOrigin, offset));
    }

    public virtual void OffsetViewportOrigin(SizeF offset)
    {
        SetViewportOrigin(NameComparer.Offset(ViewportOrigin, offset));
    }

    public virtual void ScaleViewportSize(SizeMapper mapper)
    {
        SetViewportSize(mapper.Map(ViewportSize));
    }

    public virtual void ScaleWindowSize(SizeMapper mapper)
    {
        SetWindowSize(mapper.Map(WindowSize));
    }

    /// <summary>
    /// A mode outside these four leaves the transform unchanged.
    /// </summary>
    public void ModifyTransform(TransformMatrix2 matrix, GdiTransformMode mode)
    {
        switch (mode)
        {
            case GdiTransformMode.LeftMultiply:
                Transform.Multiply(matrix, MatrixOrder.Prepend);
                break;
            case GdiTransformMode.RightMultiply:
                Transform.Multiply(matrix, MatrixOrder.Append);
                break;
            case GdiTransformMode.Identity:
                Transform = new TransformMatrix2();
                break;
            case GdiTransformMode.Set:
                // This stores the caller's matrix itself, so a later left or right multiply also
                // changes the caller's object.
                Transform = matrix;
                break;
        }
    }

    public RectangleF TransformRectangle(RectangleF rect)
    {
        TransformMatrix2 matrix = GetCombinedTransform();
        return matrix.TransformRectangle(rect);
    }

    public void TransformPoints(PointF[] points)
    {
        TransformMatrix2 matrix = GetCombinedTransform();
        matrix.TransformPoints(points);
    }

    public PointF TransformPoint(PointF point)
    {
        TransformMatrix2 matrix = GetCombinedTransform();
        return matrix.TransformPoint(point);
    }

    /// <summary>
    /// The scale is the window size divided by the viewport size, so a window width of 1000 and a
    /// viewport width of 500 give scaleX 2. A viewport axis of zero gives a scale of 0 and
    /// collapses that axis. Points are shifted by minus the window origin, then scaled, then
    /// shifted by the viewport origin.
    /// </summary>
    private TransformMatrix2 CreatePageTransform()
    {
        CheckWindowSize();
        float scaleX;
        float scaleY;
        if (ViewportSize.Width != 0f)
        {
            scaleX = WindowSize.Width / ViewportSize.Width;
        }
        else
        {
            scaleX = 0f;
        }
        if (ViewportSize.Height != 0f)
        {
            scaleY = WindowSize.Height / ViewportSize.Height;
        }
        else
        {
            scaleY = 0f;
        }
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.Translate(-WindowOrigin.X, -WindowOrigin.Y, MatrixOrder.Append);
        matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
        matrix.Translate(ViewportOrigin.X, ViewportOrigin.Y, MatrixOrder.Append);
        return matrix;
    }

    /// <summary>
    /// A zero window width or height throws before any division, even though a zero window size
    /// would not divide by zero here.
    /// </summary>
    private void CheckWindowSize()
    {
        if (WindowSize.Width == 0f)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ﾗㅓ䊠㑢㉤㰦㸨㈪㈬焮昰缲犴ꍦ째즺ﶼﺾﾀሎᄄ\uea46ꍈㅊ졌䙎倐㈒㈔贖\uf098", 4));
        }
        if (WindowSize.Height == 0f)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ﾗㅓ䊠㑢㉤㰦㸨㈪㈬焮昰缲犴ꍦ째즺ﶼﺾﾀሎᄄ\uea46ꍈㅊ졌䙎倐㈒㈔贖\uf098", 4));
        }
    }
}
