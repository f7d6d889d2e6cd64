/// <summary>
/// Accepts an IItemCollection2 for processing.
/// </summary>
internal interface IVisitorHost
{
	void Accept(IItemCollection2 items);
}
