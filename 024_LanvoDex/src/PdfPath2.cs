/*
 * Builds vector paths as containers of child segments, with a closed flag and an origin point. The
 * static factories create an empty path, set the flag and origin, and then call the instance Add
 * methods. Each Add method wraps points in a PointPath, BezierSegment or BezierPointList child and
 * hands it to Add3 from ContainerNode2. Apply and Clone6 walk those children by index. Accept
 * calls the visitor's Visit before the base traversal and its Leave after it.
 */
using System.Drawing;

internal class PdfPath2 : ContainerNode2
{
    private bool closed;
    private PointF origin;

    public bool IsClosed()
    {
        return closed;
    }

    public void SetClosed(bool value)
    {
        closed = value;
    }

    public PointF Origin()
    {
        return origin;
    }

    public void SetOrigin(PointF value)
    {
        origin = value;
    }

    public PdfPath2()
    {
    }

    public PdfPath2(PointF start)
    {
        origin = start;
    }

    /// <summary>
    /// The Visit and Leave calls bracket the base Accept, so the visitor sees this path before and
    /// after whatever the base does with its children.
    /// </summary>
    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
        base.Accept(visitor);
        visitor.Leave(this);
    }

    /// <summary>
    /// The caller must pass at least one point, because points[0] is read without a length check;
    /// an empty array throws IndexOutOfRangeException.
    /// </summary>
    public static PdfPath2 CreatePath(PointF[] points, bool isClosed)
    {
        PdfPath2 result = new PdfPath2();
        result.SetClosed(isClosed);
        result.SetOrigin(points[0]);
        result.AddPolyline(points);
        return result;
    }

    public static PdfPath2 CreateBezier(PointF[] points, bool isClosed)
    {
        PdfPath2 path = new PdfPath2();
        path.SetClosed(isClosed);
        // With fewer than two points the result has no children and a default origin, but the
        // closed flag is still applied.
        if (points.Length < 2)
        {
            return path;
        }
        path.SetOrigin(points[0]);
        // All points, including the origin, go into a single polyline child.
        AppendPoints(ref path, points);
        return path;
    }

    /// <summary>
    /// Arrays shorter than two points are ignored. The path reference itself is never reassigned
    /// here.
    /// </summary>
    public static void AppendPoints(ref PdfPath2 path, PointF[] points)
    {
        if (points.Length < 2)
        {
            return;
        }
        path.AddPolyline(points);
    }

    public static PdfPath2 CreateLine(PointF start, PointF end)
    {
        PdfPath2 path = new PdfPath2();
        path.SetOrigin(start);
        path.AddLine(start, end);
        return path;
    }

    /// <summary>
    /// The closed flag is set and only four corners are stored, so the edge back to the top-left
    /// corner depends on that flag rather than on a fifth point.
    /// </summary>
    public static PdfPath2 CreateRectangle(RectangleF rectangle)
    {
        PdfPath2 path = new PdfPath2();
        path.SetClosed(true);
        path.SetOrigin(rectangle.Location);
        path.AddRectangle(rectangle);
        return path;
    }

    /// <summary>
    /// The origin is not set and stays at its default. Fewer than four points give an empty path,
    /// because the loop in AddBeziers never runs.
    /// </summary>
    public static PdfPath2 CreateCurve(PointF[] points)
    {
        PdfPath2 path = new PdfPath2();
        path.SetClosed(false);
        path.AddBeziers(points);
        return path;
    }

    public static PdfPath2 CreateFromCurves(PointF[] points)
    {
        PdfPath2 path = new PdfPath2();
        path.SetClosed(false);

        // Fewer than four points cannot form even one cubic, so the path is returned empty with a
        // default origin.
        if (points.Length < 4)
        {
            return path;
        }
        path.SetOrigin(points[0]);
        int count = points.Length;
        int index = 0;
        // Each step uses four points and then advances by three, so each segment's end point is
        // the next segment's start. With 7 points, segments use indices 0–3 and 3–6, and the loop
        // stops at 6. With 8 points, index 7 is dropped.
        while (index < count - 3)
        {
            BezierPoint bezier = default(BezierPoint);
            bezier.SetStartPoint(points[index]);
            bezier.SetControlPoint1(points[index + 1]);
            bezier.SetControlPoint2(points[index + 2]);
            bezier.SetEndPoint(points[index + 3]);
            // Each BezierPointList wraps exactly one BezierPoint, so every cubic becomes its own
            // child.
            BezierPointList segment = new BezierPointList();
            segment.Add(bezier);
            path.Add3(segment);
            index += 3;
        }
        return path;
    }

    public void AddPolyline(PointF[] points)
    {
        PointPath polyline = new PointPath(points);
        Add3(polyline);
    }

    /// <summary>
    /// The points are split the same way as in CreateFromCurves, but the segments are appended to
    /// an existing path and its origin and closed flag are left unchanged.
    /// </summary>
    public static void AppendBeziers(ref PdfPath2 path, PointF[] points)
    {
        if (points.Length < 4)
        {
            return;
        }

        int count = points.Length;
        int index = 0;
        while (index < count - 3)
        {
            BezierPoint bezier = default(BezierPoint);
            bezier.SetStartPoint(points[index]);
            bezier.SetControlPoint1(points[index + 1]);
            bezier.SetControlPoint2(points[index + 2]);
            bezier.SetEndPoint(points[index + 3]);
            BezierPointList segment = new BezierPointList();
            segment.Add(bezier);
            path.Add3(segment);
            index += 3;
        }
    }

    public void AddLine(PointF start, PointF end)
    {
        PointPath line = new PointPath();
        line.Points.Add(start);
        line.Points.Add(end);
        Add3(line);
    }

    /// <summary>
    /// Corners are added top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    public void AddRectangle(RectangleF rectangle)
    {
        PointPath outline = new PointPath();
        outline.Points.Add(new PointF(rectangle.Left, rectangle.Top));
        outline.Points.Add(new PointF(rectangle.Right, rectangle.Top));
        outline.Points.Add(new PointF(rectangle.Right, rectangle.Bottom));
        outline.Points.Add(new PointF(rectangle.Left, rectangle.Bottom));
        Add3(outline);
    }

    /// <summary>
    /// These children are BezierSegment objects rather than the BezierPointList children built by
    /// the static Bezier factories.
    /// </summary>
    public void AddBeziers(PointF[] points)
    {
        int count = points.Length;
        int i = 0;
        while (i < count - 3)
        {
            Add3(new BezierSegment(points[i], points[i + 1], points[i + 2], points[i + 3]));
            i += 3;
        }
    }

    /// <summary>
    /// One BezierSegment child is added for each cubic the builder returns, in array order.
    /// </summary>
    public void AddSegments(ArcBezierBuilder builder)
    {
        CubicBezier3[] array = builder.BuildBezierSegments();
        foreach (CubicBezier3 source in array)
        {
            BezierSegment segment = new BezierSegment(source.Start, source.Control1, source.Control2, source.End);
            Add3(segment);
        }
    }

    public void Apply(TransformMatrix matrix)
    {
        for (int i = 0; i < Count(); i++)
        {
            // Every child must implement IEventSink; any other child makes the cast throw
            // InvalidCastException.
            IEventSink sink = (IEventSink) GetItem(i);
            sink.Transform(matrix);
        }
    }

    /// <summary>
    /// Copies the flag and the origin, then adds whatever each child's Clone returns, keeping the
    /// children in their original order.
    /// </summary>
    public PdfPath2 Clone6()
    {
        PdfPath2 path = new PdfPath2();
        path.closed = closed;
        path.origin = origin;
        for (int i = 0; i < Count(); i++)
        {
            TreeNode item = GetItem(i);
            path.Add3(item.Clone());
        }
        return path;
    }
}
