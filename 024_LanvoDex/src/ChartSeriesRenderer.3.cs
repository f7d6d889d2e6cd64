/*
 * Draws line-type chart series into a RenderContext3, either flat or projected in depth, and
 * builds per-series or per-point shapes into a ShapeCollection. The main override runs mao().ous
 * first and then renders each series from the points the element computes. After that it adds the
 * optional man and mam passes, then the first-to-last connector lines, then trendlines, in that
 * order. Flat series become straight segments or cubic Bezier curves, and smooth curves pass
 * through every knot using control points from a tridiagonal solve.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class ChartSeriesRenderer : ChartRendererBase
{
    /// <summary>
    /// Same object as the ChartContext given to the constructor, seen through ISeriesModel. The
    /// static members take the chart as a parameter instead.
    /// </summary>
    private readonly ISeriesModel seriesModel;

    public ChartSeriesRenderer(ChartContext chart)
        : base(chart)
    {
        // The cast throws InvalidCastException if the chart does not implement ISeriesModel, so
        // only such contexts can be given to this renderer.
        seriesModel = (ISeriesModel)chart;
    }

    /// <summary>
    /// The element is cast to AxisLabelPainter for depth series and to CartesianPlaneRenderer
    /// afterwards, so it must support those casts for the paths the model flags select.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(ChartElement element, RenderContext3 paintParams)
    {
        mao().ous(element, paintParams);
        foreach (DataPoint2 serie in seriesModel.jhj())
        {
            // Each series gets its own point array from the element, and that array drives both
            // its outline and the BarElement list built for it.
            PointF[] array = element.__ne7f6c011776e8db7cd330b54(serie);
            if (seriesModel.jhr())
            {
                RenderSerie3D((AxisLabelPainter)element, serie, array, paintParams);
            }
            else
            {
                RenderSerie(serie, array, paintParams);
            }
        }
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)element;
        if (seriesModel.ahmk())
        {
            man(plane, paintParams);
        }
        if (seriesModel.ahmn())
        {
            mam(plane, paintParams);
        }
        // Connector lines are drawn only for flat charts; when jhr() is true they are skipped even
        // if ahmr().wub() is set.
        if (seriesModel.ahmr().wub() && !seriesModel.jhr())
        {
            RenderSerieLines(plane, paintParams);
        }
        // Trendlines are added after everything else this method draws.
        TrendlineRenderer.DrawTrendlines((ChartContext)seriesModel, element, paintParams);
    }

    /// <summary>
    /// Both shape overrides pass ahmo() as the marker flag. This one may split the first series
    /// into one shape per name, while QuariRialine always emits one shape per series.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(ShapeCollection shapes, RenderContext3 paintParams)
    {
        AddSeriesShapes((ChartContext)seriesModel, seriesModel.ahmo(), shapes, paintParams);
    }

    protected override void QuariRialine(ShapeCollection shapes, RenderContext3 paintParams)
    {
        AddSerieShapes((ChartContext)seriesModel, seriesModel.ahmo(), shapes, paintParams);
    }

    /// <summary>
    /// Reads jhj()[0] with no count check, so the chart must hold at least one series. If the first
    /// series' aqoa().ruw() is false, it falls back to one shape per series. Otherwise it adds one
    /// shape per returned name, styled with ruw(i) at the same index and keyed by that name.
    /// </summary>
    internal static void AddSeriesShapes(ChartContext chart, bool showMarkers, ShapeCollection shapes, RenderContext3 paintParams)
    {
        DataPoint2 serie = (DataPoint2)chart.jhj()[0];
        if (!serie.aqoa().ruw())
        {
            AddSerieShapes(chart, showMarkers, shapes, paintParams);
            return;
        }
        string[] names = ChartRendererBase.__n5feceb66ffc86f38d952786c(chart, serie);
        for (int i = 0; i < names.Length; i++)
        {
            PdfAnnotation shape = ElementBuilder.wsz(true, showMarkers, serie.aqni(), serie.aqoa().ruw(i), shapes.aqlf().adrx(), shapes.aqlf().adry(), shapes.aqlf().adrz(), paintParams);
            shapes.aqla((PdfElement2)shape, names[i]);
        }
    }

    /// <summary>
    /// Each series yields one shape styled with its aqnz() value and keyed by its aqob() value; an
    /// empty jhj() adds nothing.
    /// </summary>
    internal static void AddSerieShapes(ChartContext chart, bool showMarkers, ShapeCollection shapes, RenderContext3 paintParams)
    {
        foreach (DataPoint2 serie in chart.jhj())
        {
            PdfAnnotation shape = ElementBuilder.wsz(true, showMarkers, serie.aqni(), serie.aqnz(), shapes.aqlf().adrx(), shapes.aqlf().adry(), shapes.aqlf().adrz(), paintParams);
            shapes.aqla((PdfElement2)shape, serie.aqob());
        }
    }

    /// <summary>
    /// For each data index, joins the position built from the first series' aqnp and aqnq points to
    /// the same position from the last series; middle series are not read. The loop count comes
    /// from the first series only, and an index where any of the four points is null draws nothing.
    /// </summary>
    private void RenderSerieLines(CartesianPlaneRenderer plane, RenderContext3 paintParams)
    {
        // With a single series there is no separate first and last, so nothing is drawn.
        if (seriesModel.jhj().Count <= 1)
        {
            return;
        }
        DataPoint2 firstSerie = (DataPoint2)seriesModel.jhj()[0];
        DataPoint2 lastSerie = (DataPoint2)seriesModel.jhj()[seriesModel.jhj().Count - 1];
        // One step size, taken from ahmr().wty(), is shared by every connector.
        float step = plane.ComputeStepSize(1, seriesModel.ahmr().wty(), 0);
        for (int i = 0; i < firstSerie.aqns(); i++)
        {
            DataPoint firstLow = firstSerie.aqnp().atgi(i);
            DataPoint firstHigh = firstSerie.aqnq().atgi(i);
            DataPoint lastLow = lastSerie.aqnp().atgi(i);
            DataPoint lastHigh = lastSerie.aqnq().atgi(i);
            if (firstLow == null || firstHigh == null || lastLow == null || lastHigh == null)
            {
                continue;
            }
            PointF start = plane.__n44cb730c420480a0477b505a(firstLow.__n6b86b273ff34fce19d6b804e(), firstHigh.__n6b86b273ff34fce19d6b804e());
            PointF end = plane.__n44cb730c420480a0477b505a(lastLow.__n6b86b273ff34fce19d6b804e(), lastHigh.__n6b86b273ff34fce19d6b804e());
            ShapeTreeRenderer.__n5feceb66ffc86f38d952786c(start, end, step, seriesModel.ahmr(), paintParams);
        }
    }

    /// <summary>
    /// The ahna(0, ...) call and the later ahnk() call bracket the side and man drawing, so drawing
    /// meant for that group belongs between them. Bars are built from the projected front points,
    /// not the raw array.
    /// </summary>
    private void RenderSerie3D(AxisLabelPainter painter, DataPoint2 serie, PointF[] array, RenderContext3 paintParams)
    {
        BarProjector projector = new BarProjector(painter, serie, paintParams, serie.aqni(), GapDepth);
        paintParams.ahna(0, new PdfAnnotation());
        RenderSides(projector, array);
        if (seriesModel.ahmk())
        {
            PointF offset = projector.aoxm(painter.__n71ee45a3c0db9a9865f7313d());
            this.__n5feceb66ffc86f38d952786c(projector.aoxo(array), offset, paintParams, paintParams.ahnb());
        }
        paintParams.ahnk();
        BarElement[] bars = BarElement.aqlz(maq(), serie, projector.aoxo(array));
        base.__n5feceb66ffc86f38d952786c(bars);
    }

    /// <summary>
    /// For n points it builds n - 1 quadrilaterals, each joining two neighbouring front points to
    /// their back counterparts, with depths[i] for the pair. Example: 3 points give (back0, front0,
    /// front1, back1) and (back1, front1, front2, back2).
    /// </summary>
    private static void RenderSides(BarProjector projector, PointF[] array)
    {
        PointF[] front = projector.aoxo(array);
        PointF[] back = projector.aoxm(front);
        float[] depths = BarProjector.aoxn(array);
        for (int i = 0; i < array.Length - 1; i++)
        {
            PointF[] side = new PointF[] { back[i], front[i], front[i + 1], back[i + 1] };
            projector.aoxm(side, false, i, depths[i]);
        }
    }

    /// <summary>
    /// Smoothing is on when either the model or the series asks for it. The outline here is always
    /// open and segmented, and markers follow when ahmo() is true.
    /// </summary>
    private void RenderSerie(DataPoint2 serie, PointF[] array, RenderContext3 paintParams)
    {
        bool smooth = seriesModel.ahmq() || serie.aqnm();
        AppendSegmentShape(array, false, paintParams, serie, false, smooth);
        if (seriesModel.ahmo())
        {
            RenderMarkers(array, paintParams, serie);
        }
        BarElement[] bars = BarElement.aqlz(maq(), serie, array);
        base.__n5feceb66ffc86f38d952786c(bars);
    }

    internal static void AppendSegmentShape(PointF[] array, bool closed, RenderContext3 paintParams, DataPoint2 serie, bool singlePath, bool smooth)
    {
        PdfAnnotation shape = CreateSerieShape(array, closed, paintParams, serie, singlePath, smooth);
        paintParams.ahnb().__n454f63ac30c8322997ef025e((PdfElement2)shape);
    }

    private static PdfAnnotation CreateSerieShape(PointF[] array, bool closed, RenderContext3 paintParams, DataPoint2 serie, bool singlePath, bool smooth)
    {
        if (!singlePath)
        {
            return CreateSegmentedShape(array, paintParams, serie, smooth);
        }
        return CreateSinglePathShape(array, closed, paintParams, serie, smooth);
    }

    /// <summary>
    /// serie.aqnm() is checked again so that callers passing smooth = false still get curves for
    /// series that set it.
    /// </summary>
    private static PdfAnnotation CreateSegmentedShape(PointF[] array, RenderContext3 paintParams, DataPoint2 serie, bool smooth)
    {
        PdfAnnotation shape = new PdfAnnotation();
        if (smooth || serie.aqnm())
        {
            AddSmoothSegments(serie, array, shape, paintParams);
        }
        else
        {
            AddStraightSegments(serie, array, shape, paintParams);
        }
        return shape;
    }

    /// <summary>
    /// Only points whose wul() is false are collected, and the second loop indexes array and ruw by
    /// position in that list. previous starts at array[0], and each drawn segment joins it to
    /// array[i], styled with ruw(i) and the data series from ahnc().oym().
    /// </summary>
    private static void AddStraightSegments(DataPoint2 serie, PointF[] array, PdfAnnotation shape, RenderContext3 paintParams)
    {
        if (array.Length == 0)
        {
            return;
        }
        PointF previous = array[0];
        bool connected = true;
        ArrayList visiblePoints = new ArrayList();
        for (int i = 0; i < serie.aqns(); i++)
        {
            DataPoint point = serie.aqnq().atgi(i);
            if (!point.wul())
            {
                visiblePoints.Add(point);
            }
        }
        for (int i = 0; i < visiblePoints.Count; i++)
        {
            DataPoint point = (DataPoint)visiblePoints[i];
            if (point.wul())
            {
                connected = false;
                previous = array[i];
                continue;
            }
            if (connected)
            {
                GraphicsPath3 path = GraphicsPath3.jbq(previous, array[i]);
                shape.__n454f63ac30c8322997ef025e((PdfElement2)path);
                ChartDrawing.aizy(path, serie.aqoa().ruw(i), (ChartDataSeries)paintParams.ahnc().oym(), serie.aqni());
            }
            connected = true;
            previous = array[i];
        }
    }

    /// <summary>
    /// ComputeControlPoints yields 3n - 2 points for n knots, so segment k uses bezierPoints[3k]
    /// through [3k + 3]. With 4 knots the loop visits i = 0, 3 and 6, and a blank at index 2 drops
    /// i = 3. Fewer than two points throw inside ComputeControlPoints.
    /// </summary>
    private static void AddSmoothSegments(DataPoint2 serie, PointF[] array, PdfAnnotation shape, RenderContext3 paintParams)
    {
        PointF[] bezierPoints = ComputeControlPoints(array);
        int segmentIndex = 0;
        ArrayList blankIndices = new ArrayList();
        int index = 0;
        foreach (DataPoint point in serie.aqnq().atgh().ahoz().aovx())
        {
            if (point.wul())
            {
                blankIndices.Add(index);
            }
            index++;
        }
        for (int i = 0; i < bezierPoints.Length - 3; i += 3)
        {
            bool skip = false;
            foreach (int blankIndex in blankIndices)
            {
                // i / 3 is the segment number, and i / 3 + 1 is the index of the knot that segment
                // ends on.
                if (i / 3 + 1 == blankIndex)
                {
                    skip = true;
                }
            }
            if (skip)
            {
                continue;
            }
            GraphicsPath3 path = new GraphicsPath3();
            shape.__n454f63ac30c8322997ef025e((PdfElement2)path);
            // segmentIndex counts drawn segments only and is raised before use. The first drawn
            // segment therefore takes ruw(1), and a skipped segment does not advance it.
            segmentIndex++;
            PointF[] segment = new PointF[] { bezierPoints[i], bezierPoints[i + 1], bezierPoints[i + 2], bezierPoints[i + 3] };
            path.__n454f63ac30c8322997ef025e((PdfElement2)BezierSegment2.omn(segment));
            ChartDrawing.aizy(path, serie.aqoa().ruw(segmentIndex), (ChartDataSeries)paintParams.ahnc().oym(), serie.aqni());
        }
    }

    /// <summary>
    /// All points go into one BezierSegment2, either the interleaved smooth control points or the
    /// raw array with false. It is styled with serie.aqnz() and ahnc().oyi(), unlike the segmented
    /// route, which uses ruw(i) and oym().
    /// </summary>
    private static PdfAnnotation CreateSinglePathShape(PointF[] array, bool closed, RenderContext3 paintParams, DataPoint2 serie, bool smooth)
    {
        PdfAnnotation shape = new PdfAnnotation();
        GraphicsPath3 path = new GraphicsPath3();
        BezierSegment2 segment;
        if (smooth || serie.aqnm())
        {
            segment = BezierSegment2.omn(ComputeControlPoints(array));
        }
        else
        {
            segment = BezierSegment2.omn(array, false);
        }
        path.__n454f63ac30c8322997ef025e((PdfElement2)segment);
        ChartDrawing.aizy(path, serie.aqnz(), (ChartDataSeries)paintParams.ahnc().oyi(), serie.aqni());
        shape.__n454f63ac30c8322997ef025e((PdfElement2)path);
        return shape;
    }

    /// <summary>
    /// Draws one marker per point, styled by ruw(i).yxj() at the same index as array.
    /// </summary>
    internal static void RenderMarkers(PointF[] array, RenderContext3 paintParams, DataPoint2 serie)
    {
        for (int i = 0; i < array.Length; i++)
        {
            MarkerDrawer.uxe(array[i], serie.aqoa().ruw(i).yxj(), serie.aqni(), paintParams);
        }
    }

    /// <summary>
    /// Builds an open cubic Bezier spline through every knot. First control points come from the
    /// tridiagonal solve and second ones from the overload given both arrays; the result is
    /// interleaved as knot, control, control, knot. Null input or fewer than two knots throw before
    /// any work.
    /// </summary>
    internal static PointF[] ComputeControlPoints(PointF[] knots)
    {
        if (knots == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        if (knots.Length < 2)
        {
            throw new ArgumentException(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
        }
        PointF[] firstControlPoints = ComputeFirstControlPoints(knots);
        PointF[] secondControlPoints = __n5feceb66ffc86f38d952786c(knots, firstControlPoints);
        return InterleaveControlPoints(knots, firstControlPoints, secondControlPoints);
    }

    /// <summary>
    /// For n segments, one right-hand side is built and solved once for X and once for Y. A single
    /// segment needs no system: the control point lies one third of the way from knots[0] to
    /// knots[1], so (0,0) and (3,6) give (1,2).
    /// </summary>
    private static PointF[] ComputeFirstControlPoints(PointF[] knots)
    {
        int count = knots.Length - 1;
        PointF[] result = new PointF[count];
        if (count == 1)
        {
            result[0] = new PointF((2f * knots[0].X + knots[1].X) / 3f, (2f * knots[0].Y + knots[1].Y) / 3f);
            return result;
        }
        PointF[] rhs = BuildRightHandSide(knots);
        float[] rhsX = new float[rhs.Length];
        float[] rhsY = new float[rhs.Length];
        for (int i = 0; i < rhs.Length; i++)
        {
            rhsX[i] = rhs[i].X;
            rhsY[i] = rhs[i].Y;
        }
        float[] x = SolveTridiagonal(rhsX);
        float[] y = SolveTridiagonal(rhsY);
        for (int i = 0; i < count; i++)
        {
            result[i] = new PointF(x[i], y[i]);
        }
        return result;
    }

    /// <summary>
    /// Output length is 3k - 2 for k knots. Knots sit at multiples of 3, with segment i's two
    /// control points right after knot i. The last knot has no following slots, which the position
    /// + 1 check enforces; 3 knots give K0 C0 D0 K1 C1 D1 K2.
    /// </summary>
    private static PointF[] InterleaveControlPoints(PointF[] knots, PointF[] firstControlPoints, PointF[] secondControlPoints)
    {
        PointF[] result = new PointF[knots.Length * 3 - 2];
        for (int i = 0; i < knots.Length; i++)
        {
            int position = i * 3;
            result[position] = knots[i];
            if (position + 1 < result.Length)
            {
                result[position + 1] = firstControlPoints[i];
                result[position + 2] = secondControlPoints[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Row 0 is K0 + 2K1, interior rows are 4Ki + 2Ki+1, and the last row is (8Kn-1 + Kn) / 2,
    /// matching the diagonal used by SolveTridiagonal. With two segments the loop does not run and
    /// only the end rows are set. It is reached only for two or more segments.
    /// </summary>
    private static PointF[] BuildRightHandSide(PointF[] knots)
    {
        int count = knots.Length - 1;
        PointF[] rhs = new PointF[count];
        for (int i = 1; i < count - 1; i++)
        {
            rhs[i] = new PointF(4f * knots[i].X + 2f * knots[i + 1].X, 4f * knots[i].Y + 2f * knots[i + 1].Y);
        }
        rhs[0] = new PointF(knots[0].X + 2f * knots[1].X, knots[0].Y + 2f * knots[1].Y);
        rhs[count - 1] = new PointF((8f * knots[count - 1].X + knots[count].X) / 2f, (8f * knots[count - 1].Y + knots[count].Y) / 2f);
        return rhs;
    }

    /// <summary>
    /// Does a forward sweep and then back substitution for a system with ones off the diagonal and
    /// a diagonal of 2 in the first row, 4 inside and 3.5 in the last. temp[i] keeps 1 over the
    /// previous pivot for the back pass. Example: X of knots (0,0), (1,1), (2,0) gives rhs [2, 5],
    /// the sweep gives 1 and 4/3, and the result is [1/3, 4/3].
    /// </summary>
    private static float[] SolveTridiagonal(float[] rhs)
    {
        int count = rhs.Length;
        float[] solution = new float[count];
        float[] temp = new float[count];
        float divisor = 2f;
        solution[0] = rhs[0] / divisor;
        for (int i = 1; i < count; i++)
        {
            temp[i] = 1f / divisor;
            divisor = (i < count - 1 ? 4f : 3.5f) - temp[i];
            solution[i] = (rhs[i] - solution[i - 1]) / divisor;
        }
        for (int i = 1; i < count; i++)
        {
            solution[count - i - 1] -= temp[count - i] * solution[count - i];
        }
        return solution;
    }

    /// <summary>
    /// Read from the chart's GapDepth attribute on every access and truncated by the int cast. It
    /// only feeds the BarProjector in RenderSerie3D.
    /// </summary>
    private int GapDepth
    {
        get
        {
            return (int)seriesModel.jhn().anjc(DmlChartAttrs.GapDepth);
        }
    }
}
