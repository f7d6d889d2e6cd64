/// <summary>
/// Returns a new TraceLogger on every call and caches none.
/// </summary>
internal class DefaultLoggerProvider : IStore
{
	public ILogger __n5feceb66ffc86f38d952786c()
	{
		return new TraceLogger();
	}
}
