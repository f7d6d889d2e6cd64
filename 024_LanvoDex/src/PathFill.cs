/*
 * Builds the geometry for a path-shaded fill. The ShadeType value selects a group of canvas
 * elements: the shape's own geometry, a circle around the shape's bounds, or its bounding
 * rectangle. Circle and rectangle groups are then mapped from the shape's bounds into the target
 * bounds. CreateShape wraps the group with a center taken from Transform applied to the shape's
 * bounds, and adds the shape's rotation when asked.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;



internal class PathFill : spr4859
{
  private spr3746 transform;
  private DmlPathShadeType shadeType;

  public spr3746 Transform
  {
    get
    {
      // The transform is created on first read, so the getter never returns null, even after null
      // is assigned.
      if (this.transform == null)
        this.transform = new spr3746();
      return this.transform;
    }
    set
    {
      this.transform = value;
    }
  }

  public DmlPathShadeType ShadeType
  {
    get
    {
      return this.shadeType;
    }
    set
    {
      this.shadeType = value;
    }
  }

  public spr4859 Clone()
  {
    PathFill clone = new PathFill();
    clone.ShadeType = this.ShadeType;
    // Clone copies Transform through oek rather than sharing the same instance, and reading it
    // here creates one first if none exists.
    clone.Transform = this.Transform.oek();
    return clone;
  }

  public spr10448 CreateShape(RectangleF bounds, spr4180 shape, bool rotateWithShape)
  {
    PointF center = this.GetCenter(shape.ahxw());
    ChartBuilder group = this.CreateGroup(shape, bounds);
    spr7297 result = new spr7297(group, center);
    // The rotation is derived from the shape and the same center, so the fill turns about the
    // point the group is centered on.
    if (rotateWithShape)
      result.qyx(spr8161.xfr(shape, center));
    return result;
  }

  public bool RotatesWithShape
  {
    get
    {
      return true;
    }
  }

  /// <summary>
  /// Appends aidi with the negated source origin, then aidk with the width and height ratios, then
  /// aidi with the target origin. For example, a source 100 wide mapped to a target 200 wide gives
  /// a factor of 2. A source with zero width or height gives an infinite or NaN factor.
  /// </summary>
  private TransformMatrix CreateMapping(RectangleF source, RectangleF target)
  {
    TransformMatrix matrix = new TransformMatrix();
    matrix.aidi(-source.X, -source.Y, MatrixOrder.Append);
    matrix.aidk(target.Width / source.Width, target.Height / source.Height, MatrixOrder.Append);
    matrix.aidi(target.X, target.Y, MatrixOrder.Append);
    return matrix;
  }

  private PointF GetCenter(RectangleF bounds)
  {
    RectangleF rectangleF = this.Transform.oei(bounds);
    return new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
  }

  private ChartBuilder CreateGroup(spr4180 shape, RectangleF bounds)
  {
    ChartBuilder group;
    switch (this.ShadeType)
    {
      case DmlPathShadeType.Shape:
        group = this.CreateFromShape(shape);
        break;
      case DmlPathShadeType.Circle:
        group = this.CreateCircle(shape);
        break;
      case DmlPathShadeType.Rectangle:
        group = this.CreateRectangle(shape);
        break;
      default:
        // Any ShadeType other than the three handled values throws before a group is built.
        throw new ArgumentOutOfRangeException();
    }
    this.ApplyMapping(shape, group, bounds);
    return group;
  }

  private ChartBuilder CreateRectangle(spr4180 shape)
  {
    ChartBuilder group = new ChartBuilder();
    group.__nad57366865126e55649ecb23((CanvasElement) BezierElement.nyx(shape.ahxw()));
    return group;
  }

  private ChartBuilder CreateFromShape(spr4180 shape)
  {
    ChartBuilder group;
    if (shape.ahxy() != null)
      group = shape.ahxy().iwg();
    else
      group = new ChartBuilder();
    return group;
  }

  private ChartBuilder CreateCircle(spr4180 shape)
  {
    BezierElement bezierElement = new BezierElement();
    RectangleF rectangleF1 = shape.ahxw();
    PointF pointF = new PointF(rectangleF1.Left + rectangleF1.Width / 2f, rectangleF1.Top + rectangleF1.Height / 2f);
    // The radius is the distance from the center to the top-left corner, half the diagonal, so the
    // circle encloses the whole rectangle. For a 6×8 rectangle the offsets are 3 and 4, the radius
    // is 5, and the circle box is 10×10.
    float radius = (float) Math.Sqrt((double) ((rectangleF1.Left - pointF.X) * (rectangleF1.Left - pointF.X) + (rectangleF1.Top - pointF.Y) * (rectangleF1.Top - pointF.Y)));
    RectangleF rectangleF2 = new RectangleF(pointF.X - radius, pointF.Y - radius, radius * 2f, radius * 2f);
    bezierElement.nyx(new spr11559(rectangleF2));
    ChartBuilder group = new ChartBuilder();
    group.__nad57366865126e55649ecb23((CanvasElement) bezierElement);
    return group;
  }

  private void ApplyMapping(spr4180 shape, ChartBuilder group, RectangleF bounds)
  {
    // Groups taken from the shape's own geometry keep their coordinates and receive no mapping.
    if (this.ShadeType == DmlPathShadeType.Shape)
      return;
    TransformMatrix mapping = this.CreateMapping(shape.ahxw(), bounds);
    group.iwc(mapping);
  }
}
