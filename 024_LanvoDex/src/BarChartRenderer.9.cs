internal partial class BarChartRenderer : SeriesRendererBase {
  /// <summary>
  /// The cast throws InvalidCastException unless the chart passed in is a BarChartModel, so this
  /// renderer only accepts bar chart models.
  /// </summary>
  public BarChartRenderer(ChartModel chart)
      : base(chart) {
    this.barChart = (BarChartModel) chart;
  }

  private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection GetDirection() {
    return this.barChart.GetBarDirection();
  }

  /// <summary>
  /// Stacked and PercentStacked take the stacked path, and every other grouping, including unknown
  /// values, is drawn clustered. Labels are rendered after the bars in every case. The cast throws
  /// unless the context is a CartesianPlaneRenderer.
  /// </summary>
  internal override void Render(RenderContext context, ChartContext chartContext) {
    switch (this.barChart.GetGrouping())
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
        this.RenderStacked((CartesianPlaneRenderer) context, chartContext);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Clustered:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Standard:
      default:
        this.RenderClustered((CartesianPlaneRenderer) context, chartContext);
        break;
    }
    this.GetLabelRenderer().Render(context, chartContext);
  }

  private void RenderClustered(CartesianPlaneRenderer plane, ChartContext chartContext) {
    // Each category gets one slot per series, so a cluster is barSize times the series count wide.
    this.barSize = plane.ComputeScale(this.barChart.GetSeries().Count, this.barChart.GetGapWidth());
    // In clustered mode every bar starts at this same base point.
    System.Drawing.PointF basePoint = plane.GetBasePoint();
    for (int seriesIndex = 0; seriesIndex < this.barChart.GetSeries().Count; seriesIndex++)
    {
      DataPoint series = (DataPoint) this.barChart.GetSeries()[seriesIndex];
      for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
      {
        ChartDataPoint xPoint = series.GetXValues().GetPoint(pointIndex);
        ChartDataPoint yPoint = series.GetYValues().GetPoint(pointIndex);
        System.Drawing.PointF endPoint;
        // A point with no x or y value gives a zero-length bar at the base point. It is still
        // drawn and registered.
        if (xPoint == null || yPoint == null)
          endPoint = basePoint;
        else
          endPoint = plane.Origin(xPoint.GetValue(), yPoint.GetValue());
        this.DrawBar(this.barChart.GetSeries().Count, seriesIndex, pointIndex, basePoint, endPoint, series, chartContext);
      }
    }
  }

  private void RenderStacked(CartesianPlaneRenderer plane, ChartContext chartContext) {
    // A single slot is used because all series share one column per category.
    this.barSize = plane.ComputeScale(1, this.barChart.GetGapWidth());
    System.Drawing.PointF[] baseline = BarChartRenderer.CreateBaseline(this.barChart, plane);
    foreach (DataPoint series in this.barChart.GetSeries())
    {
      for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
      {
        ChartDataPoint xPoint = series.GetXValues().GetPoint(pointIndex);
        ChartDataPoint yPoint = series.GetYValues().GetPoint(pointIndex);
        // A missing point keeps the current baseline, which makes a zero-length segment.
        System.Drawing.PointF endPoint = xPoint != null && yPoint != null ? plane.Origin(xPoint.GetValue(), yPoint.GetValue()) : baseline[pointIndex];
        // With a cluster size of 1 and a series index of 0 the offset is always 0, including on a
        // reversed axis, where it is 1·barSize − barSize·1.
        this.DrawBar(1, 0, pointIndex, baseline[pointIndex], endPoint, series, chartContext);
        // The next series starts its segment where this one ended. For example, a baseline at y
        // 100 and an end at 80 means the next series' bar for this category starts at 80.
        baseline[pointIndex] = endPoint;
      }
    }
  }

  /// <summary>
  /// The array has one entry per category, so a series may not have more points than there are
  /// categories, or the indexing in RenderStacked throws.
  /// </summary>
  private static System.Drawing.PointF[] CreateBaseline(BarChartModel chart, CartesianPlaneRenderer plane) {
    System.Drawing.PointF[] baseline = new System.Drawing.PointF[chart.GetCategoryCount()];
    // Every category starts at the point that Origin gives for the axis crossing value and zero.
    System.Drawing.PointF origin = plane.Origin(chart.GetAxis().GetCrossesAt(), 0.0f);
    for (int index = 0; index < baseline.Length; index++)
      baseline[index] = origin;
    return baseline;
  }

  private void DrawBar(
    int clusterSize,
    int seriesIndex,
    int pointIndex,
    System.Drawing.PointF startPoint,
    System.Drawing.PointF endPoint,
    DataPoint series,
    ChartContext chartContext) {
    // After the bar's bounds are computed, a styled rectangle is added to the chart elements. A
    // point group holding the same bounds and end points is then registered.
    System.Drawing.RectangleF bounds = this.GetBarBounds(clusterSize, seriesIndex, startPoint, endPoint);
    ExtensionData shape = ExtensionData.CreateRectangle(bounds);
    // The fill comes from the format for this point index, combined with the plane's theme and the
    // series shape properties.
    ChartMath.ApplyStyle((ChartDrawingElement) shape, series.GetFormats().GetFormat(pointIndex).GetFill(), (ChartTheme) chartContext.GetPlane().GetTheme(), series.GetShapeProperties());
    chartContext.GetElements().Add((ChartDrawingElement) shape);
    PointGroup group = PointGroup.Create(pointIndex, series, (ChartModel) this.barChart, chartContext, bounds, startPoint, endPoint);
    this.RegisterPointGroup(group);
  }

  private System.Drawing.RectangleF GetBarBounds(int clusterSize, int seriesIndex, System.Drawing.PointF startPoint, System.Drawing.PointF endPoint) {
    // Example: with a barSize of 10 and 3 series, the cluster is 30 wide. Series 1 gets an offset
    // of 10, and series 0 gets 0, or 20 on a reversed axis, which mirrors the order.
    float clusterWidth = this.barSize * clusterSize;
    float offset;
    if (this.barChart.GetAxis().IsReversed())
      offset = clusterWidth - this.barSize * (seriesIndex + 1);
    else
      offset = this.barSize * seriesIndex;

    // For columns, the cluster is centred on the end X. An end X of 100 gives a left of 85, so
    // series 1 in the example sits at 95.
    float left = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column
      ? endPoint.X - clusterWidth / 2f
      : startPoint.X;
    // For horizontal bars, the top is the end Y plus 15 minus 10 in the example, and subtracting
    // the offset stacks series upward across the 30-unit band around the end Y.
    float top = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar
      ? endPoint.Y + clusterWidth / 2f - this.barSize
      : startPoint.Y;

    float x = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column
      ? left + offset
      : left;
    float y = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar
      ? top - offset
      : endPoint.Y;
    // For horizontal bars the width is end X minus start X, with no absolute value taken.
    float width = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column
      ? this.barSize
      : endPoint.X - startPoint.X;
    // For columns the height is start Y minus end Y, because screen Y grows downward.
    float height = this.GetDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar
      ? this.barSize
      : startPoint.Y - endPoint.Y;

    return new System.Drawing.RectangleF(x, y, width, height);
  }
}
