/*
 * Holds the settings of a path-gradient brush: a key naming the brush, a centre point, a colour
 * array, a single colour and an offset, each exposed as a getter/setter method pair over one
 * field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : GradientBrushBase
{
  public PathGradientBrush2(AttributeKey brush, PointF center)
    : base(PsBrushType.PathGradient)
  {
    this.Brush(brush);
    this.Center(center);
    // Only brush and centre are set here; colours, colour and offset keep their defaults, and
    // WrapMode.Clamp is passed to rhs.
    this.rhs(WrapMode.Clamp);
  }

  [SpecialName]
  public AttributeKey Brush() =>
    this.wgd;

  [SpecialName]
  public void Brush(AttributeKey value)
  {
    this.wgd = value;
  }

  [SpecialName]
  public PointF Center() => 
    this.wge;

  [SpecialName]
  public void Center(PointF value)
  {
    this.wge = value;
  }

  [SpecialName]
  public Color2[] Colors() =>
    this.wgf;

  [SpecialName]
  public void Colors(Color2[] value)
  {
    this.wgf = value;
  }

  [SpecialName]
  public Color2 Color() =>
    this.wgg;

  [SpecialName]
  public void Color(Color2 value)
  {
    this.wgg = value;
  }

  [SpecialName]
  public PointF Offset() =>
    this.wgh;

  [SpecialName]
  public void Offset(PointF value)
  {
    this.wgh = value;
  }
}
