/// <summary>
/// Supplies a ChartItem on request through its single Provide method.
/// </summary>
internal interface IProvider
{
    ChartItem Provide();
}
