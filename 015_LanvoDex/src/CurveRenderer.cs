/*
 * Renders a line chart's plot and legend. For each series it maps the data to plane points, draws
 * the line as straight segments or as a smooth cubic Bézier spline, and adds markers and data
 * labels. It then draws optional extra lines and up-down bars on top. To smooth a line it solves a
 * tridiagonal system for each axis to place the first control point of each span, derives the
 * second control points from those, and interleaves both with the data points. The static helpers
 * take every input as an argument and touch no instance state.
 */
using System.Drawing;

internal partial class CurveRenderer : ChartSeriesBuilder
{
    private readonly LineChartModel lineChart;

    public CurveRenderer(DmlChartBase chart)
        : base(chart)
    {
        // The cast means construction fails with InvalidCastException for any chart that is not a
        // LineChartModel.
        lineChart = (LineChartModel)chart;
    }

    internal override void RenderPlot(IPlaneLayout layout, ChartRenderContext context)
    {
        // The data table is laid out before any series is drawn.
        DataTable().ngf(layout, context);
        foreach (DataPoint series in lineChart.GetSeriesList())
        {
            System.Drawing.PointF[] points = layout.GetPoints(series);
            DrawSeries(series, points, context);
        }
        // The overlay steps need the Cartesian plane API, so any other layout type raises
        // InvalidCastException here, after the series are already drawn. Each overlay below is
        // drawn only when its flag is set.
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)layout;
        if (lineChart.IsDropLinesVisible())
        {
            __n4e07408562bedb8b60ce05c1(plane, context);
        }
        if (lineChart.IsHiLowLinesVisible())
        {
            RenderDropLines(plane, context);
        }
        if (lineChart.UpDownBars().uet())
        {
            DrawUpDownBars(plane, context);
        }
    }

    protected override void AddCategoryEntries(LegendLayout legend, ChartRenderContext context)
    {
        RenderItemsInto(lineChart, lineChart.ShowMarker(), legend, context);
    }

    protected override void AddSeries(LegendLayout legend, ChartRenderContext context)
    {
        AddSeriesLegendEntries(lineChart, lineChart.ShowMarker(), legend, context);
    }

    internal static void RenderItemsInto(DmlChartBase chart, bool showMarker, LegendLayout legend, ChartRenderContext context)
    {
        // Legend content is decided by the first series alone, so the chart must have at least one
        // series.
        DataPoint first = (DataPoint)chart.GetSeriesList()[0];
        // When this check on the first series' renderer passes, the legend gets one entry per
        // category, styled with the first series' options for that point. Otherwise it falls back
        // to one entry per series.
        if (first.GetRenderer().pvs())
        {
            string[] labels = ChartSeriesBuilder.GetCategoryLabels(chart, first);
            for (int i = 0; i < labels.Length; i++)
            {
                ChartSeriesElement element = ShapeFactory2.CreateCurve(true, showMarker, first.GetIndex(), first.GetRenderer().pvs(i), legend.LeftPoint, legend.RightPoint, legend.CenterPoint, context);
                legend.AddEntries(element, labels[i]);
            }
        }
        else
        {
            AddSeriesLegendEntries(chart, showMarker, legend, context);
        }
    }

    internal static void AddSeriesLegendEntries(DmlChartBase chart, bool showMarker, LegendLayout legend, ChartRenderContext context)
    {
        foreach (DataPoint series in chart.GetSeriesList())
        {
            ChartSeriesElement element = ShapeFactory2.CreateCurve(true, showMarker, series.GetIndex(), series.GetOptions(), legend.LeftPoint, legend.RightPoint, legend.CenterPoint, context);
            legend.AddEntries(element, series.BuildLabel());
        }
    }

    private void DrawUpDownBars(CartesianPlaneRenderer plane, ChartRenderContext context)
    {
        // Bars run from the first series to the last, so a chart with zero or one series draws
        // none.
        if (lineChart.GetSeriesList().Count <= 1)
        {
            return;
        }
        DataPoint firstSeries = (DataPoint)lineChart.GetSeriesList()[0];
        DataPoint lastSeries = (DataPoint)lineChart.GetSeriesList()[lineChart.GetSeriesList().Count - 1];
        float width = plane.GetAxisScale(1, lineChart.UpDownBars().ueq());
        // Iteration follows the first series' value count. An index where either series lacks a
        // label or size entry is skipped, so no partial bar is drawn.
        for (int i = 0; i < firstSeries.GetValueCount(); i++)
        {
            DataPoint2 firstX = firstSeries.GetLabels().aoaf(i);
            DataPoint2 firstY = firstSeries.GetBubbleSizes().aoaf(i);
            DataPoint2 lastX = lastSeries.GetLabels().aoaf(i);
            DataPoint2 lastY = lastSeries.GetBubbleSizes().aoaf(i);
            if (firstX == null || firstY == null || lastX == null || lastY == null)
            {
                continue;
            }
            System.Drawing.PointF start = plane.ToPoint(firstX.__n5feceb66ffc86f38d952786c(), firstY.__n5feceb66ffc86f38d952786c());
            System.Drawing.PointF end = plane.ToPoint(lastX.__n5feceb66ffc86f38d952786c(), lastY.__n5feceb66ffc86f38d952786c());
            ChartSeriesRenderer2.__n5feceb66ffc86f38d952786c(start, end, width, lineChart.UpDownBars(), context);
        }
    }

    private void DrawSeries(DataPoint series, System.Drawing.PointF[] points, ChartRenderContext context)
    {
        // A series is smoothed when the chart is smooth or when the series' GetVisible flag is
        // true. The segmented builder repeats the same check.
        bool smooth = lineChart.Smooth() || series.GetVisible();
        // Passing false selects one path per span, so each span can take its own point's style.
        AppendCurve(points, context, series, false, smooth);
        if (lineChart.ShowMarker())
        {
            DrawMarkers(points, context, series);
        }
        // Labels are placed from the same mapped points used for the curve and the markers.
        LabelLayout[] labels = LabelLayout.CreateAll(series, lineChart, context, points);
        base.AddLabelLayout(labels);
    }

    internal static void AppendCurve(System.Drawing.PointF[] points, ChartRenderContext context, DataPoint series, bool singlePath, bool smooth)
    {
        ChartSeriesElement element = BuildCurveElement(points, context, series, singlePath, smooth);
        context.CurrentState().hvi(element);
    }

    private static ChartSeriesElement BuildCurveElement(System.Drawing.PointF[] points, ChartRenderContext context, DataPoint series, bool singlePath, bool smooth)
    {
        return singlePath ? CreateSingleElement(points, context, series, smooth) : CreateSegmentedElement(points, context, series, smooth);
    }

    private static ChartSeriesElement CreateSegmentedElement(System.Drawing.PointF[] points, ChartRenderContext context, DataPoint series, bool smooth)
    {
        ChartSeriesElement element = new ChartSeriesElement();
        if (smooth || series.GetVisible())
        {
            AddBezierSegments(series, points, element, context);
        }
        else
        {
            AddLineSegments(series, points, element, context);
        }
        return element;
    }

    private static void AddLineSegments(DataPoint series, System.Drawing.PointF[] points, ChartSeriesElement element, ChartRenderContext context)
    {
        // Because previous starts at points[0], the first segment runs from points[0] to itself.
        // As a result segment i always ends at points[i] and takes point i's style. An empty array
        // throws IndexOutOfRangeException here.
        System.Drawing.PointF previous = points[0];
        for (int i = 0; i < points.Length; i++)
        {
            PathGeometry2 segment = PathGeometry2.FromLine(previous, points[i]);
            element.hvi(segment);
            TextLayoutHelper.AddSeriesItems(segment, series.GetRenderer().pvs(i).wdx(), (ShapeStyleBase)context.StyleResolver().njb(), series.GetIndex());
            previous = points[i];
        }
    }

    private static void AddBezierSegments(DataPoint series, System.Drawing.PointF[] points, ChartSeriesElement element, ChartRenderContext context)
    {
        // For n points this gives 3n - 2 entries: a point, its two control points, the next point,
        // and so on.
        System.Drawing.PointF[] bezier = ComputeBezierPoints(points);
        int index = 0;
        // Each span uses four entries and shares its end point with the next span. With 7 entries
        // (3 points), i takes the values 0 and 3, giving two curves.
        for (int i = 0; i < bezier.Length - 3; i += 3)
        {
            PathGeometry2 segment = new PathGeometry2();
            element.hvi(segment);
            // Because index is incremented before use, span k takes the options of point k + 1,
            // the point where that span ends.
            index++;
            System.Drawing.PointF[] curve = new System.Drawing.PointF[] { bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3] };
            segment.hvi(PathBuilder4.FromOpenPoints(curve));
            TextLayoutHelper.AddSeriesItems(segment, series.GetRenderer().pvs(index).wdx(), (ShapeStyleBase)context.StyleResolver().njb(), series.GetIndex());
        }
    }

    private static ChartSeriesElement CreateSingleElement(System.Drawing.PointF[] points, ChartRenderContext context, DataPoint series, bool smooth)
    {
        ChartSeriesElement element = new ChartSeriesElement();
        PathGeometry2 path = new PathGeometry2();
        PathBuilder4 builder;
        if (smooth || series.GetVisible())
        {
            builder = PathBuilder4.FromOpenPoints(ComputeBezierPoints(points));
        }
        else
        {
            builder = PathBuilder4.FromPoints(points, false);
        }
        path.hvi(builder);
        // The whole path is styled once from the series options, using a different resolver entry
        // than the segmented builders use.
        TextLayoutHelper.AddSeriesItems(path, series.GetOptions().wdx(), (ShapeStyleBase)context.StyleResolver().nix(), series.GetIndex());
        element.hvi(path);
        return element;
    }

    internal static void DrawMarkers(System.Drawing.PointF[] points, ChartRenderContext context, DataPoint series)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // There is one marker per mapped point, styled from that point's own options.
            MarkerRenderer.DrawMarker(points[i], series.GetRenderer().pvs(i).wdv(), series.GetIndex(), context);
        }
    }

    private static System.Drawing.PointF[] ComputeBezierPoints(System.Drawing.PointF[] points)
    {
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("A┡䀴㘸敊㰼䔾猤톆厨瑪⠬倮膰", 5));
        }
        // A spline needs at least one span, so fewer than two points is rejected.
        if (points.Length < 2)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        System.Drawing.PointF[] firstControlPoints = GetFirstControlPoints(points);
        // The second control points are derived from the first ones, so this order is required.
        System.Drawing.PointF[] secondControlPoints = GetSecondControlPoints(points, firstControlPoints);
        return MergeBezierPoints(points, firstControlPoints, secondControlPoints);
    }

    private static System.Drawing.PointF[] GetFirstControlPoints(System.Drawing.PointF[] points)
    {
        int count = points.Length - 1;
        System.Drawing.PointF[] result = new System.Drawing.PointF[count];
        // With a single span there is nothing to solve: the control point sits one third of the
        // way from the start. For example, (0,0) to (3,3) gives (1,1).
        if (count == 1)
        {
            result[0] = new System.Drawing.PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return result;
        }
        // X and Y are solved independently, with the same coefficients applied to each axis.
        System.Drawing.PointF[] rightHandSide = GetRightHandSide(points);
        float[] xValues = new float[rightHandSide.Length];
        float[] yValues = new float[rightHandSide.Length];
        for (int i = 0; i < rightHandSide.Length; i++)
        {
            xValues[i] = rightHandSide[i].X;
            yValues[i] = rightHandSide[i].Y;
        }
        float[] xSolution = SolveControlPoints(xValues);
        float[] ySolution = SolveControlPoints(yValues);
        for (int i = 0; i < count; i++)
        {
            result[i] = new System.Drawing.PointF(xSolution[i], ySolution[i]);
        }
        return result;
    }

    private static System.Drawing.PointF[] MergeBezierPoints(System.Drawing.PointF[] points, System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints)
    {
        int index = 0;
        // Each point except the last is followed by its two control points. For 3 points the
        // result is p0, c1[0], c2[0], p1, c1[1], c2[1], p2.
        System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            index = i * 3;
            array[index] = points[i];
            // The last point has no following span, so no control points are written after it. For
            // 3 points, index 6 + 1 = 7 is not below the length 7.
            if (index + 1 < array.Length)
            {
                array[index + 1] = firstControlPoints[i];
                array[index + 2] = secondControlPoints[i];
            }
        }
        return array;
    }

    private static System.Drawing.PointF[] GetRightHandSide(System.Drawing.PointF[] points)
    {
        int count = points.Length - 1;
        System.Drawing.PointF[] array = new System.Drawing.PointF[count];
        // Interior rows are 4·P[i] + 2·P[i+1]. The first and last rows use boundary forms that are
        // set after the loop.
        for (int i = 1; i < count - 1; i++)
        {
            array[i] = new System.Drawing.PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        array[0] = new System.Drawing.PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        // The last row is (8·P[n-1] + P[n]) / 2; for example, x values 1 and 2 give 5.
        array[count - 1] = new System.Drawing.PointF((8f * points[count - 1].X + points[count].X) / 2f, (8f * points[count - 1].Y + points[count].Y) / 2f);
        return array;
    }

    private static float[] SolveControlPoints(float[] rightHandSide)
    {
        // This is forward elimination then back substitution for a tridiagonal system with 1s off
        // the diagonal. The diagonal is 2 in the first row, 4 in the middle rows and 3.5 in the
        // last row.
        int count = rightHandSide.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2f;
        // Worked case for x values 0, 1, 2, where the right-hand side is [2, 5]. solution[0] = 1,
        // then temp[1] = 0.5, the divisor becomes 3 and solution[1] = 4/3. Back substitution then
        // gives solution[0] = 1/3. With a single equation both loops are skipped and the result is
        // rhs/2.
        solution[0] = rightHandSide[0] / divisor;
        for (int i = 1; i < count; i++)
        {
            temp[i] = 1f / divisor;
            divisor = (i < count - 1 ? 4f : 3.5f) - temp[i];
            solution[i] = (rightHandSide[i] - solution[i - 1]) / divisor;
        }
        for (int i = 1; i < count; i++)
        {
            // This substitution runs from the last unknown backwards, because each one depends on
            // the one after it.
            solution[count - i - 1] -= temp[count - i] * solution[count - i];
        }
        return solution;
    }
}
