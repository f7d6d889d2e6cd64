internal partial class SmoothCurveBuilder : ChartRendererBase2
{
    private readonly DmlLineChart lineChart;
    /// <summary>
    /// The chart passed in must be a DmlLineChart, because the cast in the body throws
    /// InvalidCastException otherwise. The typed reference is kept so the render steps can read
    /// line-chart options without casting again.
    /// </summary>
    public SmoothCurveBuilder(ChartBase chart) : base(chart)
    {
        lineChart = (DmlLineChart)chart;
    }
    /// <summary>
    /// Draws the plot area. After the group layout step, each series is converted to plane points
    /// and drawn with its markers and bar parts. Only then do the optional passes run, each gated
    /// by its own chart flag (utn, utq, utu().naz()), so they follow every series.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(IChartPlane plane, RenderContext context)
    {
        GroupLayout().igj(plane, context);
        foreach (SeriesData series in lineChart.GetSeriesList())
        {
            System.Drawing.PointF[] points = plane.__nef2d127de37b942baad06145(series);
            RenderSeries(series, points, context);
        }
        // The overlay passes need a CartesianChartRenderer, and this cast throws for any other
        // IChartPlane even when none of the flags below is set.
        CartesianChartRenderer renderer = (CartesianChartRenderer)plane;
        if (lineChart.utn())
        {
            __n4e07408562bedb8b60ce05c1(renderer, context);
        }
        if (lineChart.utq())
        {
            RenderLineMarkers(renderer, context);
        }
        if (lineChart.utu().naz())
        {
            DrawHighLowLines(renderer, context);
        }
    }
    /// <summary>
    /// This legend can list one entry per data point when the first series supplies per-point
    /// styles, and falls back to one entry per series otherwise. utr is passed as showMarkers, the
    /// same flag RenderSeries uses to draw markers.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(ChartLegendLayout legend, RenderContext context)
    {
        RenderChildren(lineChart, lineChart.utr(), legend, context);
    }
    /// <summary>
    /// Always lists one legend entry per series.
    /// </summary>
    protected override void RenderSeriesPoints(ChartLegendLayout legend, RenderContext context)
    {
        RenderSeriesEntries(lineChart, lineChart.utr(), legend, context);
    }
    internal static void RenderChildren(ChartBase chart, bool showMarkers,
        ChartLegendLayout legend, RenderContext context)
    {
        // Only the first series decides between per-point and per-series entries, so the list must
        // hold at least one series.
        SeriesData series = (SeriesData)chart.GetSeriesList()[0];
        if (series.abmu().kfr())
        {
            // There is one legend entry per name, and each is styled with the point style
            // kfr(index) at the same position.
            string[] names = ChartRendererBase2.__n5feceb66ffc86f38d952786c(chart, series);
            for (int index = 0; index < names.Length; index++)
            {
                Node2 entry = ShapeFactory.mzx(
                    true,
                    showMarkers, series.abme(), series.abmu().kfr(index),
                    legend.LeftAnchor(), legend.RightAnchor(), legend.CenterAnchor(),
                    context);
                legend.AddEntries(entry, names[index]);
            }
        }
        else
        {
            RenderSeriesEntries(chart, showMarkers, legend, context);
        }
    }
    internal static void RenderSeriesEntries(ChartBase chart, bool showMarkers,
        ChartLegendLayout legend, RenderContext context)
    {
        // Each entry uses the series-level style abmt and is labelled with abmv.
        foreach (SeriesData series in chart.GetSeriesList())
        {
            Node2 entry = ShapeFactory.mzx(
                true,
                showMarkers, series.abme(), series.abmt(),
                legend.LeftAnchor(), legend.RightAnchor(), legend.CenterAnchor(),
                context);
            legend.AddEntries(entry, series.abmv());
        }
    }
    /// <summary>
    /// Joins the first and last series at each point index with a line drawn by spr3851 using the
    /// utu() settings. With fewer than two series nothing is drawn.
    /// </summary>
    private void DrawHighLowLines(CartesianChartRenderer renderer, RenderContext context)
    {
        SeriesData firstSeries;
        SeriesData lastSeries;
        float step;
        if (lineChart.GetSeriesList().Count > 1)
        {
            firstSeries = (SeriesData)lineChart.GetSeriesList()[0];
            lastSeries = (SeriesData)lineChart.GetSeriesList()[lineChart.GetSeriesList().Count - 1];
            // The step is computed once and shared by every line.
            step = renderer.ComputeStep(1, lineChart.utu().naw());
            // The index range comes from the first series' abmn(). Any index where one of the four
            // groups is null is skipped rather than drawn.
            for (int index = 0; index < firstSeries.abmn(); index++)
            {
                ChartPointGroup firstX = firstSeries.abmk().adru(index);
                ChartPointGroup firstY = firstSeries.abml().adru(index);
                ChartPointGroup lastX = lastSeries.abmk().adru(index);
                ChartPointGroup lastY = lastSeries.abml().adru(index);
                if (firstX != null && firstY != null && lastX != null && lastY != null)
                {
                    System.Drawing.PointF start =
                        renderer.ToPoint(
                            firstX.__n5feceb66ffc86f38d952786c(),
                            firstY.__n5feceb66ffc86f38d952786c());
                    System.Drawing.PointF end =
                        renderer.ToPoint(
                            lastX.__n5feceb66ffc86f38d952786c(),
                            lastY.__n5feceb66ffc86f38d952786c());
                    spr3851.__n5feceb66ffc86f38d952786c(
                        start, end,
                        step, lineChart.utu(),
                        context);
                }
            }
        }
    }
    private void RenderSeries(SeriesData series, System.Drawing.PointF[] points, RenderContext context)
    {
        // A chart-level utt flag forces smoothing for every series; otherwise each series' own
        // abmi flag decides.
        bool smoothValue;
        if (lineChart.utt())
        {
            smoothValue = true;
        }
        else
        {
            smoothValue = series.abmi();
        }
        bool smooth = smoothValue;
        // Passing false for singlePath selects the segmented path, where each piece takes its own
        // point style.
        DrawSeriesLine(points, context, series, false, smooth);
        if (lineChart.utr())
        {
            DrawMarkers(points, context, series);
        }
        // Bar parts are built from the same plane points and handed to the base class after the
        // line and the markers.
        BarPart[] parts = BarPart.ablk(series, lineChart, context, points);
        base.__n5feceb66ffc86f38d952786c(parts);
    }
    internal static void DrawSeriesLine(
        System.Drawing.PointF[] points, RenderContext context, SeriesData series,
        bool singlePath, bool smooth)
    {
        context.uuc().ets(BuildSeriesPath(points, context, series, singlePath, smooth));
    }
    private static Node2 BuildSeriesPath(
        System.Drawing.PointF[] points, RenderContext context, SeriesData series,
        bool singlePath, bool smooth)
    {
        // With singlePath set, the series becomes one segment with a series-level style; otherwise
        // each segment gets its own point style.
        if (singlePath)
        {
            return BuildSinglePath(points, context, series, smooth);
        }
        else
        {
            return BuildSegmentedPath(points, context, series, smooth);
        }
    }
    private static Node2 BuildSegmentedPath(
        System.Drawing.PointF[] points, RenderContext context, SeriesData series, bool smooth)
    {
        Node2 path = new Node2();
        // A curve is used when smooth is set or when the series' abmi flag is set. Straight
        // segments are drawn only when both are false.
        if (smooth)
        {
            AddCurveSegments(series, points, path, context);
        }
        else
        {
            if (series.abmi())
            {
                AddCurveSegments(series, points, path, context);
            }
            else
            {
                AddLineSegments(series, points, path, context);
            }
        }
        return path;
    }
    private static void AddLineSegments(SeriesData series,
        System.Drawing.PointF[] points, Node2 path, RenderContext context)
    {
        // Because previous starts at points[0], iteration 0 adds a segment from the first point to
        // itself. This keeps one segment per point, so the segment index matches the kfr(index)
        // style. An empty array throws IndexOutOfRangeException here.
        System.Drawing.PointF previous = points[0];
        for (int index = 0; index < points.Length; index++)
        {
            BitmapData2 segment = BitmapData2.__n7b1a278f5abe8e9da907fc9c(previous, points[index]);
            path.ets(segment);
            // Each segment is styled by the point style of the point it ends at, combined with the
            // context drawing part from ijf.
            AxisMath.wcz(segment,
                series.abmu().kfr(index).oqk(),
                (DrawingPart)context.uud().ijf(),
                series.abme());
            previous = points[index];
        }
    }
    private static void AddCurveSegments(SeriesData series,
        System.Drawing.PointF[] points, Node2 path, RenderContext context)
    {
        int pointIndex = 0;
        // For n points the Bezier array holds 3n-2 entries, so the loop steps by 3 over n-1 cubic
        // pieces of four points each: start, two controls and end. For n=3 the seven entries give
        // pieces at 0 and 3. GetBezierPoints throws for fewer than two points.
        System.Drawing.PointF[] bezierPoints = GetBezierPoints(points);
        for (int index = 0; index < (bezierPoints.Length - 3); index += 3)
        {
            BitmapData2 segment = new BitmapData2();
            path.ets(segment);
            // pointIndex is raised before use, so piece k takes the style kfr(k+1) of its end
            // point, matching how AddLineSegments styles by end point.
            pointIndex++;
            System.Drawing.PointF[] curvePoints = new[] {
                        bezierPoints[index],
                        bezierPoints[index + 1],
                        bezierPoints[index + 2],
                        bezierPoints[index + 3],
                    };
            segment.ets(ClipNode.hyu(curvePoints));
            AxisMath.wcz(segment,
                series.abmu().kfr(pointIndex).oqk(),
                (DrawingPart)context.uud().ijf(),
                series.abme());
        }
    }
    /// <summary>
    /// Builds the whole series as one segment holding one curve. It is styled by the series-level
    /// abmt style and the ijb drawing part rather than by per-point styles.
    /// </summary>
    private static Node2 BuildSinglePath(
        System.Drawing.PointF[] points, RenderContext context, SeriesData series, bool smooth)
    {
        Node2 path = new Node2();
        BitmapData2 segment = new BitmapData2();
        ClipNode curveValue;
        if (smooth)
        {
            curveValue = ClipNode.hyu(GetBezierPoints(points));
        }
        else
        {
            if (series.abmi())
            {
                curveValue = ClipNode.hyu(GetBezierPoints(points));
            }
            else
            {
                // In the straight case, hyu receives the raw points with a false flag instead of
                // Bezier points.
                curveValue = ClipNode.hyu(points, false);
            }
        }
        ClipNode curve = curveValue;
        segment.ets(curve);
        AxisMath.wcz(segment,
            series.abmt().oqk(),
            (DrawingPart)context.uud().ijb(),
            series.abme());
        path.ets(segment);
        return path;
    }
    internal static void DrawMarkers(
        System.Drawing.PointF[] points, RenderContext context, SeriesData series)
    {
        // Draws one marker per point, each using the oqi value of the matching kfr(index) point
        // style.
        for (int index = 0; index < points.Length; index++)
        {
            spr2242.ltz(points[index], series.abmu().kfr(index).oqi(),
                series.abme(), context);
        }
    }
    /// <summary>
    /// Turns n points into the 3n-2 point sequence of a piecewise cubic Bezier curve through all of
    /// them. The first control points come from a tridiagonal solve, the second control points are
    /// derived from them by the second helper, and CombinePoints interleaves the three arrays.
    /// </summary>
    private static System.Drawing.PointF[] GetBezierPoints(
        System.Drawing.PointF[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(nameof(points));
        }
        if (points.Length < 2)
        {
            throw new System.ArgumentException(nameof(points), nameof(points));
        }
        System.Drawing.PointF[] firstControlPoints = GetFirstControlPoints(points);
        System.Drawing.PointF[] secondControlPoints =
            __n5feceb66ffc86f38d952786c(points, firstControlPoints);
        System.Drawing.PointF[] bezierPoints =
            CombinePoints(points, firstControlPoints, secondControlPoints);
        return bezierPoints;
    }
    private static System.Drawing.PointF[] GetFirstControlPoints(
        System.Drawing.PointF[] points)
    {
        // n points give n-1 segments, and each segment gets one first control point.
        int segmentCount = points.Length - 1;
        System.Drawing.PointF[] controlPoints = new System.Drawing.PointF[segmentCount];
        // With one segment, the control point lies one third of the way from P0 toward P1: for
        // (0,0) and (3,6) it is (1,2).
        if (segmentCount == 1)
        {
            controlPoints[0] = new System.Drawing.PointF((2.0f * points[0].X + points[1].X)
                / 3, (2.0f * points[0].Y + points[1].Y) / 3);
        }
        else
        {
            // With more segments, X and Y are solved as two independent systems. For example,
            // points (0,0),(1,1),(2,0) give right-hand sides (2,2) and (5,4), and solving yields
            // first controls (1/3,1/2) and (4/3,1).
            System.Drawing.PointF[] rightHandSide =
                GetRightHandSide(points);
            float[] rightX = new float[rightHandSide.Length];
            float[] rightY = new float[rightHandSide.Length];
            for (int index = 0; index < rightHandSide.Length; ++index)
            {
                rightX[index] = rightHandSide[index].X;
                rightY[index] = rightHandSide[index].Y;
            }
            float[] solvedX =
                SolveTridiagonal(rightX);
            float[] solvedY =
                SolveTridiagonal(rightY);
            for (int index = 0; index < controlPoints.Length; index++)
            {
                controlPoints[index] = (new System.Drawing.PointF(solvedX[index], solvedY[index]));
            }
        }
        return controlPoints;
    }
    private static System.Drawing.PointF[]
        CombinePoints(System.Drawing.PointF[] points,
        System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints)
    {
        // Each point is followed by its two controls except the last point, so n points give 3n-2
        // entries. For n=3 the order is P0,C1[0],C2[0],P1,C1[1],C2[1],P2, and the bounds check
        // stops control writes after the last point.
        int resultLength = points.Length * 3 - 2;
        System.Drawing.PointF[] result = new System.Drawing.PointF[resultLength];
        for (int index = 0; index < points.Length; ++index)
        {
            int position = index * 3;
            result[position] = points[index];
            if (position + 1 < result.Length)
            {
                result[position + 1] = firstControlPoints[index];
                result[position + 2] = secondControlPoints[index];
            }
        }
        return result;
    }
    private static System.Drawing.PointF[]
        GetRightHandSide(System.Drawing.PointF[] points)
    {
        // For N points the rows are built as follows: the first row is P0+2P1, the middle rows are
        // 4Pi+2P(i+1), and the last row is (8P(N-2)+P(N-1))/2. The middle loop runs only from 1 to
        // N-3, so two segments have no middle rows. The first row is written after the loop.
        int segmentCount = points.Length - 1;
        System.Drawing.PointF[] result = new System.Drawing.PointF[segmentCount];
        for (int index = 1; index < segmentCount - 1; index++)
        {
            result[index] = new System.Drawing.PointF(
                4 * points[index].X + 2 * points[index + 1].X,
                4 * points[index].Y + 2 * points[index + 1].Y);
        }
        result[0] = new System.Drawing.PointF(points[0].X + 2 * points[1].X,
            points[0].Y + 2 * points[1].Y);
        result[segmentCount - 1] = new System.Drawing.PointF(
            (8 * points[segmentCount - 1].X + points[segmentCount].X) / 2.0f,
            (8 * points[segmentCount - 1].Y + points[segmentCount].Y) / 2.0f);
        return result;
    }
    private static float[]
        SolveTridiagonal(float[] rightHandSide)
    {
        // Solves a tridiagonal system with 1 on both off-diagonals and a main diagonal of 2 in the
        // first row, 3.5 in the last row and 4 in between. The forward pass eliminates the lower
        // diagonal and keeps each row's 1/divisor in temp. For example, right-hand side [2,5]
        // gives solution[0]=1, then divisor 3 and solution[1]=4/3.
        int count = rightHandSide.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2.0f;
        solution[0] = rightHandSide[0] / divisor;
        for (int index = 1; index < count; index++)
        {
            temp[index] = 1 / divisor;
            divisor = (index < count - 1 ? 4.0f : 3.5f) - temp[index];
            solution[index] = (rightHandSide[index] - solution[index - 1]) / divisor;
        }
        for (int index = 1; index < count; index++)
        {
            // Back substitution goes from the second-to-last row up to row 0, each row using the
            // final value of the row below. In the example, solution[0] becomes 1-0.5*4/3=1/3.
            solution[count - index - 1] -= temp[count - index] * solution[count - index];
        }
        return solution;
    }
}
