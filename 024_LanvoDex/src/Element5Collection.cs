/// <summary>
/// Typed list of Element5 items; the indexer casts each stored object back to Element5.
/// </summary>
internal class Element5Collection : System.Collections.CollectionBase
{
	public void Add(Element5 element)
	{

		List.Add(element);
	}

	public Element5 this[int index]
	{
		get
		{
			return (Element5)List[index];
		}
	}
}
