/*
 * Holds the settings of a path-gradient brush: the path, the center and focus points, the center
 * color and the surround colors. The constructor sets the path and center point and starts with
 * clamped wrapping. The other values stay unset until their setters are called.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathGradientBrush2 : BrushBase
{
  public PathGradientBrush2(ChildLink path, PointF centerPoint)
    : base(PsBrushType.PathGradient)
  {
    this.SetGradientPath(path);
    this.SetCenterPoint(centerPoint);
    // Clamp is the starting wrap mode; SetWrapMode on the base can change it later.
    this.SetWrapMode(WrapMode.Clamp);
  }

  public ChildLink GetGradientPath() => this.gradientPath;

  public void SetGradientPath(ChildLink path) => this.gradientPath = path;

  public PointF GetCenterPoint() => this.centerPoint;

  public void SetCenterPoint(PointF point) => this.centerPoint = point;

  public ColorStop[] GetSurroundColors() => this.surroundColors;

  public void SetSurroundColors(ColorStop[] colors) => this.surroundColors = colors;

  public ColorStop GetCenterColor() => this.centerColor;

  public void SetCenterColor(ColorStop color) => this.centerColor = color;

  public PointF GetFocusPoint() => this.focusPoint;

  public void SetFocusPoint(PointF point) => this.focusPoint = point;
}
