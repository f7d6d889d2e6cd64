internal partial class ChartRenderer : ChartRendererBase
{
    /// <summary>
    /// The same chart object passed to the base constructor, held as ChartContext4 so the
    /// chart-specific queries used while drawing (series list, 3D flag, drop lines, series lines,
    /// markers) can be called directly.
    /// </summary>
    private readonly ChartContext4 chart;

    public ChartRenderer(ChartBase chartBase)
        : base(chartBase)
    {
        // The cast throws InvalidCastException when the chart passed in is not a ChartContext4, so
        // this renderer can only be built for that chart type.
        chart = (ChartContext4)chartBase;
    }

    protected override void DrawPlot(IGeometryBuilder builder, ChartContext3 context)
    {
        // Layout preparation runs before any series is transformed, because TransformPoints and
        // everything after it depend on the prepared builder and context.
        Layout().Prepare(builder, context);
        foreach (ChartSeries series in chart.SeriesList())
        {
            // Each series is turned into device points once, and the same array feeds the line or
            // curve, the markers and the labels.
            System.Drawing.PointF[] points = builder.TransformPoints(series);
            if (!chart.IsThreeDimensional())
            {
                DrawSeries(series, points, context);
            }
            else
            {
                // In 3D the builder must also be a CurveRenderer; otherwise this cast throws.
                DrawCurve((CurveRenderer)builder, series, points, context);
            }
        }
        // The builder is cast again to CartesianAxisRenderer for the overlays below, so one
        // builder object has to satisfy both casts in 3D charts.
        CartesianAxisRenderer axisRenderer = (CartesianAxisRenderer)builder;
        if (chart.HasDropLines())
        {
            RenderLineSeries(axisRenderer, context);
        }
        if (chart.IsStockChart())
        {
            RenderStockSeries(axisRenderer, context);
        }
        // Series lines are drawn only for 2D charts, even when they are enabled.
        if (chart.SeriesLines().IsEnabled() && !chart.IsThreeDimensional())
        {
            DrawSeriesLines(axisRenderer, context);
        }
        // Trendlines are drawn after every series and overlay, so they appear in the shape list
        // after them.
        TrendlineRenderer.Draw(chart, builder, context);
    }

    protected override void DrawLegend(Canvas6 canvas, ChartContext3 context)
    {
        ChartRenderer.ApplyNamedStyles(chart, chart.ShowMarkers(), canvas, context);
    }

    protected override void RenderSeriesBars(Canvas6 canvas, ChartContext3 context)
    {
        ChartRenderer.ApplySeriesStyles(chart, chart.ShowMarkers(), canvas, context);
    }

    internal static void ApplyNamedStyles(ChartBase chartBase, bool showMarkers, Canvas6 canvas, ChartContext3 context)
    {
        // Only the first series is checked, so the chart must have at least one series or the
        // index throws.
        ChartSeries series = (ChartSeries)chartBase.GetSeriesList()[0];
        // Without per-point formats there is nothing to distinguish points, so the legend falls
        // back to one entry per series.
        if (!series.PointFormats().HasItems())
        {
            ApplySeriesStyles(chartBase, showMarkers, canvas, context);
            return;
        }
        string[] names = ChartRendererBase.GetPointNames(chartBase, series);
        // One legend entry is made per point name, and the point format with the same index styles
        // its swatch. For example, three names give three entries using formats 0, 1 and 2.
        for (int index = 0; index < names.Length; index++)
        {
            LayoutNode node = ChartFactory.BuildChart(true, showMarkers, series.Index(), series.PointFormats().Get(index), canvas.Frame().Origin(), canvas.Frame().XEnd(), canvas.Frame().YEnd(), context);
            canvas.AddLegendEntry(node, names[index]);
        }
    }

    internal static void ApplySeriesStyles(ChartBase chartBase, bool showMarkers, Canvas6 canvas, ChartContext3 context)
    {
        // One legend entry per series, in list order, styled with the series-level format and
        // labelled with the series name.
        foreach (ChartSeries series in chartBase.GetSeriesList())
        {
            LayoutNode node = ChartFactory.BuildChart(true, showMarkers, series.Index(), series.Format(), canvas.Frame().Origin(), canvas.Frame().XEnd(), canvas.Frame().YEnd(), context);
            canvas.AddLegendEntry(node, series.Name());
        }
    }

    private void DrawSeriesLines(CartesianAxisRenderer axisRenderer, ChartContext3 context)
    {
        ChartSeries first = default(ChartSeries);
        ChartSeries last = default(ChartSeries);
        float spacing = default(float);
        int index = default(int);
        AxisSegment firstX = default(AxisSegment);
        AxisSegment firstY = default(AxisSegment);
        AxisSegment lastX = default(AxisSegment);
        AxisSegment lastY = default(AxisSegment);
        // Series lines join two series, so with one series or none nothing is drawn.
        if (chart.SeriesList().Count > 1)
        {
            first = (ChartSeries)chart.SeriesList()[0];
            // Only the first and last series are joined; any series in between are ignored here.
            last = (ChartSeries)chart.SeriesList()[chart.SeriesList().Count - 1];
            // The spacing is computed once from the series-line width and reused for every
            // connector.
            spacing = axisRenderer.ComputeSpacing(1, chart.SeriesLines().LineWidth(), 0);
            // The loop runs over the first series' point count, and each connector joins the point
            // at the same index in the first and the last series.
            for (index = 0; index < first.PointCount(); index++)
            {
                firstX = first.XValues().GetValue(index);
                firstY = first.YValues().GetValue(index);
                lastX = last.XValues().GetValue(index);
                lastY = last.YValues().GetValue(index);
                // A connector is drawn only when all four coordinates exist. If any X or Y value
                // is null at that index, that index is skipped.
                if (firstX != null && firstY != null && lastX != null && lastY != null)
                {
                    System.Drawing.PointF start = axisRenderer.ToPoint(firstX.Value(), firstY.Value());
                    System.Drawing.PointF end = axisRenderer.ToPoint(lastX.Value(), lastY.Value());
                    ShapeDrawer.DrawLine(start, end, spacing, chart.SeriesLines(), context);
                }
            }
        }
    }

    private void DrawCurve(CurveRenderer renderer, ChartSeries series, System.Drawing.PointF[] points, ChartContext3 context)
    {
        // The spline is built for this series' index and the chart's gap depth.
        BezierSpline spline = new BezierSpline(renderer, series, context,
                                              series.Index(), GapDepth);
        // The faces and drop lines are added between InsertShape and PopState, and the labels are
        // created only after PopState. Keep that order when adding drawing steps.
        context.InsertShape(0, new LayoutNode());
        DrawSplineFaces(spline, points);
        if (chart.HasDropLines())
        {
            // The drop lines start from the spline's projection of the renderer's current point.
            System.Drawing.PointF basePoint = spline.Project(renderer.CurrentPoint());
            DrawDropLines(spline.Offset(points), basePoint, context, context.Shapes());
        }
        context.PopState();
        // Labels are placed on the offset points, the same positions as the front edge of the
        // curve faces, not on the raw transformed points.
        LabelPlacer2[] labels = LabelPlacer2.CreateForAll(RenderState(), series, spline.Offset(points));
        base.AddLabels(labels);
    }

    /// <summary>
    /// 将数组中的点用曲线连接起来
    /// </summary>
    private static void DrawSplineFaces(BezierSpline spline, System.Drawing.PointF[] points)
    {
        // The faces are built from the offset points and their projections, with one depth value
        // taken from the original points for each face.
        System.Drawing.PointF[] offsetPoints = spline.Offset(points);
        System.Drawing.PointF[] basePoints = spline.Project(offsetPoints);
        float[] depths = BezierSpline.GetDepths(points);
        // n points give n-1 faces. An array with one point or none produces no faces.
        for (int index = 0; index < points.Length - 1; index++)
        {
            // The corners go base, top, next top, next base, so each face is a quad between two
            // neighbouring points and their projections.
            System.Drawing.PointF[] face = new System.Drawing.PointF[]{
                basePoints[index],
                offsetPoints[index],
                offsetPoints[index+1],
                basePoints[index+1]};

            spline.AddFace(face, false, index, depths[index]);
        }
    }

    private void DrawSeries(ChartSeries series, System.Drawing.PointF[] points, ChartContext3 context)
    {
        // The curve is smoothed when either the chart or the series asks for it.
        bool smooth = chart.IsSmooth() || series.IsSmooth();
        // The shape is built unfilled, so 2D series always go through the segment builder and the
        // line style.
        AddBezierShape(points, false, context, series, false, smooth);
        if (chart.ShowMarkers())
        {
            DrawMarkers(points, context, series);
        }
        // Labels use the same transformed points as the line, so they follow the drawn positions.
        LabelPlacer2[] labels = LabelPlacer2.CreateForAll(RenderState(), series, points);
        base.AddLabels(labels);
    }

    internal static void AddBezierShape(System.Drawing.PointF[] points, bool showMarkers, ChartContext3 context, ChartSeries series, bool filled, bool smooth)
    {
        LayoutNode node = BuildShape(points, showMarkers, context, series, filled, smooth);
        context.Shapes().Add(node);
    }

    /// <summary>
    /// Filled shapes become a single path styled as an area. Unfilled shapes become one path per
    /// segment, styled as lines, so each point can carry its own format.
    /// </summary>
    private static LayoutNode BuildShape(System.Drawing.PointF[] points, bool showMarkers, ChartContext3 context, ChartSeries series, bool filled, bool smooth)
    {
        if (!filled)
        {
            return BuildSegments(points, context, series, smooth);
        }
        else
            return BuildPath(points, showMarkers, context, series, smooth);
    }

    private static LayoutNode BuildSegments(System.Drawing.PointF[] points, ChartContext3 context, ChartSeries series, bool smooth)
    {
        LayoutNode node = new LayoutNode();
        // The series flag is checked again here, so a smooth series is curved even when the caller
        // passed smooth as false.
        if (smooth || series.IsSmooth())
        {
            AddCurveSegments(series, points, node, context);
        }
        else
        {
            AddLineSegments(series, points, node, context);
        }
        return node;
    }

    private static void AddLineSegments(ChartSeries series, System.Drawing.PointF[] points, LayoutNode node, ChartContext3 context)
    {
        System.Drawing.PointF previous = default(System.Drawing.PointF);
        bool connected = default(bool);
        System.Collections.ArrayList values = default(System.Collections.ArrayList);
        // An empty point array returns before any series values are read.
        if (points.Length == 0)
        {
            return;
        }
        previous = points[0];
        connected = true;
        values = new System.Collections.ArrayList();
        // Only non-empty Y values are collected, so the second loop indexes points by position
        // among non-empty values. The points array must hold at least that many entries.
        for (int index = 0; index < series.PointCount(); index++)
        {
            AxisSegment value = series.YValues().GetValue(index);
            if (!value.IsEmpty())
            {
                values.Add(value);
            }
        }
        for (int index = 0; index < values.Count; index++)
        {
            AxisSegment value = (AxisSegment)values[index];
            if (value.IsEmpty())
            {
                connected = false;
            }
            else
            {
                if (connected)
                {
                    // Each segment runs from the previous point to the current one. The point
                    // format at the same index styles it, combined with the context's line style.
                    ChartPath path = ChartPath.FromLine(previous, points[index]);
                    node.Add(path);
                    NumberFormatter.RenderSeriesSource(path, series.PointFormats().Get(index), (FillStyle2)context.StyleResolver().LineStyle(), series.Index());
                }
                connected = true;
            }
            // Previous is updated on every pass, so the next segment always starts where the last
            // one ended.
            previous = points[index];
        }
    }

    private static void AddCurveSegments(ChartSeries series, System.Drawing.PointF[] points, LayoutNode node, ChartContext3 context)
    {
        // The control array holds the points with two control points between each pair, so cubic
        // segment k occupies entries 3k to 3k+3.
        System.Drawing.PointF[] curvePoints = ComputeBezierControlPoints(points);
        int segmentIndex = 0;
        System.Collections.ArrayList gaps = new System.Collections.ArrayList();
        int valueIndex = 0;
        // Gaps are the positions of empty values in the cached Y source, counted over all cached
        // points, empty ones included.
        foreach (AxisSegment value in series.YValues().Source().Cache().Points())
        {
            if (value.IsEmpty())
            {
                gaps.Add(valueIndex);
            }
            valueIndex++;
        }
        // The offset moves by 3 because neighbouring cubic segments share an end point. For
        // example, with 3 points the array has 7 entries, which gives offsets 0 and 3, so two
        // segments.
        for (int offset = 0; offset < curvePoints.Length - 3; offset += 3)
        {
            bool skip = false;
            foreach (int gap in gaps)
            {
                // Segment offset/3 ends at point offset/3+1, so a segment is skipped when its end
                // point is empty. For example, a gap at 2 skips offset 3, the curve from point 1
                // to point 2.
                if (offset / 3 + 1 == gap)
                {
                    skip = true;
                }
            }
            if (skip)
            {
                continue;
            }
            ChartPath path = new ChartPath();
            node.Add(path);
            // The counter is increased before the format lookup, so the first drawn segment uses
            // point format 1. Skipped segments do not advance it.
            segmentIndex++;

            System.Drawing.PointF[] segment = new System.Drawing.PointF[4];
            segment[0] = curvePoints[offset];
            segment[1] = curvePoints[offset + 1];
            segment[2] = curvePoints[offset + 2];
            segment[3] = curvePoints[offset + 3];
            path.Add(PathFigure2.Create(segment));
            NumberFormatter.RenderSeriesSource(path, series.PointFormats().Get(segmentIndex), (FillStyle2)context.StyleResolver().LineStyle(), series.Index());
        }
    }

    private static LayoutNode BuildPath(System.Drawing.PointF[] points, bool showMarkers, ChartContext3 context, ChartSeries series, bool smooth)
    {
        LayoutNode node = new LayoutNode();
        ChartPath path = new ChartPath();
        PathFigure2 figure;
        if (smooth || series.IsSmooth())
        {
            // A smooth fill uses the whole interleaved control array as one figure, so the area
            // edge follows the same curve as the line.
            figure = PathFigure2.Create(ComputeBezierControlPoints(points));
        }
        else
            figure = PathFigure2.Create(points, false);
        path.Add(figure);
        // The fill takes the series-level format and the area style, not per-point formats.
        NumberFormatter.RenderSeriesSource(path, series.Format(), (FillStyle2)context.StyleResolver().AreaStyle(), series.Index());
        node.Add(path);
        return node;
    }

    internal static void DrawMarkers(System.Drawing.PointF[] points, ChartContext3 context, ChartSeries series)
    {
        for (int index = 0; index < points.Length; index++)
        {
            // Each marker uses the marker of the point format with the same index, drawn at that
            // point's device position.
            LineBuilder.DrawMarker(points[index], series.PointFormats().Get(index).Marker(), series.Index(), context);
        }
    }

    internal static System.Drawing.PointF[] ComputeBezierControlPoints(System.Drawing.PointF[] points)
    {
        // This key is passed with each encoded message string to the decoding call.
        int stringKey = 5;
        // Null input throws ArgumentNullException and fewer than two points throws
        // ArgumentException, because a curve needs at least one segment.
        if (points == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("MHlf\x0006ng)\x06", stringKey));
        }
        else if (points.Length < 2)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("UFl>dGpxy,myzm", stringKey), LanvoDex.Actions.PdfNamedAction.b("MFlyd|pN\x000fp\x0013usc-n|}uptTz{z\x0001zy`\x0001(", stringKey));
        }
        // The second control points are derived from the first ones, so this order must be kept.
        // The three arrays are then merged into the segment layout.
        System.Drawing.PointF[] firstControlPoints = ComputeFirstControlPoints(points);
        System.Drawing.PointF[] secondControlPoints = ComputeSecondControlPoints(points, firstControlPoints);
        System.Drawing.PointF[] result = InterleavePoints(points, firstControlPoints, secondControlPoints);
        return result;
    }

    private static System.Drawing.PointF[] ComputeFirstControlPoints(System.Drawing.PointF[] points)
    {
        int count = points.Length - 1;

        // There is one first control point per segment, so n points give n-1 control points.
        System.Drawing.PointF[] controlPoints = new System.Drawing.PointF[count];

        // With one segment the system has one unknown, so its control point lies one third of the
        // way along. For example, (0,0) and (3,6) give (1,2).
        if (count == 1)
        {
            controlPoints[0] = new System.Drawing.PointF(
                                                 (2.0f * points[0].X + points[1].X) / 3.0f,
                                                 (2.0f * points[0].Y + points[1].Y) / 3.0f);
            return controlPoints;
        }

        // X and Y are solved separately with the same coefficients, because the system does not
        // mix the axes.
        System.Drawing.PointF[] rightHandSide = BuildRightHandSide(points);

        float[] xValues = new float[rightHandSide.Length];
        float[] yValues = new float[rightHandSide.Length];
        for (int index = 0; index < rightHandSide.Length; index++)
        {
            xValues[index] = rightHandSide[index].X;
            yValues[index] = rightHandSide[index].Y;
        }

        xValues = SolveTridiagonal(xValues);
        yValues = SolveTridiagonal(yValues);
        for (int index = 0; index < count; index++)
        {
            controlPoints[index] = new System.Drawing.PointF(xValues[index], yValues[index]);
        }
        return controlPoints;
    }

    private static System.Drawing.PointF[] InterleavePoints(System.Drawing.PointF[] points, System.Drawing.PointF[] firstControlPoints, System.Drawing.PointF[] secondControlPoints)
    {
        // The result holds n points plus 2(n-1) control points, 3n-2 entries. For example, 3
        // points give 7 entries.
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length * 3 - 2];
        for (int index = 0; index < points.Length; ++index)
        {
            result[index * 3] = points[index];
            // The last point has no following segment, so the loop stops before writing control
            // points for it.
            if (index == points.Length - 1)
                break;

            result[index * 3 + 1] = firstControlPoints[index];
            result[index * 3 + 2] = secondControlPoints[index];
        }

        return result;
    }

    private static System.Drawing.PointF[] BuildRightHandSide(System.Drawing.PointF[] points)
    {
        int length = points.Length - 1;

        System.Drawing.PointF[] result = new System.Drawing.PointF[length];
        // The first row uses P0 + 2P1, the weighting for the start of the curve.
        result[0] = new System.Drawing.PointF(
                                              points[0].X + 2 * points[1].X,
                                              points[0].Y + 2 * points[1].Y);

        // The middle rows use 4Pi + 2Pi+1. With 3 points this loop does not run and only the first
        // and last rows are set.
        for (int i = 1; i < length - 1; i++)
        {
            result[i] = new System.Drawing.PointF(
                        4 * points[i].X + 2 * points[i + 1].X,
                        4 * points[i].Y + 2 * points[i + 1].Y);
        }

        // The last row is (8Pn-1 + Pn) / 2, halved to match the 3.5 diagonal and the unit
        // off-diagonal used in the solver.
        result[length - 1] = new System.Drawing.PointF(
                                              (8 * points[length - 1].X + points[length].X) / 2.0f,
                                              (8 * points[length - 1].Y + points[length].Y) / 2.0f);

        return result;
    }

    private static float[] SolveTridiagonal(float[] values)
    {
        int n = values.Length;

        float[] a = new float[n]; // Solution vector.
        float[] b = new float[n]; // Temporary workspace.

        // The matrix has 2 on the first diagonal entry, 4 in the middle and 3.5 in the last, with
        // 1 on both off-diagonals. The forward pass eliminates the sub-diagonal, keeping each
        // ratio in b.
        float c = 2.0f;
        a[0] = values[0] / c;
        for (int i = 1; i < n; i++)
        {
            b[i] = 1.0f / c;
            // The current pivot is the diagonal value minus the ratio carried from the previous
            // row.
            c = (i < n - 1 ? 4f : 3.5f) - b[i];
            a[i] = (values[i] - a[i - 1]) / c;
        }
        // Backward substitution.
        for (int i = 1; i < n; i++)
        {
            // The sweep runs from the second-to-last unknown back to the first, subtracting each
            // ratio times the already-solved next value.
            a[n - i - 1] -= b[n - i] * a[n - i];
        }
        return a;
    }

    /// <summary>
    /// The gap between the series.
    /// </summary>
    int GapDepth
    {
        get
        {
            // The gap depth is read from the chart attributes and cast to int, and DrawCurve
            // passes it to the spline.
            return (int)chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
        }
    }

}
