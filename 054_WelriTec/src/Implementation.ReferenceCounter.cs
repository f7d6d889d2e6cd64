/*
 * Keeps a count per object in a dictionary and holds only keys whose count is above zero, so
 * Contains and Keys report objects still referenced.
 */
using System.Collections;
using System.Collections.Generic;

internal class ReferenceCounter
{
	private readonly Dictionary<object, int> counts = new Dictionary<object, int>();

	public ReferenceCounter()
	{
	}

	internal void Clear()
	{
		counts.Clear();
	}

	internal void Increment(object key)
	{
		int count;
		if (counts.TryGetValue(key, out count))
		{
			counts[key] = count + 1;
			return;
		}
		counts.Add(key, 1);
	}

	internal void Decrement(object key)
	{
		int count;
		// Decrementing an unknown key does nothing, and an entry that reaches zero is removed
		// rather than stored.
		if (!counts.TryGetValue(key, out count))
		{
			return;
		}
		if (count > 0)
		{
			count--;
		}
		if (count != 0)
		{
			counts[key] = count;
		}
		else
		{
			counts.Remove(key);
		}
	}

	internal bool Contains(object key)
	{
		return counts.ContainsKey(key);
	}

	internal IEnumerable Keys()
	{
		return counts.Keys;
	}
}
