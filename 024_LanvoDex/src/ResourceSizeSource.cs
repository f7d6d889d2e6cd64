/// <summary>
/// Returns the Length of the ugh value reached through the wrapped resource, looked up again on
/// each call.
/// </summary>
internal class ResourceSizeSource : ResourceSourceBase
{
	protected EmbeddedResource Resource;

	internal ResourceSizeSource(EmbeddedResource resource)
	{
		Resource = resource;
	}

	public virtual long ByteLength()
	{
		return Resource.__n349c41201b62db851192665c().ahcb().ugh.Length;
	}
}
