/*
 * Renders a line chart's series, legend entries and extra decorations into a render context.
 * RenderSeries is the entry point. It draws the background, then either extruded 3D faces or flat
 * 2D lines for each series, then drop lines, high-low lines, up-down bars and trendlines in that
 * fixed order. Smoothed lines come from ComputeSmoothCurve, which turns the data points into a
 * chain of cubic Bezier segments by solving a tridiagonal system for the control points. The
 * legend methods build one symbol per series or per category, using the same line-shape builder as
 * the plot.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class SeriesRenderer2 : ChartPlot
{
    /// <summary>
    /// The constructor fills this from the same model given to the base class, so the cast throws
    /// if the model is not a LineChart2.
    /// </summary>
    private readonly LineChart2 lineChart;

    public SeriesRenderer2(ChartModel model)
        : base(model)
    {
        this.lineChart = (LineChart2)model;
    }

    /// <summary>
    /// Series are drawn before the decorations, so drop lines, high-low lines, up-down bars and
    /// trendlines paint over the lines. The context must also be a CartesianPlane, or the cast
    /// after the loop throws.
    /// </summary>
    protected override void RenderSeries(ChartDrawContext context, RenderContext3 renderContext)
    {
        this.Background().Draw(context, renderContext);

        foreach (ChartSeries series in this.lineChart.Series())
        {
            PointF[] points = context.GetSeriesPoints(series);
            if (this.lineChart.Is3D())
            {
                this.RenderSeries3D((ChartAxisView)context, series, points, renderContext);
            }
            else
            {
                this.RenderSeries2D(series, points, renderContext);
            }
        }

        CartesianPlane plane = (CartesianPlane)context;
        if (this.lineChart.HasDropLines())
        {
            this.DrawDropLines(plane, renderContext);
        }
        if (this.lineChart.HasHiLowLines())
        {
            this.DrawHiLowLines(plane, renderContext);
        }
        // Up-down bars are drawn only for 2D charts, even when they are set to visible.
        if (this.lineChart.UpDownBars().IsVisible() && !this.lineChart.Is3D())
        {
            this.DrawUpDownBars(plane, renderContext);
        }

        TrendlineRenderer.Render((ChartModel)this.lineChart, context, renderContext);
    }

    protected override void RenderWithOptions(LegendBuilder legend, RenderContext3 renderContext)
    {
        RenderDataLabels((ChartModel)this.lineChart, this.lineChart.ShowMarker(), legend, renderContext);
    }

    protected override void RenderOverlay(LegendBuilder legend, RenderContext3 renderContext)
    {
        RenderDataPoints((ChartModel)this.lineChart, this.lineChart.ShowMarker(), legend, renderContext);
    }

    /// <summary>
    /// Gives one legend entry per category when the first series has per-point formats, and falls
    /// back to one entry per series when it has none.
    /// </summary>
    internal static void RenderDataLabels(ChartModel model, bool showMarker, LegendBuilder legend, RenderContext3 renderContext)
    {
        ChartSeries series = (ChartSeries)model.Series()[0];
        if (!series.PointFormats().HasItems())
        {
            RenderDataPoints(model, showMarker, legend, renderContext);
            return;
        }
        // Category index i also selects the point format, so each legend symbol matches the
        // styling of that category's point.
        string[] array = ChartPlot.GetCategoryNames(model, series);
        for (int i = 0; i < array.Length; i++)
        {
            ShapeGroup2 shape = ChartShapeBuilder.BuildLineSeries(true, showMarker, series.Index(), series.PointFormats().GetFormat(i), legend.SymbolArea().Start(), legend.SymbolArea().Center(), legend.SymbolArea().End(), renderContext);
            legend.AddEntry((ContentElement)shape, array[i]);
        }
    }

    /// <summary>
    /// Each series gets a short line sample, with an optional marker, drawn across the legend's
    /// symbol area from its start, center and end points.
    /// </summary>
    internal static void RenderDataPoints(ChartModel model, bool showMarker, LegendBuilder legend, RenderContext3 renderContext)
    {
        foreach (ChartSeries series in model.Series())
        {
            ShapeGroup2 shape = ChartShapeBuilder.BuildLineSeries(true, showMarker, series.Index(), series.Format(), legend.SymbolArea().Start(), legend.SymbolArea().Center(), legend.SymbolArea().End(), renderContext);
            legend.AddEntry((ContentElement)shape, series.Name());
        }
    }

    /// <summary>
    /// Bars join the first and last series at each category index; any series in between are
    /// ignored.
    /// </summary>
    private void DrawUpDownBars(CartesianPlane plane, RenderContext3 renderContext)
    {
        // A bar needs two distinct series, so a chart with zero or one series draws none.
        if (this.lineChart.Series().Count <= 1)
        {
            return;
        }
        ChartSeries firstSeries = (ChartSeries)this.lineChart.Series()[0];
        ChartSeries lastSeries = (ChartSeries)this.lineChart.Series()[this.lineChart.Series().Count - 1];
        // The bar width is computed once from the gap width and shared by every bar.
        float num = plane.CalculateBarWidth(1, this.lineChart.UpDownBars().GapWidth(), 0);
        for (int i = 0; i < firstSeries.PointCount(); i++)
        {
            DataPoint2 firstX = firstSeries.XValues().GetPoint(i);
            DataPoint2 firstY = firstSeries.YValues().GetPoint(i);
            DataPoint2 lastX = lastSeries.XValues().GetPoint(i);
            DataPoint2 lastY = lastSeries.YValues().GetPoint(i);
            // An index is skipped if either series lacks an X or Y value there, which also covers
            // a last series shorter than the first.
            if (firstX == null || firstY == null || lastX == null || lastY == null)
            {
                continue;
            }

            PointF pointF = plane.MapToPlotPoint(firstX.Value(), firstY.Value());
            PointF pointF2 = plane.MapToPlotPoint(lastX.Value(), lastY.Value());
            LineDrawer.DrawUpDownBar(pointF, pointF2, num, this.lineChart.UpDownBars(), renderContext);
        }
    }

    /// <summary>
    /// Faces and drop lines go into their own group, opened here and closed before the paths are
    /// added, so the series renders as one unit.
    /// </summary>
    private void RenderSeries3D(ChartAxisView view, ChartSeries series, PointF[] points, RenderContext3 renderContext)
    {
        BarElementBuilder builder = new BarElementBuilder(view, series, renderContext, series.Index(), this.GetGapDepth());
        renderContext.BeginGroup(0, new ShapeGroup2());
        AddSeriesFaces(builder, points);
        if (this.lineChart.HasDropLines())
        {
            PointF origin = builder.ProjectPoint(view.GetOrigin());
            this.Draw3DDropLines(builder.ProjectFront(points), origin, renderContext, renderContext.CurrentGroup());
        }
        renderContext.EndGroup();
        // Paths are built from the projected front points, so they line up with the visible front
        // edge rather than the unprojected 2D points.
        ChartPath[] array = ChartPath.Create(this.PlotBounds(), series, builder.ProjectFront(points));
        base.AddPaths(array);
    }

    /// <summary>
    /// Builds one quadrilateral face for each pair of neighbouring points, going back i, front i,
    /// front i+1, back i+1, so n points give n-1 faces.
    /// </summary>
    private static void AddSeriesFaces(BarElementBuilder builder, PointF[] points)
    {
        PointF[] array = builder.ProjectFront(points);
        PointF[] array2 = builder.ProjectBack(array);
        // Depths are computed from the unprojected points, and face i takes depth i for the
        // builder's ordering.
        float[] array3 = BarElementBuilder.ComputeDepths(points);
        for (int i = 0; i < points.Length - 1; i++)
        {
            PointF[] coords = new PointF[]
            {
                array2[i], array[i], array[i + 1], array2[i + 1]
            };
            builder.AddFace(coords, false, i, array3[i]);
        }
    }

    /// <summary>
    /// The chart-level smooth setting overrides the series setting, and the series value is used
    /// only when the chart's is off.
    /// </summary>
    private void RenderSeries2D(ChartSeries series, PointF[] points, RenderContext3 renderContext)
    {
        bool smooth;
        if (this.lineChart.Smooth())
        {
            smooth = true;
        }
        else
        {
            smooth = series.IsSmooth();
        }
        // asPath is false here, so the 2D line is built from separate segments that can each carry
        // their own point format.
        AddCurveShape(points, false, renderContext, series, false, smooth);
        if (this.lineChart.ShowMarker())
        {
            DrawMarkers(points, renderContext, series);
        }
        ChartPath[] array = ChartPath.Create(this.PlotBounds(), series, points);
        base.AddPaths(array);
    }

    /// <summary>
    /// flag is passed only to the path-based builder; the segment builder does not use it.
    /// </summary>
    internal static void AddCurveShape(PointF[] points, bool flag, RenderContext3 renderContext, ChartSeries series, bool asPath, bool smooth)
    {
        ShapeGroup2 value = BuildCurveShape(points, flag, renderContext, series, asPath, smooth);
        renderContext.CurrentGroup().Add((ContentElement)value);
    }

    private static ShapeGroup2 BuildCurveShape(PointF[] points, bool flag, RenderContext3 renderContext, ChartSeries series, bool asPath, bool smooth)
    {
        if (!asPath)
        {
            return BuildSegmentShape(points, renderContext, series, smooth);
        }
        return BuildPathShape(points, flag, renderContext, series, smooth);
    }

    /// <summary>
    /// Either the smooth argument or the series' own smooth setting selects Bezier segments.
    /// </summary>
    private static ShapeGroup2 BuildSegmentShape(PointF[] points, RenderContext3 renderContext, ChartSeries series, bool smooth)
    {
        ShapeGroup2 group = new ShapeGroup2();

        if (smooth || series.IsSmooth())
        {
            AddCurveSegments(series, points, group, renderContext);
        }
        else
        {
            AddStraightSegments(series, points, group, renderContext);
        }

        return group;
    }

    /// <summary>
    /// Draws one straight segment per step, ending at points[i] and formatted with point format i.
    /// </summary>
    private static void AddStraightSegments(ChartSeries series, PointF[] points, ShapeGroup2 group, RenderContext3 renderContext)
    {
        if (points.Length == 0)
        {
            return;
        }
        PointF previous = points[0];
        bool hasPrevious = true;
        ArrayList arrayList = new ArrayList();
        // Only non-empty Y values are collected, so i in the next loop counts non-empty values and
        // not raw data indices.
        for (int j = 0; j < series.PointCount(); j++)
        {
            DataPoint2 item = series.YValues().GetPoint(j);
            if (!item.IsEmpty())
            {
                arrayList.Add(item);
            }
        }

        for (int i = 0; i < arrayList.Count; i++)
        {
            DataPoint2 point = (DataPoint2)arrayList[i];
            if (point.IsEmpty())
            {
                hasPrevious = false;
                previous = points[i];
                continue;
            }
            if (hasPrevious)
            {
                PdfPath2 path = PdfPath2.CreateLine(previous, points[i]);
                group.Add((ContentElement)path);
                ChartGeometry.ApplyFormat(path, series.PointFormats().GetFormat(i), (FillStyle)renderContext.Styles().SegmentFill(), series.Index());
            }
            hasPrevious = true;
            previous = points[i];
        }
    }

    /// <summary>
    /// Draws one Bezier segment between each pair of neighbouring data points and skips any segment
    /// that ends on an empty value.
    /// </summary>
    private static void AddCurveSegments(ChartSeries series, PointF[] points, ShapeGroup2 group, RenderContext3 renderContext)
    {
        PointF[] curve = ComputeSmoothCurve(points);
        int formatIndex = 0;
        bool flag;
        ArrayList arrayList = new ArrayList();
        int index = 0;

        // Records the positions of empty values in the cached point list; position k+1 being empty
        // removes the segment from point k to point k+1.
        foreach (DataPoint2 point in series.YValues().GetData().GetCache().Points())
        {
            if (point.IsEmpty())
            {
                arrayList.Add(index);
            }
            index++;
        }

        // Segment k starts at curve[3k] and uses four entries. For 3 points the curve has 7
        // entries, so i takes the values 0 and 3, which gives two segments.
        for (int i = 0; i < curve.Length - 3; i += 3)
        {
            flag = false;
            foreach (int emptyIndex in arrayList)
            {
                if (i / 3 + 1 == emptyIndex)
                {
                    flag = true;
                }
            }

            if (!flag)
            {
                PdfPath2 path = new PdfPath2();
                group.Add((ContentElement)path);
                // The counter is increased before use, so the first drawn segment takes point
                // format 1, and skipped segments do not advance it.
                formatIndex++;
                PointF[] coords = new PointF[]
                {
                    curve[i], curve[i + 1], curve[i + 2], curve[i + 3]
                };
                path.Add((ContentElement)PathFigure2.Create(coords));
                ChartGeometry.ApplyFormat(path, series.PointFormats().GetFormat(formatIndex), (FillStyle)renderContext.Styles().SegmentFill(), series.Index());
            }
        }
    }

    /// <summary>
    /// Builds the whole series as one figure with the series-level format and path fill, instead of
    /// per-point segments.
    /// </summary>
    private static ShapeGroup2 BuildPathShape(PointF[] points, bool flag, RenderContext3 renderContext, ChartSeries series, bool smooth)
    {
        ShapeGroup2 group = new ShapeGroup2();
        PdfPath2 path = new PdfPath2();
        PathFigure2 figure;

        if (smooth)
        {
            figure = PathFigure2.Create(ComputeSmoothCurve(points));
        }
        else
        {
            if (series.IsSmooth())
            {
                figure = PathFigure2.Create(ComputeSmoothCurve(points));
            }
            else
            {
                figure = PathFigure2.Create(points, false);
            }
        }

        path.Add((ContentElement)figure);
        ChartGeometry.ApplyFormat(path, series.Format(), (FillStyle)renderContext.Styles().PathFill(), series.Index());
        group.Add((ContentElement)path);

        return group;
    }

    /// <summary>
    /// Point index i selects both the position and the marker format, one marker per point.
    /// </summary>
    internal static void DrawMarkers(PointF[] points, RenderContext3 renderContext, ChartSeries series)
    {
        int num = 0;
        while (num < points.Length)
        {
            MarkerRenderer.DrawMarker(points[num], series.PointFormats().GetFormat(num).Marker(), series.Index(), renderContext);
            num++;
        }
    }

    /// <summary>
    /// Joining the segments with matching first and second derivatives at every inner point gives a
    /// tridiagonal system for the first control points. The second control points come from the
    /// first, and the result holds every data point with two control points between each
    /// neighbouring pair.
    /// </summary>
    internal static PointF[] ComputeSmoothCurve(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("é", 7));
        }
        // A curve needs at least one segment, so null or single-point input throws instead of
        // returning an empty array.
        if (points.Length < 2)
        {
            throw new ArgumentException(PdfNamedAction.b("À", 7), PdfNamedAction.b("Ë", 7));
        }
        PointF[] array = ComputeFirstControlPoints(points);
        PointF[] array2 = ComputeSecondControlPoints(points, array);
        return MergeControlPoints(points, array, array2);
    }

    /// <summary>
    /// With n segments there is one first control point per segment.
    /// </summary>
    private static PointF[] ComputeFirstControlPoints(PointF[] points)
    {
        int num = points.Length - 1;
        PointF[] array = new PointF[num];
        // A single segment has no system to solve, and its control point sits one third of the way
        // along. For example, (0,0) to (3,6) gives (1,2).
        if (num == 1)
        {
            array[0] = new PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return array;
        }
        // The X and Y coordinates are independent, so the same system is solved once for each
        // axis.
        PointF[] array2 = BuildRightHandSide(points);
        float[] array3 = new float[array2.Length];
        float[] array4 = new float[array2.Length];
        for (int i = 0; i < array2.Length; i++)
        {
            array3[i] = array2[i].X;
            array4[i] = array2[i].Y;
        }
        float[] array5 = SolveTridiagonal(array3);
        float[] array6 = SolveTridiagonal(array4);
        for (int i = 0; i < num; i++)
        {
            array[i] = new PointF(array5[i], array6[i]);
        }
        return array;
    }

    /// <summary>
    /// The output has 3m-2 entries for m points, with data points at multiples of 3. For m=3 that
    /// is P0, c1, c2, P1, c1, c2, P2.
    /// </summary>
    private static PointF[] MergeControlPoints(PointF[] points, PointF[] firstControlPoints, PointF[] secondControlPoints)
    {
        PointF[] array = new PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            int num = i * 3;
            array[num] = points[i];
            // Only the last data point has no control points after it, because its index plus one
            // is not below length minus one.
            if (num + 1 < array.Length - 1)
            {
                array[num + 1] = firstControlPoints[i];
                array[num + 2] = secondControlPoints[i];
            }
        }
        return array;
    }

    /// <summary>
    /// Builds the right-hand side for n = points.Length - 1 unknowns. Interior rows are 4Pi +
    /// 2Pi+1, and the first and last rows use the boundary conditions.
    /// </summary>
    private static PointF[] BuildRightHandSide(PointF[] points)
    {
        int num = points.Length - 1;
        PointF[] array = new PointF[num];
        for (int i = 1; i < num - 1; i++)
        {
            array[i] = new PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        // The end rows are set after the loop. With three points the loop body never runs, and
        // these two rows fill the whole array.
        array[0] = new PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        // The last row is halved to match the 3.5 diagonal used in SolveTridiagonal.
        array[num - 1] = new PointF((8f * points[num - 1].X + points[num].X) / 2f, (8f * points[num - 1].Y + points[num].Y) / 2f);
        return array;
    }

    /// <summary>
    /// Solves a tridiagonal system with 1 on both off-diagonals and a diagonal of 2 first, 4 inside
    /// and 3.5 last, using forward elimination and then back substitution.
    /// </summary>
    private static float[] SolveTridiagonal(float[] values)
    {
        int num = values.Length;
        float[] array = new float[num];
        float[] array2 = new float[num];
        float num2 = 2f;
        array[0] = values[0] / num2;
        int num3 = 1;
        while (num3 < num)
        {
            array2[num3] = 1f / num2;
            // Each pivot is the current diagonal entry less the elimination factor from the row
            // above.
            num2 = ((num3 < num - 1) ? 4f : 3.5f) - array2[num3];
            array[num3] = (values[num3] - array[num3 - 1]) / num2;
            num3++;
        }
        // Back substitution runs from the second-to-last row up to the first, subtracting the
        // already-solved row below.
        for (int i = 1; i < num; i++)
        {
            array[num - i - 1] -= array2[num - i] * array[num - i];
        }
        return array;
    }

    /// <summary>
    /// Reads the chart's gap depth attribute as an int and passes it to the 3D face builder.
    /// </summary>
    private int GetGapDepth()
    {
        int result = (int)this.lineChart.Attributes().GetValue(DmlChartAttrs.GapDepth);
        return result;
    }
}
