/// <summary>
/// Holds one resource item, read by Entry() and replaced by Entry(value).
/// </summary>
internal class ResourceHolder : ResourceBase
{
	private ResourceItem entry;

	public ResourceItem Entry()
	{
		return this.entry;
	}

	public void Entry(ResourceItem value)
	{
		this.entry = value;
	}
}
