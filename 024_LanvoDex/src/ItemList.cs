/*
 * Wraps a private list of sprề items, with internal append-only Add, read-only count and indexer,
 * and enumeration handed straight to the list's own enumerator.
 */
using System.Collections;
using System.Collections.Generic;

internal class ItemList : IEnumerable<sprề>
{
	private List<sprề> items = new List<sprề>();

	internal void Add(sprề item)
	{
		items.Add(item);
	}

	public bool HasItems
	{
		get
		{
			return items.Count != 0;
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public sprề this[int index]
	{
		get
		{
			return items[index];
		}
	}

	public IEnumerator<sprề> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
