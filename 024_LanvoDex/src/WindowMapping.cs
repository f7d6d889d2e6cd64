/*
 * Keeps source and target extents and offsets, a map mode and a separate transform matrix, and
 * turns them into one combined matrix for mapping rectangles, points and point arrays. Subclasses
 * supply the setters and the per-mode presets that SetMapMode picks. Every mapping call rebuilds
 * the matrix from the current fields, so the target extent must have a nonzero width and height
 * before any point or rectangle is mapped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class WindowMapping
{
    protected GdiMapMode MapMode;

    protected SizeF TargetExtent;
    protected PointF TargetOffset;

    protected SizeF SourceExtent;
    protected PointF SourceOffset;

    /// <summary>
    /// Kept apart from the extents and offsets; CombinedTransform joins it to the mapping matrix
    /// built from them.
    /// </summary>
    protected TransformMatrix Transform;

    protected abstract void ApplyTwipsMapping();
    protected abstract void ApplyHiEnglishMapping();
    protected abstract void ApplyLoEnglishMapping();
    protected abstract void ApplyHiMetricMapping();
    protected abstract void ApplyIsotropicMapping();
    protected abstract void ApplyTextMapping();

    public abstract void SetSourceExtent(SizeF extent);
    public abstract void SetTargetExtent(SizeF extent);

    public abstract void SetSourceOffset(PointF offset);
    public abstract void SetTargetOffset(PointF offset);

    protected WindowMapping()
    {
        Transform = new TransformMatrix();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix CombinedTransform()
    {
        // The mapping matrix is built fresh on each call, so later changes to extents or offsets
        // take effect at once; the stored Transform is then joined to it with Prepend order.
        TransformMatrix result = BuildMappingTransform();

        result.alhv(Transform, MatrixOrder.Prepend);

        return result;
    }

    public WindowMapping Clone()
    {
        // MemberwiseClone copies the extents, offsets and mode by value but would share the
        // Transform reference, hence the separate alif copy below.
        WindowMapping clone = (WindowMapping) this.MemberwiseClone();

        if (Transform != null)
        {
            clone.Transform = Transform.alif();
        }

        return clone;
    }

    public virtual void SetMapMode(GdiMapMode mapMode)
    {
        // Setting the mode it already holds does nothing, so a preset is not applied again.
        if (this.MapMode != mapMode)
        {
            this.MapMode = mapMode;
            switch (this.MapMode)
            {
                case GdiMapMode.Isotropic:
                    ApplyIsotropicMapping();
                    break;

                case GdiMapMode.Text:
                    ApplyTextMapping();
                    break;

                case GdiMapMode.LoMetric:
                    ApplyIsotropicMapping();
                    break;

                case GdiMapMode.HiMetric:
                    ApplyHiMetricMapping();
                    break;

                case GdiMapMode.LoEnglish:
                    ApplyLoEnglishMapping();
                    break;

                case GdiMapMode.HiEnglish:
                    ApplyHiEnglishMapping();
                    break;

                // No preset is applied here, so the current extents are left as they are.
                case GdiMapMode.Anisotropic:
                    break;

                case GdiMapMode.Twips:
                    ApplyTwipsMapping();
                    break;

                default:
                    // Any other mode value is rejected.
                    throw new InvalidOperationException("");
            }
        }
    }

    public virtual void OffsetSource(SizeF delta)
    {
        SetSourceOffset(Guard.abpl(SourceOffset, delta));
    }

    public virtual void OffsetTarget(SizeF delta)
    {
        SetTargetOffset(Guard.abpl(TargetOffset, delta));
    }

    public virtual void ApplySourceExtent(ExtentScaler scaler)
    {
        SetSourceExtent(scaler.aqfb(SourceExtent));
    }

    public virtual void ApplyTargetExtent(ExtentScaler scaler)
    {
        SetTargetExtent(scaler.aqfb(TargetExtent));
    }

    public void MultiplyTransform(TransformMatrix matrix, GdiTransformMode mode)
    {
        switch (mode)
        {
            case GdiTransformMode.LeftMultiply:
                Transform.alhv(matrix, MatrixOrder.Prepend);
                break;

            case GdiTransformMode.Identity:
                Transform = new TransformMatrix();
                break;

            case GdiTransformMode.RightMultiply:
                Transform.alhv(matrix, MatrixOrder.Append);
                break;

            case GdiTransformMode.Set:
                // Stores the caller's instance itself rather than a copy of it.
                Transform = matrix;
                break;
        }
    }

    public RectangleF TransformRectangle(RectangleF rectangle)
    {
        return  CombinedTransform().alhv(rectangle);
    }

    public void TransformPoints(PointF[] points)
    {
        CombinedTransform().alhv(points);
    }

    public PointF TransformPoint(PointF point)
    {
        return CombinedTransform().alhv(point);
    }

    private TransformMatrix BuildMappingTransform()
    {
        TransformMatrix result;

        ValidateTargetExtent();

        float scaleX = 0;

        // A zero source width leaves scaleX at 0 instead of dividing by zero; e.g. target 100 over
        // source 50 gives scaleX 2.
        if (SourceExtent.Width != 0)
        {
            scaleX = TargetExtent.Width / SourceExtent.Width;
        }

        float scaleY = 0;

        if (SourceExtent.Height != 0)
        {
            scaleY = TargetExtent.Height / SourceExtent.Height;
        }

        result = new TransformMatrix();

        // Appended in order: the negated source offset first, then the scale factors, then the
        // target offset.
        result.alhv(-SourceOffset.X, -SourceOffset.Y, MatrixOrder.Append);
        result.alhx(scaleX, scaleY, MatrixOrder.Append);
        result.alhv(TargetOffset.X, TargetOffset.Y, MatrixOrder.Append);

        return result;
    }

    private void ValidateTargetExtent()
    {
        // Both checks throw, so any mapping call fails until the target extent is nonzero in both
        // directions.
        if (TargetExtent.Width == 0)
        {
            throw new InvalidOperationException("");
        }

        if (TargetExtent.Height == 0)
        {
            throw new InvalidOperationException("");
        }
    }
}
