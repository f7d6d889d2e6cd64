/*
 * Holds the settings of a path gradient brush: a source brush, a center point, surround values,
 * focus scales and a focus point. These are kept in fields behind plain getters and setters that
 * do no checking. The constructor sets the brush and center through those setters and applies pwl
 * with WrapMode.Clamp. Surround values, focus scales and focus point keep their default values
 * until set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientBrush2 : BrushBase
{
    private BrushSource brush;
    private PointF center;
    private RectangleF2[] surroundColors;
    private RectangleF2 focusScales;
    private PointF focusPoint;

    public PathGradientBrush2(BrushSource brush, PointF center)
      : base(PsBrushType.PathGradient)
    {
      this.SetBrush(brush);
      this.SetCenter(center);
      this.pwl(WrapMode.Clamp);
    }

    public BrushSource GetBrush()
    {
      return this.brush;
    }

    public void SetBrush(BrushSource value)
    {
      this.brush = value;
    }

    public PointF GetCenter()
    {
      return this.center;
    }

    public void SetCenter(PointF value)
    {
      this.center = value;
    }

    public RectangleF2[] GetSurroundColors()
    {
      return this.surroundColors;
    }

    public void SetSurroundColors(RectangleF2[] value)
    {
      this.surroundColors = value;
    }

    public RectangleF2 GetFocusScales()
    {
      return this.focusScales;
    }

    public void SetFocusScales(RectangleF2 value)
    {
      this.focusScales = value;
    }

    public PointF GetFocusPoint()
    {
      return this.focusPoint;
    }

    public void SetFocusPoint(PointF value)
    {
      this.focusPoint = value;
    }
}
