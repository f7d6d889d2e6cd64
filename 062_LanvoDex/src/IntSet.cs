/*
 * Keeps a set of integers as Hashtable keys, each mapped to itself, and enumerates those keys in
 * no defined order.
 */
using System.Collections;

internal class IntSet : IEnumerable
{
	private bool locked;

	private Hashtable items;

	public IntSet()
	{
		items = new Hashtable();
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException when the item is already present, so a duplicate is
	/// not silently ignored.
	/// </summary>
	public void Add(int item)
	{
		items.Add(item, item);
	}

	/// <summary>
	/// Removing an absent item does nothing.
	/// </summary>
	public void Remove(int item)
	{
		items.Remove(item);
	}

	public bool Contains(int item)
	{
		return items.ContainsKey(item);
	}

	public int Count()
	{
		return items.Keys.Count;
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool IsLocked()
	{
		return locked;
	}

	internal void Unlock()
	{
		locked = false;
	}

	internal void Lock()
	{
		locked = true;
	}

	public IEnumerator GetEnumerator()
	{
		return items.Keys.GetEnumerator();
	}
}
