/*
 * Holds TagInfo entries in an ArrayList with a typed indexer and linear lookups that return the
 * first match by Id or Name, or null when none matches.
 */
using System.Collections;

internal class SheetEntryList : ArrayList
{
	public SheetEntryList()
	{
	}

	public new TagInfo this[int index]
	{
		get
		{
			return base[index] as TagInfo;
		}
		set
		{
			base[index] = value;
		}
	}

	internal TagInfo FindByCode(int code)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Id == code)
			{
				return this[i];
			}
		}
		return null;
	}

	internal TagInfo FindByName(string name)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Name == name)
			{
				return this[i];
			}
		}
		return null;
	}

	internal bool ContainsFlagged
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].HasName())
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Counts entries whose HasName is true; ContainsFlagged is the early-exit form of the same
	/// test.
	/// </summary>
	internal int CountFlagged
	{
		get
		{
			int count = 0;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].HasName())
				{
					count++;
				}
			}
			return count;
		}
	}
}
