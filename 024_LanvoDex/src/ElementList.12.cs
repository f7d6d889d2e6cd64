/// <summary>
/// Keeps Element2 items in the inherited CollectionBase list, adding or removing one item per call.
/// </summary>
internal class ElementList : System.Collections.CollectionBase
{
	public void AddItem(Element2 item)
	{
		List.Add(item);
	}

	public void RemoveItem(Element2 item)
	{
		List.Remove(item);
	}
}
