/// <summary>
/// A value type that pairs link information with a handle context.
/// </summary>
internal struct ResultPair
{
	public LinkInfo First;

	public IHandleContext Second;
}
