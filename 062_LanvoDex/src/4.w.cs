/// <summary>
/// Returns a new DefaultDataSource on each call to Source, so no state is shared between callers.
/// </summary>
internal class DefaultSourceProvider : SourceProvider
{
	public DataSource Source()
	{
		return new DefaultDataSource();
	}
}
