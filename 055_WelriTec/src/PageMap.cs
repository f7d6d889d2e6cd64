/*
 * Wraps a Dictionary keyed by int with RestrictException values and passes each call straight
 * through to it. After Dispose the dictionary is null, so any later member call throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class PageMap : IDisposable
{
	private Dictionary<int, RestrictException> hd;

	public ICollection Keys
	{
		get
		{
			return hd.Keys;
		}
	}

	public ICollection Values
	{
		get
		{
			return hd.Values;
		}
	}

	public RestrictException this[int index]
	{
		get
		{
			return hd[index];
		}
		set
		{
			// Adds the key or replaces its value, whereas Add throws on a duplicate key.
			hd[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return hd.Count;
		}
	}

	public PageMap()
	{
		hd = new Dictionary<int, RestrictException>();
	}

	public void Dispose()
	{
		if (hd != null)
		{
			hd.Clear();
			hd = null;
		}
	}

	public void Add(int key, RestrictException value)
	{
		hd.Add(key, value);
	}

	public void Clear()
	{
		hd.Clear();
	}

	public bool ContainsKey(int key)
	{
		return hd.ContainsKey(key);
	}

	public bool RemoveKey(int key)
	{
		return hd.Remove(key);
	}
}
