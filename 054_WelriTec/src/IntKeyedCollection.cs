/*
 * Wraps a dictionary from integer keys to ub values, passing indexing, lookup, adding and removal
 * straight through and exposing keys and values as non-generic collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class IntKeyedCollection : IDisposable
{
	private Dictionary<int, ub> items = new Dictionary<int, ub>();

	public ub this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	public ICollection Keys
	{
		get
		{
			return items.Keys;
		}
	}

	public ICollection Values
	{
		get
		{
			return items.Values;
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public void Dispose()
	{
		if (items == null)
		{
			return;
		}
		items.Clear();
		// Once the dictionary is nulled, a repeated Dispose returns early.
		items = null;
	}

	public void Add(int key, ub value)
	{
		// Unlike the indexer setter, which replaces, Add throws on a duplicate key.
		items.Add(key, value);
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool ContainsKey(int key)
	{
		return items.ContainsKey(key);
	}

	public bool Remove(int key)
	{
		return items.Remove(key);
	}
}
