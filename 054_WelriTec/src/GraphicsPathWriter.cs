/*
 * Builds a GDI+ GraphicsPath from geometry callbacks. Initialize must run first to create the
 * path, then figures, polylines and Bezier curves are appended, and Path returns the result.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsPathWriter : IPropertySource
{
  private GraphicsPath graphicsPath;

  public override void Initialize(GeometryHelper3 geometry)
  {
    this.graphicsPath = new GraphicsPath(geometry.Segments);
  }

  public override void BeginFigure(ElementGroup group)
  {
    this.graphicsPath.StartFigure();
  }

  public override void EndFigure(ElementGroup group)
  {
    // The figure is closed only when group.MoveNext() returns true; otherwise it stays open.
    if (group.MoveNext())
      this.graphicsPath.CloseFigure();
  }

  public override void Reset(GeometryHelper3 geometry)
  {
  }

  public override void AddPolyline(Line2 line)
  {
    // The as cast yields null when ToArray returns anything other than a PointF array.
    PointF[] points = line.Points.ToArray(typeof (PointF)) as PointF[];
    if (points == null || points.Length <= 1)
    {
      this.graphicsPath.AddLines(points);
    }
    else
    {
      // Checks whether every point equals the first, meaning the polyline has zero length.
      bool flag = true;
      PointF point = points[0];
      int index;
      for (index = 1; index < points.Length; ++index)
      {
        if (point != points[index])
        {
          flag = false;
          break;
        }
      }
      if (flag)
      {
        // A zero-length polyline is stretched 0.5 units in X so it still has extent; for
        // (3,4),(3,4) the last point becomes (3.5,4).
        points[points.Length - 1] = new PointF(point.X + 0.5f, point.Y);
        this.graphicsPath.AddLines(points);
      }
      else
        this.graphicsPath.AddLines(points);
    }
  }

  public override void AddCurve(ArcData arc)
  {
    // Arc.Points supplies the four Bezier control points in X, Y, Z, W order.
    this.graphicsPath.AddBezier(arc.Points.X, arc.Points.Y, arc.Points.Z, arc.Points.W);
  }

  public GraphicsPath Path
  {
    get
    {
      return this.graphicsPath;
    }
  }
}
