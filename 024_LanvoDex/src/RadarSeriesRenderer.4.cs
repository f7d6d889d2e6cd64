/// <summary>
/// Draws a radar chart series. For each data point it closes the point's polygon, draws it filled
/// or unfilled according to the radar style, adds markers for the marker style, and records the
/// point groups built from that polygon. Outline and area drawing use the radar-specific painters
/// for unfilled styles and the base defaults for the filled style. Both style checks read the
/// series on every call, so a style change takes effect on the next draw.
/// </summary>
class RadarSeriesRenderer : SeriesRendererBase
{
    /// <summary>
    /// The model must be a RadarSeries, or the cast throws InvalidCastException.
    /// </summary>
    public RadarSeriesRenderer(ChartModel model) : base(model)
    {
        series = (RadarSeries)model;
    }

    private System.Boolean IsMarkerStyle
    {
        get { return series.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Marker; }
    }

    private System.Boolean IsFilled
    {
        get { return series.GetRadarStyle() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Filled; }
    }

    internal override void DrawSeries(RenderContext context, ChartContext chart)
    {
        System.Collections.IEnumerator enumerator = series.GetPoints().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DataPoint point = (DataPoint)enumerator.Current;
                System.Drawing.PointF[] polygon = context.GetPolygon(point);
                // The array is one longer so the first vertex can be repeated at the end; 5
                // vertices become 6 with the last equal to the first.
                System.Drawing.PointF[] closed = new System.Drawing.PointF[polygon.Length + 1];
                polygon.CopyTo(closed, 0);
                closed[closed.Length - 1] = closed[0];
                ChartPainter.DrawSeriesPolygon(closed, chart, point, IsFilled, point.GetFormat());
                if (IsMarkerStyle)
                {
                    ChartPainter.DrawSeriesMarkers(closed, chart, point);
                }
                // The groups are built from the closed polygon, so they include the repeated first
                // vertex.
                PointGroup[] groups = PointGroup.Create(point, (ChartModel)series, chart, closed);
                this.AddGroups(groups);
            }
        }
        finally
        {
            // The enumerator is disposed when it supports IDisposable, as a foreach loop would do.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected override void DrawOutline(PlotContext plot, ChartContext chart)
    {
        // Non-filled styles use the radar outline painter, which is told whether markers are on.
        if (!IsFilled)
        {
            ChartPainter.DrawRadarOutline((ChartModel)series, IsMarkerStyle, plot, chart);
            return;
        }
        base.DrawDefaultOutline(plot, chart);
    }

    protected override void DrawArea(PlotContext plot, ChartContext chart)
    {
        // Non-filled styles use the radar area painter, and the filled style uses the base default
        // area.
        if (!IsFilled)
        {
            ChartPainter.DrawRadarArea((ChartModel)series, IsMarkerStyle, plot, chart);
            return;
        }
        base.DrawDefaultArea(plot, chart);
    }

    RadarSeries series;
}
