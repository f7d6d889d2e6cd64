/*
 * Builds vector paths as trees of child elements. Static factories and Add methods turn point
 * arrays, lines, rectangles and Bezier data into point-list, quad or shape children, while
 * IsClosed and StartPoint hold path-level state beside them. Accept walks the tree for a
 * dispatcher, AcceptVisitor pushes a matrix into every child, and Clone rebuilds the whole tree.
 * Bezier input is read as overlapping runs of four points, where each segment's last point is the
 * next segment's first.
 */
using System.Drawing;

internal partial class PathBuilder4 : PathElementGroup 
{
    private bool isClosed;

    private System.Drawing.PointF startPoint;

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

    public System.Drawing.PointF StartPoint 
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

    public PathBuilder4() 
    {
    }

    public PathBuilder4(System.Drawing.PointF start) 
    {
        startPoint = start;
    }

    /// <summary>
    /// Visit runs before the children are walked and Process runs after, so a dispatcher sees the
    /// path both before and after its contents.
    /// </summary>
    public override void Accept(Dispatcher dispatcher) 
    {
        dispatcher.Visit(this);
        base.AcceptChildren(dispatcher);
        dispatcher.Process(this);
    }

    /// <summary>
    /// The array must have at least one element, since points[0] is read for StartPoint. The whole
    /// array becomes a single polyline child.
    /// </summary>
    public static PathBuilder4 FromPoints(System.Drawing.PointF[] points, bool closed) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.IsClosed = closed;
        path.StartPoint = points[0];
        path.AddPolyline(points);
        return path;
    }

    /// <summary>
    /// With fewer than two points the returned path has IsClosed set but no children, and
    /// StartPoint keeps its default.
    /// </summary>
    public static PathBuilder4 FromPointsChecked(System.Drawing.PointF[] points, bool closed) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.IsClosed = closed;
        if (points.Length < 2) 
        {
            return path;
        }
        path.StartPoint = points[0];
        AppendPoints(ref path, points);
        return path;
    }

    /// <summary>
    /// Arrays of fewer than two points are ignored, so a single-point polyline is never appended
    /// here.
    /// </summary>
    public static void AppendPoints(ref PathBuilder4 path, System.Drawing.PointF[] points) 
    {
        if (points.Length < 2) 
        {
            return;
        }
        path.AddPolyline(points);
    }

    public static PathBuilder4 FromLine(System.Drawing.PointF start, System.Drawing.PointF end) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.StartPoint = start;
        path.AddLine(start, end);
        return path;
    }

    /// <summary>
    /// The four corners go into one point-list child in the order top-left, top-right,
    /// bottom-right, bottom-left. The first corner is not repeated; IsClosed marks the shape as
    /// closed.
    /// </summary>
    public static PathBuilder4 FromRectangle(System.Drawing.RectangleF rect) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.IsClosed = true;
        path.StartPoint = rect.Location;
        path.AddRectangle(rect);
        return path;
    }

    /// <summary>
    /// Unlike the other factories, this one leaves StartPoint at its default.
    /// </summary>
    public static PathBuilder4 FromOpenPoints(System.Drawing.PointF[] points) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.IsClosed = false;
        path.AddBeziers(points);
        return path;
    }

    /// <summary>
    /// Each pass takes points index..index+3 and then steps by 3. For example, 7 points give
    /// segments 0-3 and 3-6, while 5 points give one segment and the last point is dropped. Each
    /// quad is wrapped in its own ObjectList child, and fewer than four points yield an empty open
    /// path.
    /// </summary>
    public static PathBuilder4 FromBezierPoints(System.Drawing.PointF[] points) 
    {
        PathBuilder4 path = new PathBuilder4();
        path.IsClosed = false;
        if (points.Length >= 4) 
        {
            path.StartPoint = points[0];
            int count = points.Length;
            int index = 0;
            while (true)
            {
                if (index >= count - 3)
                {
                    break;
                }
                PointQuad quad = new PointQuad();
                quad.TopLeft = points[index];
                quad.TopRight = points[index + 1];
                quad.BottomLeft = points[index + 2];
                quad.BottomRight = points[index + 3];
                ObjectList list = new ObjectList();
                list.Add(quad);
                path.AddChild(list);
                index += 3;
            }
        }
        return path;
    }

    public void AddPolyline(System.Drawing.PointF[] points) 
    {
        PointListElement element = new PointListElement(points);
        AddChild(element);
    }

    /// <summary>
    /// Uses the same segment walk as FromBezierPoints, but adds to an existing path without
    /// touching IsClosed or StartPoint.
    /// </summary>
    public static void AppendBezierPoints(ref PathBuilder4 path, System.Drawing.PointF[] points) 
    {
        if (points.Length >= 4) 
        {
            int count = points.Length;
            int index = 0;
            while (true)
            {
                if (index >= count - 3)
                {
                    break;
                }
                PointQuad quad = new PointQuad();
                quad.TopLeft = points[index];
                quad.TopRight = points[index + 1];
                quad.BottomLeft = points[index + 2];
                quad.BottomRight = points[index + 3];
                ObjectList list = new ObjectList();
                list.Add(quad);
                path.AddChild(list);
                index += 3;
            }
        }
    }

    /// <summary>
    /// Produces a two-point point-list child, so several calls make separate children rather than
    /// one joined polyline.
    /// </summary>
    public void AddLine(System.Drawing.PointF start, System.Drawing.PointF end) 
    {
        PointListElement element = new PointListElement();
        element.Points.Add(start);
        element.Points.Add(end);
        AddChild(element);
    }

    public void AddRectangle(System.Drawing.RectangleF rect) 
    {
        PointListElement element = new PointListElement();
        element.Points.Add(new System.Drawing.PointF(rect.Left, rect.Top));
        element.Points.Add(new System.Drawing.PointF(rect.Right, rect.Top));
        element.Points.Add(new System.Drawing.PointF(rect.Right, rect.Bottom));
        element.Points.Add(new System.Drawing.PointF(rect.Left, rect.Bottom));
        AddChild(element);
    }

    /// <summary>
    /// No length check is needed here: for fewer than four points, count - 3 is at most 0, so the
    /// loop exits at once. Each segment becomes a QuadrilateralShape child.
    /// </summary>
    public void AddBeziers(System.Drawing.PointF[] points) 
    {
        int count = points.Length;
        int index = 0;
        while (true)
        {
            if (index >= count - 3)
            {
                break;
            }
            AddChild(new QuadrilateralShape(points[index], points[index + 1], points[index + 2], points[index + 3]));
            index += 3;
        }
    }

    /// <summary>
    /// Each cubic segment from the builder becomes one QuadrilateralShape child, kept in the
    /// builder's order.
    /// </summary>
    public void AddElements(ArcBezierBuilder builder) 
    {
        CubicBezier3[] segments = builder.BuildBezierSegments();
        CubicBezier3[] array = segments;
        for (int i = 0; i < array.Length; i++)
        {
            CubicBezier3 segment = array[i];
            QuadrilateralShape shape = new QuadrilateralShape(segment);
            AddChild(shape);
        }
    }

    /// <summary>
    /// Every child must be a ContentElement, or the cast throws. Only the children are transformed;
    /// StartPoint is left as it was.
    /// </summary>
    public void AcceptVisitor(TransformMatrix matrix) 
    {
        for (int i = 0; i < ChildCount(); i++)
        {
            ContentElement element = (ContentElement) GetChild(i);
            element.ApplyTransform(matrix);
        }
    }

    /// <summary>
    /// Children are copied one by one through their own Clone, so the copy keeps the same child
    /// order.
    /// </summary>
    public PathBuilder4 Clone() 
    {
        PathBuilder4 copy = new PathBuilder4();
        copy.isClosed = isClosed;
        copy.startPoint = startPoint;
        for (int i = 0; i < ChildCount(); i++)
        {
            PathElement2 source = GetChild(i);
            copy.AddChild(source.Clone());
        }
        return copy;
    }
}
