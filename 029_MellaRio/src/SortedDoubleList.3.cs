/*
 * Keeps a fixed-size array of doubles in sorted order, so that it ends up holding the Capacity
 * largest values (descending) or smallest values (ascending) out of everything inserted. Insert
 * first checks the two ends of the filled part. Only a value that falls strictly between them goes
 * to a binary search. Insert then hands the chosen position to InsertAt, which shifts later
 * entries right and, when the array is full, lets the last entry fall off.
 */
using System;

internal class SortedDoubleList
{
	internal int Capacity;

	internal double[] values;

	internal int count;

	internal bool descending;

	/// <summary>
	/// The array is allocated once at full capacity; count tracks how many leading slots hold real
	/// values.
	/// </summary>
	public SortedDoubleList(int capacity, bool descending)
	{
		this.Capacity = capacity;
		this.descending = descending;
		this.values = new double[capacity];
	}

	public double this[int index]
	{
		get
		{
			return this.values[index];
		}
	}

	public void Insert(double value)
	{
		if (this.count == 0)
		{
			this.values[this.count++] = value;
			return;
		}
		if (this.descending)
		{
			// With one slot only the better value is kept: the larger when descending, the smaller
			// when ascending.
			if (this.Capacity == 1)
			{
				if (this.values[0] < value)
				{
					this.values[0] = value;
				}
				return;
			}
			if (this.values[0] <= value)
			{
				this.InsertAt(0, value);
				return;
			}
			// A value at or past the worst end is appended only while there is room; when full it
			// would be the first dropped, so it is ignored.
			if (this.values[this.count - 1] >= value)
			{
				if (this.count != this.Capacity)
				{
					this.values[this.count++] = value;
				}
				return;
			}
			if (this.count == 2)
			{
				this.InsertAt(1, value);
				return;
			}
			// Both ends were already compared, so only indices 1..count-2 are searched. Example
			// with a descending array [9,5,2] of capacity 3, inserting 6: mid=1, 5<6, so high=0
			// and the loop ends; 5 is not greater than 6, so 6 goes in at index 1, giving [9,6,5]
			// and dropping 2.
			int low = 1;
			int high = this.count - 2;
			int mid = 0;
			while (low <= high)
			{
				mid = (low + high) / 2;
				if (this.values[mid] == value)
				{
					this.InsertAt(mid, value);
					return;
				}
				if (this.values[mid] > value)
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			if (this.values[mid] > value)
			{
				mid++;
			}
			this.InsertAt(mid, value);
		}
		else
		{
			if (this.Capacity == 1)
			{
				if (this.values[0] > value)
				{
					this.values[0] = value;
				}
				return;
			}
			if (this.values[0] >= value)
			{
				this.InsertAt(0, value);
				return;
			}
			if (this.values[this.count - 1] <= value)
			{
				if (this.count != this.Capacity)
				{
					this.values[this.count++] = value;
				}
				return;
			}
			if (this.count == 2)
			{
				this.InsertAt(1, value);
				return;
			}
			int low = 1;
			int high = this.count - 2;
			int mid = 0;
			while (low <= high)
			{
				mid = (low + high) / 2;
				if (this.values[mid] == value)
				{
					this.InsertAt(mid, value);
					return;
				}
				if (this.values[mid] > value)
				{
					high = mid - 1;
				}
				else
				{
					low = mid + 1;
				}
			}
			if (this.values[mid] < value)
			{
				mid++;
			}
			this.InsertAt(mid, value);
		}
	}

	private void InsertAt(int index, double value)
	{
		// When full, one fewer element is shifted, so the old last value is overwritten and count
		// stays at Capacity.
		if (this.count == this.Capacity)
		{
			Array.Copy(this.values, index, this.values, index + 1, this.count - index - 1);
		}
		else
		{
			Array.Copy(this.values, index, this.values, index + 1, this.count - index);
			this.count++;
		}
		this.values[index] = value;
	}
}
