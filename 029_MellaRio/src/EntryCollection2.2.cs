/*
 * Keeps StyleEntry2 items sorted by ascending Key() with one entry per key. FindOrAdd scans from
 * the front and returns or inserts an entry, AddRecord scans from the back and replaces or inserts
 * a given entry, and CopyFrom merges another collection through FindOrAdd.
 */
using System;
using System.Collections;

internal class StyleEntryCollection : CollectionBase
{
	private CellRangeState owner;

	internal CellRangeState Owner()
	{
		return owner;
	}

	internal StyleEntryCollection(CellRangeState owner)
	{
		this.owner = owner;
	}

	public void RemoveEntry(int index)
	{
		InnerList.RemoveAt(index);
	}

	public StyleEntry2 GetEntry(int index)
	{
		return (StyleEntry2)InnerList[index];
	}

	public StyleEntry2 FindOrAdd(int depth)
	{
		for (int index = 0; index < InnerList.Count; index++)
		{
			StyleEntry2 state = (StyleEntry2)InnerList[index];
			if (state.Key() == depth)
			{
				return state;
			}
			// Because the list is sorted, the first larger key marks the slot: with keys [2,6] and
			// depth 4, the new entry is inserted at index 1.
			if (state.Key() > depth)
			{
				StyleEntry2 inserted = new StyleEntry2(this, depth);
				InnerList.Insert(index, inserted);
				return inserted;
			}
		}
		StyleEntry2 added = new StyleEntry2(this, depth);
		InnerList.Add(added);
		return added;
	}

	internal int AddRecord(StyleEntry2 item)
	{
		if (InnerList.Count == 0)
		{
			InnerList.Add(item);
			return 0;
		}
		int index = InnerList.Count - 1;
		while (index >= 0)
		{
			StyleEntry2 state = (StyleEntry2)InnerList[index];
			if (state.Key() == item.Key())
			{
				InnerList[index] = item;
				return index;
			}
			// Example: with keys [1,3,5] and item key 4, the scan skips 5, stops at 3 and inserts
			// at index 2. A key smaller than every key reaches the insert at 0.
			if (state.Key() < item.Key())
			{
				if (index != InnerList.Count - 1)
				{
					InnerList.Insert(index + 1, item);
					return index + 1;
				}
				InnerList.Add(item);
				return index + 1;
			}
			index--;
		}
		InnerList.Insert(0, item);
		return 0;
	}

	internal void CopyFrom(StyleEntryCollection other)
	{
		if (other.InnerList == null || other.InnerList.Count == 0)
		{
			return;
		}
		IEnumerator enumerator = other.InnerList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				StyleEntry2 source = (StyleEntry2)enumerator.Current;
				// Keys found only in this collection are left unchanged, and the source entries
				// themselves are never added to it.
				StyleEntry2 target = FindOrAdd(source.Key());
				target.CopyFrom(source);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
