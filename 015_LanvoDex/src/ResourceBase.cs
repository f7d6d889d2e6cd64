/// <summary>
/// Gives derived resources a public Dispose method that does nothing.
/// </summary>
internal abstract class ResourceBase : ManagedResource
{
	public void Dispose()
	{
	}

	protected ResourceBase()
	{
	}
}
