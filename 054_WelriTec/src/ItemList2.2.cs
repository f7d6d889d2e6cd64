/*
 * Holds an ordered list of ListEntry objects, storing clones of the entries passed in rather than
 * the entries themselves; SetCount trims or pads the end of the list.
 */
using System.Collections;

internal class ItemList2
{
	private readonly ArrayList items = new ArrayList();

	public ItemList2()
	{
	}

	internal ListEntry this[int index]
	{
		get
		{
			return (ListEntry)items[index];
		}
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}

	internal ItemList2 Clone()
	{
		ItemList2 copy = new ItemList2();
		// Each entry is cloned here and again inside Add, so the copy shares no entry objects with
		// this list.
		for (int i = 0; i < Count; i++)
		{
			copy.Add(this[i].Clone());
		}
		return copy;
	}

	internal void Add(ListEntry entry)
	{
		AddCopies(entry, 1);
	}

	internal void AddCopies(ListEntry entry, int count)
	{
		for (int i = 0; i < count; i++)
		{
			items.Add(entry.Clone());
		}
	}

	internal void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	internal void RemoveLast()
	{
		RemoveAt(Count - 1);
	}

	internal void SetCount(int count)
	{
		// With 5 entries and count 3, difference is 2 and the last two are removed; with count 7,
		// difference is -2 and two new ListEntry objects are appended.
		int difference = Count - count;
		if (difference > 0)
		{
			for (int i = 0; i < difference; i++)
			{
				RemoveLast();
			}
		}
		else if (difference < 0)
		{
			for (int i = difference; i < 0; i++)
			{
				Add(new ListEntry());
			}
		}
	}
}
