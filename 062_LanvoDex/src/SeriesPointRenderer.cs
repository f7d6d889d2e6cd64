/*
 * Strokes every series of a surface chart as a curve through the points that the plane maps it to.
 */
using System.Drawing;

internal class SeriesPointRenderer : ChartPlotter {

    private readonly SurfaceChart2 surfaceChart;

    public SeriesPointRenderer(sprᷯ chart) : base(chart) {
        // A chart that is not a SurfaceChart2 throws InvalidCastException here.
        this.surfaceChart = (SurfaceChart2)chart;
    }

    internal override void Plot(IChartPlane chartPlane, ChartContext2 chartContext) {
        foreach (ChartModel series in this.surfaceChart.ᜎ()) {
            PointF[] points = chartPlane.PointsFor(series);
            BezierPathWriter.StrokeCurve(points, chartContext, series, false, false);
        }
    }
}
