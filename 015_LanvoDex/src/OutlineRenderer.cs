/*
 * Appends one curve to the render context for each entry in the chart's series list, in list
 * order.
 */
using System;
using System.Collections;

internal class OutlineRenderer : ChartSeriesBuilder
{
    private readonly SurfaceChart2 chart;

    public OutlineRenderer(DmlChartBase chartBase)
        : base(chartBase)
    {
        // The base chart is cast to SurfaceChart2, so constructing with any other chart type
        // throws InvalidCastException.
        chart = (SurfaceChart2)chartBase;
    }

    internal override void RenderPlot(IPlaneLayout layout, ChartRenderContext renderContext)
    {
        IEnumerator enumerator = chart.GetSeriesList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DataPoint point = (DataPoint)enumerator.Current;
                System.Drawing.PointF[] points = layout.__nef2d127de37b942baad06145(point);
                // Each entry, cast to DataPoint, is turned into points by the layout and passed to
                // AppendCurve with both flags false.
                CurveRenderer.AppendCurve(points, renderContext, point, false, false);
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }
}
