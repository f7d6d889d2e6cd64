/*
 * Draws radar series as closed outlines with the line chart helpers. Filled style fills each
 * outline and keeps the base rendering path. Other styles are rendered as line segments, and
 * Marker style also draws point markers.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarChartGroup : ChartGroupBase
{
  private readonly RadarChart radarChart;

  public RadarChartGroup(ChartBase chart)
    : base(chart)
  {
    this.radarChart = (RadarChart) chart;
  }

  private bool IsMarker()
  {
    return this.radarChart.GetRadarStyle() == RadarStyle.Marker;
  }

  private bool IsFilled()
  {
    return this.radarChart.GetRadarStyle() == RadarStyle.Filled;
  }

  internal override void Draw(ChartDrawContext drawContext, ChartContext context)
  {
    foreach (ChartSeries series in this.radarChart.GetSeries())
    {
      PointF[] points = drawContext.GetPoints(series);
      // Appending the first point closes the outline: five points become six, with the last equal
      // to the first.
      PointF[] closedPoints = new PointF[points.Length + 1];
      points.CopyTo(closedPoints, 0);
      closedPoints[closedPoints.Length - 1] = closedPoints[0];
      LineChartGroup.StrokeCurve(closedPoints, context, series, this.IsFilled(), series.IsSmooth());
      if (this.IsMarker())
        LineChartGroup.DrawPoints(closedPoints, context, series);
      // Labels are built from the closed array, so the repeated point is passed as well.
      DataLabel2[] labels = DataLabel2.CreateAll(series, (ChartBase) this.radarChart, context, closedPoints);
      this.AddEntries(labels);
    }
  }

  protected override void RenderSeries(ChartSeriesData series, ChartContext context)
  {
    // Every style except Filled is emitted as line segments instead of through the base rendering.
    if (!this.IsFilled())
    {
      LineChartGroup.EmitSegments((ChartBase) this.radarChart, this.IsMarker(), series, context);
      return;
    }
    base.RenderSeries(series, context);
  }

  protected override void RenderAllSeries(ChartSeriesData series, ChartContext context)
  {
    if (!this.IsFilled())
    {
      LineChartGroup.EmitAllSegments((ChartBase) this.radarChart, this.IsMarker(), series, context);
      return;
    }
    base.RenderAllSeries(series, context);
  }
}
