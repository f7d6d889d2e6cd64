/// <summary>
/// Passes the chart source settings unchanged to the ChartSourceBase constructor and adds nothing
/// else.
/// </summary>
internal class BaseStyleWrapper : ChartSourceBase
{
	public BaseStyleWrapper(ChartSourceSettings settings) : base(settings)
	{
	}
}
