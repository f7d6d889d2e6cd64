/// <summary>
/// Supplies the list transformer used for shape options.
/// </summary>
internal class NodeFactory : ShapeOptions
{
	public IListTransformer CreateTransformer()
	{
		return new ListTransformer();
	}
}
