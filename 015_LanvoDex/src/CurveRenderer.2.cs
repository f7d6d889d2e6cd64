/*
 * Draws a line chart onto the page in a fixed order: the category axis, then each series as a
 * curve with optional markers and data labels, then drop lines, high-low lines and up-down bars
 * when the model turns them on. A series is built either as one sub-path per point pair, so each
 * data point's line format styles the segment that ends at it, or as a single path styled with the
 * series format. Smooth curves first pass through ToBezierPoints, which solves a tridiagonal
 * system for the first control points and interleaves them with the second ones into runs of cubic
 * Bezier points.
 */
using System;
using System.Drawing;

internal partial class CurveRenderer : ChartRendererBase
{
    private readonly LineChartModel chartModel;

    /// <summary>
    /// The model must be a LineChartModel, or the cast throws InvalidCastException.
    /// </summary>
    public CurveRenderer(ChartModel model) : base(model)
    {
        chartModel = (LineChartModel)model;
    }

    internal override void Render(ChartCanvas canvas, ChartRenderContext context)
    {
        CategoryAxis().Draw(canvas, context);
        foreach (ChartSeries series in chartModel.Series())
        {
            // The canvas maps each series to page points, and the same array feeds the curve, the
            // markers and the data labels.
            PointF[] points = canvas.GetSeriesPoints(series);
            this.DrawSeries(series, points, context);
        }

        // The extra decorations need plane coordinates, so the canvas must also be a
        // CartesianPlaneRenderer, or this cast throws.
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)(object)canvas;
        if (chartModel.HasDropLines())
        {
            DrawDropLines(plane, context);
        }

        if (chartModel.HasHighLowLines())
        {
            RenderLineOutlines(plane, context);
        }

        if (chartModel.UpDownBars().IsVisible())
        {
            this.DrawUpDownBars(plane, context);
        }
    }

    protected override void RenderLegendEntries(ChartLabelHost host, ChartRenderContext context)
    {
        AppendCurveItems(chartModel, chartModel.HasMarkers(), host, context);
    }

    protected override void RenderValues(ChartLabelHost host, ChartRenderContext context)
    {
        AppendSeriesItems(chartModel, chartModel.HasMarkers(), host, context);
    }

    /// <summary>
    /// Needs at least one series, because only the first series decides the legend style. With
    /// varied colors there is one legend item per category name, styled by the matching data point;
    /// otherwise there is one item per series.
    /// </summary>
    internal static void AppendCurveItems(ChartModel model, bool showMarkers, ChartLabelHost host, ChartRenderContext context)
    {
        ChartSeries series = (ChartSeries)model.Series()[0];
        if (!series.DataPoints().VaryColors())
        {
            AppendSeriesItems(model, showMarkers, host, context);
            return;
        }

        string[] names = ChartRendererBase.GetCategoryNames(model, series);
        for (int i = 0; i < names.Length; i++)
        {
            // Index i is used for both names and data points, so the first series must have at
            // least as many data points as there are category names.
            DrawingElement symbol = LabelFactory.CreateSymbol(true, showMarkers, series.Style(), series.DataPoints()[i], host.SymbolWidth(), host.SymbolHeight(), host.SymbolSpacing(), context);
            host.AddItem(symbol, names[i]);
        }
    }

    internal static void AppendSeriesItems(ChartModel model, bool showMarkers, ChartLabelHost host, ChartRenderContext context)
    {
        foreach (ChartSeries series in model.Series())
        {
            DrawingElement symbol = LabelFactory.CreateSymbol(true, showMarkers, series.Style(), series.Format(), host.SymbolWidth(), host.SymbolHeight(), host.SymbolSpacing(), context);
            host.AddItem(symbol, series.Name());
        }
    }

    private void DrawUpDownBars(CartesianPlaneRenderer plane, ChartRenderContext context)
    {
        // A bar joins the first and last series at each index, so it needs at least two series.
        if (chartModel.Series().Count <= 1)
        {
            return;
        }

        ChartSeries first = (ChartSeries)chartModel.Series()[0];
        ChartSeries last = (ChartSeries)chartModel.Series()[chartModel.Series().Count - 1];
        // The bar width is computed once from the gap width and is shared by every bar.
        float width = plane.ComputeScaledSpan(1, chartModel.UpDownBars().GapWidth());
        // Only the first series' point count bounds the loop, and the last series is read at the
        // same indexes.
        for (int index = 0; index < first.PointCount(); index++)
        {
            ChartValueBase firstCategory = first.Categories().ValueAt(index);
            ChartValueBase firstValue = first.Values().ValueAt(index);
            ChartValueBase lastCategory = last.Categories().ValueAt(index);
            ChartValueBase lastValue = last.Values().ValueAt(index);
            // An index where any of the four values is missing gets no bar, and the remaining
            // indexes are still drawn.
            if (firstCategory == null || firstValue == null || lastCategory == null || lastValue == null)
            {
                continue;
            }

            PointF start = plane.ToPoint(firstCategory.GetValue(), firstValue.GetValue());
            PointF end = plane.ToPoint(lastCategory.GetValue(), lastValue.GetValue());
            CappedLine.Draw(start, end, width, chartModel.UpDownBars(), context);
        }
    }

    private void DrawSeries(ChartSeries series, PointF[] points, ChartRenderContext context)
    {
        // Either the chart-wide flag or the series flag is enough to smooth the curve.
        bool smooth = chartModel.IsSmooth() || series.IsSmooth();
        // asPath is false, so every segment can take its own data point's line format.
        AddCurveToPage(points, context, series, false, smooth);
        if (chartModel.HasMarkers())
        {
            DrawMarkers(points, context, series);
        }

        DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, chartModel, context, points);
        base.AddDataLabels(labels);
    }

    internal static void AddCurveToPage(PointF[] points, ChartRenderContext context, ChartSeries series, bool asPath, bool smooth)
    {
        DrawingElement curve = CreateCurve(points, context, series, asPath, smooth);
        context.Page().Add(curve);
    }

    private static DrawingElement CreateCurve(PointF[] points, ChartRenderContext context, ChartSeries series, bool asPath, bool smooth)
    {
        // The segmented form lets each data point restyle its segment; the path form applies the
        // series format to the whole curve.
        if (!asPath)
        {
            return CreateSegmentedCurve(points, context, series, smooth);
        }

        return CreatePathCurve(points, context, series, smooth);
    }

    private static DrawingElement CreateSegmentedCurve(PointF[] points, ChartRenderContext context, ChartSeries series, bool smooth)
    {
        DrawingElement element = new DrawingElement();
        if (smooth || series.IsSmooth())
        {
            AddBezierSegments(series, points, element, context);
        }
        else
        {
            AddLineSegments(series, points, element, context);
        }

        return element;
    }

    private static void AddLineSegments(ChartSeries series, PointF[] points, DrawingElement element, ChartRenderContext context)
    {
        // The first pass draws from points[0] to itself, so every data point i, point 0 included,
        // gets a segment whose format comes from DataPoints()[i].
        PointF previous = points[0];
        for (int i = 0; i < points.Length; i++)
        {
            GraphicsPath2 segment = GraphicsPath2.FromLine(previous, points[i]);
            element.Add(segment);
            AxisMath.ApplyFormat(segment, series.DataPoints()[i].LineFormat(), (ChartSeriesBase)context.StyleResolver().SegmentStyle(), series.Style());
            previous = points[i];
        }
    }

    private static void AddBezierSegments(ChartSeries series, PointF[] points, DrawingElement element, ChartRenderContext context)
    {
        PointF[] bezierPoints = ToBezierPoints(points);
        int pointIndex = 0;
        // The Bezier array has 3n-2 entries for n points, so stepping by 3 gives n-1 four-point
        // cubic segments. For 3 points, i takes the values 0 and 3.
        for (int i = 0; i < bezierPoints.Length - 3; i += 3)
        {
            GraphicsPath2 segment = new GraphicsPath2();
            element.Add(segment);
            // pointIndex is raised before it is read, so segment k uses the format of data point
            // k+1, the point where that segment ends.
            pointIndex++;
            PointF[] bezier = new PointF[]
            {
                bezierPoints[i], bezierPoints[i + 1], bezierPoints[i + 2], bezierPoints[i + 3]
            };
            segment.Add(PathSegment3.FromPolyline(bezier));
            AxisMath.ApplyFormat(segment, series.DataPoints()[pointIndex].LineFormat(), (ChartSeriesBase)context.StyleResolver().SegmentStyle(), series.Style());
        }
    }

    private static DrawingElement CreatePathCurve(PointF[] points, ChartRenderContext context, ChartSeries series, bool smooth)
    {
        DrawingElement element = new DrawingElement();
        GraphicsPath2 path = new GraphicsPath2();
        PathSegment3 segment;
        if (smooth || series.IsSmooth())
        {
            segment = PathSegment3.FromPolyline(ToBezierPoints(points));
        }
        else
        {
            segment = PathSegment3.CreateClosed(points, false);
        }

        path.Add(segment);
        AxisMath.ApplyFormat(path, series.Format().LineFormat(), (ChartSeriesBase)context.StyleResolver().LineStyle(), series.Style());
        element.Add(path);
        return element;
    }

    internal static void DrawMarkers(PointF[] points, ChartRenderContext context, ChartSeries series)
    {
        for (int i = 0; i < points.Length; i++)
        {
            MarkerRenderer.Draw(points[i], series.DataPoints()[i].Marker(), series.Style(), context);
        }
    }

    private static PointF[] ToBezierPoints(PointF[] points)
    {
        // key is passed unchanged to each message lookup below.
        int key = 13;
        if (points == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // A curve needs at least two points, so null or shorter input is rejected before any
        // control point is computed.
        if (points.Length < 2)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        PointF[] firstControlPoints = GetFirstControlPoints(points);
        PointF[] secondControlPoints = GetSecondControlPoints(points, firstControlPoints);
        return InterleaveControlPoints(points, firstControlPoints, secondControlPoints);
    }

    private static PointF[] GetFirstControlPoints(PointF[] points)
    {
        // There is one first control point per segment, so n points give n-1.
        int count = points.Length - 1;
        PointF[] controlPoints = new PointF[count];
        // A single segment has no system to solve: its control point lies one third of the way
        // from P0 to P1. For P0=(0,0) and P1=(3,6) this gives (1,2).
        if (count == 1)
        {
            controlPoints[0] = new PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return controlPoints;
        }

        PointF[] rightHandSide = BuildRightHandSide(points);
        float[] xValues = new float[rightHandSide.Length];
        float[] yValues = new float[rightHandSide.Length];
        for (int i = 0; i < rightHandSide.Length; i++)
        {
            xValues[i] = rightHandSide[i].X;
            yValues[i] = rightHandSide[i].Y;
        }

        // X and Y are independent, so the same solver runs once for each axis.
        float[] x = SolveTridiagonal(xValues);
        float[] y = SolveTridiagonal(yValues);
        for (int i = 0; i < count; i++)
        {
            controlPoints[i] = new PointF(x[i], y[i]);
        }

        return controlPoints;
    }

    private static PointF[] InterleaveControlPoints(PointF[] points, PointF[] firstControlPoints, PointF[] secondControlPoints)
    {
        // Each point except the last is followed by its two control points, giving 3n-2 entries.
        // For 3 points the order is P0,C1_0,C2_0,P1,C1_1,C2_1,P2.
        PointF[] result = new PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            int offset = i * 3;
            result[offset] = points[i];
            // The last point has no following segment, so no control points are written after it.
            if (offset + 1 < result.Length)
            {
                result[offset + 1] = firstControlPoints[i];
                result[offset + 2] = secondControlPoints[i];
            }
        }

        return result;
    }

    private static PointF[] BuildRightHandSide(PointF[] points)
    {
        int count = points.Length - 1;
        PointF[] result = new PointF[count];
        // The loop fills only the interior rows; rows 0 and count-1 use the boundary formulas
        // below. With two segments the loop is empty and both rows come from those formulas.
        for (int i = 1; i < count - 1; i++)
        {
            result[i] = new PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }

        result[0] = new PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        // For points (0,0),(1,1),(2,0), row 0 is (2,2) and this last row is ((8+2)/2,(8+0)/2) =
        // (5,4).
        result[count - 1] = new PointF((8f * points[count - 1].X + points[count].X) / 2f, (8f * points[count - 1].Y + points[count].Y) / 2f);
        return result;
    }

    /// <summary>
    /// Forward elimination and back substitution for a tridiagonal system whose off-diagonals are 1
    /// and whose main diagonal is 2 in the first row, 4 in interior rows and 3.5 in the last row.
    /// For right-hand side [2,5], the forward pass gives 1, then (5-1)/3 = 4/3, and the back pass
    /// gives [1/3, 4/3].
    /// </summary>
    private static float[] SolveTridiagonal(float[] rightHandSide)
    {
        int count = rightHandSide.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2f;
        solution[0] = rightHandSide[0] / divisor;
        for (int i = 1; i < count; i++)
        {
            // temp keeps each row's elimination factor, which the back pass needs again.
            temp[i] = 1f / divisor;
            float diagonal = i < count - 1 ? 4f : 3.5f;
            divisor = diagonal - temp[i];
            solution[i] = (rightHandSide[i] - solution[i - 1]) / divisor;
        }

        // Walks from the second-to-last row up to row 0, taking off each row's share of the value
        // already solved below it.
        for (int i = 1; i < count; i++)
        {
            solution[count - i - 1] -= temp[count - i] * solution[count - i];
        }

        return solution;
    }
}
