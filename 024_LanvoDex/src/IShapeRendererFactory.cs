/// <summary>
/// Creates a ShapeRenderContext for a given ChartSpec.
/// </summary>
internal interface IShapeRendererFactory
{
    ShapeRenderContext CreateContext(ChartSpec chart);
}
