/*
 * Draws scatter series. Each series with points gets an optional curve and optional markers,
 * chosen by the host's flags. Its data-label paths are then collected as children for later
 * arranging, and trendlines are drawn once all series are done. Legend entries go through
 * SeriesRenderer2 instead of the base class's rectangle entries.
 */
using System.Drawing;

internal class ScatterPlot : ChartPlot
{
    private IChartHost host;

    public ScatterPlot(ChartModel model)
        : base(model)
    {
        // The model must implement IChartHost, or this cast throws.
        host = (IChartHost)model;
    }

    protected override void RenderCore(ChartDrawContext drawContext, RenderContext3 context)
    {
        foreach (ChartSeries series in host.Series())
        {
            Drawer.Paint(drawContext, context);
            PointF[] points = drawContext.GetSeriesPoints(series);
            // A series with no mapped points gets no line, markers or labels.
            if (points.Length == 0)
            {
                continue;
            }

            // Host smoothing applies to unmodified series; otherwise an enabled series uses its
            // own modified flag. A smooth host with a modified, enabled series yields true, while
            // a modified, disabled series yields false.
            bool smooth;
            if (host.IsSmooth() && !series.IsModified())
            {
                smooth = true;
            }
            else if (series.IsEnabled())
            {
                smooth = series.IsModified();
            }
            else
            {
                smooth = false;
            }

            if (host.ShowLines())
            {
                SeriesRenderer2.AddCurveShape(points, true, context, series, false, smooth);
            }

            if (host.ShowMarkers())
            {
                SeriesRenderer2.DrawMarkers(points, context, series);
            }

            // RenderContext was set by Render just before RenderCore ran, so the labels get the
            // current placement.
            ChartPath[] labels = ChartPath.CreateAll(RenderContext, series, points);
            AddChildren(labels);
        }

        TrendlineRenderer.Render((ChartModel)host, drawContext, context);
    }

    protected override void RenderCategories(LegendBuilder legend, RenderContext3 context)
    {
        SeriesRenderer2.RenderDataLabels((ChartModel)host, host.ShowMarkers(), legend, context);
    }

    protected override void RenderSeries(LegendBuilder legend, RenderContext3 context)
    {
        SeriesRenderer2.RenderDataPoints((ChartModel)host, host.ShowMarkers(), legend, context);
    }
}
