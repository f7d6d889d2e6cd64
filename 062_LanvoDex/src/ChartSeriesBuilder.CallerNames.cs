// The names 015 DmlChartBase calls on its series renderer (015 ChartSeriesBuilder): the plot drawn on a plane, and the data labels attached after it.
internal abstract partial class ChartSeriesBuilder
{
    internal void DrawPlane(IPlaneLayout layout, ChartRenderContext context)
    {
        RenderPlot(layout, context);
    }

    internal void Draw(ChartRenderContext context)
    {
        AttachLabels(context);
    }
}
