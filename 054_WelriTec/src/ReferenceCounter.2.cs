/*
 * Counts how often each object key was added. A key is dropped once its count falls to zero, so
 * Contains and Keys report only keys with a positive count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
internal class ReferenceCounter
{
	private readonly Dictionary<object, int> counts = new Dictionary<object, int>();
	internal void Clear()
	{
		counts.Clear();
	}
	internal void Increment(object key)
	{
		int num;
		if (counts.TryGetValue(key, out num))
		{
			counts[key] = ++num;
		}
		else
		{
			counts.Add(key, 1);
		}
	}
	/// <summary>
	/// Unknown keys are ignored; a key at count 2 drops to 1, and a key at 1 is removed.
	/// </summary>
	internal void Decrement(object key)
	{
		int num;
		if (counts.TryGetValue(key, out num))
		{
			if (num > 0)
			{
				num--;
			}
			if (num != 0)
			{
				counts[key] = num;
			}
			else
			{
				counts.Remove(key);
			}
		}
	}
	internal bool Contains(object key)
	{
		return counts.ContainsKey(key);
	}
	internal IEnumerable Keys
	{
		get
		{
			return counts.Keys;
		}
	}
}
