/*
 * Wraps an untyped ArrayList as a list of IColorSpaceInfo, where removals of absent items or
 * too-large indexes do nothing and reading an empty list yields null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class ItemCollection3 : IEnumerable
{
	private ArrayList items = new ArrayList();

	/// <summary>
	/// On an empty list Count - 1 is -1, but the indexer returns null before indexing.
	/// </summary>
	public IColorSpaceInfo GetLast()
	{
		return this[Count - 1];
	}

	public void Add(IColorSpaceInfo item)
	{
		items.Add(item);
	}

	public void Remove(IColorSpaceInfo item)
	{
		if (!items.Contains(item))
		{
			return;
		}
		items.Remove(item);
	}

	public void RemoveAt(int index)
	{
		if (Count <= index)
		{
			return;
		}
		items.RemoveAt(index);
	}

	public void Clear()
	{
		items.Clear();
	}

	public IColorSpaceInfo this[int index]
	{
		get
		{
			if (Count <= 0)
			{
				return null;
			}
			return (IColorSpaceInfo)items[index];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}
}
