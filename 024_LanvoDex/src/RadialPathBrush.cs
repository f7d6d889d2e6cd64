/*
 * Holds the settings of a path-gradient brush: a surface, a centre point, an array of amounts,
 * GetFocusColor's amount and a focus point, each with a plain getter and setter. The constructor
 * fixes the brush type as a path gradient and sets clamp wrapping. The points, focus colour and
 * focus point keep their default values until their setters are called.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;

internal class RadialPathBrush : BrushBase
{
  private SurfaceSource surface;
  private PointF centerPoint;
  private Amount[] points;
  private Amount focusColor;
  private PointF focusPoint;

  public RadialPathBrush(SurfaceSource surface, PointF centerPoint)
    : base(PsBrushType.PathGradient)
  {
    this.SetSurface(surface);
    this.SetCenterPoint(centerPoint);
    this.SetWrapMode(WrapMode.Clamp);
  }

  [SpecialName]
  public SurfaceSource GetSurface()
  {
    return this.surface;
  }

  [SpecialName]
  public void SetSurface(SurfaceSource value)
  {
    this.surface = value;
  }

  [SpecialName]
  public PointF GetCenterPoint()
  {
    return this.centerPoint;
  }

  [SpecialName]
  public void SetCenterPoint(PointF value)
  {
    this.centerPoint = value;
  }

  [SpecialName]
  public Amount[] GetPoints()
  {
    return this.points;
  }

  [SpecialName]
  public void SetPoints(Amount[] value)
  {
    // Stores the caller's array reference itself, so later changes to that array show through
    // GetPoints.
    this.points = value;
  }

  [SpecialName]
  public Amount GetFocusColor()
  {
    return this.focusColor;
  }

  [SpecialName]
  public void SetFocusColor(Amount value)
  {
    this.focusColor = value;
  }

  [SpecialName]
  public PointF GetFocusPoint()
  {
    return this.focusPoint;
  }

  [SpecialName]
  public void SetFocusPoint(PointF value)
  {
    this.focusPoint = value;
  }
}
