/*
 * Maps integer keys to random ints. All state is ThreadStatic, so each thread keeps its own map,
 * used list, pending list and Random, each created on first use. The Random is seeded with 1000,
 * so a fresh thread draws the same sequence every time. Keys found in the pending list are
 * returned unchanged.
 */
using System;
using System.Collections.Generic;

internal class UniqueRandomIds
{
	[ThreadStatic]
	private static Random random;

	[ThreadStatic]
	private static List<int> usedValues;

	[ThreadStatic]
	private static List<int> pendingValues;

	[ThreadStatic]
	private static Dictionary<int, int> valueMap;

	internal static Random GetRandom()
	{
		if (random == null)
		{
			random = new Random(1000);
		}
		return random;
	}

	internal static Dictionary<int, int> GetValueMap()
	{
		if (valueMap == null)
		{
			valueMap = new Dictionary<int, int>();
		}
		return valueMap;
	}

	internal static List<int> GetUsedValues()
	{
		if (usedValues == null)
		{
			usedValues = new List<int>();
		}
		return usedValues;
	}

	internal static List<int> GetPendingValues()
	{
		if (pendingValues == null)
		{
			pendingValues = new List<int>();
		}
		return pendingValues;
	}

	internal static int NextUniqueValue(int key)
	{
		if (GetPendingValues().Contains(key))
		{
			return key;
		}
		int value;
		if (GetValueMap().ContainsKey(key))
		{
			value = GetValueMap()[key];
			// Example: the first call for key 5 maps it to r1 and marks r1 used; a second call
			// sees r1 is used, returns a new draw r2, and leaves the map pointing at r1.
			if (!IsUnused(value))
			{
				value = GetRandom().Next();
			}
			GetUsedValues().Add(value);
			return value;
		}
		value = GetRandom().Next();
		GetValueMap().Add(key, value);
		GetUsedValues().Add(value);
		return value;
	}

	private static bool IsUnused(int value)
	{
		if (usedValues == null || usedValues.Count <= 0)
		{
			return true;
		}
		foreach (int used in usedValues)
		{
			if (used == value)
			{
				return false;
			}
		}
		return true;
	}

	internal static int ResolveValue(int key, bool regenerate)
	{
		if (GetPendingValues().Contains(key))
		{
			return key;
		}
		if (GetValueMap().ContainsKey(key) && !regenerate)
		{
			return GetValueMap()[key];
		}
		// Regenerating overwrites the mapping but does not touch the used list.
		int value = GetRandom().Next();
		if (GetValueMap().ContainsKey(key))
		{
			GetValueMap()[key] = value;
		}
		else
		{
			GetValueMap().Add(key, value);
		}
		return value;
	}
}
