/// <summary>
/// Builds a System.Drawing GraphicsPath from path elements. CreatePath makes the path with the fill
/// mode from builder.iwe(), and the other overrides append figures, lines, Bezier curves and arcs
/// to that path. CreatePath therefore has to run before any of them.
/// </summary>
internal class GraphicsPathBuilder : GraphicsBuilderBase {
    private System.Drawing.Drawing2D.GraphicsPath path;

    public System.Drawing.Drawing2D.GraphicsPath Path {
        get {
            return path;
        }
    }

    public override void CreatePath(ChartBuilder builder) {
        path = new System.Drawing.Drawing2D.GraphicsPath(builder.iwe());
    }

    public override void BeginFigure(BezierElement element) {
        path.StartFigure();
    }

    public override void EndFigure(BezierElement element) {
        // The figure is closed only when nyw() is true; otherwise it stays open.
        if (element.nyw()) {
            path.CloseFigure();
        }
    }

    public override void AddLinePath(RectanglePath linePath) {
        BezierElement element = linePath.ivp() as BezierElement;
        System.Collections.ArrayList points = linePath.abiq();
        if (element != null) {
            element.nyx();
            if (points != null) {
                if (points.Count > 0) {
                    System.Drawing.PointF start = element.nyx();
                    // When the points do not start at the element's nyx() point and ikl is set,
                    // that point is put first so the line joins it.
                    if (!start.Equals(points[0])) {
                        if (ikl != null) {
                            points.Insert(0, element.nyx());
                        }
                    }
                }
            }
        }

        System.Drawing.PointF[] lines = points.ToArray(typeof (System.Drawing.PointF)) as System.Drawing.PointF[];
        path.AddLines(lines);
    }

    public override void AddBezierSegments(BezierSource source) {
        foreach (QuadPoints points in source.acoq()) {
            // AddBezier takes a start point, two control points and an end point, so TopLeft,
            // TopRight, BottomLeft and BottomRight fill those roles in that order.
            path.AddBezier(points.TopLeft, points.TopRight, points.BottomLeft, points.BottomRight);
        }
    }

    public override void AddArcSegment(ArcSegment arc) {
        path.AddArc(arc.tmp().X, arc.tmp().Y, arc.tmq().Width, arc.tmq().Height, arc.tmr(), arc.tms());
    }

    public override void AddBezierSegment(CurveSegment2 curve) {
        path.AddBezier(curve.amhc().aoxw(), curve.amhc().aoxx(), curve.amhc().aoxy(), curve.amhc().aoya());
    }
}
