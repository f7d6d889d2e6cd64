/*
 * A list of ItemCursor entries owned by one ConditionalFormat, found by position or by their
 * CellKey owner. IndexOf finds or appends the entry for a key, and CopyFrom adds clones of another
 * list's entries.
 */
using System.Collections;

internal class CellList2 : CollectionBase
{
	private ConditionalFormat owner;

	[System.Runtime.CompilerServices.SpecialName]
	internal ConditionalFormat Owner()
	{
		return owner;
	}

	internal CellList2(ConditionalFormat format)
	{
		owner = format;
	}

	public ItemCursor this[int index]
	{
		get
		{
			return (ItemCursor)InnerList[index];
		}
	}

	public ItemCursor this[CellKey key]
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Owner == key)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the first match's position; on a miss it appends a new entry bound to this list, so
	/// a valid index comes back either way.
	/// </summary>
	public int IndexOf(CellKey key)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Owner == key)
			{
				return i;
			}
		}
		ItemCursor entry = new ItemCursor(this, key);
		return AddEntry(entry);
	}

	internal int AddEntry(ItemCursor entry)
	{
		InnerList.Add(entry);
		return Count - 1;
	}

	internal void CopyFrom(CellList2 source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			ItemCursor item = source[i];
			ItemCursor copy = new ItemCursor(this, item.Owner);
			copy.CopyFrom(item);
			InnerList.Add(copy);
		}
	}
}
