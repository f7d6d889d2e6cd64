/*
 * Draws each series of a chart as a line shape with optional markers, then trendlines, and hands
 * Draw's legend entries to ChartRenderer helpers that follow the marker setting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DmlChartRenderer : ChartRendererBase
{
    private IChartOptions options;

    public DmlChartRenderer(ChartBase oSurface) : base(oSurface)
    {
        // The chart passed in must also implement IChartOptions, or construction throws
        // InvalidCastException.
        this.options = (IChartOptions) oSurface;
    }

    protected override void RenderCore(IGeometryBuilder oRenderer, ChartContext3 oSurface)
    {
        foreach (object seriesObj in options.SeriesList())
        {
            ChartSeries series = (ChartSeries) seriesObj;

            // The layout is applied again before each series is transformed into points.
            Layout().Apply(oRenderer, oSurface);

            PointF[] finalPoints = oRenderer.TransformPoints(series);

            // A series that yields no points gets no shape, markers or labels.
            if (finalPoints.Length > 0)
            {
                bool bApplyBiggerConnSite;
                // Chart-wide smoothing wins when the series itself is not smoothed; otherwise an
                // explicit series setting decides, and the default is false. For example, chart on
                // with series off gives true, and chart off with series set on gives true.
                if (options.UseSmoothing() && !series.Smoothing())
                    bApplyBiggerConnSite = true;
                else if (series.HasSmoothing())
                    bApplyBiggerConnSite = series.Smoothing();
                else
                    bApplyBiggerConnSite = false;

                if (options.ShowLines())
                {
                    ChartRenderer.AddBezierShape(finalPoints, true, oSurface, series, false,
                                                 bApplyBiggerConnSite);
                }

                if (options.ShowMarkers())
                {
                    ChartRenderer.DrawMarkers(finalPoints, oSurface, series);
                }

                // Label placers are stored on the base class for ApplyLayerLayouts to run later.
                LabelPlacer2[] results = LabelPlacer2.CreateForAll(RenderState(), series, finalPoints);
                this.AddLayers(results);
            } //if
        } //foreach

        TrendlineRenderer.Draw((ChartBase) options, oRenderer, oSurface);
    }

    protected override void RenderCategoryBars(Canvas6 oRenderer, ChartContext3 oSurface)
    {
        ChartRenderer.ApplyNamedStyles((ChartBase) this.options, this.options.ShowMarkers(), oRenderer, oSurface);
    }

    protected override void RenderSeriesBars(Canvas6 oRenderer, ChartContext3 oSurface)
    {
        ChartRenderer.RenderSeries((ChartBase) this.options, this.options.ShowMarkers(), oRenderer, oSurface);
    }
}
