/*
 * Keeps a set of strings as Hashtable keys, each mapped to itself, and enumerates those keys in no
 * defined order.
 */
using System.Collections;

internal class StringSet : IEnumerable
{
	private bool locked;

	private Hashtable items;

	public StringSet()
	{
		items = new Hashtable();
	}

	/// <summary>
	/// Hashtable throws ArgumentException for a duplicate and ArgumentNullException for a null
	/// item.
	/// </summary>
	public void Add(string item)
	{
		items.Add(item, item);
	}

	public void Remove(string item)
	{
		items.Remove(item);
	}

	public bool Contains(string item)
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
