/*
 * Sorts CacheItem objects into groups, each represented by its first item, with ResolveItem
 * finding the group whose first item matches under __n5feceb66ffc86f38d952786c. ResolveItem
 * returns that first item, or null when it has to open a new group, and adds the item unless the
 * group already holds it. A group is dropped when RemoveItem empties it or when a search meets it
 * empty. Two font-keyed dictionaries sit beside the groups and are cleared only when ClearEntries
 * is passed true.
 */
using System.Collections.Generic;
using System.Drawing;

internal class FontCache
{
	private List<List<object>> groups;

	private Dictionary<Font, int> widthTable;

	private Dictionary<Font, byte[]> bytesTable;

	internal FontCache()
	{
		groups = new List<List<object>>();
		bytesTable = new Dictionary<Font, byte[]>();
	}

	internal Dictionary<Font, int> GetWidthTable()
	{
		// Unlike the bytes table, this one is created on first request, so ClearEntries has to
		// allow it to be null.
		if (widthTable == null)
		{
			widthTable = new Dictionary<Font, int>();
		}
		return widthTable;
	}

	internal Dictionary<Font, byte[]> GetBytesTable()
	{
		return bytesTable;
	}

	public CacheItem ResolveItem(CacheItem item)
	{
		CacheItem result = null;
		// For example, the first item of a kind opens a group and gets null, and a later matching
		// item gets that first item back and joins the group.
		List<object> group = FindGroup(item);
		if (group == null)
		{
			group = CreateGroup();
		}
		else if (group.Count > 0)
		{
			result = (CacheItem)group[0];
		}
		if (!group.Contains(item))
		{
			group.Add(item);
		}
		return result;
	}

	public bool HasGroup(CacheItem item)
	{
		if (item == null)
		{
			return false;
		}
		return FindGroup(item) != null;
	}

	public int GetGroupCount(CacheItem item)
	{
		if (item == null)
		{
			return 0;
		}
		List<object> group = FindGroup(item);
		if (group == null)
		{
			return 0;
		}
		return group.Count;
	}

	public void RemoveItem(CacheItem item)
	{
		if (item == null)
		{
			return;
		}
		List<object> group = FindGroup(item);
		if (group == null)
		{
			return;
		}
		group.Remove(item);
		if (group.Count == 0)
		{
			RemoveGroup(group);
		}
	}

	public void Reset()
	{
		// Empties the groups and keeps both font dictionaries.
		ClearEntries(false);
	}

	public void ClearEntries(bool clearTables)
	{
		if (groups != null)
		{
			int count = groups.Count;
			for (int i = 0; i < count; i++)
			{
				List<object> group = groups[i];
				group.Clear();
			}
			groups.Clear();
		}
		if (!clearTables)
		{
			return;
		}
		if (widthTable != null)
		{
			widthTable.Clear();
		}
		if (bytesTable != null)
		{
			bytesTable.Clear();
		}
	}

	private List<object> CreateGroup()
	{
		List<object> list = new List<object>();
		groups.Add(list);
		return list;
	}

	private List<object> FindGroup(CacheItem item)
	{
		if (item == null)
		{
			return null;
		}
		for (int i = 0; i < groups.Count; i++)
		{
			List<object> group = groups[i];
			if (group.Count <= 0)
			{
				RemoveGroup(group);
				continue;
			}
			CacheItem first = (CacheItem)group[0];
			if (item.__n5feceb66ffc86f38d952786c(first))
			{
				return group;
			}
		}
		return null;
	}

	private void RemoveGroup(List<object> group)
	{
		if (group != null)
		{
			groups.Remove(group);
		}
	}
}
