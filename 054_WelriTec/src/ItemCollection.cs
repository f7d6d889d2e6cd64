/*
 * Holds PropertyTable entries in insertion order in an ArrayList, exposing the count, indexed read
 * access, enumeration and appending.
 */
using System.Collections;

internal class ItemCollection : IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	internal int Count
	{
		get { return items.Count; }
	}

	internal PropertyTable this[int index]
	{
		get { return (PropertyTable)items[index]; }
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	internal void Add(PropertyTable table)
	{
		items.Add(table);
	}
}
