/*
 * Renders radar-chart series. For each series the builder turns the data into points, and the
 * first point is repeated at the end to close the polygon. The closed polygon then feeds the
 * shape, the optional markers and the labels. The chart's aezu() style selects the behaviour.
 * Marker turns on markers, and Filled fills the shape and passes both canvas overrides on to the
 * base class. Every other style sends those overrides to the ChartRenderer helpers instead.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarSeriesRenderer : ChartRendererBase
{
    /// <summary>
    /// The constructor casts the chart it is given to RadarSeries, so passing any other chart type
    /// throws InvalidCastException.
    /// </summary>
    private RadarSeries chart;

    public RadarSeriesRenderer(ChartBase chart)
        : base(chart)
    {
        this.chart = (RadarSeries) chart;
    }

    protected override void __n5feceb66ffc86f38d952786c(IGeometryBuilder builder, ChartContext3 context)
    {
        foreach (ChartSeries series in this.chart.SeriesList)
        {
            PointF[] points = builder.TransformPoints(series);
            // The copy is one element longer and its last slot repeats the first point: 5 points
            // become 6. A series with no points yields a single default point at (0,0).
            PointF[] closed = new PointF[points.Length + 1];
            points.CopyTo(closed, 0);
            closed[closed.Length - 1] = closed[0];
            ChartRenderer.AddBezierShape(closed, true, context, series, this.IsFilled, series.aqmw());
            if (this.IsMarker)
                ChartRenderer.__n5feceb66ffc86f38d952786c(closed, context, series);
            LabelPlacer2[] labels = LabelPlacer2.CreateForAll(this.RenderState, series, closed);
            this.__n5feceb66ffc86f38d952786c(labels);
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(Canvas6 canvas, ChartContext3 context)
    {
        // Without the Filled style only the named styles are applied and the base rendering is
        // skipped.
        if (!this.IsFilled)
        {
            ChartRenderer.ApplyNamedStyles((ChartBase) this.chart, this.IsMarker, canvas, context);
            return;
        }

        base.__n5feceb66ffc86f38d952786c(canvas, context);
    }

    protected override void RenderSeriesBars(Canvas6 canvas, ChartContext3 context)
    {
        // The bar pass likewise uses the ChartRenderer helper unless the style is Filled.
        if (!this.IsFilled)
        {
            ChartRenderer.__n5feceb66ffc86f38d952786c((ChartBase) this.chart, this.IsMarker, canvas, context);
        }
        else
        {
            base.RenderSeriesBars(canvas, context);
        }
    }

    private bool IsMarker
    {
        get
        {
            return this.chart.aezu() == RadarStyle.Marker;
        }
    }

    private bool IsFilled
    {
        get
        {
            return this.chart.aezu() == RadarStyle.Filled;
        }
    }
}
