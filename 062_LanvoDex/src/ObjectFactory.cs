/// <summary>
/// Supplies a new LineWrapper as the list transform on each List() call.
/// </summary>
internal class ObjectFactory : IListProvider
{
	public IListTransform List()
	{
		return new LineWrapper();
	}
}
