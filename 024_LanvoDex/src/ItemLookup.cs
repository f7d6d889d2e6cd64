/*
 * Keeps a list of DomOwner entries, seeded with one built from the constructor's context and name.
 * FindItem and FilterItems both walk the list with the same match test on the given name; AddItem
 * passes new entries to the same list.
 */
using System.Collections.Generic;

internal class ItemLookup
{
	private ItemList3 items;

	public ItemLookup(DocumentContext context, string name)
	{
		items = new ItemList3();
		items.aomy(new DomOwner(context, name));
	}

	public DomOwner FindItem(string name)
	{
		using (IEnumerator<DomOwner> enumerator = items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DomOwner current = enumerator.Current;
				if (current.__n5feceb66ffc86f38d952786c(name, ""))
				{
					return current;
				}
			}
		}
		// Reached when no entry matches, including an empty list; otherwise the first match in
		// enumeration order was returned.
		return null;
	}

	public ItemList3 FilterItems(string name)
	{
		ItemList3 result = new ItemList3();
		using (IEnumerator<DomOwner> enumerator = items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DomOwner current = enumerator.Current;
				if (current.__n5feceb66ffc86f38d952786c(name, ""))
				{
					result.aomy(current);
				}
			}
		}
		return result;
	}

	public void AddItem(DomOwner item)
	{
		items.aomy(item);
	}
}
