/*
 * Keeps NamespaceResolver items in a private list in the order Add receives them, and exposes
 * indexed reads, the count and enumeration over that same list.
 */
using System.Collections.Generic;

internal class ElementList2 : IEnumerable<NamespaceResolver>
{
	private List<NamespaceResolver> items = new List<NamespaceResolver>();

	public NamespaceResolver GetItem(int index)
	{
		return items[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return items.Count;
	}

	internal void Add(NamespaceResolver item)
	{
		items.Add(item);
	}

	public IEnumerator<NamespaceResolver> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
