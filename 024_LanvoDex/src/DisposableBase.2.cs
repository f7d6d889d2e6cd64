/// <summary>
/// Abstract base whose Dispose does nothing, leaving subclasses nothing to release.
/// </summary>
internal abstract class DisposableBase : IChartBase
{
	public void Dispose()
	{
	}

	protected DisposableBase()
	{
	}
}
