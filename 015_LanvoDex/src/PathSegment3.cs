/*
 * Builds a path piece from points, lines, rectangles, Bézier runs or arc curves, and keeps a
 * closed flag and a start point beside its child items. The factory methods create a segment, set
 * those two values and pass each built child to the inherited hvf. The Append* helpers add to an
 * existing segment and leave its flag and start point unchanged. Visit and Clone walk the children
 * and require them to be IVisitable and IOrigin respectively.
 */
using System.Drawing;

internal class PathSegment3 : ElementBase
{
    private bool isClosed;
    private PointF startPoint;

    public bool IsClosed
    {
        get { return this.isClosed; }
        set { this.isClosed = value; }
    }

    public PointF StartPoint
    {
        get { return this.startPoint; }
        set { this.startPoint = value; }
    }

    public PathSegment3()
    {
    }

    public PathSegment3(PointF startPoint)
    {
        this.startPoint = startPoint;
    }

    public override void Accept(ElementVisitor2 visitor)
    {
        // The two visitor calls bracket base.hvd, so the first always precedes it and the second
        // follows it.
        visitor.__n6f4b6612125fb3a0daecd279(this);
        base.hvd(visitor);
        visitor.__n785f3ec7eb32f30b90cd0fcf(this);
    }

    public static PathSegment3 CreateClosed(PointF[] points, bool closed)
    {
        PathSegment3 segment = new PathSegment3();
        segment.IsClosed = closed;
        // points[0] is read without a check, so an empty array throws IndexOutOfRangeException.
        segment.StartPoint = points[0];
        segment.AddPolyline(points);
        return segment;
    }

    public static PathSegment3 CreateOpen(PointF[] points, bool closed)
    {
        PathSegment3 segment = new PathSegment3();
        segment.IsClosed = closed;
        // Fewer than two points returns a segment with no children, the requested flag, and
        // StartPoint at its default.
        if (points.Length < 2)
        {
            return segment;
        }
        segment.StartPoint = points[0];
        AppendSegments(ref segment, points);
        return segment;
    }

    public static void AppendSegments(ref PathSegment3 segment, PointF[] points)
    {
        // Arrays with fewer than two points add nothing; the ref segment is never reassigned.
        if (points.Length >= 2)
        {
            segment.AddPolyline(points);
        }
    }

    public static PathSegment3 FromLine(PointF start, PointF end)
    {
        PathSegment3 segment = new PathSegment3();
        segment.StartPoint = start;
        segment.AddLine(start, end);
        return segment;
    }

    public static PathSegment3 FromRectangle(RectangleF rectangle)
    {
        PathSegment3 segment = new PathSegment3();
        segment.IsClosed = true;
        segment.StartPoint = rectangle.Location;
        segment.AddRectangle(rectangle);
        return segment;
    }

    public static PathSegment3 FromPolyline(PointF[] points)
    {
        // The points are used as Bézier control points in groups of four, and StartPoint stays at
        // its default (0, 0).
        PathSegment3 segment = new PathSegment3();
        segment.IsClosed = false;
        segment.AddBezierSegments(points);
        return segment;
    }

    public static PathSegment3 FromBeziers(PointF[] points)
    {
        PathSegment3 segment = new PathSegment3();
        segment.IsClosed = false;
        if (points.Length < 4)
        {
            return segment;
        }
        segment.StartPoint = points[0];
        int count = points.Length;
        // Consecutive curves share an end point. With 7 points, index 0 uses points 0–3 and index
        // 3 uses points 3–6. With 5 or 6 points only the first curve is built, and the extra
        // points are ignored.
        for (int index = 0; index < (count - 3); index += 3)
        {
            BezierCurve curve = new BezierCurve();
            curve.agnf(points[index]);
            curve.agng(points[index + 1]);
            curve.agnh(points[index + 2]);
            curve.agni(points[index + 3]);
            // Each curve goes into its own ItemCollection3 before it is passed to hvf.
            ItemCollection3 items = new ItemCollection3();
            items.AddItem(curve);
            segment.hvf(items);
        }
        return segment;
    }

    public void AddPolyline(PointF[] points)
    {
        PointSequence sequence = new PointSequence(points);
        this.hvf(sequence);
    }

    public static void AppendBeziers(ref PathSegment3 segment, PointF[] points)
    {
        // Uses the same stepping as FromBeziers but leaves StartPoint and IsClosed unchanged;
        // fewer than four points adds nothing.
        if (points.Length < 4)
        {
            return;
        }
        int count = points.Length;
        for (int index = 0; index < (count - 3); index += 3)
        {
            BezierCurve curve = new BezierCurve();
            curve.agnf(points[index]);
            curve.agng(points[index + 1]);
            curve.agnh(points[index + 2]);
            curve.agni(points[index + 3]);
            ItemCollection3 items = new ItemCollection3();
            items.AddItem(curve);
            segment.hvf(items);
        }
    }

    public void AddLine(PointF start, PointF end)
    {
        PointSequence sequence = new PointSequence();
        sequence.aaao().Add(start);
        sequence.aaao().Add(end);
        this.hvf(sequence);
    }

    public void AddRectangle(RectangleF rectangle)
    {
        // The corners go in the order top-left, top-right, bottom-right, bottom-left, and the
        // first corner is not repeated; FromRectangle sets IsClosed alongside.
        PointSequence sequence = new PointSequence();
        sequence.aaao().Add(new PointF(rectangle.Left, rectangle.Top));
        sequence.aaao().Add(new PointF(rectangle.Right, rectangle.Top));
        sequence.aaao().Add(new PointF(rectangle.Right, rectangle.Bottom));
        sequence.aaao().Add(new PointF(rectangle.Left, rectangle.Bottom));
        this.hvf(sequence);
    }

    public void AddBezierSegments(PointF[] points)
    {
        int count = points.Length;
        // Uses the same stepping as FromBeziers, but each curve becomes a BezierSegment passed
        // straight to hvf, with no wrapping collection.
        for (int index = 0; index < (count - 3); index += 3)
        {
            this.hvf(new BezierSegment(points[index], points[index + 1], points[index + 2], points[index + 3]));
        }
    }

    public void WriteSegments(ArcGeometry2 arc)
    {
        // Each element returned by aimg becomes its own BezierSegment, added in array order.
        BezierSegment2[] beziers = arc.aimg();
        for (int index = 0; index < beziers.Length; index++)
        {
            BezierSegment segment = new BezierSegment(beziers[index]);
            this.hvf(segment);
        }
    }

    public void Visit(TransformMatrix matrix)
    {
        for (int index = 0; index < this.hve(); index++)
        {
            // A child that is not IVisitable throws InvalidCastException here.
            IVisitable item = (IVisitable) this[index];
            item.__n5feceb66ffc86f38d952786c(matrix);
        }
    }

    public PathSegment3 Clone()
    {
        PathSegment3 copy = new PathSegment3();
        // The flag and start point are copied field by field; each child comes from that item's
        // IOrigin method, so the copy holds whatever those calls return.
        copy.isClosed = this.isClosed;
        copy.startPoint = this.startPoint;
        for (int index = 0; index < this.hve(); index++)
        {
            IOrigin item = (IOrigin) this[index];
            copy.hvf(item.__n5feceb66ffc86f38d952786c());
        }
        return copy;
    }
}
