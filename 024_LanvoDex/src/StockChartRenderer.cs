/*
 * Renders line-style stock charts. For each series that has points, it draws the line path and
 * markers as the chart's flags allow, queues data labels built from RenderState, and finally calls
 * ChartSeriesRenderer for chart-wide parts. Legend entries are passed to BezierCurveRenderer along
 * with the chart's marker setting.
 */
using System.Drawing;

internal class StockChartRenderer : ChartRendererBase
{
    private ILineChart lineChart;

    public StockChartRenderer(ChartBase chart) : base(chart)
    {
        lineChart = (ILineChart)chart;
    }

    internal override void RenderPlot(IPlaneLayout layout, ChartContext context)
    {
        foreach (ChartSeries series in lineChart.GetSeries())
        {
            // The painter is prepared again for each series, before its points are read.
            Painter.Prepare(layout, context);
            PointF[] points = layout.GetPoints(series);
            if (points.Length == 0)
            {
                continue;
            }
            // Smoothing turns on when the chart is smooth and the series is not; otherwise a
            // series with its own smoothing setting uses it, and the rest stay unsmoothed.
            bool smooth;
            if (lineChart.IsSmooth() && !series.IsSmooth())
            {
                smooth = true;
            }
            else if (series.HasSmoothing())
            {
                smooth = series.IsSmooth();
            }
            else
            {
                smooth = false;
            }
            if (lineChart.ShowLines())
            {
                BezierCurveRenderer.RenderCurveSegment(points, true, context, series, false, smooth);
            }
            if (lineChart.ShowMarkers())
            {
                BezierCurveRenderer.RenderMarkers(points, context, series);
            }
            // Labels are built from RenderState, which stays null until BeginRender has run.
            LabelLayout[] labels = LabelLayout.CreateForPoints(RenderState, series, points);
            AddLabels(labels);
        }
        ChartSeriesRenderer.RenderChart((ChartBase)lineChart, layout, context);
    }

    protected override void AddCategoryEntries(GroupContext group, ChartContext context)
    {
        BezierCurveRenderer.RenderSegments((ChartBase)lineChart, lineChart.ShowMarkers(), group, context);
    }

    protected override void AddSeries(GroupContext group, ChartContext context)
    {
        BezierCurveRenderer.RenderSeriesSegments((ChartBase)lineChart, lineChart.ShowMarkers(), group, context);
    }
}
