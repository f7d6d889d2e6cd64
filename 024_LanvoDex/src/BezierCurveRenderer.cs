/*
 * Renders line charts whose series can be drawn as straight segments or as smoothed Bezier curves,
 * in 2D or as 3D ribbons. RenderPlot walks each series, projects it through the plane and hands
 * the points to the 2D or 3D path, then adds the chart-wide extras on top. The smoothing helpers
 * turn N data points into 3N-2 Bezier control points by solving a tridiagonal system per axis. The
 * static legend and curve helpers take the chart, series and context as arguments and do not read
 * the model field, so they can be called without an instance.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class BezierCurveRenderer : ChartRendererBase
{
    private readonly LineChartModel chart;

    public BezierCurveRenderer(ChartBase model) : base(model)
    {
        // The cast throws InvalidCastException when the model is any other chart kind, so a wrong
        // model fails at construction rather than during rendering.
        chart = (LineChartModel)model;
    }

    internal override void RenderPlot(IPlaneLayout plane, ChartContext context)
    {
        // The painter is prepared before any series is drawn, so everything added below is drawn
        // with this plane and context.
        Painter().Prepare(plane, context);
        foreach (ChartSeries series in chart.GetSeries())
        {
            System.Drawing.PointF[] points = plane.GetPoints(series);
            if (chart.Is3DChart())
            {
                Render3DSeries((AxisLayout)plane, series, points, context);
            }
            else
            {
                Render2DSeries(series, points, context);
            }
        }
        // The 3D branch above casts the plane to AxisLayout, and this cast requires it to be a
        // CartesianChartPlane, so a plane passed here must satisfy both casts for the branches it
        // reaches.
        CartesianChartPlane cartesianPlane = (CartesianChartPlane)plane;
        if (chart.DropLinesVisible())
        {
            RenderHiLowLines(cartesianPlane, context);
        }
        if (chart.HiLowLinesVisible())
        {
            RenderUpDownBars(cartesianPlane, context);
        }
        if (chart.UpDownBars().IsVisible() && !chart.Is3DChart())
        {
            DrawSeriesBars(cartesianPlane, context);
        }
        // This runs after every series and the extras, so whatever it adds sits on top of the
        // lines.
        ChartSeriesRenderer.RenderChart(chart, plane, context);
    }

    protected override void AddCategoryEntries(GroupContext group, ChartContext context)
    {
        RenderSegments(chart, chart.MarkerVisible(), group, context);
    }

    protected override void AddSeries(GroupContext group, ChartContext context)
    {
        RenderSeriesEntries(chart, chart.MarkerVisible(), group, context);
    }

    internal static void RenderSegments(ChartBase model, bool showMarker, GroupContext group, ChartContext context)
    {
        // Only the first series decides the legend layout, so the model must hold at least one
        // series or the indexer throws.
        ChartSeries series = (ChartSeries)model.GetSeriesList()[0];
        // When the series carries per-point formats, each category gets its own legend entry
        // styled by that point's format. Otherwise the legend falls back to one entry per series.
        if (series.GetPointFormats().HasFormats())
        {
            string[] names = ChartRendererBase.GetCategoryLabels(model, series);
            for (int i = 0; i < names.Length; i++)
            {
                LayoutElement2 symbol = ChartElementFactory.CreateLegendSymbol(true, showMarker, series.GetIndex(), series.GetPointFormats().GetFormat(i), group.GetLegendInfo().GetSymbolWidth(), group.GetLegendInfo().GetSymbolHeight(), group.GetLegendInfo().GetSpacing(), context);
                group.AddEntry(symbol, names[i]);
            }
        }
        else
        {
            RenderSeriesEntries(model, showMarker, group, context);
        }
    }

    internal static void RenderSeriesEntries(ChartBase model, bool showMarker, GroupContext group, ChartContext context)
    {
        foreach (ChartSeries item in model.GetSeriesList())
        {
            LayoutElement2 symbol = ChartElementFactory.CreateLegendSymbol(true, showMarker, item.GetIndex(), item.GetFormat(), group.GetLegendInfo().GetSymbolWidth(), group.GetLegendInfo().GetSymbolHeight(), group.GetLegendInfo().GetSpacing(), context);
            group.AddEntry(symbol, item.GetName());
        }
    }

    /// <summary>
    /// An up/down bar joins the first and last series at the same index, so fewer than two series
    /// draws nothing.
    /// </summary>
    private void DrawSeriesBars(CartesianChartPlane plane, ChartContext context)
    {
        if (chart.GetSeries().Count > 1)
        {
            ChartSeries firstSeries = (ChartSeries)chart.GetSeries()[0];
            ChartSeries lastSeries = (ChartSeries)chart.GetSeries()[chart.GetSeries().Count - 1];
            // The bar width comes from the axis scale for one unit, with the up/down bars' gap
            // width passed in.
            float barWidth = plane.ComputeAxisScale(1, chart.UpDownBars().GetGapWidth(), 0);
            // The loop follows the first series' point count, and an index is skipped when any of
            // the four looked-up points comes back null.
            for (int i = 0; i < firstSeries.GetPointCount(); i++)
            {
                DataPoint firstX = firstSeries.GetXValues().GetPoint(i);
                DataPoint firstY = firstSeries.GetYValues().GetPoint(i);
                DataPoint lastX = lastSeries.GetXValues().GetPoint(i);
                DataPoint lastY = lastSeries.GetYValues().GetPoint(i);
                if (firstX == null || firstY == null || lastX == null || lastY == null)
                {
                    continue;
                }
                System.Drawing.PointF start = plane.ToPoint(firstX.GetValue(), firstY.GetValue());
                System.Drawing.PointF end = plane.ToPoint(lastX.GetValue(), lastY.GetValue());
                ArcRenderer.RenderBar(start, end, barWidth, chart.UpDownBars(), context);
            }
        }
    }

    /// <summary>
    /// Each series gets its own group: BeginGroup opens it and PopState closes it, and the two must
    /// stay paired or later series land in the wrong state.
    /// </summary>
    private void Render3DSeries(AxisLayout plane, ChartSeries series, System.Drawing.PointF[] points, ChartContext context)
    {
        ArcPresenter presenter = new ArcPresenter(plane, series, context, series.GetIndex(), GapDepth);
        context.BeginGroup(0, new LayoutElement2());
        AddCurves(presenter, points);
        if (chart.DropLinesVisible())
        {
            // Drop lines run from each projected point to the projected origin of the axis layout.
            System.Drawing.PointF anchor = presenter.ProjectPoint(plane.Origin());
            RenderDropLines(presenter.ProjectPoints(points), anchor, context, context.CurrentState());
        }
        context.PopState();
        base.AddLabels(LabelLayout.CreateForPoints(RenderState(), series, presenter.ProjectPoints(points)));
    }

    /// <summary>
    /// Builds one 3D face per pair of neighbouring points. With 4 points, the loop yields 3 faces
    /// (i = 0, 1, 2).
    /// </summary>
    private static void AddCurves(ArcPresenter presenter, System.Drawing.PointF[] points)
    {
        System.Drawing.PointF[] projected = presenter.ProjectPoints(points);
        System.Drawing.PointF[] inverse = presenter.InverseProjectPoints(projected);
        float[] widths = ArcPresenter.ComputeAngleWidths(points);
        for (int i = 0; i < points.Length - 1; i++)
        {
            // The quad pairs each projected point with its inverse-projected counterpart, giving
            // the front and back edges of one ribbon face.
            System.Drawing.PointF[] quad = new System.Drawing.PointF[4] { inverse[i], projected[i], projected[i + 1], inverse[i + 1] };
            presenter.AddCurve(quad, false, i, widths[i]);
        }
    }

    private void Render2DSeries(ChartSeries series, System.Drawing.PointF[] points, ChartContext context)
    {
        // The series is smoothed when either the chart or the series asks for it.
        bool isSmooth = chart.Smooth() || series.IsSmooth();
        RenderCurveSegment(points, false, context, series, false, isSmooth);
        if (chart.MarkerVisible())
        {
            RenderMarkers(points, context, series);
        }
        base.AddLabels(LabelLayout.CreateForPoints(RenderState(), series, points));
    }

    /// <summary>
    /// The element is added to whatever state is current in the context, so the caller must have
    /// the intended group open.
    /// </summary>
    internal static void RenderCurveSegment(System.Drawing.PointF[] points, bool isBezier, ChartContext context, ChartSeries series, bool isChartLine, bool isSmooth)
    {
        LayoutElement2 element = BuildCurveElement(points, isBezier, context, series, isChartLine, isSmooth);
        context.CurrentState().Add3(element);
    }

    /// <summary>
    /// isBezier reaches only the chart-line path, where this code does not read it.
    /// </summary>
    private static LayoutElement2 BuildCurveElement(System.Drawing.PointF[] points, bool isBezier, ChartContext context, ChartSeries series, bool isChartLine, bool isSmooth)
    {
        if (isChartLine)
        {
            return BuildChartLine(points, isBezier, context, series, isSmooth);
        }
        return BuildSegmentedElement(points, context, series, isSmooth);
    }

    /// <summary>
    /// Smoothing from either the argument or the series builds Bezier segments. Otherwise straight
    /// lines are drawn.
    /// </summary>
    private static LayoutElement2 BuildSegmentedElement(System.Drawing.PointF[] points, ChartContext context, ChartSeries series, bool isSmooth)
    {
        LayoutElement2 element = new LayoutElement2();
        if (isSmooth)
        {
            AddBezierSegments(series, points, element, context);
        }
        else if (series.IsSmooth())
        {
            AddBezierSegments(series, points, element, context);
        }
        else
        {
            AddLineSegments(series, points, element, context);
        }
        return element;
    }

    /// <summary>
    /// Lines are drawn only for data values that are not empty. The i-th kept value pairs with
    /// points[i], so points must have at least as many entries as there are non-empty Y values.
    /// </summary>
    private static void AddLineSegments(ChartSeries series, System.Drawing.PointF[] points, LayoutElement2 element, ChartContext context)
    {
        if (points.Length == 0)
        {
            return;
        }
        // The first segment starts from points[0], and each later segment starts where the one
        // before it ended.
        System.Drawing.PointF previous = points[0];
        bool connected = true;
        System.Collections.ArrayList validPoints = new System.Collections.ArrayList();
        for (int index = 0; index < series.GetPointCount(); index++)
        {
            DataPoint dataPoint = series.GetYValues().GetPoint(index);
            if (!dataPoint.IsEmpty())
            {
                validPoints.Add(dataPoint);
            }
        }
        for (int i = 0; i < validPoints.Count; i++)
        {
            DataPoint dataPoint = (DataPoint)validPoints[i];
            if (dataPoint.IsEmpty())
            {
                connected = false;
                previous = points[i];
                continue;
            }
            if (connected)
            {
                LineShape segment = LineShape.CreateLine(previous, points[i]);
                element.Add3(segment);
                // Each segment takes the format of its point index, combined with the resolver's
                // segment style.
                ChartFormatHelper.RenderChartElement(segment, series.GetPointFormats().GetFormat(i), (FillStyle)context.StyleResolver().GetSegmentStyle(), series.GetIndex());
            }
            connected = true;
            previous = points[i];
        }
    }

    /// <summary>
    /// Each Bezier segment uses four consecutive control points stepping by 3. With 4 points there
    /// are 10 control points, and i = 0, 3 and 6 give three segments.
    /// </summary>
    private static void AddBezierSegments(ChartSeries series, System.Drawing.PointF[] points, LayoutElement2 element, ChartContext context)
    {
        System.Drawing.PointF[] controlPoints = SmoothControlPoints(points);
        int formatIndex = 0;
        System.Collections.ArrayList emptyIndexes = new System.Collections.ArrayList();
        int index = 0;
        // Empty positions are read from the Y reference cache rather than from the points array,
        // and they are stored by their cache index.
        foreach (DataPoint item in series.GetYValues().GetReference().GetCache().GetPoints())
        {
            if (item.IsEmpty())
            {
                emptyIndexes.Add(index);
            }
            index++;
        }
        for (int i = 0; i < controlPoints.Length - 3; i += 3)
        {
            bool skip = false;
            foreach (int emptyIndex in emptyIndexes)
            {
                // Segment i/3 runs from point i/3 to point i/3+1. It is dropped when its end point
                // is empty, leaving a gap in the curve.
                if (i / 3 + 1 == emptyIndex)
                {
                    skip = true;
                    break;
                }
            }
            if (!skip)
            {
                LineShape segment = new LineShape();
                element.Add3(segment);
                // The counter is incremented before it is used, so the first drawn segment reads
                // the format at index 1. It counts only segments that were drawn, so skipped
                // segments do not consume an index.
                formatIndex++;
                System.Drawing.PointF[] curve = new System.Drawing.PointF[4]
                {
                    controlPoints[i],
                    controlPoints[i + 1],
                    controlPoints[i + 2],
                    controlPoints[i + 3]
                };
                segment.Add3(PdfPath2.CreateCurve(curve));
                ChartFormatHelper.RenderChartElement(segment, series.GetPointFormats().GetFormat(formatIndex), (FillStyle)context.StyleResolver().GetSegmentStyle(), series.GetIndex());
            }
        }
    }

    /// <summary>
    /// Builds the whole series as a single path, styled with the series-wide format and the line
    /// style, instead of per-segment formats.
    /// </summary>
    private static LayoutElement2 BuildChartLine(System.Drawing.PointF[] points, bool isBezier, ChartContext context, ChartSeries series, bool isSmooth)
    {
        LayoutElement2 element = new LayoutElement2();
        LineShape line = new LineShape();
        PdfPath2 path;
        if (isSmooth)
        {
            path = PdfPath2.CreateCurve(SmoothControlPoints(points));
        }
        else if (series.IsSmooth())
        {
            path = PdfPath2.CreateCurve(SmoothControlPoints(points));
        }
        else
        {
            path = PdfPath2.CreatePath(points, false);
        }
        line.Add3(path);
        ChartFormatHelper.RenderChartElement(line, series.GetFormat(), (FillStyle)context.StyleResolver().GetLineStyle(), series.GetIndex());
        element.Add3(line);
        return element;
    }

    /// <summary>
    /// Draws one marker per point, each taking the marker from the format at the same index.
    /// </summary>
    internal static void RenderMarkers(System.Drawing.PointF[] points, ChartContext context, ChartSeries series)
    {
        for (int i = 0; i < points.Length; i++)
        {
            MarkerDrawer.AppendMarker(points[i], series.GetPointFormats().GetFormat(i).GetMarker(), series.GetIndex(), context);
        }
    }

    /// <summary>
    /// Returns the points interleaved with their control points: P0, A0, B0, P1, ... Fewer than two
    /// points throws ArgumentException and null throws ArgumentNullException.
    /// </summary>
    internal static System.Drawing.PointF[] SmoothControlPoints(System.Drawing.PointF[] points)
    {
        if (points != null)
        {
            if (points.Length < 2)
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("욡", 9), LanvoDex.Actions.PdfNamedAction.b("욡", 9));
            }
            System.Drawing.PointF[] firstControlPoints = GetFirstControlPoints(points);
            System.Drawing.PointF[] secondControlPoints = GetSecondControlPoints(points, firstControlPoints);
            return CombineControlPoints(points, firstControlPoints, secondControlPoints);
        }
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("욡", 9));
    }

    private static System.Drawing.PointF[] GetFirstControlPoints(System.Drawing.PointF[] points)
    {
        int count = points.Length - 1;
        System.Drawing.PointF[] result = new System.Drawing.PointF[count];
        // With only two points, the single first control point lies one third of the way from P0
        // to P1. For P0 = (0,0) and P1 = (3,6) it is (1,2).
        if (count == 1)
        {
            result[0] = new System.Drawing.PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
        }
        else
        {
            System.Drawing.PointF[] rightHandSide = GetRightHandSide(points);
            float[] xValues = new float[rightHandSide.Length];
            float[] yValues = new float[rightHandSide.Length];
            for (int i = 0; i < rightHandSide.Length; i++)
            {
                xValues[i] = rightHandSide[i].X;
                yValues[i] = rightHandSide[i].Y;
            }
            // X and Y are solved separately with the same coefficients, so the two axes do not
            // affect each other.
            float[] solvedX = SolveTridiagonal(xValues);
            float[] solvedY = SolveTridiagonal(yValues);
            for (int j = 0; j < count; j++)
            {
                result[j] = new System.Drawing.PointF(solvedX[j], solvedY[j]);
            }
        }
        return result;
    }

    private static System.Drawing.PointF[] CombineControlPoints(System.Drawing.PointF[] points, System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints)
    {
        // N points give 3N-2 entries. For 3 points that is 7: P0, A0, B0, P1, A1, B1, P2.
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            int offset = i * 3;
            result[offset] = points[i];
            // The last point has no outgoing control points, so the loop stops after writing it.
            if (offset + 1 >= result.Length)
            {
                break;
            }
            result[offset + 1] = firstControlPoints[i];
            result[offset + 2] = secondControlPoints[i];
        }
        return result;
    }

    /// <summary>
    /// Builds the right-hand side of the system: P0 + 2·P1 for the first row, 4·Pi + 2·Pi+1 for the
    /// middle rows, and (8·Pn-1 + Pn)/2 for the last row. With two segments there are no middle
    /// rows and only the two end rows are set.
    /// </summary>
    private static System.Drawing.PointF[] GetRightHandSide(System.Drawing.PointF[] points)
    {
        int count = points.Length - 1;
        System.Drawing.PointF[] result = new System.Drawing.PointF[count];
        for (int i = 1; i < count - 1; i++)
        {
            result[i] = new System.Drawing.PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        result[0] = new System.Drawing.PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        result[count - 1] = new System.Drawing.PointF((8f * points[count - 1].X + points[count].X) / 2f, (8f * points[count - 1].Y + points[count].Y) / 2f);
        return result;
    }

    /// <summary>
    /// Solves a tridiagonal system by forward elimination and back substitution. The diagonal is 2
    /// in the first row, 4 in the middle rows and 3.5 in the last row, and every off-diagonal entry
    /// is 1. For two values [a, b], the forward pass gives s0 = a/2 and divisor 3.5 - 0.5 = 3, so
    /// s1 = (b - a/2)/3, and the backward pass then sets s0 = a/2 - s1/2.
    /// </summary>
    private static float[] SolveTridiagonal(float[] values)
    {
        int count = values.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2f;
        solution[0] = values[0] / divisor;
        for (int i = 1; i < count; i++)
        {
            temp[i] = 1f / divisor;
            divisor = ((i < count - 1) ? 4f : 3.5f) - temp[i];
            solution[i] = (values[i] - solution[i - 1]) / divisor;
        }
        for (int j = 1; j < count; j++)
        {
            // The back substitution runs from the end toward the start, subtracting each stored
            // factor times the next solved value.
            solution[count - j - 1] -= temp[count - j] * solution[count - j];
        }
        return solution;
    }

    private int GapDepth
    {
        get
        {
            // The gap depth is read from the chart attributes on each access and cast to int
            // before it is passed to the 3D presenter.
            return (int)chart.GetAttributes().GetValue(DmlChartAttrs.GapDepth);
        }
    }
}
