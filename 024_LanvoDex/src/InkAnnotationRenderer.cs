internal partial class InkAnnotationRenderer : AnnotationRendererBase {
    /// <summary>
    /// Holds the same annotation given to the base constructor, cast once to InkAnnotation. The
    /// cast throws InvalidCastException for any other annotation type.
    /// </summary>
    private readonly InkAnnotation inkAnnotation;
    public InkAnnotationRenderer(Annotation annotation) : base(annotation) {
        inkAnnotation = (InkAnnotation)annotation;
    }
    /// <summary>
    /// Renders the plane first. For each series it then maps the values to points and adds the
    /// curve, optional markers and segments. Overlays and connector lines come only after every
    /// series.
    /// </summary>
    internal override void Render(RenderContext2 context, ChartPlaneContext planeContext) {
        GetPlaneRenderer().Render(context, planeContext);
        foreach (ChartBounds series in inkAnnotation.GetSeries()) {
            System.Drawing.PointF[] points = context.GetSeriesPoints(series);
            this.DrawSeries(series, points, planeContext);
        }
        // Casting through object lets this compile whatever the declared types are. At run time it
        // throws InvalidCastException unless context is a CartesianPlaneRenderer.
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)(object)context;
        if (inkAnnotation.ShowPrimaryOverlay()) {
            DrawPrimaryOverlay(plane, planeContext);
        }
        if (inkAnnotation.ShowSecondaryOverlay()) {
            DrawSecondaryOverlay(plane, planeContext);
        }
        if (inkAnnotation.GetConnectorLine().IsVisible()) {
            this.DrawConnectorLines(plane, planeContext);
        }
    }
    /// <summary>
    /// Legend entries come from DrawAnnotationStyle, which gives one entry per point when the first
    /// series has point formats. RenderAnnotationWithFlag below always gives one entry per series.
    /// </summary>
    protected override void RenderAnnotation(AppearanceStream stream, ChartPlaneContext planeContext) {
        DrawAnnotationStyle(inkAnnotation, inkAnnotation.ShowMarkers(), stream, planeContext);
    }
    protected override void RenderAnnotationWithFlag(AppearanceStream stream, ChartPlaneContext planeContext) {
        DrawSeriesEntries(inkAnnotation, inkAnnotation.ShowMarkers(), stream, planeContext);
    }
    internal static void DrawAnnotationStyle(Annotation annotation, bool showMarkers, AppearanceStream stream, ChartPlaneContext planeContext) {
        // Only the first series is read, so GetSeries must hold at least one. When it has point
        // formats, point format item i pairs with point name i.
        ChartBounds series = (ChartBounds)annotation.GetSeries()[0];
        if (!series.GetPointFormats().HasItems()) {
            DrawSeriesEntries(annotation, showMarkers, stream, planeContext);
            return;
        }
        string[] names = AnnotationRendererBase.GetPointNames(annotation, series);
        for (int i = 0; i < names.Length; i++) {
            ShapeNode symbol = ShapeFactory2.CreateLegendSymbol(true, showMarkers, series.GetIndex(), series.GetPointFormats().GetItem(i), stream.GetSymbolLeft(), stream.GetSymbolTop(), stream.GetSymbolSize(), planeContext);
            stream.AddEntry(symbol, names[i]);
        }
    }
    internal static void DrawSeriesEntries(Annotation annotation, bool showMarkers, AppearanceStream stream, ChartPlaneContext planeContext) {
        foreach (ChartBounds series in annotation.GetSeries()) {
            ShapeNode symbol = ShapeFactory2.CreateLegendSymbol(true, showMarkers, series.GetIndex(), series.GetFormat(), stream.GetSymbolLeft(), stream.GetSymbolTop(), stream.GetSymbolSize(), planeContext);
            stream.AddEntry(symbol, series.GetName());
        }
    }
    /// <summary>
    /// Draws one line from point i of the first series to point i of the last series, for each
    /// index below the first series' point count.
    /// </summary>
    private void DrawConnectorLines(CartesianPlaneRenderer plane, ChartPlaneContext planeContext) {
        // With zero or one series there is no separate last series to connect to, so nothing is
        // drawn.
        if (inkAnnotation.GetSeries().Count <= 1) {
            return;
        }
        ChartBounds first = (ChartBounds)inkAnnotation.GetSeries()[0];
        ChartBounds last = (ChartBounds)inkAnnotation.GetSeries()[inkAnnotation.GetSeries().Count - 1];
        float width = plane.ComputeScaledRatio(1, inkAnnotation.GetConnectorLine().GetWidth());
        for (int i = 0; i < first.GetPointCount(); i++) {
            ChartLabel startX = first.GetXValues().GetAt(i);
            ChartLabel startY = first.GetYValues().GetAt(i);
            ChartLabel endX = last.GetXValues().GetAt(i);
            ChartLabel endY = last.GetYValues().GetAt(i);
            // A missing value at index i in either series skips only that connector, not the
            // following ones.
            if (startX == null || startY == null || endX == null || endY == null) {
                continue;
            }
            System.Drawing.PointF start = plane.MapPoint(startX.GetValue(), startY.GetValue());
            System.Drawing.PointF end = plane.MapPoint(endX.GetValue(), endY.GetValue());
            LineDrawer.Draw(start, end, width, inkAnnotation.GetConnectorLine(), planeContext);
        }
    }
    private void DrawSeries(ChartBounds series, System.Drawing.PointF[] points, ChartPlaneContext planeContext) {
        bool smooth = inkAnnotation.IsSmoothed() || series.IsSmooth();
        // Passing useSeriesFormat false selects the segmented curve, so each piece can take its
        // own point's line format.
        AddCurve(points, planeContext, series, false, smooth);
        if (inkAnnotation.ShowMarkers()) {
            DrawMarkers(points, planeContext, series);
        }
        CurveSegment[] segments = CurveSegment.CreateSegments(series, inkAnnotation, planeContext, points);
        base.AddSegments(segments);
    }
    internal static void AddCurve(System.Drawing.PointF[] points, ChartPlaneContext planeContext, ChartBounds series, bool useSeriesFormat, bool smooth) {
        ShapeNode curve = CreateCurve(points, planeContext, series, useSeriesFormat, smooth);
        planeContext.GetCanvas().AddChild(curve);
    }
    /// <summary>
    /// useSeriesFormat chooses between two forms. True gives one curve styled by the series format
    /// and series stroke. False gives a node of separate pieces, each styled by a point format and
    /// the segment stroke.
    /// </summary>
    private static ShapeNode CreateCurve(System.Drawing.PointF[] points, ChartPlaneContext planeContext, ChartBounds series, bool useSeriesFormat, bool smooth) {
        if (!useSeriesFormat) {
            return CreateSegmentedCurve(points, planeContext, series, smooth);
        }
        return CreateSingleCurve(points, planeContext, series, smooth);
    }
    private static ShapeNode CreateSegmentedCurve(System.Drawing.PointF[] points, ChartPlaneContext planeContext, ChartBounds series, bool smooth) {
        ShapeNode node = new ShapeNode();
        if (smooth || series.IsSmooth()) {
            AddBezierSegments(series, points, node, planeContext);
        } else {
            AddLineSegments(series, points, node, planeContext);
        }
        return node;
    }
    private static void AddLineSegments(ChartBounds series, System.Drawing.PointF[] points, ShapeNode node, ChartPlaneContext planeContext) {
        // previous starts at points[0], so the first line runs from points[0] to itself and line i
        // ends at points[i], keeping it paired with point format i. An empty array fails on
        // points[0].
        System.Drawing.PointF previous = points[0];
        for (int i = 0; i < points.Length; i++) {
            ChartBuilder line = ChartBuilder.CreateLine(previous, points[i]);
            node.AddChild(line);
            ChartLayoutHelper.AppendEntries(line, series.GetPointFormats().GetItem(i).GetLineFormat(), (StrokeStyle)planeContext.GetDefaultStrokes().GetSegmentStroke(), series.GetIndex());
            previous = points[i];
        }
    }
    private static void AddBezierSegments(ChartBounds series, System.Drawing.PointF[] points, ShapeNode node, ChartPlaneContext planeContext) {
        // For n points the Bezier list holds 3n-2 entries. Each cubic segment takes four of them
        // from a multiple of 3 and shares its end with the next segment's start. For example, 3
        // points give 7 entries, so i runs 0 and 3 and two segments are built.
        System.Drawing.PointF[] bezierPoints = GetBezierPoints(points);
        int pointIndex = 0;
        for (int i = 0; i < bezierPoints.Length - 3; i += 3) {
            ChartBuilder segment = new ChartBuilder();
            node.AddChild(segment);
            // pointIndex is raised before use, so segment k takes the format of point k+1, the
            // point where that segment ends.
            pointIndex++;
            System.Drawing.PointF[] segmentPoints = new System.Drawing.PointF[]{bezierPoints[i], bezierPoints[i + 1], bezierPoints[i + 2], bezierPoints[i + 3]};
            segment.AddChild(BezierElement.Create(segmentPoints));
            ChartLayoutHelper.AppendEntries(segment, series.GetPointFormats().GetItem(pointIndex).GetLineFormat(), (StrokeStyle)planeContext.GetDefaultStrokes().GetSegmentStroke(), series.GetIndex());
        }
    }
    private static ShapeNode CreateSingleCurve(System.Drawing.PointF[] points, ChartPlaneContext planeContext, ChartBounds series, bool smooth) {
        ShapeNode node = new ShapeNode();
        ChartBuilder builder = new ChartBuilder();
        BezierElement curve;
        if (smooth || series.IsSmooth()) {
            // Here the whole 3n-2 point list goes into one Bezier element instead of four-point
            // pieces.
            curve = BezierElement.Create(GetBezierPoints(points));
        } else {
            curve = BezierElement.Create(points, false);
        }
        builder.AddChild(curve);
        ChartLayoutHelper.AppendEntries(builder, series.GetFormat().GetLineFormat(), (StrokeStyle)planeContext.GetDefaultStrokes().GetSeriesStroke(), series.GetIndex());
        node.AddChild(builder);
        return node;
    }
    internal static void DrawMarkers(System.Drawing.PointF[] points, ChartPlaneContext planeContext, ChartBounds series) {
        for (int i = 0; i < points.Length; i++) {
            // Marker i takes its marker format from point format item i.
            PointMarkerDrawer.Draw(points[i], series.GetPointFormats().GetItem(i).GetMarkerFormat(), series.GetIndex(), planeContext);
        }
    }
    private static System.Drawing.PointF[] GetBezierPoints(System.Drawing.PointF[] points) {
        int stringKey = 17;
        // Rejects a null array and any array with fewer than two points, since control points need
        // at least one segment.
        if (points == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (points.Length < 2) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        System.Drawing.PointF[] firstControlPoints = GetFirstControlPoints(points);
        System.Drawing.PointF[] secondControlPoints = GetSecondControlPoints(points, firstControlPoints);
        return InterleavePoints(points, firstControlPoints, secondControlPoints);
    }
    /// <summary>
    /// Returns one first control point per segment. With a single segment it lies a third of the
    /// way from the first point to the second, so (0,0) and (3,6) give (1,2). Otherwise each
    /// coordinate is solved separately from the system built by GetRightHandSide.
    /// </summary>
    private static System.Drawing.PointF[] GetFirstControlPoints(System.Drawing.PointF[] points) {
        int segmentCount = points.Length - 1;
        System.Drawing.PointF[] controlPoints = new System.Drawing.PointF[segmentCount];
        if (segmentCount == 1) {
            controlPoints[0] = new System.Drawing.PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return controlPoints;
        }
        System.Drawing.PointF[] rightHandSide = GetRightHandSide(points);
        float[] xValues = new float[rightHandSide.Length];
        float[] yValues = new float[rightHandSide.Length];
        for (int i = 0; i < rightHandSide.Length; i++) {
            xValues[i] = rightHandSide[i].X;
            yValues[i] = rightHandSide[i].Y;
        }
        float[] x = SolveTridiagonal(xValues);
        float[] y = SolveTridiagonal(yValues);
        for (int i = 0; i < segmentCount; i++) {
            controlPoints[i] = new System.Drawing.PointF(x[i], y[i]);
        }
        return controlPoints;
    }
    private static System.Drawing.PointF[] InterleavePoints(System.Drawing.PointF[] points, System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints) {
        // Lays out P0, first control 0, second control 0, P1 and so on, ending at the last point,
        // for 3n-2 entries. The index+1 check writes no controls after the final point. With 3
        // points, the points land at 0, 3 and 6.
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++) {
            int index = i * 3;
            result[index] = points[i];
            if (index + 1 < result.Length) {
                result[index + 1] = firstControlPoints[i];
                result[index + 2] = secondControlPoints[i];
            }
        }
        return result;
    }
    private static System.Drawing.PointF[] GetRightHandSide(System.Drawing.PointF[] points) {
        // Right side per coordinate: P0 + 2P1 for the first row, 4Pi + 2Pi+1 for inner rows, and
        // (8P(n-1) + Pn)/2 for the last. With two segments the loop is skipped and only the first
        // and last rows are set.
        int segmentCount = points.Length - 1;
        System.Drawing.PointF[] rightHandSide = new System.Drawing.PointF[segmentCount];
        for (int i = 1; i < segmentCount - 1; i++) {
            rightHandSide[i] = new System.Drawing.PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        rightHandSide[0] = new System.Drawing.PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        rightHandSide[segmentCount - 1] = new System.Drawing.PointF((8f * points[segmentCount - 1].X + points[segmentCount].X) / 2f, (8f * points[segmentCount - 1].Y + points[segmentCount].Y) / 2f);
        return rightHandSide;
    }
    /// <summary>
    /// Solves a tridiagonal system with diagonal 2 in the first row, 4 in inner rows and 3.5 in the
    /// last, and 1 off the diagonal. A forward sweep keeps each 1/divisor in temp, then back
    /// substitution runs. For X values 0, 3, 6 the right side is 6 and 15, forward gives 3 and
    /// (15-3)/3 = 4, and back gives 3 - 0.5*4 = 1, so the first controls are 1 and 4.
    /// </summary>
    private static float[] SolveTridiagonal(float[] rightHandSide) {
        int count = rightHandSide.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2f;
        solution[0] = rightHandSide[0] / divisor;
        for (int i = 1; i < count; i++) {
            temp[i] = 1f / divisor;
            divisor = (i < count - 1 ? 4f : 3.5f) - temp[i];
            solution[i] = (rightHandSide[i] - solution[i - 1]) / divisor;
        }
        for (int i = 1; i < count; i++) {
            solution[count - i - 1] -= temp[count - i] * solution[count - i];
        }
        return solution;
    }
}
