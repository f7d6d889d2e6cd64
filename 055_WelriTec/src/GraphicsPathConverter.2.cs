/*
 * Turns visitor callbacks that describe a shape outline into two results built side by side: a
 * GDI+ GraphicsPath and a WPF PathGeometry. ApplyFillRule must run first, because it creates both
 * objects and sets their fill rule. StartFigure, AddPolyline, AddCurve and CloseFigure then feed
 * each element to the GraphicsPath directly and to the PathGeometry through private helpers. Those
 * helpers work on CurrentFigure and leave CurrentPoint at the last point they added.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

internal class GraphicsPathConverter : ElementVisitor
{
    private GraphicsPath _graphicsPath;
    private PathGeometry _pathGeometry;
    /// <summary>
    /// Converts System.Drawing points to WPF points for the geometry; created in the constructor
    /// and again by Context if it is null.
    /// </summary>
    private PathContext _figures;
    private Point _currentPoint;
    /// <summary>
    /// Set by MarkFigureClosed and read by CurrentFigure to decide whether to add a new figure.
    /// </summary>
    private bool _figureClosed;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicsPathConverter"/> class.
    /// </summary>
    public GraphicsPathConverter()
    {
        _figures = new PathContext();
    }

    public GraphicsPath Path
    {
        get
        {
            return _graphicsPath;
        }
    }

    public PathGeometry Geometry
    {
        get
        {
            return _pathGeometry;
        }
    }

    private PathContext Context
    {
        get
        {
            if (_figures == null) _figures = new PathContext();
            return _figures;
        }
    }

    public Point CurrentPoint
    {
        get
        {
            return _currentPoint;
        }
        set
        {
            _currentPoint = value;
        }
    }

    public override void ApplyFillRule(Shape2 A_0)
    {
        _graphicsPath = new GraphicsPath(A_0.FillMode);
        _pathGeometry = new PathGeometry();
        // Winding maps to Nonzero; any other GDI+ mode maps to EvenOdd.
        _pathGeometry.FillRule = (FillMode.Winding == A_0.FillMode ? FillRule.Nonzero : FillRule.EvenOdd);
    }

    public override void StartFigure(FigureElement A_0)
    {
        _graphicsPath.StartFigure();
        StartNewFigure();
    }

    public override void CloseFigure(FigureElement A_0)
    {
        // Only elements with IsClosed close the figure, and they close it in both outputs.
        if (A_0.IsClosed)
        {
            _graphicsPath.CloseFigure();
            MarkFigureClosed();
        }
    }

    public override void EndPath(Shape2 A_0)
    {
    }

    public override void AddPolyline(PathCommand A_0)
    {
        System.Drawing.PointF[] points = A_0.Points.ToArray(typeof(PointF)) as PointF[];

        if (points != null && points.Length > 1)
        {
            // Stays true only when every point equals the first, meaning the polyline has zero
            // length.
            bool isHorizontalLine = true;
            PointF startPoint = points[0];
            int index = 1;
            while (index < points.Length)
            {
                if (startPoint != points[index])
                {
                    isHorizontalLine = false;
                    break;
                }
                index++;
            }
            if (isHorizontalLine)
            {
                // Moves the last point 0.5 to the right so the line has some length, e.g. three
                // copies of (10,20) end at (10.5,20).
                points[points.Length - 1] = new PointF(startPoint.X + 0.5F, startPoint.Y);
            }
        }

        // Both outputs get the same array, including any adjustment made above.
        _graphicsPath.AddLines(points);
        AddLineSegments(Context.ToWindowsPoints(points));
    }

    public override void AddCurve(BezierCommand A_0)
    {
        _graphicsPath.AddBezier(A_0.Curve.StartPoint, A_0.Curve.FirstControlPoint, A_0.Curve.SecondControlPoint, A_0.Curve.EndPoint);
        AddBezierSegment(A_0.Curve.StartPoint.X, A_0.Curve.StartPoint.Y, 
            A_0.Curve.FirstControlPoint.X, A_0.Curve.FirstControlPoint.Y,
            A_0.Curve.SecondControlPoint.X, A_0.Curve.SecondControlPoint.Y,
            A_0.Curve.EndPoint.X, A_0.Curve.EndPoint.Y);
    }

    private void MarkFigureClosed()
    {
        PathFigure figure = CurrentFigure;
        // A figure with no segments is not marked, and the flag is left as it was.
        if (figure.Segments.Count > 0)
        {
            figure.IsClosed = true;
            _figureClosed = true;
        }
    }

    private void StartNewFigure()
    {
        PathFigure figure = CurrentFigure;
        // An empty current figure is reused, so repeated StartFigure calls do not stack up empty
        // figures.
        if (figure.Segments.Count > 0)
        {
            figure = new PathFigure();
            Geometry.Figures.Add(figure);
        }
    }

    private void AddLineSegments(System.Windows.Point[] points)
    {
        if (points == null) throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("臿腏臥腩腛舩腛臥腛臅腝", 1));
        int length = points.Length;
        if (length == 0)
            return;
        PathFigure pf = CurrentFigure;
        // On an empty figure the first point becomes StartPoint and the rest become lines, e.g.
        // (0,0),(5,0),(5,5) gives start (0,0) and two segments.
        if (pf.Segments.Count == 0)
        {
            pf.StartPoint = new Point(points[0].X, points[0].Y);
            int index = 1 ;
            while (index < length)
            {
                LineSegment line = new LineSegment(new Point(points[index].X, points[index].Y), true);
                pf.Segments.Add(line);
                _currentPoint = new Point(points[index].X, points[index].Y);
                index++;
            }
        }
        else
        {
            // On a figure that already has segments, every point, the first included, becomes a
            // line from the previous end.
            int index = 0;
            while (index < length)
            {
                LineSegment line = new LineSegment(new Point(points[index].X, points[index].Y), true);
                pf.Segments.Add(line);
                _currentPoint = new Point(points[index].X, points[index].Y);
                index++;
            }
        }
    }

    private void AddBezierSegment(double x, double y, double x0, double y0, double x1, double y1, double x2, double y2)
    {
        PathFigure pf = CurrentFigure;
        if (pf.Segments.Count == 0)
        {
            pf.StartPoint = new Point(x, y);
        }
        else
        {
            // Joins the figure's current end to the curve's start with a straight line before
            // adding the Bezier.
            LineSegment line = new LineSegment(new Point(x, y), true);
            pf.Segments.Add(line);
        }
        BezierSegment bezier = new BezierSegment(new Point(x0, y0), new Point(x1, y1), new Point(x2, y2), true);
        pf.Segments.Add(bezier);
        _currentPoint = new Point(x2, y2);
    }

    private PathFigure CurrentFigure
    {
        get
        {
            // Adds a figure when there is none, or when a figure has been closed and the last
            // figure is still empty; otherwise it returns the last figure.
            int pathFiguresCount = Geometry.Figures.Count;
            if (pathFiguresCount == 0)
            {
                Geometry.Figures.Add(new PathFigure());
                pathFiguresCount++;
            }
            else if (_figureClosed && (Geometry.Figures[pathFiguresCount - 1].Segments.Count == 0))
            {
                Geometry.Figures.Add(new PathFigure());
                pathFiguresCount++;
            }
            return Geometry.Figures[pathFiguresCount - 1] as PathFigure;
        }
    }
}
