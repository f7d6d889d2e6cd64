internal partial class LineChartGroup : ChartGroupBase
{
    /// <summary>
    /// The group's chart, held as a LineChart; the constructor casts the base chart argument, so a
    /// chart of any other type fails there with an invalid cast.
    /// </summary>
    private readonly LineChart chart;

    public LineChartGroup(ChartBase chart)
        : base(chart)
    {
        this.chart = (LineChart)chart;
    }

    /// <summary>
    /// Axes are drawn first. Then each series is drawn in chart order from the points the draw
    /// context maps for it. The optional overlays come last, each gated by its own chart flag.
    /// </summary>
    internal override void Draw(ChartDrawContext drawContext, ChartContext context)
    {
        Axes().Draw(drawContext, context);
        foreach (ChartSeries series in chart.Series())
        {
            System.Drawing.PointF[] points = drawContext.GetPoints(series);
            DrawSeries(series, points, context);
        }
        // The overlay helpers work in plane coordinates, so the draw context must be a
        // CartesianPlaneRenderer here or the cast throws.
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)drawContext;
        if (chart.IsDropLinesVisible())
        {
            RenderLineFamily(plane, context);
        }
        if (chart.IsHiLowLinesVisible())
        {
            RenderAreaFamily(plane, context);
        }
        if (chart.UpDownBars().IsVisible())
        {
            DrawUpDownBars(plane, context);
        }
    }

    /// <summary>
    /// Both render overrides pass this group's chart and its marker setting to the static emitters.
    /// </summary>
    protected override void RenderSeries(ChartSeriesData data, ChartContext context)
    {
        EmitSegments((ChartBase)chart, chart.ShowMarker(), data, context);
    }

    protected override void RenderAllSeries(ChartSeriesData data, ChartContext context)
    {
        EmitAllSegments((ChartBase)chart, chart.ShowMarker(), data, context);
    }

    /// <summary>
    /// Adds entries to data. When the first series has per-point formats, there is one entry per
    /// data point of that series; otherwise EmitAllSegments adds one per series. At least one
    /// series is needed, since index 0 is read unconditionally.
    /// </summary>
    internal static void EmitSegments(ChartBase chart, bool showMarker, ChartSeriesData data, ChartContext context)
    {
        ChartSeries first = (ChartSeries)chart.Series()[0];
        if (!first.DataPoints().HasCustomFormats())
        {
            EmitAllSegments(chart, showMarker, data, context);
            return;
        }
        // Labels are matched to data points by index, so label i is drawn with the format of data
        // point i of the first series.
        string[] labels = ChartGroupBase.GetLabels(chart, first);
        for (int i = 0; i < labels.Length; i++)
        {
            ContentStream stream = CurveEmitter.Emit(true, showMarker, first.Index(), first.DataPoints().GetPoint(i), data.Bounds(), data.Origin(), data.Scale(), context);
            data.Add(stream, labels[i]);
        }
    }

    /// <summary>
    /// Each series gives one stream, built from its series-level format and keyed by its name, in
    /// series order.
    /// </summary>
    internal static void EmitAllSegments(ChartBase chart, bool showMarker, ChartSeriesData data, ChartContext context)
    {
        foreach (ChartSeries series in chart.Series())
        {
            ContentStream stream = CurveEmitter.Emit(true, showMarker, series.Index(), series.Format(), data.Bounds(), data.Origin(), data.Scale(), context);
            data.Add(stream, series.Name());
        }
    }

    /// <summary>
    /// Draws one bar per category between the first and last series; with three series, for
    /// example, bars span series 0 to series 2, and the middle series plays no part.
    /// </summary>
    private void DrawUpDownBars(CartesianPlaneRenderer plane, ChartContext context)
    {
        // Zero or one series leaves no pair to span, so nothing is drawn.
        if (chart.Series().Count <= 1)
        {
            return;
        }
        ChartSeries first = (ChartSeries)chart.Series()[0];
        ChartSeries last = (ChartSeries)chart.Series()[chart.Series().Count - 1];
        float width = plane.ScaleWidth(1, chart.UpDownBars().GapWidth());
        // The category count comes from the first series only.
        for (int i = 0; i < first.PointCount(); i++)
        {
            DataValue firstX = first.XValues().ItemAt(i);
            DataValue firstY = first.YValues().ItemAt(i);
            DataValue lastX = last.XValues().ItemAt(i);
            DataValue lastY = last.YValues().ItemAt(i);
            // A missing value in either series skips only that category; the other bars are still
            // drawn.
            if (firstX == null || firstY == null || lastX == null || lastY == null)
            {
                continue;
            }
            System.Drawing.PointF start = plane.ToPoint(firstX.Value(), firstY.Value());
            System.Drawing.PointF end = plane.ToPoint(lastX.Value(), lastY.Value());
            LineRenderer.DrawBar(start, end, width, chart.UpDownBars(), context);
        }
    }

    private void DrawSeries(ChartSeries series, System.Drawing.PointF[] points, ChartContext context)
    {
        // A chart-wide smooth setting wins; otherwise each series decides for itself.
        bool smooth = chart.Smooth() ? true : series.Smooth();
        // Passing false for isUnstroked picks the per-segment path, so each segment can take its
        // own data point's line format.
        StrokeCurve(points, context, series, false, smooth);
        if (chart.ShowMarker())
        {
            DrawPoints(points, context, series);
        }
        DataLabel2[] labels = DataLabel2.CreateAll(series, (ChartBase)chart, context, points);
        base.AddEntries(labels);
    }

    internal static void StrokeCurve(System.Drawing.PointF[] points, ChartContext context, ChartSeries series, bool isUnstroked, bool smooth)
    {
        ContentStream stream = BuildCurve(points, context, series, isUnstroked, smooth);
        context.Content().Add(stream);
    }

    /// <summary>
    /// Stroked curves are split into one path per segment with per-point styling. The unstroked
    /// form is a single path styled by the series format.
    /// </summary>
    private static ContentStream BuildCurve(System.Drawing.PointF[] points, ChartContext context, ChartSeries series, bool isUnstroked, bool smooth)
    {
        if (!isUnstroked)
        {
            return BuildSegmentedCurve(points, context, series, smooth);
        }
        return BuildSingleCurve(points, context, series, smooth);
    }

    private static ContentStream BuildSegmentedCurve(System.Drawing.PointF[] points, ChartContext context, ChartSeries series, bool smooth)
    {
        ContentStream stream = new ContentStream();
        if (smooth || series.Smooth())
        {
            AddSmoothSegments(series, points, stream, context);
        }
        else
        {
            AddLineSegments(series, points, stream, context);
        }
        return stream;
    }

    private static void AddLineSegments(ChartSeries series, System.Drawing.PointF[] points, ContentStream stream, ChartContext context)
    {
        // Seeding previous with the first point makes iteration 0 a zero-length line from point 0
        // to itself. As a result, path i always ends at point i and uses data point i's line
        // format. An empty array throws here.
        System.Drawing.PointF previous = points[0];
        for (int i = 0; i < points.Length; i++)
        {
            ShapePath path = ShapePath.FromLine(previous, points[i]);
            stream.Add(path);
            ShapeStyler.Apply(path, series.DataPoints().GetPoint(i).Line(), (ChartStyle)context.StyleResolver().DataPointLineStyle(), series.Index());
            previous = points[i];
        }
    }

    private static void AddSmoothSegments(ChartSeries series, System.Drawing.PointF[] points, ContentStream stream, ChartContext context)
    {
        // For n points the merged array holds 3n-2 entries, ordered knot, control, control, knot
        // and so on, so each cubic shares its end knot with the next one.
        System.Drawing.PointF[] bezierPoints = ComputeBezierPoints(points);
        int segment = 0;
        int i = 0;
        while (i < bezierPoints.Length - 3)
        {
            ShapePath path = new ShapePath();
            stream.Add(path);
            // The counter is raised before styling, so the curve from knot k-1 to knot k takes
            // data point k's format, matching the straight-line branch.
            segment++;
            path.Add(PathFigure2.FromBezier(new System.Drawing.PointF[4]
            {
                bezierPoints[i],
                bezierPoints[i + 1],
                bezierPoints[i + 2],
                bezierPoints[i + 3]
            }));
            ShapeStyler.Apply(path, series.DataPoints().GetPoint(segment).Line(), (ChartStyle)context.StyleResolver().DataPointLineStyle(), series.Index());
            // For 3 points the array has 7 entries: i takes 0 and 3, giving two curves, and stops
            // at 6 because 6 < 4 fails.
            i += 3;
        }
    }

    /// <summary>
    /// One figure covers the whole series, as a bezier or a polyline, and only the series-level
    /// line format and style apply.
    /// </summary>
    private static ContentStream BuildSingleCurve(System.Drawing.PointF[] points, ChartContext context, ChartSeries series, bool smooth)
    {
        ContentStream stream = new ContentStream();
        ShapePath path = new ShapePath();
        PathFigure2 figure;
        if (smooth || series.Smooth())
        {
            figure = PathFigure2.FromBezier(ComputeBezierPoints(points));
        }
        else
        {
            figure = PathFigure2.FromPolyline(points, false);
        }
        path.Add(figure);
        ShapeStyler.Apply(path, series.Format().Line(), (ChartStyle)context.StyleResolver().SeriesLineStyle(), series.Index());
        stream.Add(path);
        return stream;
    }

    /// <summary>
    /// Draws one marker per point, each using the marker format of the data point at the same
    /// index.
    /// </summary>
    internal static void DrawPoints(System.Drawing.PointF[] points, ChartContext context, ChartSeries series)
    {
        for (int i = 0; i < points.Length; i++)
        {
            PointRenderer.DrawMarker(points[i], series.DataPoints().GetPoint(i).Marker(), series.Index(), context);
        }
    }

    /// <summary>
    /// Builds a smooth curve through the points. The first control points come from solving a
    /// linear system, the second ones are derived from them, and all are interleaved with the
    /// knots.
    /// </summary>
    private static System.Drawing.PointF[] ComputeBezierPoints(System.Drawing.PointF[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        if (points.Length < 2)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        System.Drawing.PointF[] firstControlPoints = ComputeFirstControlPoints(points);
        System.Drawing.PointF[] secondControlPoints = ComputeSecondControlPoints(points, firstControlPoints);
        return MergeBezierPoints(points, firstControlPoints, secondControlPoints);
    }

    private static System.Drawing.PointF[] ComputeFirstControlPoints(System.Drawing.PointF[] points)
    {
        int num = points.Length - 1;
        System.Drawing.PointF[] array = new System.Drawing.PointF[num];
        // A single segment has no system to solve; its first control point sits one third of the
        // way from the start, so (0,0) to (3,6) gives (1,2).
        if (num == 1)
        {
            array[0] = new System.Drawing.PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return array;
        }
        // X and Y are solved separately because the system's coefficients are the same for both
        // coordinates.
        System.Drawing.PointF[] rhs = BuildRightHandSide(points);
        float[] xs = new float[rhs.Length];
        float[] ys = new float[rhs.Length];
        for (int i = 0; i < rhs.Length; i++)
        {
            xs[i] = rhs[i].X;
            ys[i] = rhs[i].Y;
        }
        float[] solvedX = SolveTridiagonal(xs);
        float[] solvedY = SolveTridiagonal(ys);
        for (int j = 0; j < num; j++)
        {
            array[j] = new System.Drawing.PointF(solvedX[j], solvedY[j]);
        }
        return array;
    }

    private static System.Drawing.PointF[] MergeBezierPoints(System.Drawing.PointF[] points, System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            int num = i * 3;
            array[num] = points[i];
            // The last knot sits at 3(n-1), the final index, so no control points follow it and
            // the control arrays need only n-1 entries.
            if (num + 1 < array.Length)
            {
                array[num + 1] = firstControlPoints[i];
                array[num + 2] = secondControlPoints[i];
            }
        }
        return array;
    }

    /// <summary>
    /// Builds the right-hand side for n-1 unknowns: P0+2P1 on the first row, 4Pi+2Pi+1 on inner
    /// rows, and (8Pn-1+Pn)/2 on the last row. For X values 0, 1, 2 it is [2, 5]. The only caller
    /// passes at least three points, so both end rows exist.
    /// </summary>
    private static System.Drawing.PointF[] BuildRightHandSide(System.Drawing.PointF[] points)
    {
        int num = points.Length - 1;
        System.Drawing.PointF[] array = new System.Drawing.PointF[num];
        for (int i = 1; i < num - 1; i++)
        {
            array[i] = new System.Drawing.PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        // The end rows are written after the loop; with three points the loop runs zero times and
        // only these two rows fill the array.
        array[0] = new System.Drawing.PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        array[num - 1] = new System.Drawing.PointF((8f * points[num - 1].X + points[num].X) / 2f, (8f * points[num - 1].Y + points[num].Y) / 2f);
        return array;
    }

    /// <summary>
    /// Solves a tridiagonal system by forward elimination and back substitution. The system has
    /// ones off the diagonal and a diagonal of 2, then 4, then 3.5 in the last row. Tracing [2, 5]:
    /// the forward pass gives 1 and 4/3, and back substitution turns the first into 1 - 0.5*4/3 =
    /// 1/3, so the result is [1/3, 4/3].
    /// </summary>
    private static float[] SolveTridiagonal(float[] rhs)
    {
        int num = rhs.Length;
        float[] array = new float[num];
        // Holds the reciprocal of each previous pivot, which is reused as the elimination factor
        // during back substitution.
        float[] array2 = new float[num];
        float num2 = 2f;
        array[0] = rhs[0] / num2;
        for (int i = 1; i < num; i++)
        {
            array2[i] = 1f / num2;
            // The last row's diagonal is 3.5 rather than 4, which is the halved form of a 2, 7
            // row, matching the last right-hand-side row divided by 2.
            num2 = ((i < num - 1) ? (4f - array2[i]) : (3.5f - array2[i]));
            array[i] = (rhs[i] - array[i - 1]) / num2;
        }
        // Back substitution runs from the end, subtracting each solved value, scaled by the stored
        // factor, from the one before it.
        for (int j = 1; j < num; j++)
        {
            array[num - j - 1] -= array2[num - j] * array[num - j];
        }
        return array;
    }
}
