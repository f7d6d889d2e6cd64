/// <summary>
/// Adds nothing to ChartSourceBase; its settings go straight to the base constructor.
/// </summary>
internal class DefaultChartSource : ChartSourceBase
{
  public DefaultChartSource(ChartSourceSettings settings)
    : base(settings)
  {
  }
}
