/*
 * Keeps parts in a sorted list keyed by the string each part's ᜂ() returns, with lookup by key or
 * position, removal, and cloning into a fresh collection.
 */
using System.Collections;

internal class PartCollection : IEnumerable
{
	private readonly SortedList2 parts = new SortedList2();

	internal PartCollection()
	{
	}

	public int Count
	{
		get
		{
			return parts.Count;
		}
	}

	public Part this[string A_0]
	{
		get
		{
			return (Part)parts[A_0];
		}
	}

	public Part this[int A_0]
	{
		get
		{
			return (Part)parts.GetByIndex(A_0);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return parts.GetValueList().GetEnumerator();
	}

	public void Add(Part A_0)
	{
		parts.Add(A_0.ᜂ(), A_0);
	}

	internal void AddOrReplace(Part A_0)
	{
		parts[A_0.ᜂ()] = A_0;
	}

	public bool ContainsKey(string A_0)
	{
		return parts.Contains(A_0);
	}

	public int IndexOfKey(string A_0)
	{
		return parts.IndexOfKey(A_0);
	}

	public void RemoveKey(string A_0)
	{
		parts.Remove(A_0);
	}

	public void RemoveAt(int A_0)
	{
		parts.RemoveAt(A_0);
	}

	public void Clear()
	{
		parts.Clear();
	}

	internal PartCollection Clone()
	{
		PartCollection obj = new PartCollection();
		// Walks the values in list order and adds each part's ᜁ() result through Add, so the copy
		// is keyed again by the same ᜂ().
		foreach (Part value in this)
		{
			obj.Add(value.ᜁ());
		}
		return obj;
	}
}
