/*
 * Visits a path tree and builds two outputs side by side: a GDI+ GraphicsPath and a WPF
 * PathGeometry. Visit(PathGeometry2) must come first, since it creates both objects and sets their
 * fill rule; every other visit writes into them. Figure visits start a figure in both outputs and
 * Process closes it when the figure is marked closed. Line lists and cubic Beziers go into both
 * outputs, while Bezier lists and arcs go only into the GDI+ path. CurrentPoint follows the last
 * point appended to the WPF geometry.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Collections;
using System.Windows.Media;

class PathBuilder3 : Dispatcher
{
    private System.Drawing.Drawing2D.GraphicsPath gdiPath = null;
    private System.Windows.Media.PathGeometry geometry;
    private System.Windows.Point currentPoint = new Point();
    /// <summary>
    /// Set once a non-empty figure is closed; it lets CurrentFigure open a fresh figure instead of
    /// reusing the last one.
    /// </summary>
    private bool figureClosed;
    public System.Windows.Media.PathGeometry Geometry
    {
        get { return geometry; }
    }
    public System.Windows.Point CurrentPoint
    {
        get
        {
            return currentPoint;
        }
        set
        {
            currentPoint = value;
        }
    }
    /// <summary>
    /// Reading this property can add a figure: one is created when there are none, or when a figure
    /// has been closed and the last one has no segments; otherwise the last figure is returned.
    /// </summary>
    private System.Windows.Media.PathFigure CurrentFigure
    {
        get
        {
            int i = Geometry.Figures.Count;
            if (i == 0)
            {
                Geometry.Figures.Add(new PathFigure());
                i++;
            }
            else if (figureClosed && Geometry.Figures[i - 1].Segments.Count == 0)
            {
                Geometry.Figures.Add(new PathFigure());
                i++;
            }
            return Geometry.Figures[i - 1];
        }
    }
    private void CloseCurrentFigure()
    {
        PathFigure pathFigure = CurrentFigure;
        // An empty figure is not marked closed, so closing it changes nothing.
        if (pathFigure.Segments.Count != 0)
        {

            pathFigure.IsClosed = true;
            figureClosed = true;
        }

    }
    private void StartNewFigure()
    {
        // An empty current figure is reused instead of adding another, so repeated starts do not
        // leave empty figures behind.
        if (CurrentFigure.Segments.Count != 0)
        {
            PathFigure pathFigure = new PathFigure();

            Geometry.Figures.Add(pathFigure);
        }
    }

    private void AppendLines(System.Windows.Point[] points)
    {
        if (points == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("夌策夎夔埆夂夝埙央埃夗夭夎夋据夐夔夓夐", 6));

        int count = points.Length;
        if (count == 0)
            return;

        PathFigure figure = CurrentFigure;
        // In an empty figure the first point becomes StartPoint rather than a segment:
        // (0,0),(5,0),(5,5) gives start (0,0) and two line segments, while in a figure that
        // already has segments all three points become line segments continuing from its last end.
        if (figure.Segments.Count == 0)
        {
            figure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);
            for (int i = 1; i < count; i++)
            {
                System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new Point(points[i].X, points[i].Y), true);
                figure.Segments.Add(lineSegment);
                CurrentPoint = new Point(points[i].X, points[i].Y);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new Point(points[i].X, points[i].Y), true);
                figure.Segments.Add(lineSegment);
                CurrentPoint = new Point(points[i].X, points[i].Y);
            }
        }
    }

    private void AppendBezier(double d1, double d2, double d3, double d4, double d5, double d6, double d7, double d8)
    {
        PathFigure figure = CurrentFigure;
        // An empty figure takes the Bezier start as its StartPoint; otherwise a line to the start
        // joins the curve to the previous segment.
        if (figure.Segments.Count == 0)
        {
            figure.StartPoint = new System.Windows.Point(d1, d2);
        }
        else
        {
            System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new Point(d1, d2), true);
            figure.Segments.Add(lineSegment);
        }
        System.Windows.Media.BezierSegment bezierSegment = new System.Windows.Media.BezierSegment(new Point(d3, d4), new Point(d5, d6), new Point(d7, d8), true);
        figure.Segments.Add(bezierSegment);
        CurrentPoint = new Point(d7, d8);
    }

    private Point[] ToWindowsPoints(System.Drawing.PointF[] points)
    {
        // Each float coordinate is widened to double, keeping the order of the points.
        Point[] retPoints = new Point[points.Length];
        int count = 0;
        while (count < points.Length)
        {
            retPoints[count] = new Point((double)points[count].X, (double)points[count].Y);
            count++;
        }
        return retPoints;
    }
    public System.Drawing.Drawing2D.GraphicsPath Path
    {
        get { return gdiPath; }
    }
    public override void Visit(PathGeometry2 source)
    {
        gdiPath = new System.Drawing.Drawing2D.GraphicsPath(source.FillRule());
        this.geometry = new System.Windows.Media.PathGeometry();
        // Winding maps to Nonzero and every other GDI+ mode to EvenOdd, so both outputs fill the
        // same way.
        geometry.FillRule = (source.FillRule() == System.Drawing.Drawing2D.FillMode.Winding) ? System.Windows.Media.FillRule.Nonzero : System.Windows.Media.FillRule.EvenOdd;
    }

    public override void Visit(PathBuilder4 figure)
    {
        // Starting a figure in both outputs keeps their figure boundaries in step.
        this.gdiPath.StartFigure();
        StartNewFigure();
    }
    public override void Process(PathBuilder4 figure)
    {
        if (figure.IsClosed)
        {
            this.gdiPath.CloseFigure();
            CloseCurrentFigure();
        }
    }
    public override void Visit(PointListElement element)
    {
        System.Drawing.PointF start = new System.Drawing.PointF();
        // When the parent figure's StartPoint differs from the first listed point, and a Context
        // is set, the start point is inserted at the front of the element's own list, changing it;
        // the loop runs at most once because of the break.
        PathBuilder4 pathItem = element.GetParent() as PathBuilder4;
        System.Collections.ArrayList dataLists = element.Points;

        if (pathItem != null)
        {
            start = pathItem.StartPoint;

            while (dataLists != null && dataLists.Count > 0 && !start.Equals(dataLists[0]) && Context != null)
            {
                dataLists.Insert(0, pathItem.StartPoint);
                break;
            }
        }

        // The ArrayList is converted with PointF as its element type, so every entry must be a
        // PointF.
        System.Drawing.PointF[] points = dataLists.ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];

        gdiPath.AddLines(points);
        AppendLines(ToWindowsPoints(points));
    }
    public override void Visit(ObjectList items)
    {
        // Each PointQuad's TopLeft, TopRight, BottomLeft and BottomRight are passed as start,
        // first control, second control and end; the WPF geometry gets nothing from these items.
        foreach (PointQuad pathItem in items.GetItems())
        {
            this.gdiPath.AddBezier(pathItem.TopLeft, pathItem.TopRight, pathItem.BottomLeft, pathItem.BottomRight);
        }
    }
    public override void Visit(ArcPathBuilder arc)
    {
        // AddArc takes a bounding rectangle's left, top, width and height, so Center feeds the
        // rectangle's corner and Radius its size; the arc is added only to the GDI+ path.
        this.gdiPath.AddArc(arc.Center().X, arc.Center().Y, arc.Radius().Width, arc.Radius().Height, arc.StartAngle(), arc.SweepAngle());

    }

    public override void Visit(QuadrilateralShape pathItem)
    {
        this.gdiPath.AddBezier(pathItem.Points.StartPoint, pathItem.Points.FirstControl, pathItem.Points.SecondControl, pathItem.Points.EndPoint);

        // The four points are unpacked in start, first control, second control, end order to match
        // the parameter order of AppendBezier.
        double d1 = pathItem.Points.StartPoint.X;
        double d2 = pathItem.Points.StartPoint.Y;

        double d3 = pathItem.Points.FirstControl.X;
        double d4 = pathItem.Points.FirstControl.Y;

        double d5 = pathItem.Points.SecondControl.X;
        double d6 = pathItem.Points.SecondControl.Y;

        double d7 = pathItem.Points.EndPoint.X;
        double d8 = pathItem.Points.EndPoint.Y;
        AppendBezier(d1, d2, d3, d4, d5, d6, d7, d8);
    }
}
