/*
 * A visitor that rebuilds a shape path as a GDI+ GraphicsPath. BeginPath creates the path with the
 * shape's fill mode, and every other call appends a figure start, figure close, lines, Bézier
 * curves or arcs to that path, so BeginPath has to run first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class GraphicsPathBuilder : IShapeVisitor
{
    private GraphicsPath path;

    public GraphicsPath Path => this.path;

    public override void BeginPath(PdfPath2 pdfPath) => this.path = new GraphicsPath(pdfPath.GetFillMode());

    public override void StartFigure(PathFigure2 figure) => this.path.StartFigure();

    public override void CloseFigure(PathFigure2 figure)
    {
      if (!figure.IsClosed())
        return;
      this.path.CloseFigure();
    }

    public override void AddPolyline(PointPath polyline)
    {
      PathFigure2 figure = polyline.GetParent() as PathFigure2;
      System.Collections.ArrayList points = polyline.GetDefault();
      if (figure != null)
      {
        figure.GetStartPoint();
        // When the polyline does not begin at the figure's start point, that point is inserted at
        // the front of the list so the drawn line joins it; a figure starting at (0,0) with points
        // (5,5),(9,5) yields (0,0),(5,5),(9,5).
        if (points != null && points.Count > 0 && !figure.GetStartPoint().Equals((object) points[0]))
        {
          if (points != null)
            points.Insert(0, (object) figure.GetStartPoint());
        }
      }
      this.path.AddLines(points.ToArray(typeof (PointF)) as PointF[]);
    }

    public override void AddBezierCurves(BezierSource curves)
    {
      foreach (QuadPoints points in curves.GetCurves())
        this.path.AddBezier(points.GetStart(), points.GetControl1(), points.GetControl2(), points.GetEnd());
    }

    public override void AddArcSegment(EllipticalArc arc) => this.path.AddArc(arc.Center.X, arc.Center.Y, arc.Radii.Width, arc.Radii.Height, arc.StartAngle, arc.SweepAngle);

    public override void AddCubicBezier(BezierCurve2 curve) => this.path.AddBezier(curve.GetPoints().GetStart(), curve.GetPoints().GetControl1(), curve.GetPoints().GetControl2(), curve.GetPoints().GetEnd());
}
