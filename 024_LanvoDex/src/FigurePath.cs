internal partial class FigurePath : AnnotationStyle {
    public bool IsClosed {
        get { return ntz; }
        set { ntz = value; }
    }
    public System.Drawing.PointF StartPoint {
        get { return nua; }
        set { nua = value; }
    }
    public FigurePath() { }
    public FigurePath(System.Drawing.PointF startPoint) {
        nua = startPoint;
    }
    /// <summary>
    /// Calls the visitor with this figure, lets the base visit the children, then calls the visitor
    /// again, so the child visits are bracketed.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.ihm(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);
    }
    /// <summary>
    /// The whole array becomes one PathElement; an empty array makes points[0] throw, unlike
    /// CreateFromPointsChecked.
    /// </summary>
    public static FigurePath CreateFromPoints(System.Drawing.PointF[] points, bool closed) {
        FigurePath result = new FigurePath();
        result.IsClosed = closed;
        result.StartPoint = points[0];
        result.AddCurves(points);
        return result;
    }
    /// <summary>
    /// With fewer than two points it returns a figure with no elements and the default StartPoint.
    /// </summary>
    public static FigurePath CreateFromPointsChecked(System.Drawing.PointF[] points, bool closed) {
        FigurePath result = new FigurePath();
        result.IsClosed = closed;
        if (points.Length < 2) {
            return result;
        }
        result.StartPoint = points[0];
        // AppendPoints repeats the length check, so it can also extend an existing figure on its
        // own.
        AppendPoints(ref result, points);
        return result;
    }
    public static void AppendPoints(ref FigurePath path, System.Drawing.PointF[] points) {
        if (points.Length < 2) {
            return;
        }
        path.AddCurves(points);
    }
    /// <summary>
    /// IsClosed stays at its default of false.
    /// </summary>
    public static FigurePath CreateLine(System.Drawing.PointF start, System.Drawing.PointF end) {
        FigurePath result = new FigurePath();
        result.StartPoint = start;
        result.AddLine(start, end);
        return result;
    }
    public static FigurePath CreateRectangle(System.Drawing.RectangleF rect) {
        FigurePath result = new FigurePath();
        result.IsClosed = true;
        result.StartPoint = rect.Location;
        result.AddRectangle(rect);
        return result;
    }
    /// <summary>
    /// Unlike the other factories this leaves StartPoint unset, and the points are grouped into
    /// cubic segments by AddPolyline.
    /// </summary>
    public static FigurePath CreatePolyline(System.Drawing.PointF[] points) {
        FigurePath result = new FigurePath();
        result.IsClosed = false;
        result.AddPolyline(points);
        return result;
    }
    /// <summary>
    /// Each curve takes four points and the next curve starts on the last of them, so a full array
    /// has 3n+1 points; for example, 7 points give curves 0-3 and 3-6, while 6 points give only 0-3
    /// and ignore points 4 and 5.
    /// </summary>
    public static FigurePath CreateBezierPath(System.Drawing.PointF[] points) {
        FigurePath result = new FigurePath();
        result.IsClosed = false;
        if (points.Length < 4) {
            return result;
        }
        result.StartPoint = points[0];
        int num = points.Length;
        for (int i = 0; i < num - 3; i += 3) {
            BezierPoint bezier = new BezierPoint();
            bezier.akbx(points[i]);
            bezier.akby(points[i + 1]);
            bezier.akbz(points[i + 2]);
            bezier.akca(points[i + 3]);
            // Each curve is wrapped in its own NodeList before it is added to the figure.
            NodeList item = new NodeList();
            item.AddItem(bezier);
            result.iho(item);
        }
        return result;
    }
    public void AddCurves(System.Drawing.PointF[] points) {
        PathElement item = new PathElement(points);
        iho(item);
    }
    /// <summary>
    /// Groups points the same way as CreateBezierPath, but appends them to an existing figure and
    /// leaves StartPoint unchanged.
    /// </summary>
    public static void AppendBezierCurves(ref FigurePath path, System.Drawing.PointF[] points) {
        if (points.Length < 4) {
            return;
        }
        int num = points.Length;
        for (int i = 0; i < num - 3; i += 3) {
            BezierPoint bezier = new BezierPoint();
            bezier.akbx(points[i]);
            bezier.akby(points[i + 1]);
            bezier.akbz(points[i + 2]);
            bezier.akca(points[i + 3]);
            NodeList item = new NodeList();
            item.AddItem(bezier);
            path.iho(item);
        }
    }
    public void AddLine(System.Drawing.PointF start, System.Drawing.PointF end) {
        PathElement item = new PathElement();
        item.acti().Add(start);
        item.acti().Add(end);
        iho(item);
    }
    public void AddRectangle(System.Drawing.RectangleF rect) {
        PathElement item = new PathElement();
        // Corners go left-top, right-top, right-bottom, left-bottom, so consecutive points trace
        // the outline.
        item.acti().Add(new System.Drawing.PointF(rect.Left, rect.Top));
        item.acti().Add(new System.Drawing.PointF(rect.Right, rect.Top));
        item.acti().Add(new System.Drawing.PointF(rect.Right, rect.Bottom));
        item.acti().Add(new System.Drawing.PointF(rect.Left, rect.Bottom));
        iho(item);
    }
    /// <summary>
    /// Uses the same 3n+1 grouping, so fewer than four points add nothing, and 4 points give one
    /// segment from points 0 to 3.
    /// </summary>
    public void AddPolyline(System.Drawing.PointF[] points) {
        int num = points.Length;
        for (int i = 0; i < num - 3; i += 3) {
            iho(new BezierSegment(points[i], points[i + 1], points[i + 2], points[i + 3]));
        }
    }
    /// <summary>
    /// Adds one BezierSegment for each CurveData from the arc, in the arc's order.
    /// </summary>
    public void AddSegments(ArcSegment arc) {
        CurveData[] curves = arc.amja();
        for (int i = 0; i < curves.Length; i++) {
            CurveData curve = curves[i];
            BezierSegment item = new BezierSegment(curve);
            iho(item);
        }
    }
    /// <summary>
    /// Passes the matrix to every element; each element must be a ContentElement, or the cast
    /// throws.
    /// </summary>
    public void VisitSegments(TransformMatrix matrix) {
        for (int i = 0; i < ihn(); i++) {
            ContentElement element = (ContentElement) ihm(i);
            element.__n5feceb66ffc86f38d952786c(matrix);
        }
    }
    /// <summary>
    /// Copies the closed flag and start point, then adds the result of each element's copy call;
    /// every element must be a CloneableElement.
    /// </summary>
    public FigurePath Clone() {
        FigurePath result = new FigurePath();
        result.ntz = ntz;
        result.nua = nua;
        for (int i = 0; i < ihn(); i++) {
            CloneableElement element = (CloneableElement) ihm(i);
            result.iho(element.__n5feceb66ffc86f38d952786c());
        }
        return result;
    }
}
