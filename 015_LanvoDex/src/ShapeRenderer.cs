/*
 * Draws a surface chart by stroking one curve per series through the points that the draw context
 * computed for that series.
 */
using System.Drawing;

internal class ShapeRenderer : ChartGroupBase
{
    private readonly SurfaceChart2 chart;

    public ShapeRenderer(ChartBase chart)
        : base(chart)
    {
        // The cast means any chart that is not a SurfaceChart2 throws InvalidCastException here.
        this.chart = (SurfaceChart2)chart;
    }

    internal override void Draw(ChartDrawContext drawContext, ChartContext context)
    {
        foreach (ChartSeries series in chart.GetSeries())
        {
            PointF[] points = drawContext.GetPoints(series);
            LineChartRenderer.StrokeCurve(points, context, series, false, false);
        }
    }
}
