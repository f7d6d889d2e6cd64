/*
 * Keeps ResourceEntry objects in the order they were added, in an untyped list that is cast back
 * on read, and offers lookups by code or by name plus checks over the entries whose IsNameValid
 * returns true.
 */
using System.Collections;
internal class EntryList2
{
	private readonly ArrayList entries = new ArrayList();

	public EntryList2()
	{
	}

	public ResourceEntry this[int index]
	{
		get
		{
			return (ResourceEntry)entries[index];
		}
		set
		{
			entries[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public bool HasMatchingEntry
	{
		get
		{
			for (int index = 0; index < entries.Count; index++)
			{
				// The loop stops at the first valid entry, so an empty list gives false.
				if (!this[index].IsNameValid())
				{
					continue;
				}
				return true;
			}
			return false;
		}
	}

	public int MatchCount
	{
		get
		{
			int count = 0;
			for (int index = 0; index < entries.Count; index++)
			{
				if (!this[index].IsNameValid())
				{
					continue;
				}
				count++;
			}
			return count;
		}
	}

	public void Add(ResourceEntry entry)
	{
		entries.Add(entry);
	}

	public ResourceEntry FindByCode(int code)
	{
		for (int index = 0; index < entries.Count; index++)
		{
			// If several entries share a code, the one added first wins; no match returns null
			// rather than throwing.
			if (this[index].Code == code)
			{
				return this[index];
			}
		}
		return null;
	}

	public ResourceEntry FindByName(string name)
	{
		for (int index = 0; index < entries.Count; index++)
		{
			// Uses ordinal, case-sensitive string equality, so a null name matches only entries
			// whose Name is null.
			if (this[index].Name == name)
			{
				return this[index];
			}
		}
		return null;
	}
}
