/*
 * Draws a radar chart's series as closed polygons, picking filled, marker-only or other drawing
 * from the chart group's aags() style. The constructor keeps the group cast as RadarChartSeries in
 * vyf, and every member reads it from there. DrawRadarSeries closes each series' point list and
 * passes it to ShapeHelper and BarShape, while DrawOutline and DrawBackground use base drawing
 * only for the filled style.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// 单面雷达图系列进程实现类。
/// </summary>
internal partial class RadarSeriesRenderer : ChartPlotter
{
    /// <summary>
    /// 类构造函数。
    /// </summary>
    /// <param name="chartgroup">图表绘制器</param>
    public RadarSeriesRenderer(ChartContext2 chartgroup)
        : base(chartgroup)
    {
        // The cast throws InvalidCastException if chartgroup is not a RadarChartSeries.
        this.vyf = (RadarChartSeries)chartgroup;
    }

    /// <summary>
    /// 当前雷达图类型是否是只有标记。
    /// </summary>
    private bool IsMarkerOnly
    {
        get
        {
            return this.vyf.aags() == RadarStyle.Marker;
        }
    }

    /// <summary>
    /// 当前雷达图类型是否是填充。
    /// </summary>
    private bool IsFilled
    {
        get
        {
            return this.vyf.aags() == RadarStyle.Filled;
        }
    }

    internal override void DrawRadarSeries(ChartData A_0, ChartModel A_1)
    {
        foreach (Series series in this.vyf.euv())
        {
            PointF[] points = A_0.__nef2d127de37b942baad06145(series);
            // The first point is repeated at the end so the path returns to its start, so five
            // points become six with the last equal to the first.
            PointF[] closedPoints = new PointF[points.Length + 1];
            points.CopyTo(closedPoints, 0);
            closedPoints[closedPoints.Length - 1] = closedPoints[0];
            ShapeHelper.__n6b86b273ff34fce19d6b804e(closedPoints, A_1, series, this.IsFilled, series.xlp());

            // Marker-only style draws markers in addition to the shape call above.
            if (this.IsMarkerOnly)
            {
                ShapeHelper.__n5feceb66ffc86f38d952786c(closedPoints, A_1, series);
            }

            BarShape[] shapes = BarShape.maz(series, this.vyf, A_1, closedPoints);
            this.__n5feceb66ffc86f38d952786c(shapes);
        }
    }

    protected override void DrawOutline(ChartRenderArgs A_0, ChartModel A_1)
    {
        // The filled style takes the base drawing and returns before ShapeHelper.
        if (this.IsFilled)
        {
            base.__n5feceb66ffc86f38d952786c(A_0, A_1);
            return;
        }

        ShapeHelper.__n6b86b273ff34fce19d6b804e(this.vyf, this.IsMarkerOnly, A_0, A_1);
    }

    protected override void DrawBackground(ChartRenderArgs A_0, ChartModel A_1)
    {
        if (this.IsFilled)
        {
            base.__n6b86b273ff34fce19d6b804e(A_0, A_1);
        }
        else
        {
            ShapeHelper.__n5feceb66ffc86f38d952786c(this.vyf, this.IsMarkerOnly, A_0, A_1);
        }
    }
}
