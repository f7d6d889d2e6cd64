/*
 * Maps metafile coordinates onto an output area. It keeps a source origin and extent, a target
 * origin and extent, and a world transform. On every transform call it combines them into one
 * matrix and applies that matrix to points or rectangles. Subclasses supply the mapping-mode and
 * extent/origin setters. SetMapMode calls one of them when the mode changes, and the helper
 * methods offset or convert stored values before passing them on. Clone copies every field and
 * then gives the copy its own transform object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class MetafileDeviceContext
{
  protected GdiMapMode MapMode;
  protected SizeF SourceSize;
  protected PointF TargetOffset;
  protected SizeF TargetSize;
  protected PointF SourceOffset;
  protected TransformMatrix Transform;

  protected MetafileDeviceContext()
  {
    SourceOffset = default(PointF);
    TargetOffset = default(PointF);
    Transform = new TransformMatrix();
  }

  [SpecialName]
  public TransformMatrix GetCombinedTransform()
  {
    // The mapping matrix is built fresh, and the world transform is multiplied in with Prepend
    // order, so the world transform comes ahead of the mapping.
    TransformMatrix matrix = CreateMappingTransform();
    matrix.Multiply(Transform, MatrixOrder.Prepend);
    return matrix;
  }

  public MetafileDeviceContext Clone()
  {
    // MemberwiseClone copies the Transform reference, so the next lines replace it with a copy and
    // the two contexts don't share one matrix object.
    MetafileDeviceContext clone = (MetafileDeviceContext) this.MemberwiseClone();
    if (TransformMatrix.NotEquals(this.Transform, (TransformMatrix) null))
      clone.Transform = this.Transform.Clone();
    return clone;
  }

  protected abstract void SetTwipsMode();

  protected abstract void SetHiEnglishMode();

  protected abstract void SetLoEnglishMode();

  protected abstract void SetHiMetricMode();

  protected abstract void SetLoMetricMode();

  protected abstract void SetTextMode();

  public abstract void SetLoMetricExtent(SizeF extent);

  public abstract void SetHiEnglishExtent(SizeF extent);

  public abstract void SetHiEnglishOrigin(PointF origin);

  public abstract void SetLoMetricOrigin(PointF origin);

  public virtual void SetMapMode(GdiMapMode mode)
  {
    int seed = 15;
    // Setting the mode it already holds returns at once, so the subclass setter is not run again.
    if (MapMode == mode)
      return;
    MapMode = mode;
    switch (MapMode)
    {
      case GdiMapMode.Text:
        SetTextMode();
        return;
      case GdiMapMode.LoMetric:
        SetLoMetricMode();
        return;
      case GdiMapMode.HiMetric:
        SetHiMetricMode();
        return;
      case GdiMapMode.LoEnglish:
        SetLoEnglishMode();
        return;
      case GdiMapMode.HiEnglish:
        SetHiEnglishMode();
        return;
      case GdiMapMode.Twips:
        SetTwipsMode();
        return;
      case GdiMapMode.Isotropic:
        SetLoMetricMode();
        return;
      // Anisotropic only records the mode and calls no setter; values outside the listed cases
      // throw.
      case GdiMapMode.Anisotropic:
        return;
      default:
        throw new InvalidOperationException(PdfNamedAction.Decrypt("APRAhAlqxChuOyDNqA==", seed));
    }
  }

  public virtual void OffsetHiEnglishOrigin(SizeF offset)
  {
    SetHiEnglishOrigin(DataUtils.OffsetPoint(SourceOffset, offset));
  }

  public virtual void SetHiMetricExtent(SizeF offset)
  {
    SetLoMetricOrigin(DataUtils.OffsetPoint(TargetOffset, offset));
  }

  public virtual void SetLoMetricConverted(PdfCoordinateConverter converter)
  {
    SetLoMetricExtent(converter.ConvertSize(TargetSize));
  }

  public virtual void SetHiEnglishConverted(PdfCoordinateConverter converter)
  {
    SetHiEnglishExtent(converter.ConvertSize(SourceSize));
  }

  /// <summary>
  /// LeftMultiply prepends and RightMultiply appends to the current transform, Identity replaces it
  /// with a new matrix, and Set stores the caller's matrix reference without copying it. Any other
  /// mode leaves the transform unchanged.
  /// </summary>
  public void ApplyTransform(TransformMatrix matrix, GdiTransformMode mode)
  {
    switch (mode)
    {
      case GdiTransformMode.LeftMultiply:
        Transform.Multiply(matrix, MatrixOrder.Prepend);
        break;
      case GdiTransformMode.Identity:
        Transform = new TransformMatrix();
        break;
      case GdiTransformMode.RightMultiply:
        Transform.Multiply(matrix, MatrixOrder.Append);
        break;
      case GdiTransformMode.Set:
        this.Transform = matrix;
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Each transform call rebuilds the combined matrix, so it always reflects the current offsets,
  /// sizes and transform, and it throws while the source width or height is zero.
  /// </summary>
  public RectangleF TransformRectangle(RectangleF rectangle)
  {
    return GetCombinedTransform().TransformRect(rectangle);
  }

  public void TransformPoints(PointF[] points)
  {
    GetCombinedTransform().TransformPoints(points);
  }

  public PointF TransformPoint(PointF point)
  {
    return GetCombinedTransform().TransformPoint(point);
  }

  /// <summary>
  /// Shifts by minus the source offset, scales by source size over target size, then shifts by the
  /// target offset. For example, with source 200x100, target 100x50, source offset (10,0) and
  /// target offset (5,5), the point (30,20) becomes (20,20), then (40,40), then (45,45). A zero
  /// target width or height gives that axis a scale of 0.
  /// </summary>
  private TransformMatrix CreateMappingTransform()
  {
    this.ValidateSourceSize();
    float scaleX;
    if (this.TargetSize.Width == 0f)
      scaleX = 0.0f;
    else
      scaleX = this.SourceSize.Width / this.TargetSize.Width;
    float scaleY;
    if (this.TargetSize.Height == 0f)
      scaleY = 0.0f;
    else
      scaleY = this.SourceSize.Height / this.TargetSize.Height;
    TransformMatrix matrix = new TransformMatrix();
    matrix.Translate(-this.SourceOffset.X, -this.SourceOffset.Y, MatrixOrder.Append);
    matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
    matrix.Translate(this.TargetOffset.X, this.TargetOffset.Y, MatrixOrder.Append);
    return matrix;
  }

  /// <summary>
  /// Runs before any mapping is built and throws if either source dimension is zero.
  /// </summary>
  private void ValidateSourceSize()
  {
    int seed = 12;
    if (SourceSize.Width == 0f)
      throw new InvalidOperationException(PdfNamedAction.Decrypt("QCwB+MDaADuG8DsZ+Q0OAmWxg/aXN+87G0dK0TcxUx8ei3bgB73wGfkL/9i+0Nqmu1zsXRg=", seed));
    if (SourceSize.Height == 0f)
      throw new InvalidOperationException(PdfNamedAction.Decrypt("QCwB+MDaADuG8DsZ+Q0OAmWxg/aXN+87G0dK0TcxUx8ei3bgB73wGfkL/9i+0Nqmu1zsXRg=", seed));
  }
}
