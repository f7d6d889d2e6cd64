/*
 * Stores spr4048 items in insertion order; Add is internal, so outside code can only read, index,
 * count and enumerate them.
 */
using System.Collections;
using System.Collections.Generic;

internal class ItemCollection : IEnumerable<spr4048>
{
	private List<spr4048> items;

	public ItemCollection()
	{
		this.items = new List<spr4048>();
	}

	/// <summary>
	/// The index must be in the range 0 to Count()-1, otherwise the list throws.
	/// </summary>
	public spr4048 GetItem(int A_0)
	{
		return this.items[A_0];
	}

	public int Count()
	{
		return this.items.Count;
	}

	internal void Add(spr4048 A_0)
	{
		this.items.Add(A_0);
	}

	public IEnumerator<spr4048> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
}
