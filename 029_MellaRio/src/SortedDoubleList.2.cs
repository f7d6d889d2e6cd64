/// <summary>
/// Keeps up to Capacity doubles in sorted order, inserting by binary search; once full, each
/// insertion drops the end value. AllowDuplicates true sorts descending and keeps the largest
/// values; false sorts ascending and keeps the smallest.
/// </summary>
internal class SortedDoubleList
{
	internal int Capacity;

	internal double[] Items;

	internal int Count;

	internal bool AllowDuplicates;

	public double this[int index]
	{
		get
		{
			return Items[index];
		}
	}

	public SortedDoubleList(int capacity, bool allowDuplicates)
	{
		Capacity = capacity;
		AllowDuplicates = allowDuplicates;
		Items = new double[capacity];
	}

	public void Insert(double value)
	{
		if (Count == 0)
		{
			Items[Count++] = value;
			return;
		}
		int low;
		int high;
		int mid;
		if (AllowDuplicates)
		{
			if (Capacity == 1)
			{
				if (Items[0] < value)
				{
					Items[0] = value;
				}
				return;
			}
			// Head and tail are checked first; a value past the tail is appended only while space
			// remains, otherwise it is discarded.
			if (Items[0] <= value)
			{
				InsertAt(0, value);
				return;
			}
			if (Items[Count - 1] >= value)
			{
				if (Count != Capacity)
				{
					Items[Count++] = value;
				}
				return;
			}
			if (Count == 2)
			{
				InsertAt(1, value);
				return;
			}
			// Example with Capacity 3, items [9, 5, 2] and insert 7: mid 1 holds 5, high becomes
			// 0, the loop ends, and InsertAt(1) yields [9, 7, 5].
			low = 1;
			high = Count - 2;
			mid = 0;
			while (low <= high)
			{
				mid = (low + high) / 2;
				if (Items[mid] == value)
				{
					InsertAt(mid, value);
					return;
				}
				if (Items[mid] > value)
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			if (Items[mid] > value)
			{
				mid++;
			}
			InsertAt(mid, value);
			return;
		}
		// Ascending mirror of the branch above, with each comparison reversed.
		if (Capacity == 1)
		{
			if (Items[0] > value)
			{
				Items[0] = value;
			}
			return;
		}
		if (Items[0] >= value)
		{
			InsertAt(0, value);
			return;
		}
		if (Items[Count - 1] <= value)
		{
			if (Count != Capacity)
			{
				Items[Count++] = value;
			}
			return;
		}
		if (Count == 2)
		{
			InsertAt(1, value);
			return;
		}
		low = 1;
		high = Count - 2;
		mid = 0;
		while (low <= high)
		{
			mid = (low + high) / 2;
			if (Items[mid] == value)
			{
				InsertAt(mid, value);
				return;
			}
			if (Items[mid] > value)
			{
				high = mid - 1;
			}
			else
			{
				low = mid + 1;
			}
		}
		if (Items[mid] < value)
		{
			mid++;
		}
		InsertAt(mid, value);
	}

	private void InsertAt(int index, double value)
	{
		if (Count == Capacity)
		{
			// When full, one fewer element shifts, so the last value is overwritten and Count
			// stays at Capacity.
			System.Array.Copy((System.Array)Items, index, (System.Array)Items, index + 1, Count - index - 1);
		}
		else
		{
			System.Array.Copy((System.Array)Items, index, (System.Array)Items, index + 1, Count - index);
			Count++;
		}
		Items[index] = value;
	}
}
