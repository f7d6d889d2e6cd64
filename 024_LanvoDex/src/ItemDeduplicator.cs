/*
 * Builds a collection ordered by each item's ᜀ() value, dropping items whose value casts to zero
 * and keeping one item per value.
 */
using System.Collections;

internal class ItemDeduplicator
{
	internal static ICollection Deduplicate(ArrayList items)
	{
		if (items == null || items.Count == 0)
		{
			return new ArrayList(0);
		}
		SortedList sortedList = new SortedList();
		foreach (IEffectOrdered item in items)
		{
			if ((int)item.ᜀ() == 0)
			{
				continue;
			}
			// On a repeated key the first item stays, unless the newcomer is a Marker3, which
			// replaces the earlier entry.
			if (sortedList.ContainsKey(item.ᜀ()))
			{
				if (IsNotMarker(item))
				{
					continue;
				}
				sortedList.Remove(item.ᜀ());
			}
			sortedList.Add(item.ᜀ(), item);
		}
		return sortedList.Values;
	}

	private static bool IsNotMarker(IEffectOrdered item)
	{
		return !(item is Marker3);
	}
}
