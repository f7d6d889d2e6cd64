/*
 * Draws each series from the model's iau sequence as a curve: the canvas turns the series into
 * points, and CurveRenderer adds them to the page with both flags false.
 */
using System.Drawing;
using LanvoDex.Graphics;

internal class PathItemRenderer
    : ChartRendererBase
{
    readonly RecordSource source;

    public PathItemRenderer(ChartModel model)
        : base(model)
    {
        // The cast through object throws InvalidCastException when the model is not a
        // RecordSource.
        this.source = (RecordSource)(object)model;
    }

    internal override void __n5feceb66ffc86f38d952786c(ChartCanvas canvas, RenderContext2 context)
    {
        foreach (ChartSeries current in source.iau())
        {
            PointF[] points = canvas.__nef2d127de37b942baad06145(current);
            CurveRenderer.AddCurveToPage(points, context, current, false, false);
        }
    }
}
