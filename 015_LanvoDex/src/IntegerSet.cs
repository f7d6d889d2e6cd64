/*
 * Stores distinct integers as Hashtable keys, alongside a frozen flag that internal methods set
 * and clear and IsFrozen reports.
 */
using System.Collections;

internal class IntegerSet : IEnumerable
{
    private bool frozen;

    private Hashtable items;
    
    public IntegerSet()
	{
		items = new Hashtable();
	}

	public void Add(int value)
	{
		// Hashtable.Add throws ArgumentException for a value already present; removing an absent
		// value does nothing.
		items.Add(value, value);
	}

	public void Remove(int value)
	{
		items.Remove(value);
	}

	public bool Contains(int value)
	{
		return items.ContainsKey(value);
	}

	public int Count()
	{
		return items.Keys.Count;
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool IsFrozen()
	{
		return frozen;
	}

	internal void Unfreeze()
	{
		frozen = false;
	}

	internal void Freeze()
	{
		frozen = true;
	}

	/// <summary>
	/// Yields the boxed int keys in hash order, not in sorted or insertion order.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return items.Keys.GetEnumerator();
	}
}
