/*
 * Builds one shape as two parallel paths as an ElementVisitor walks it: a System.Drawing
 * GraphicsPath and a WPF PathGeometry. ConvertPath must come first, because it creates both
 * objects; BeginFigure and EndFigure then bracket each figure, and VisitPoints and VisitBezier
 * append the same geometry to both paths. On the WPF side, CurrentFigure supplies the figure being
 * filled. The shared fields isLastFigureClosed and lastPos carry state between calls, and lastPos
 * is exposed as Origin.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;

internal class GraphicsPathConverter : ElementVisitor
{
    private GraphicsPath m_path;
    private PathGeometry m_geometry;
    private WpfDrawingConverter m_converter;
    /// <summary>
    /// Set by CloseCurrentFigure; CurrentFigure reads it to decide whether to append a further
    /// figure.
    /// </summary>
    private bool isLastFigureClosed;
    /// <summary>
    /// End point of the most recent WPF segment; a point list that only sets a StartPoint leaves it
    /// unchanged.
    /// </summary>
    private Point lastPos;

    public GraphicsPathConverter()
    {
        this.m_converter = new WpfDrawingConverter();
        this.lastPos = default(Point);
    }

    #region visitor members
    public override void ConvertPath(ShapeNode shape)
    {
        // Both paths are rebuilt from scratch, so any paths from an earlier shape are discarded
        // here.
        this.m_path = new GraphicsPath(shape.GetFillMode());
        this.m_geometry = new PathGeometry();
        // Winding maps to Nonzero; any other fill mode maps to EvenOdd.
        this.m_geometry.FillRule =
            shape.GetFillMode() == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd;
    }

    public override void BeginFigure(IGeometryTarget figure)
    {
        this.m_path.StartFigure();
        // Reuses the current WPF figure while it has no segments, so repeated BeginFigure calls do
        // not leave empty figures behind.
        this.StartNewFigure();
    }

    public override void EndFigure(IGeometryTarget figure)
    {
        // Open figures are left as they are on both paths; only closed ones are marked.
        if (figure.IsClosed)
        {
            this.m_path.CloseFigure();
            this.CloseCurrentFigure();
        }
    }

    public override void FinishPath(ShapeNode shape)
    {
    }

    public override void VisitPoints(PathSegment segment)
    {
        System.Drawing.PointF[] points = segment.GetPoints().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
        if (points != null && points.Length > 1)
        {
            bool allSame = true;
            System.Drawing.PointF first = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                if (first != points[i])
                {
                    allSame = false;
                    break;
                }
            }

            // When every point coincides, the last one is moved 0.5 along X to give the polyline
            // nonzero length; for example (3,4),(3,4) becomes (3,4),(3.5,4).
            if (allSame)
            {
                points[points.Length - 1] = new System.Drawing.PointF(first.X + 0.5f, first.Y);
            }
        }

        this.m_path.AddLines(points);
        // The same points, after the nudge above, are converted and appended to the WPF figure.
        this.AddLineSegments(this.Converter.ToWpfPoints(points));
    }

    public override void VisitBezier(BezierElement bezier)
    {
        this.m_path.AddBezier(bezier.Curve.StartPoint, bezier.Curve.FirstControlPoint, bezier.Curve.SecondControlPoint, bezier.Curve.EndPoint);
        this.AddBezierSegment(bezier.Curve.StartPoint.X, bezier.Curve.StartPoint.Y,
            bezier.Curve.FirstControlPoint.X, bezier.Curve.FirstControlPoint.Y,
            bezier.Curve.SecondControlPoint.X, bezier.Curve.SecondControlPoint.Y,
            bezier.Curve.EndPoint.X, bezier.Curve.EndPoint.Y);
    }
    #endregion

    #region private methods
    private void CloseCurrentFigure()
    {
        PathFigure pathFigure = this.CurrentFigure;
        // Closing an empty figure does nothing and leaves isLastFigureClosed unchanged.
        if (pathFigure.Segments.Count == 0)
        {
            return;
        }
        pathFigure.IsClosed = true;
        isLastFigureClosed = true;
    }

    /// <summary>
    /// Check figure segments, if no objects, continue process; otherwise, add a new figure.
    /// </summary>
    private void StartNewFigure()
    {
        PathFigure pathFigure = this.CurrentFigure;
        if (pathFigure.Segments.Count == 0)
        {
            return;
        }
        pathFigure = new PathFigure();
        this.Geometry.Figures.Add(pathFigure);
    }

    private void AddLineSegments(Point[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException("");
        }

        int count = points.Length;
        if (count == 0)
        {
            return;
        }

        // A figure that already has segments joins the new points to its current end, so every
        // point becomes a LineSegment; an empty figure uses points[0] as its StartPoint instead.
        PathFigure pathFigure = this.CurrentFigure;
        if (pathFigure.Segments.Count != 0)
        {
            for (int i = 0; i < count; i++)
            {
                LineSegment lineSeg = new LineSegment(new Point(points[i].X, points[i].Y), true);
                pathFigure.Segments.Add(lineSeg);
                this.lastPos = new Point(points[i].X, points[i].Y);
            }
            return;
        }

        // For example, points A, B and C on an empty figure give StartPoint A and segments to B
        // and C; a single point only sets StartPoint.
        pathFigure.StartPoint = new Point(points[0].X, points[0].Y);
        for (int i = 1; i < count; i++)
        {
            LineSegment lineSeg = new LineSegment(new Point(points[i].X, points[i].Y), true);
            pathFigure.Segments.Add(lineSeg);
            this.lastPos = new Point(points[i].X, points[i].Y);
        }
    }

    private void AddBezierSegment(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        PathFigure pathFigure = this.CurrentFigure;
        // With existing segments, a straight line to the curve's start is inserted first so the
        // figure stays connected.
        if (pathFigure.Segments.Count != 0)
        {
            LineSegment segment = new LineSegment(new Point(x0, y0), true);
            pathFigure.Segments.Add(segment);
        }
        else
        {
            pathFigure.StartPoint = new Point(x0, y0);
        }

        BezierSegment bezierSegment = new BezierSegment(new Point(x1, y1), new Point(x2, y2), new Point(x3, y3), true);
        pathFigure.Segments.Add(bezierSegment);
        this.lastPos = new Point(x3, y3);
    }
    #endregion

    #region properties
    public GraphicsPath Path
    {
        get
        {
            return this.m_path;
        }
    }

    public PathGeometry Geometry
    {
        get
        {
            return this.m_geometry;
        }
    }

    /// <summary>
    /// Recreated on demand if the field has been cleared.
    /// </summary>
    private WpfDrawingConverter Converter
    {
        get
        {
            if (this.m_converter == null)
            {
                this.m_converter = new WpfDrawingConverter();
            }
            return this.m_converter;
        }
    }

    /// <summary>
    /// Gets or sets the last position.
    /// </summary>
    public Point Origin
    {
        get
        {
            return this.lastPos;
        }
        set
        {
            this.lastPos = value;
        }
    }
    #endregion

    /// <summary>
    /// Gets the current figure.
    /// </summary>
    /// <returns>PathFigure which the visitor is filling now.</returns>
    private PathFigure CurrentFigure
    {
        get
        {
            // Creates the first figure when the geometry has none; otherwise returns the last
            // figure, except that after a close an empty last figure causes another figure to be
            // appended and returned.
            int count = this.Geometry.Figures.Count;
            if (count == 0)
            {
                this.Geometry.Figures.Add(new PathFigure());
                count++;
            }
            else if (this.isLastFigureClosed && this.Geometry.Figures[count - 1].Segments.Count == 0)
            {
                this.Geometry.Figures.Add(new PathFigure());
                count++;
            }
            return this.Geometry.Figures[count - 1];
        }
    }
}
