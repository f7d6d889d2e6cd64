/*
 * Builds vector path figures from point arrays, lines, rectangles and elliptic arcs by adding
 * Polyline, BezierSegment or ElementList4 children to the inherited ContentGroup through Add3. The
 * static Create methods set IsClosed and sometimes StartPoint before adding geometry, while the
 * Append methods extend a path that already exists. After building, a figure can be walked by a
 * visitor, transformed in place or deep-copied.
 */
using LanvoDex;
using System.Drawing;

using System.Drawing.Drawing2D;
internal class PathFigure2 : ContentGroup
{
    bool isClosed = false;
    PointF startPoint = new PointF();

    public bool IsClosed
    {
        get
        {
            return isClosed;
        }
        set
        {
            isClosed = value;
        }
    }

    public PointF StartPoint
    {
        get
        {
            return startPoint;
        }
        set
        {
            startPoint = value;
        }
    }

    public PathFigure2()
        : base()
    {
    }

    public PathFigure2(PointF value)
        : base()
    {
        startPoint = value;
    }

    /// <summary>
    /// The visitor sees Enter before any child and Exit after all children, so it can treat the
    /// figure's children as one bracketed group.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
        visitor.Enter(this);
        base.Accept(visitor);
        visitor.Exit(this);
    }

    /// <summary>
    /// An empty array throws on points[0]; the first point is both the StartPoint and the first
    /// vertex of the polyline.
    /// </summary>
    public static PathFigure2 CreateCurvePath(PointF[] points, bool closed)
    {
        PathFigure2 path = new PathFigure2();
        path.IsClosed = closed;
        path.StartPoint = points[0];
        path.AddPolyline(points);
        return path;
    }

    /// <summary>
    /// Fewer than two points gives an empty figure with only IsClosed set; otherwise the first
    /// point becomes StartPoint and the rest form a polyline.
    /// </summary>
    public static PathFigure2 CreateBezierPath(PointF[] points, bool closed)
    {
        PathFigure2 path = new PathFigure2();
        path.IsClosed = closed;
        if (points.Length < 2)
            return path;
        path.StartPoint = points[0];
        AppendPolyline(ref path, points);
        return path;
    }

    /// <summary>
    /// Drops the first point, taken to be the path's current position, and packs the others as flat
    /// X,Y pairs; for three points the buffer holds p1.X, p1.Y, p2.X, p2.Y.
    /// </summary>
    public static void AppendPolyline(ref PathFigure2 path, PointF[] points)
    {
        if (points.Length < 2)
            return;

        float[] dataBuf = new float[(points.Length - 1) * 2];
        for (int i = 0; i < points.Length - 1; i++)
        {
            dataBuf[i * 2] = points[i + 1].X;
            dataBuf[i * 2 + 1] = points[i + 1].Y;
        }
        Polyline geometry = new Polyline(dataBuf);
        path.Add3(geometry);
    }


    public static PathFigure2 CreateLinePath(PointF start, PointF end)
    {
        PathFigure2 path = new PathFigure2();
        path.StartPoint = start;
        path.AddLine(start, end);
        return path;
    }

    /// <summary>
    /// StartPoint stays at its default; the four corners run clockwise in screen terms, and the
    /// closing edge comes from IsClosed = true.
    /// </summary>
    public static PathFigure2 CreateRectanglePath(RectangleF rect)
    {
        PathFigure2 path = new PathFigure2();
        path.IsClosed = true;
        path.AddRectangle(rect);
        return path;
    }

    public static PathFigure2 CreatePolylinePath(PointF[] points)
    {
        PathFigure2 path = new PathFigure2();
        path.IsClosed = false;
        path.AddCurves(points);
        return path;
    }

    /// <summary>
    /// Curves share endpoints: with seven points, i = 0 uses points 0 to 3, i = 3 uses 3 to 6, then
    /// the loop stops, and trailing points that cannot form a full group of four are ignored.
    /// </summary>
    public static PathFigure2 CreateSegmentsPath(PointF[] points)
    {
        PathFigure2 path = new PathFigure2();
        path.IsClosed = false;
        if (points.Length < 4)
            return path;
        path.StartPoint = points[0];
        int count = points.Length;
        for (int i = 0; i < count - 3; )
        {
            QuadPoints curve = default(QuadPoints);
            curve.SetFirstPoint(points[i]);
            curve.SetSecondPoint(points[i + 1]);
            curve.SetThirdPoint(points[i + 2]);
            curve.SetFourthPoint(points[i + 3]);
            ElementList4 curveFigure = new ElementList4();
            curveFigure.Add(curve);
            path.Add3(curveFigure);
            i = i + 3;
        }
        return path;
    }


    public void AddPolyline(PointF[] control)
    {
        Polyline evenOdd = new Polyline(control);
        this.Add3(evenOdd);
    }

    /// <summary>
    /// Uses the same grouping of four points in steps of three as CreateSegmentsPath, but adds to
    /// an existing path and leaves StartPoint unchanged.
    /// </summary>
    public static void AppendBeziers(ref PathFigure2 path, PointF[] control)
    {
        if (control.Length < 4)
            return;
        int count = control.Length;
        for (int i = 0; i < count - 3; )
        {
            QuadPoints curve = default(QuadPoints);
            curve.SetFirstPoint(control[i]);
            curve.SetSecondPoint(control[i + 1]);
            curve.SetThirdPoint(control[i + 2]);
            curve.SetFourthPoint(control[i + 3]);

            ElementList4 curveFigure = new ElementList4();
            curveFigure.Add(curve);

            path.Add3(curveFigure);
            i = i + 3;
        }
    }


    public void AddLine(PointF start, PointF end)
    {
        Polyline evenOdd = new Polyline();
        evenOdd.Points.Add(start);
        evenOdd.Points.Add(end);
        this.Add3(evenOdd);
    }

    public void AddRectangle(RectangleF rect)
    {
        Polyline evenOdd = new Polyline();
        evenOdd.Points.Add(new PointF(rect.Left, rect.Top));
        evenOdd.Points.Add(new PointF(rect.Right, rect.Top));
        evenOdd.Points.Add(new PointF(rect.Right, rect.Bottom));
        evenOdd.Points.Add(new PointF(rect.Left, rect.Bottom));
        this.Add3(evenOdd);
    }

    /// <summary>
    /// Adds bare BezierSegment children rather than ElementList4 wrappers; fewer than four points
    /// adds nothing.
    /// </summary>
    public void AddCurves(PointF[] points)
    {
        int count, i;
        count = points.Length;
        for (i = 0; i < count - 3; )
        {
            this.Add3(new BezierSegment(points[i], points[i + 1], points[i + 2], points[i + 3]));
            i = i + 3;
        }
    }
    /// <summary>
    /// The arc is first split into cubic curves, and each curve is added in order as its own
    /// segment.
    /// </summary>
    public void AddSegments(EllipseArc pen)
    {
        foreach (CubicBezier element in pen.ToBezierCurves())
        {
            BezierSegment bezier = new BezierSegment(element);
            this.Add3(bezier);
        }
    }
    /// <summary>
    /// Changes every child in place and throws InvalidCastException for any child that is not a
    /// TransformableElement; StartPoint is not transformed.
    /// </summary>
    public void WriteSegments(TransformMatrix Matrix)
    {
        for (int i = 0; i < GetCount(); i++)
        {
            TransformableElement geometry = (TransformableElement)this.GetItem(i);
            geometry.ApplyTransform(Matrix);
        }
    }

    /// <summary>
    /// Gives a deep copy: every child must be a CloneableElement, and each one is cloned, so
    /// editing the copy leaves the source unchanged.
    /// </summary>
    public PathFigure2 Clone5()
    {
        PathFigure2 clone = new PathFigure2();
        clone.isClosed = this.isClosed;
        clone.startPoint = this.startPoint;
        for (int i = 0; i < this.GetCount(); i++)
        {
            CloneableElement figure = (CloneableElement)this.GetItem(i);
            clone.Add3(figure.Clone());
        }
        return clone;
    }
}
