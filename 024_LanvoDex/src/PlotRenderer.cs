/*
 * Draws error bars for each chart series on a Cartesian plane; any other plane type is skipped.
 * RenderCartesian walks the series and their point indices, shifting clustered bar series sideways
 * by a computed offset. It passes every point that has both an x and a y value to RenderErrorBars,
 * once for each of the series' two error-bar formats. RenderErrorBars chooses a start point, and
 * DrawErrorBar builds a line or a capped shape to the end point from GetErrorBarPoint. Each series
 * is drawn between a context.agtu call and a matching context.ague call.
 */
using System.Drawing;

internal class PlotRenderer
{
    private readonly ChartContext chart;

    internal PlotRenderer(ChartContext chart)
    {
        this.chart = chart;
    }

    internal void RenderPlane(Canvas3 canvas, RenderContext context)
    {
        if (canvas.__n44cb730c420480a0477b505a() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian)
        {
            return;
        }
        RenderCartesian((ChartPlaneRenderer)canvas, context);
    }

    private void RenderCartesian(ChartPlaneRenderer plane, RenderContext context)
    {
        for (int seriesIndex = 0; seriesIndex < chart.ioc().Count; seriesIndex++)
        {
            ActionBuilder series = (ActionBuilder)chart.ioc()[seriesIndex];
            PointF offset = GetSeriesOffset(plane, seriesIndex);
            // The context gets a new PageObject per series before any transform is set. The ague
            // call after the point loop runs once per series, so the two calls stay paired.
            context.agtu(new PageObject());
            if (!offset.IsEmpty)
            {
                // A translation is only installed when the offset is non-empty, so non-bar and
                // stacked charts draw at their plotted coordinates.
                context.agtv().SetTarget(new TransformMatrix());
                context.agtv().GetTarget().akpo(offset.X, offset.Y);
            }
            for (int i = 0; i < series.apuu(); i++)
            {
                DataPoint xValue = series.apur().asni(i);
                DataPoint yValue = series.apus().asni(i);
                // A point missing either value gets no error bars from either format.
                if (xValue != null && yValue != null)
                {
                    if (series.apuv() != null)
                    {
                        RenderErrorBars(plane, series.apuv(), context, xValue, yValue, i);
                    }
                    if (series.apuw() != null)
                    {
                        RenderErrorBars(plane, series.apuw(), context, xValue, yValue, i);
                    }
                }
            }
            context.ague();
        }
    }

    private static void RenderErrorBars(ChartPlaneRenderer plane, AxisFormat errorBars, RenderContext context, DataPoint xValue, DataPoint yValue, int index)
    {
        PointF origin;
        // When aiiz holds, the bar starts at aiiw's value along the error direction rather than at
        // the data point itself.
        if (errorBars.aiiz())
        {
            origin = GetErrorBarPoint(plane, errorBars.aiin(), errorBars.aiiw(), xValue, yValue);
        }
        else
        {
            origin = plane.__n3d914f9348c9cc0ff8a79716(xValue.wbs(), yValue.wbs());
        }
        if (errorBars.aiix())
        {
            // Both bars share the same origin. Each takes its own value for this point index, from
            // aiiu or from aiiv, so the two can end at different places.
            DrawErrorBar(plane, errorBars, context, origin, xValue, yValue, errorBars.aiiu().asni(index));
        }
        if (errorBars.aiiy())
        {
            DrawErrorBar(plane, errorBars, context, origin, xValue, yValue, errorBars.aiiv().asni(index));
        }
    }

    private static PointF GetErrorBarPoint(Canvas3 canvas, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection direction, DataPoint errorValue, DataPoint xValue, DataPoint yValue)
    {
        // Only the coordinate along the error direction takes the error value. For example,
        // direction Y with x 3, y 5 and error value 7 maps the data point (3, 7).
        float x = ((direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X) ? errorValue.wbs() : xValue.wbs());
        float y = ((direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y) ? errorValue.wbs() : yValue.wbs());
        return canvas.__n3d914f9348c9cc0ff8a79716(x, y);
    }

    private PointF GetSeriesOffset(ChartPlaneRenderer plane, int seriesIndex)
    {
        if (chart.__n5feceb66ffc86f38d952786c() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart && chart.__n5feceb66ffc86f38d952786c() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart)
        {
            return PointF.Empty;
        }
        // Stacked and percent-stacked bars get no offset; only the remaining groupings spread
        // their series side by side.
        if (GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked)
        {
            return PointF.Empty;
        }
        if (GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked)
        {
            return PointF.Empty;
        }
        ChartGroup group = (ChartGroup)(object)chart;
        int count = group.ioc().Count;
        float scale = plane.ComputeScaleFactor(count, group.ioo(), group.ior());
        float total = scale * (float)count;
        // Centers the whole group. With scale 10 and 3 series, total is 30 and the offset starts
        // at -10 before ChartLayoutHelper adds this series' share.
        float offset = (scale - total) / 2f;
        offset += ChartLayoutHelper.__n5feceb66ffc86f38d952786c(scale, count, seriesIndex, group.ior(), group.__nd4735e3a265e16eee03f5971().uic());
        // For the Bar direction the offset moves the series along Y with its sign flipped; for any
        // other direction it moves along X.
        if (group.ion() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
        {
            return new PointF(0f, 0f - offset);
        }
        return new PointF(offset, 0f);
    }

    private static void DrawErrorBar(ChartPlaneRenderer plane, AxisFormat errorBars, RenderContext context, PointF origin, DataPoint xValue, DataPoint yValue, DataPoint errorValue)
    {
        PointF endPoint = GetErrorBarPoint(plane, errorBars.aiin(), errorValue, xValue, yValue);
        TextElement element;
        if (errorBars.aiir())
        {
            element = TextElement.__n5ef6fdf32513aa7cd11f72be(origin, endPoint);
        }
        else
        {
            // The aiza test on the X difference between the two ends decides the cap's axis. When
            // it holds the cap lies along X; otherwise it lies along Y.
            bool isVertical = MathHelper2.aiza(origin.X - endPoint.X);
            float capWidth = context.agtw().oer;
            PointF[] points = new PointF[4];
            points[0] = origin;
            points[1] = endPoint;
            // The cap is centered on the end point, so a capWidth of 6 puts its ends 3 units to
            // either side.
            points[2] = (isVertical ? new PointF(endPoint.X - capWidth / 2f, endPoint.Y) : new PointF(endPoint.X, endPoint.Y - capWidth / 2f));
            points[3] = (isVertical ? new PointF(endPoint.X + capWidth / 2f, endPoint.Y) : new PointF(endPoint.X, endPoint.Y + capWidth / 2f));
            element = TextElement.ihx(points, false);
        }
        // The format from aiis is applied before the element is added to the context's current
        // target.
        FormatHelper.UpdateSeriesValues(element, errorBars.aiis(), null, (SeriesBase)context.agtw().ogg(), 0);
        context.agtv().iho(element);
    }

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping GetGrouping()
    {
        // Reads the chart's Grouping attribute and casts it to the Grouping enum; it is queried
        // afresh on each call.
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)chart.iog().amqi(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
    }
}
