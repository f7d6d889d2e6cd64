/// <summary>
/// Base type whose subclasses supply chart data through GetData.
/// </summary>
internal abstract class ChartSource
{
  public abstract ChartData GetData();
}
