/*
 * Keeps a growable list of ints in a backing array whose first size slots hold the items. Add and
 * Insert grow the array through EnsureCapacity, which picks a new length and assigns Capacity,
 * whose setter copies the used slots into a fresh array. RemoveAt, RemoveRange and Clear shift or
 * clear items and zero the slots they give up, so the unused tail stays zero. Search, sort and
 * reverse calls check their range against size and then hand the work to System.Array.
 */
using System;
using System.Text;
using WelriTec;

internal class IntList
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Backing store; its length is the capacity, and only indexes below size are live.
	/// </summary>
	private int[] items;

	private int size;

	public int Capacity
	{
		get
		{
			return items.Length;
		}
		set
		{
			// Shrinking below size would drop live items, so it is refused.
			if (value < size)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("䙪", 5));
			}
			if (value != items.Length)
			{
				// A value of zero, only reachable when size is zero, gives a 16-slot array rather
				// than an empty one.
				if (value > 0)
				{
					int[] sourceArray = new int[value];
					Array.Copy(items, 0, sourceArray, 0, size);
					items = sourceArray;
				}
				else
				{
					items = new int[16];
				}
			}
		}
	}

	public int Count => size;

	public bool IsFixedSize => false;

	public bool IsReadOnly => false;

	public bool IsSynchronized => false;

	public object SyncRoot => this;

	public int this[int index]
	{
		get
		{
			// Bounds are checked against size, not capacity, so spare slots cannot be read or
			// written.
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("䙪", 1));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("䙪", 14));
			}
			items[index] = value;
		}
	}

	public IntList()
	{
		items = new int[16];
	}

	public IntList(int capacity)
	{
		int a = 10;
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", a));
		}
		items = new int[capacity];
	}

	public int Add(int value)
	{
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		items[size] = value;
		// Post-increment returns the index the value was stored at, then grows the count; on an
		// empty list the result is 0.
		return size++;
	}

	public int BinarySearch(int index, int count, int value)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
		}
		if (size - index < count)
		{
			throw new ArgumentException(BookmarkStart.b("", 7));
		}
		// The range must already be sorted; a miss yields the bitwise complement of the insertion
		// point, which is negative.
		return Array.BinarySearch(items, index, count, value);
	}

	public int BinarySearch(int value)
	{
		return BinarySearch(0, Count, value);
	}

	public void Clear()
	{
		Array.Clear(items, 0, size);
		size = 0;
	}

	public IntList Clone()
	{
		// The copy gets capacity equal to size, with no spare slots.
		IntList obj = new IntList(size);
		obj.size = size;
		Array.Copy(items, 0, obj.items, 0, size);
		return obj;
	}

	public bool Contains(int value)
	{
		for (int i = 0; i < size; i++)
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
		if (items.Length < min)
		{
			// Doubling keeps growth amortised: a full 16-slot list adding one item gets 32 slots,
			// while a list built with capacity 0 jumps to 16.
			int num = ((items.Length != 0) ? (items.Length * 2) : 16);
			// If doubling still falls short of the request, the exact minimum is used.
			if (num < min)
			{
				num = min;
			}
			Capacity = num;
		}
	}

	public int IndexOf(int value)
	{
		return Array.IndexOf(items, value, 0, size);
	}

	public int IndexOf(int value, int startIndex)
	{
		if (startIndex > size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18));
		}
		// Searches from startIndex to the end of the live items; startIndex equal to size gives an
		// empty search.
		return Array.IndexOf(items, value, startIndex, size - startIndex);
	}

	public int IndexOf(int value, int startIndex, int count)
	{
		if (startIndex + count > size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));
		}
		return Array.IndexOf(items, value, startIndex, count);
	}

	public void Insert(int index, int value)
	{
		if (index < 0 || index > size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
		}
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		if (index < size)
		{
			// Shifts the tail right by one: with size 3 and index 1, items 1..2 move to 2..3
			// before the new value lands at 1.
			Array.Copy(items, index, items, index + 1, size - index);
		}
		items[index] = value;
		size++;
	}

	public int LastIndexOf(int value)
	{
		// Starts at the last item and scans back over the whole list.
		return LastIndexOf(value, size - 1, size);
	}

	public int LastIndexOf(int value, int startIndex)
	{
		int num = 14;
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		// Counting startIndex+1 items makes the backward scan reach index 0.
		return LastIndexOf(value, startIndex, startIndex + 1);
	}

	public int LastIndexOf(int value, int startIndex, int count)
	{
		int num = 15;
		// Checked first so an empty list returns -1 before startIndex, which is -1 here, would
		// fail the range test.
		if (size == 0)
		{
			return -1;
		}
		if (startIndex < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (count > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		return Array.LastIndexOf(items, value, startIndex, count);
	}

	public void Remove(int value)
	{
		int num = IndexOf(value);
		if (num >= 0)
		{
			RemoveAt(num);
		}
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0));
		}
		// Size drops first, so it then equals the index of the now-vacated last slot that gets
		// zeroed.
		size--;
		if (index < size)
		{
			Array.Copy(items, index + 1, items, index, size - index);
		}
		items[size] = 0;
	}

	public void RemoveRange(int index, int count)
	{
		int num = 15;
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(BookmarkStart.b("", num));
		}
		if (count <= 0)
		{
			return;
		}
		int a = size;
		size -= count;
		if (index < size)
		{
			// With size 10, index 2 and count 3, size becomes 7, items 5..9 move to 2..6, and the
			// loop below zeroes 7..9.
			Array.Copy(items, index + count, items, index, size - index);
		}
		while (a > size)
		{
			items[--a] = 0;
		}
	}

	public void Reverse()
	{
		Reverse(0, Count);
	}

	public void Reverse(int index, int count)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0));
		}
		if (size - index < count)
		{
			throw new ArgumentException(BookmarkStart.b("", 0));
		}
		Array.Reverse(items, index, count);
	}

	public void Sort()
	{
		Sort(0, Count);
	}

	public void Sort(int index, int count)
	{
		int num = 5;
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(BookmarkStart.b("", num));
		}
		Array.Sort(items, index, count);
	}

	public int[] ToArray()
	{
		int[] array = new int[size];
		Array.Copy(items, 0, array, 0, size);
		return array;
	}

	public void TrimToSize()
	{
		// Capacity then matches Count.
		Capacity = size;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			// The separator goes only between items, so the last item has none after it.
			if (i < Count - 1)
			{
				stringBuilder.Append(BookmarkStart.b("", 8));
			}
		}
		return stringBuilder.ToString();
	}
}
