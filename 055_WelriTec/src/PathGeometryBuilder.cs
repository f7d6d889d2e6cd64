/*
 * Builds the same outline twice in parallel, as a System.Drawing GraphicsPath and a WPF
 * PathGeometry, as its overrides are called for a shape, its figures, and their polylines and
 * Bezier commands. SetFillMode must be called first, because it creates both paths and every other
 * member uses them. On the WPF side the last figure in the geometry is always the current one and
 * is created on demand. currentPoint records the end point of the last segment added.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;

/// <summary>
/// Implements a generic representation of a path.
/// </summary>
internal class PathGeometryBuilder : LineEndingBase
{
    private GraphicsPath path;

    private PathGeometry geometry;

    private PointConverter pointConverter;

    /// <summary>
    /// Set once a figure that has segments is closed, and never cleared here. From then on,
    /// GetCurrentFigure appends a new figure whenever the last one has no segments.
    /// </summary>
    private bool figureClosed;

    private Point currentPoint;

    public override void SetFillMode(ShapeElement shape)
    {
        this.path = new GraphicsPath(shape.GetFillMode());
        this.geometry = new PathGeometry();
        PathGeometry pathGeometry = this.geometry;
        // Winding maps to Nonzero and any other mode to EvenOdd, so both paths fill overlapping
        // regions the same way.
        pathGeometry.FillRule = ((shape.GetFillMode() == FillMode.Winding) ? FillRule.Nonzero : FillRule.EvenOdd);
    }

    public override void BeginFigure(FigureElement figure)
    {
        this.path.StartFigure();
        // A new PathFigure is opened only if the current one already has segments, so an empty
        // figure is reused instead of piling up.
        this.StartNewFigure();
    }

    public override void ProcessCommand(FigureElement figure)
    {
        if (figure.IsClosed())
        {
            this.path.CloseFigure();
            this.CloseCurrentFigure();
        }
    }

    public override void FinishPath(ShapeElement shape)
    {
    }

    public override void AddPolyline(BorderElement border)
    {
        System.Drawing.PointF[] points = border.GetPoints().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
        if (points != null && points.Length > 1)
        {
            bool allEqual = true;
            System.Drawing.PointF first = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                if (first != points[i])
                {
                    allEqual = false;
                    break;
                }
            }
            if (allEqual)
            {
                // A polyline whose points all coincide, such as (5,5),(5,5), has zero length.
                // Moving its last point to (5.5,5) gives it a visible extent in both paths.
                points[points.Length - 1] = new System.Drawing.PointF(first.X + 0.5f, first.Y);
            }
        }
        this.path.AddLines(points);
        // The same, possibly adjusted, points go to the WPF figure after conversion to
        // System.Windows points.
        this.AddPoints(this.GetPointConverter().ToWindowsPoints(points));
    }

    public override void AddBezierCommand(CubicBezierCommand command)
    {
        this.path.AddBezier(command.GetCurve().GetStartPoint(), command.GetCurve().GetFirstControlPoint(), command.GetCurve().GetSecondControlPoint(), command.GetCurve().GetEndPoint());
        // The WPF copy takes the curve's coordinates as doubles, so it matches the GraphicsPath
        // curve added just above.
        this.AddBezier(command.GetCurve().GetStartPoint().X, command.GetCurve().GetStartPoint().Y, command.GetCurve().GetFirstControlPoint().X, command.GetCurve().GetFirstControlPoint().Y, command.GetCurve().GetSecondControlPoint().X, command.GetCurve().GetSecondControlPoint().Y, command.GetCurve().GetEndPoint().X, (double)command.GetCurve().GetEndPoint().Y);
    }

    private void CloseCurrentFigure()
    {
        PathFigure figure = this.GetCurrentFigure();
        // An empty figure is left open so it can still receive the next segments.
        if (figure.Segments.Count != 0)
        {
            figure.IsClosed = true;
            this.figureClosed = true;
        }
    }

    private void StartNewFigure()
    {
        PathFigure figure = this.GetCurrentFigure();
        if (figure.Segments.Count != 0)
        {
            figure = new PathFigure();
            this.GetGeometry().Figures.Add(figure);
        }
    }

    private void AddPoints(Point[] points)
    {
        if (points == null)
        {
            // A null array is rejected, while an empty array is simply ignored below.
            throw new ArgumentNullException(string.Empty);
        }
        int count = points.Length;
        if (count == 0)
        {
            return;
        }
        PathFigure figure = this.GetCurrentFigure();
        // In an empty figure the first point becomes the start point. For example,
        // (0,0),(10,0),(10,10) gives start (0,0) and two line segments. Otherwise every point,
        // including the first, adds a line from where the figure ended.
        if (figure.Segments.Count == 0)
        {
            figure.StartPoint = new Point(points[0].X, points[0].Y);
            for (int i = 1; i < count; i++)
            {
                LineSegment segment = new LineSegment(new Point(points[i].X, points[i].Y), true);
                figure.Segments.Add(segment);
                this.currentPoint = new Point(points[i].X, points[i].Y);
            }
            return;
        }
        int num = 0;
        while (num < count)
        {
            LineSegment segment = new LineSegment(new Point(points[num].X, points[num].Y), true);
            figure.Segments.Add(segment);
            this.currentPoint = new Point(points[num].X, points[num].Y);
            num++;
        }
    }

    private void AddBezier(double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY)
    {
        PathFigure figure = this.GetCurrentFigure();
        // A straight line to the curve's start keeps the figure continuous when it already holds
        // segments. In an empty figure, the curve's start becomes the start point instead.
        if (figure.Segments.Count != 0)
        {
            LineSegment line = new LineSegment(new Point(startX, startY), true);
            figure.Segments.Add(line);
        }
        else
        {
            figure.StartPoint = new Point(startX, startY);
        }
        BezierSegment bezier = new BezierSegment(new Point(control1X, control1Y), new Point(control2X, control2Y), new Point(endX, endY), true);
        figure.Segments.Add(bezier);
        this.currentPoint = new Point(endX, endY);
    }

    public GraphicsPath GetPath()
    {
        return this.path;
    }

    public PathGeometry GetGeometry()
    {
        return this.geometry;
    }

    private PointConverter GetPointConverter()
    {
        if (this.pointConverter == null)
        {
            this.pointConverter = new PointConverter();
        }
        return this.pointConverter;
    }

    public Point GetCurrentPoint()
    {
        return this.currentPoint;
    }

    public void SetCurrentPoint(Point point)
    {
        this.currentPoint = point;
    }

    private PathFigure GetCurrentFigure()
    {
        // Always returns a figure to write into. An empty geometry gets one first, and after a
        // close an empty last figure is followed by a new one.
        int count = this.GetGeometry().Figures.Count;
        if (count == 0)
        {
            this.GetGeometry().Figures.Add(new PathFigure());
            count++;
        }
        else if (this.figureClosed && this.GetGeometry().Figures[count - 1].Segments.Count == 0)
        {
            this.GetGeometry().Figures.Add(new PathFigure());
            count++;
        }
        return this.GetGeometry().Figures[count - 1];
    }

    public PathGeometryBuilder()
    {
        // The converter is created eagerly here, so the lazy check in GetPointConverter only
        // matters if the field is later cleared.
        this.pointConverter = new PointConverter();
        this.currentPoint = default(Point);
    }
}
