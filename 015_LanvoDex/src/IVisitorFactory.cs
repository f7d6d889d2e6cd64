/// <summary>
/// Visits a brush, layout and tile metrics, and creates another IVisitorFactory.
/// </summary>
internal interface IVisitorFactory
{
    void Visit(PsTextureBrush brush, ChartElementLayout layout, TileMetrics metrics);

    IVisitorFactory Create();
}
