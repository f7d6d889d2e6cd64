/*
 * Looks up each int in the list as a Hashtable key and appends each mapped value to that same
 * list.
 */
using System.Collections;

internal abstract class MappedItemCollector : ItemCollector
{
	private readonly Hashtable map;

	protected MappedItemCollector(Hashtable map)
	{
		this.map = map;
	}

	internal override void Collect(ArrayList items)
	{
		// Matches are gathered first because adding to an ArrayList while enumerating it throws.
		ArrayList found = new ArrayList();
		foreach (int key in items)
		{
			if (map.ContainsKey(key))
			{
				found.Add(map[key]);
			}
		}
		foreach (int value in found)
		{
			items.Add(value);
		}
	}
}
