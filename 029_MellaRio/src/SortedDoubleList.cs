/*
 * Keeps a bounded, ordered buffer of doubles. With isSorted set it holds the largest values seen,
 * in descending order; otherwise it holds the smallest, in ascending order. Insert checks both
 * ends first, binary-searches the interior and passes the slot to InsertAt, which drops the last
 * element when the buffer is full. A value that would fall past the end of a full buffer is
 * discarded.
 */
using System;

internal class SortedDoubleList
{
	internal int capacity;

	internal double[] items;

	internal int count;

	internal bool isSorted;

	public SortedDoubleList(int capacity, bool isSorted)
	{
		this.capacity = capacity;
		this.isSorted = isSorted;
		items = new double[capacity];
	}

	public double this[int index]
	{
		get
		{
			return items[index];
		}
	}

	public void Insert(double value)
	{
		if (count == 0)
		{
			items[count++] = value;
			return;
		}
		if (isSorted)
		{
			// With room for one value, only the larger of the stored and new value is kept.
			if (capacity == 1)
			{
				if (items[0] < value)
				{
					items[0] = value;
				}
				return;
			}
			if (items[0] <= value)
			{
				InsertAt(0, value);
				return;
			}
			if (items[count - 1] >= value)
			{
				if (count != capacity)
				{
					items[count++] = value;
				}
				return;
			}
			if (count == 2)
			{
				InsertAt(1, value);
				return;
			}
			// Both ends were already checked, so the search covers only indexes 1 to count-2. For
			// example, inserting 6 into [9,7,5,3] probes 7, then 5, and ends with middle at 2.
			int low = 1;
			int high = count - 2;
			int middle = 0;
			while (low <= high)
			{
				middle = (low + high) / 2;
				if (items[middle] == value)
				{
					InsertAt(middle, value);
					return;
				}
				if (items[middle] > value)
				{
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			if (items[middle] > value)
			{
				middle++;
			}
			InsertAt(middle, value);
		}
		else
		{
			if (capacity == 1)
			{
				if (items[0] > value)
				{
					items[0] = value;
				}
				return;
			}
			if (items[0] >= value)
			{
				InsertAt(0, value);
				return;
			}
			if (items[count - 1] <= value)
			{
				if (count != capacity)
				{
					items[count++] = value;
				}
				return;
			}
			if (count == 2)
			{
				InsertAt(1, value);
				return;
			}
			int low = 1;
			int high = count - 2;
			int middle = 0;
			while (low <= high)
			{
				middle = (low + high) / 2;
				if (items[middle] == value)
				{
					InsertAt(middle, value);
					return;
				}
				if (items[middle] > value)
				{
					high = middle - 1;
				}
				else
				{
					low = middle + 1;
				}
			}
			if (items[middle] < value)
			{
				middle++;
			}
			InsertAt(middle, value);
		}
	}

	private void InsertAt(int index, double value)
	{
		if (count == capacity)
		{
			// When the buffer is full, the last element is shifted out, so inserting 6 at index 2
			// of a full [9,7,5,3] gives [9,7,6,5].
			Array.Copy(items, index, items, index + 1, count - index - 1);
		}
		else
		{
			Array.Copy(items, index, items, index + 1, count - index);
			count++;
		}
		items[index] = value;
	}
}
