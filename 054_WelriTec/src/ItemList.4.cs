/*
 * Typed list of KeyedPayload values stored in an ArrayList. The indexer casts on read, and the
 * public GetEnumerator lets foreach walk the items in insertion order.
 */
using System.Collections;

class ItemList
{
	readonly ArrayList items = new ArrayList();

	public KeyedPayload this[int index]
	{
		get
		{
			return (KeyedPayload)items[index];
		}
	}

	internal void Add(KeyedPayload value)
	{
		items.Add(value);
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
