/*
 * Draws a stock-style chart onto a Cartesian plane. RenderPlot first runs the painter's setup on
 * the plane. AssignSeries then maps the chart's series, by position, to high/low/close or
 * open/high/low/close roles, and caches each one's plotted points and a bar width. Next come the
 * optional hi-low lines and the up-down bars, then one bar per point index. Each assigned series
 * is then drawn as a line with its labels, and the shared series renderer finishes the chart. The
 * role fields and point arrays are shared state, so AssignSeries must run before any bar or line
 * step reads them.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ArcRenderer : ChartRendererBase
{
    /// <summary>
    /// This is the same chart passed to the base constructor, cast once here; the constructor
    /// throws InvalidCastException for any chart that is not a StockChart2.
    /// </summary>
    private readonly StockChart2 stockChart;
    private ChartSeries openSeries;
    private ChartSeries highSeries;
    private ChartSeries lowSeries;
    private ChartSeries closeSeries;
    /// <summary>
    /// Plotted positions per series, filled from the plane by AssignSeries and read by point index
    /// in RenderBarAt.
    /// </summary>
    private PointF[] openPoints;
    private PointF[] highPoints;
    private PointF[] lowPoints;
    private PointF[] closePoints;
    private float barWidth;

    public ArcRenderer(ChartBase chart) : base(chart)
    {
        stockChart = (StockChart2)chart;
    }

    internal override void RenderPlot(IPlaneLayout plane, ChartContext context)
    {
        Painter().otm(plane, context);
        CartesianChartPlane cartesianPlane = (CartesianChartPlane)plane;
        this.AssignSeries(cartesianPlane);
        // OpenSeries and CloseSeries return the high and low series, so the hi-low lines and
        // up-down bars depend on those two being assigned.
        if (OpenSeries() != null && CloseSeries() != null)
        {
            if (stockChart.HasDropLines())
            {
                RenderHiLowLines(cartesianPlane, context);
            }
            RenderUpDownBars(cartesianPlane, context);
        }
        // The loop bound is the chart's largest point count, so each array read in RenderBarAt
        // must hold at least that many points.
        for (int i = 0; i < stockChart.GetMaxPointCount(); i++)
        {
            this.RenderBarAt(i, context);
        }
        this.RenderLineSeries(context, openPoints, openSeries);
        this.RenderLineSeries(context, closePoints, closeSeries);
        this.RenderLineSeries(context, highPoints, highSeries);
        this.RenderLineSeries(context, lowPoints, lowSeries);
        ChartSeriesRenderer.RenderChart((ChartBase)stockChart, plane, context);
    }

    protected override void AddCategoryEntries(GroupContext group, ChartContext context)
    {
        AddSeries(group, context);
    }

    protected override void AddSeries(GroupContext group, ChartContext context)
    {
        foreach (ChartSeries series in stockChart.GetSeries())
        {
            var element = ChartElementFactory.wry(series.aqme(), series.aqmw().rtr(), group.aqkb().adqu(), context);
            group.aqjw(element, series.aqmx());
        }
    }

    private void RenderBarAt(int index, ChartContext context)
    {
        // Both fields are set only when the chart has exactly four series, so with three series no
        // bars are drawn.
        if (openSeries != null && closeSeries != null)
        {
            DrawBar(openPoints[index], closePoints[index], barWidth, stockChart.UpDownBars(), context);
        }
    }

    internal static void DrawBar(PointF start, PointF end, float width, ChartAttributeValue upDownBars, ChartContext context)
    {
        // For start (100, 80), end (100, 50) and width 10, the height is -30, x is 95 and y is 80,
        // so the rectangle is centred on start.X and spans from start.Y to end.Y.
        float height = end.Y - start.Y;
        float x = start.X - width / 2f;
        float y = start.Y;
        RectangleF bounds = new RectangleF(x, y, width, height);
        // A negative height selects the first fill and the first up-down line set; any other
        // height selects the second of each.
        FillStyle fill = (height < 0f) ? context.StyleResolver().oxo() : context.StyleResolver().oxb();
        ChartLines lines = new ChartLines();
        // Without up-down settings, the bar keeps a default ChartLines.
        if (upDownBars != null)
        {
            lines = (height < 0f) ? upDownBars.wsz() : upDownBars.wsy();
        }
        LineShape shape = LineShape.__n1253e9373e781b7500266caa(bounds);
        ChartFormatHelper.RenderChartPart(shape, lines, null, fill, 0);
        context.CurrentState().Add3(shape);
    }

    private void RenderLineSeries(ChartContext context, PointF[] points, ChartSeries series)
    {
        // A null series means that role was never assigned, so its point array, which is also
        // unset, is not read.
        if (series != null)
        {
            BezierCurveRenderer.RenderCurveSegment(points, true, context, series, false, false);
            BezierCurveRenderer.__n5feceb66ffc86f38d952786c(points, context, series);
            LabelLayout[] labels = LabelLayout.CreateForPoints(RenderState(), series, points);
            __n5feceb66ffc86f38d952786c(labels);
        }
    }

    private void AssignSeries(CartesianChartPlane plane)
    {
        // Three series become high, low and close; four become open, high, low and close. Any
        // other count leaves the fields as they were.
        int count = stockChart.GetSeries().Count;
        if (count == 3)
        {
            int i = 1;
            foreach (ChartSeries current in stockChart.GetSeries())
            {
                switch (i)
                {
                    case 1:
                        highSeries = current;
                        highPoints = plane.GetPoints(highSeries);
                        break;
                    case 2:
                        lowSeries = current;
                        lowPoints = plane.GetPoints(lowSeries);
                        break;
                    case 3:
                        closeSeries = current;
                        closePoints = plane.GetPoints(closeSeries);
                        break;
                }
                i++;
            }
        }
        else if (count == 4)
        {
            int j = 1;
            foreach (ChartSeries current in stockChart.GetSeries())
            {
                switch (j)
                {
                    case 1:
                        openSeries = current;
                        openPoints = plane.GetPoints(openSeries);
                        break;
                    case 2:
                        highSeries = current;
                        highPoints = plane.GetPoints(highSeries);
                        break;
                    case 3:
                        lowSeries = current;
                        lowPoints = plane.GetPoints(lowSeries);
                        break;
                    case 4:
                        closeSeries = current;
                        closePoints = plane.GetPoints(closeSeries);
                        break;
                }
                j++;
            }
        }

        // The bar width is computed for every series count, passing the up-down bars value to the
        // axis scale, or 0 when the chart has none.
        barWidth = plane.ComputeAxisScale(1, (stockChart.UpDownBars() == null) ? 0 : stockChart.UpDownBars().wsx(), 0);
    }

    protected override ChartSeries OpenSeries()
    {
        return highSeries;
    }

    protected override ChartSeries CloseSeries()
    {
        return lowSeries;
    }
}
