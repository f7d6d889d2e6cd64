/// <summary>
/// Keeps ListEntry items in a TokenCollection2 and sorts them by GetKey only when needed: AddItem
/// and SetItem mark the list unsorted, and BinarySearch sorts first if so. The search reports
/// whether a key exists and where it sits or would be inserted.
/// </summary>
internal class SortedItemList2 : TokenCollection2
{
	private bool _sorted;
	public SortedItemList2(SheetStream stream) : base(stream)
	{
	}
	public int AddItem(ListEntry entry)
	{
		this._sorted = false;
		return base.Add(entry);
	}
	public void SetItem(int index, ListEntry entry)
	{
		this._sorted = false;
		base.Insert(index, entry);
	}
	/// <summary>
	/// On a hit the index is the first matching entry the halving reaches, not necessarily the
	/// lowest duplicate; on a miss it is the insertion point. For keys 2, 5, 9 and key 6, low moves
	/// to 2, high drops to 1, so index is 2 and false is returned.
	/// </summary>
	public bool BinarySearch(int key, ref int index)
	{
		if (!this._sorted)
		{
			this.Sort3();
		}
		bool found = false;
		int low = 0;
		int high = base.Count() - 1;
		while (low <= high)
		{
			int middle = (low + high) >> 1;
			int comparison;
			if (this[middle].GetKey() < key)
			{
				comparison = -1;
			}
			else if (this[middle].GetKey() > key)
			{
				comparison = 1;
			}
			else
			{
				comparison = 0;
			}
			if (comparison < 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
				if (comparison == 0)
				{
					found = true;
					// With high already below middle, this ends the loop at once and leaves middle
					// as the result.
					low = middle;
				}
			}
		}
		index = low;
		return found;
	}
	public void Sort3()
	{
		base.Sort(new SortedItemList2.KeyComparer());
		this._sorted = true;
	}
	public new ListEntry this[int index]
	{
		get
		{
			return base[index] as ListEntry;
		}
		// Assigning here does not clear the sorted flag, so the next search will not re-sort.
		set
		{
			base[index] = value;
		}
	}
	private class KeyComparer : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			if ((x as ListEntry).GetKey() > (y as ListEntry).GetKey())
			{
				return 1;
			}
			// Reached only when the first key is not greater, so >= here means the keys are equal.
			if ((x as ListEntry).GetKey() >= (y as ListEntry).GetKey())
			{
				return 0;
			}
			return -1;
		}
	}
}
