/*
 * Groups IStackable items by whether they can stack with the first item of an existing group, and
 * keeps separate font-to-index and font-to-bytes dictionaries alongside. FindOrAdd, ContainsItem,
 * CountOf and RemoveItem all locate a group through FindGroup, a linear scan that tests
 * CanStackWith against each group's first item. The first item added to a group acts as its
 * representative, and a group is dropped once its last item is removed. ClearAll empties the
 * groups and, only when asked, the font dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class FontCache
{
	internal FontCache()
	{
		this.groups = new List<List<object>>();
		this.fontData = new Dictionary<Font, byte[]>();
	}

	private List<object> this[int index]
	{
		get
		{
			return this.groups[index];
		}
	}

	internal Dictionary<Font, int> FontIndexes
	{
		get
		{
			if (this.fontIndexes == null)
			{
				this.fontIndexes = new Dictionary<Font, int>();
			}
			return this.fontIndexes;
		}
	}

	internal Dictionary<Font, byte[]> FontData
	{
		get
		{
			return this.fontData;
		}
	}

	/// <summary>
	/// Returns the matching group's first item when that group has items, or null when a new group
	/// had to be created; the item is appended only if the list does not already hold it, so
	/// repeated calls add no duplicates.
	/// </summary>
	public IStackable FindOrAdd(IStackable item)
	{
		IStackable result = null;
		List<object> list = this.FindGroup(item);
		if (list == null)
		{
			list = this.CreateGroup();
		}
		else if (list.Count > 0)
		{
			result = (IStackable)list[0];
		}
		if (!list.Contains(item))
		{
			list.Add(item);
		}
		return result;
	}

	public bool ContainsItem(IStackable item)
	{
		bool result;
		if (item == null)
		{
			result = false;
		}
		else
		{
			result = (this.FindGroup(item) != null);
		}
		return result;
	}

	public int CountOf(IStackable item)
	{
		int result = 0;
		if (item != null)
		{
			List<object> list = this.FindGroup(item);
			if (list != null)
			{
				result = list.Count;
			}
		}
		return result;
	}

	public void RemoveItem(IStackable item)
	{
		if (item != null)
		{
			List<object> list = this.FindGroup(item);
			if (list != null)
			{
				list.Remove(item);
				if (list.Count == 0)
				{
					this.RemoveGroup(list);
				}
			}
		}
	}

	/// <summary>
	/// Keeps the font dictionaries and empties only the item groups.
	/// </summary>
	public void ClearCaches()
	{
		this.ClearAll(false);
	}

	public void ClearAll(bool clearFonts)
	{
		if (this.groups != null)
		{
			int count = this.groups.Count;
			for (int i = 0; i < count; i++)
			{
				List<object> list = this.groups[i];
				list.Clear();
			}
			this.groups.Clear();
		}
		if (clearFonts)
		{
			if (this.fontIndexes != null)
			{
				this.fontIndexes.Clear();
			}
			if (this.fontData != null)
			{
				this.fontData.Clear();
			}
		}
	}

	private List<object> CreateGroup()
	{
		List<object> list = new List<object>();
		this.groups.Add(list);
		return list;
	}

	private List<object> FindGroup(IStackable item)
	{
		List<object> result = null;
		if (item == null)
		{
			return result;
		}
		for (int i = 0; i < this.groups.Count; i++)
		{
			List<object> list = this.groups[i];
			if (list.Count > 0)
			{
				IStackable first = (IStackable)list[0];
				if (item.CanStackWith(first))
				{
					result = list;
					break;
				}
			}
			else
			{
				this.RemoveGroup(list);
			}
		}
		return result;
	}

	private void RemoveGroup(List<object> list)
	{
		if (list != null)
		{
			this.groups.Remove(list);
		}
	}

	private List<List<object>> groups;

	private Dictionary<Font, int> fontIndexes = null;

	private Dictionary<Font, byte[]> fontData;
}
