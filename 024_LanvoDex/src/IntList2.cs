/*
 * A growable list of int values backed by an array whose first count slots hold the items. Add and
 * Insert grow the array through EnsureCapacity, which doubles its size and assigns Capacity, whose
 * setter copies the live items into a new array. Removals shift later items down and zero the
 * slots they free. Search, sort and reverse call System.Array over ranges checked against count
 * rather than against the array length.
 */
using c = LanvoDex.Actions.PdfNamedAction;

internal class IntList2
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Only slots below count are list items; the rest is spare capacity.
	/// </summary>
	private int[] items;

	private int count;

	public IntList2()
	{
		items = new int[DefaultCapacity];
	}

	public IntList2(int capacity)
	{
		if (capacity < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 15));
		}
		items = new int[capacity];
	}

	public int Capacity
	{
		get
		{
			return items.Length;
		}
		set
		{
			if (value == items.Length)
			{
				return;
			}
			// Shrinking below count would drop live items, so it throws; a value equal to the
			// current length returns earlier and keeps the same array.
			if (value < count)
			{
				throw new System.ArgumentOutOfRangeException(c.b("", 14));
			}
			if (value <= 0)
			{
				items = new int[DefaultCapacity];
				return;
			}
			// Only the count live items are copied into the new array.
			int[] newItems = new int[value];
			if (count > 0)
			{
				System.Array.Copy(items, 0, newItems, 0, count);
			}
			items = newItems;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	public bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	public object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public int this[int index]
	{
		get
		{
			if (index < 0 || index >= count)
			{
				throw new System.ArgumentOutOfRangeException(c.b("", 19));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= count)
			{
				throw new System.ArgumentOutOfRangeException(c.b("", 18));
			}
			items[index] = value;
		}
	}

	public int Add(int value)
	{
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		items[count] = value;
		// Returns the slot the value was written to, then increments count; with count 3, the
		// value lands at index 3 and 3 is returned.
		return count++;
	}

	public int BinarySearch(int index, int length, int value)
	{
		if (index < 0 || length < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 9));
		}
		// The range must end within count: with count 5, index 3 and length 3, count - index is 2,
		// which is less than 3, so this throws.
		if (count - index < length)
		{
			throw new System.ArgumentException(c.b("", 9));
		}
		return ArraySearchHelper.BinarySearch(items, index, length, value);
	}

	public int BinarySearch(int value)
	{
		return BinarySearch(0, Count, value);
	}

	public void Clear()
	{
		System.Array.Clear(items, 0, count);
		count = 0;
	}

	public IntList2 Clone()
	{
		// The clone's array is sized exactly to count, so an empty clone starts with a zero-length
		// array; its first Add then goes through EnsureCapacity, which picks DefaultCapacity for a
		// zero-length array.
		IntList2 clone = new IntList2(count);
		clone.count = count;
		System.Array.Copy(items, 0, clone.items, 0, count);
		return clone;
	}

	public bool Contains(int value)
	{
		for (int i = 0; i < count; i++)
		{
			if (value == items[i])
			{
				return true;
			}
		}
		return false;
	}

	private void EnsureCapacity(int min)
	{
		if (items.Length >= min)
		{
			return;
		}
		// When all 16 slots are full, Add asks for 17 and the array grows to 32; min is used
		// instead whenever doubling still falls short.
		int newCapacity = (items.Length == 0) ? DefaultCapacity : (items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		Capacity = newCapacity;
	}

	public int IndexOf(int value)
	{
		// The search is limited to the first count slots, so zeroed spare slots never match;
		// IndexOf(0) on an empty list returns -1.
		return System.Array.IndexOf<int>(items, value, 0, count);
	}

	public int IndexOf(int value, int startIndex)
	{
		if (startIndex > count)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 16));
		}
		return System.Array.IndexOf<int>(items, value, startIndex, count - startIndex);
	}

	public int IndexOf(int value, int startIndex, int length)
	{
		if (startIndex + length > count)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 12));
		}
		return System.Array.IndexOf<int>(items, value, startIndex, length);
	}

	public void Insert(int index, int value)
	{
		if (index < 0 || index > count)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 9));
		}
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			System.Array.Copy(items, index, items, index + 1, count - index);
		}
		items[index] = value;
		count++;
	}

	public int LastIndexOf(int value)
	{
		// On an empty list this passes a startIndex of -1, but the count == 0 check returns -1
		// before the range checks run.
		return LastIndexOf(value, count - 1, count);
	}

	public int LastIndexOf(int value, int startIndex)
	{
		if (startIndex >= count)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 4));
		}
		// The search runs backward from startIndex to index 0, which covers startIndex + 1 items.
		return LastIndexOf(value, startIndex, startIndex + 1);
	}

	public int LastIndexOf(int value, int startIndex, int length)
	{
		if (count == 0)
		{
			return -1;
		}
		if (startIndex < 0 || length < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 1));
		}
		// The length may not reach below index 0; startIndex 2 allows at most 3 items, at indices
		// 2, 1 and 0.
		if (startIndex >= count || length > startIndex + 1)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 1));
		}
		return System.Array.LastIndexOf<int>(items, value, startIndex, length);
	}

	public void Remove(int value)
	{
		int index = IndexOf(value);
		if (index >= 0)
		{
			RemoveAt(index);
		}
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 18));
		}
		// Count is decremented first, so it becomes the index of the old last item; the items
		// after index move left by one, and the vacated last slot is then zeroed.
		count--;
		if (index < count)
		{
			System.Array.Copy(items, index + 1, items, index, count - index);
		}
		items[count] = 0;
	}

	public void RemoveRange(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 0));
		}
		if (count - index < length)
		{
			throw new System.ArgumentException(c.b("", 0));
		}
		if (length <= 0)
		{
			return;
		}
		int oldCount = count;
		count -= length;
		if (index < count)
		{
			System.Array.Copy(items, index + length, items, index, count - index);
		}
		// This zeroes the vacated tail; with count 6, removing 2 items at index 1 moves items 3 to
		// 5 into slots 1 to 3 and then zeroes slots 5 and 4.
		while (oldCount > count)
		{
			items[--oldCount] = 0;
		}
	}

	public void Reverse()
	{
		Reverse(0, Count);
	}

	public void Reverse(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 8));
		}
		if (count - index < length)
		{
			throw new System.ArgumentException(c.b("", 8));
		}
		System.Array.Reverse(items, index, length);
	}

	public void Sort()
	{
		Sort(0, Count);
	}

	public void Sort(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new System.ArgumentOutOfRangeException(c.b("", 15));
		}
		if (count - index < length)
		{
			throw new System.ArgumentException(c.b("", 15));
		}
		System.Array.Sort<int>(items, index, length);
	}

	public int[] ToArray()
	{
		int[] array = new int[count];
		System.Array.Copy(items, 0, array, 0, count);
		return array;
	}

	public void TrimExcess()
	{
		Capacity = count;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			// The separator goes between items only, never after the last one.
			if (i < Count - 1)
			{
				stringBuilder.Append(c.b("", 5));
			}
		}
		return stringBuilder.ToString();
	}
}
