/*
 * Keeps ActionItem objects in insertion order in a private list, with indexed access, a count and
 * enumeration over them.
 */
using System.Collections;
using System.Collections.Generic;

internal class ActionItemCollection : IEnumerable<ActionItem>, IEnumerable
{
	public ActionItemCollection()
	{
		this.items = new List<ActionItem>();
	}

	/// <summary>
	/// The index is passed straight to the list, so an index below zero or not less than Count()
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public ActionItem GetItem(int index)
	{
		return this.items[index];
	}

	public int Count()
	{
		return this.items.Count;
	}

	internal void Add(ActionItem item)
	{
		this.items.Add(item);
	}

	public IEnumerator<ActionItem> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	private List<ActionItem> items;
}
