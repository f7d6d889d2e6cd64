/*
 * Keeps labeled items in three separate lists (common for unscoped items, primary and secondary
 * for scoped ones) and looks them up by title and an optional key. Add picks the list from two
 * flags, and the indexers search the lists in different fallback orders. When a key is given, a
 * match must also be a DocumentNode whose cky() equals it.
 */
using System.Collections;

internal class LabeledItemCollection
{
	private readonly ArrayList primaryItems;

	private readonly ArrayList secondaryItems;

	private readonly ArrayList commonItems;

	internal LabeledItemCollection()
	{
		primaryItems = new ArrayList();
		secondaryItems = new ArrayList();
		commonItems = new ArrayList();
	}

	internal void Clear()
	{
		primaryItems.Clear();
		secondaryItems.Clear();
		commonItems.Clear();
	}

	/// <summary>
	/// isScoped false wins over isSecondary, so unscoped items always go to the common list; the
	/// returned index is a position within the chosen list only.
	/// </summary>
	internal int Add(LabeledItem item, bool isSecondary, bool isScoped)
	{
		if (!isScoped)
		{
			return commonItems.Add(item);
		}
		if (isSecondary)
		{
			return secondaryItems.Add(item);
		}
		return primaryItems.Add(item);
	}

	/// <summary>
	/// Unscoped lookups search only the common list; secondary lookups fall back to primary but
	/// never reach common.
	/// </summary>
	internal LabeledItem this[string title, string key, bool isSecondary, bool isScoped]
	{
		get
		{
			if (!isScoped)
			{
				return FindItem(commonItems, title, key);
			}
			if (isSecondary)
			{
				LabeledItem result = FindItem(secondaryItems, title, key);
				if (result != null)
				{
					return result;
				}
			}
			return FindItem(primaryItems, title, key);
		}
	}

	/// <summary>
	/// Same as the scoped lookup, then common as last resort, so a secondary query tries secondary,
	/// primary, common.
	/// </summary>
	internal LabeledItem this[string title, string key, bool isSecondary]
	{
		get
		{
			LabeledItem item = this[title, key, isSecondary, true];
			if (item == null)
			{
				return FindItem(commonItems, title, key);
			}
			return item;
		}
	}

	/// <summary>
	/// A null title searches only the common list for a keyed item with an empty title; otherwise
	/// the order is common, primary, secondary.
	/// </summary>
	internal LabeledItem this[string title, string key]
	{
		get
		{
			if (title == null)
			{
				return FindUntitledItem(commonItems, key);
			}
			LabeledItem item = FindItem(commonItems, title, key);
			if (item == null)
			{
				item = FindItem(primaryItems, title, key);
			}
			if (item == null)
			{
				item = FindItem(secondaryItems, title, key);
			}
			return item;
		}
	}

	private static LabeledItem FindUntitledItem(ArrayList items, string key)
	{
		foreach (LabeledItem item in items)
		{
			DocumentNode node = item as DocumentNode;
			if (node == null)
			{
				continue;
			}
			if (node.cky() != key)
			{
				continue;
			}
			if (CommonHelper.IsNotNullOrEmpty(node.Title))
			{
				continue;
			}
			return item;
		}
		return null;
	}

	/// <summary>
	/// A null title never matches, and the first match in list order wins.
	/// </summary>
	private static LabeledItem FindItem(ArrayList items, string title, string key)
	{
		if (key != null)
		{
			foreach (LabeledItem item in items)
			{
				if (!(item is DocumentNode) || title == null)
				{
					continue;
				}
				if (item.Title == title && ((DocumentNode)item).cky() == key)
				{
					return item;
				}
			}
			return null;
		}
		foreach (LabeledItem item in items)
		{
			if (title != null && item.Title == title)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The index is a position in that list as returned by Add; an out-of-range value makes
	/// ArrayList throw.
	/// </summary>
	internal LabeledItem GetCommonItem(int index)
	{
		return (LabeledItem)commonItems[index];
	}

	internal LabeledItem GetPrimaryItem(int index)
	{
		return (LabeledItem)primaryItems[index];
	}

	internal LabeledItem GetSecondaryItem(int index)
	{
		return (LabeledItem)secondaryItems[index];
	}

	internal int CommonCount
	{
		get
		{
			return commonItems.Count;
		}
	}

	internal int SecondaryCount
	{
		get
		{
			return secondaryItems.Count;
		}
	}

	internal int PrimaryCount
	{
		get
		{
			return primaryItems.Count;
		}
	}
}
