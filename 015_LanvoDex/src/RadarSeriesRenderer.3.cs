/*
 * Draws a radar chart. For each series, the plane's points are closed into a ring by repeating the
 * first point and drawn as a polygon, filled only for the Filled style. Markers are added for the
 * Marker style, and BarParts built from the ring are registered. Legend outline and highlight use
 * SmoothCurveBuilder helpers unless the style is Filled, which uses the base line and point
 * rendering instead.
 */
using System.Drawing;

internal class RadarSeriesRenderer : ChartRendererBase2
{
    private DmlRadarChart radarChart;

    public RadarSeriesRenderer(ChartBase chart) : base(chart)
    {
        // The cast throws InvalidCastException for any chart that is not a DmlRadarChart.
        radarChart = (DmlRadarChart)chart;
    }

    private bool IsMarker()
    {
        return radarChart.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Marker;
    }

    private bool IsFilled()
    {
        return radarChart.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Filled;
    }

    internal override void DrawSeries(IChartPlane plane, RenderContext context)
    {
        foreach (SeriesData series in radarChart.GetSeriesList())
        {
            PointF[] points = plane.GetSeriesPoints(series);
            // Five points become six, the last equal to the first; an empty series yields one
            // point at (0,0).
            PointF[] closed = new PointF[points.Length + 1];
            points.CopyTo(closed, 0);
            closed[closed.Length - 1] = closed[0];
            SmoothCurveBuilder.DrawPolygon(closed, context, series, IsFilled(), series.GetFormat());
            if (IsMarker())
            {
                SmoothCurveBuilder.DrawMarkers(closed, context, series);
            }
            // Parts are built from the closed ring, so they include the repeated closing point.
            BarPart[] parts = BarPart.Create(series, radarChart, context, closed);
            this.AddParts(parts);
        }
    }

    protected override void DrawOutline(ChartLegendLayout layout, RenderContext context)
    {
        if (!IsFilled())
        {
            SmoothCurveBuilder.RenderChildren(radarChart, IsMarker(), layout, context);
            return;
        }
        base.RenderSeriesLines(layout, context);
    }

    protected override void DrawHighlight(ChartLegendLayout layout, RenderContext context)
    {
        if (!IsFilled())
        {
            SmoothCurveBuilder.RenderPoints(radarChart, IsMarker(), layout, context);
            return;
        }
        base.RenderSeriesPoints(layout, context);
    }
}
