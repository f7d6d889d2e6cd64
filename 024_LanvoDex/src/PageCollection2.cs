/*
 * A list of Element3 items, appended in order and read back by index.
 */
using System.Collections;

internal class PageCollection2 : CollectionBase
{
	public void Append(Element3 element)
	{
		List.Add(element);
	}

	public Element3 this[int index]
	{
		get
		{
			return (Element3)List[index];
		}
	}

	public PageCollection2()
	{
	}
}
