/*
 * A growable list of ints stored in an array buffer whose first count slots hold the values. Add
 * and Insert grow the buffer through EnsureCapacity, which doubles it. RemoveAt, RemoveRange and
 * Clear shift values down and reset freed slots to zero. Searching, reversing, sorting and copying
 * act only on the used range, never on the spare capacity.
 */
using System;
using System.Text;

internal class IntList
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Slots at or beyond count are spare capacity and are not part of the list.
	/// </summary>
	private int[] items;

	private int count;

	public IntList()
	{
		items = new int[16];
	}

	public IntList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 11));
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
			// Setting the current length keeps the existing buffer without copying.
			if (value == items.Length)
			{
				return;
			}
			// A negative value also fails here, since count is never below zero, so the else
			// branch below is reached only for zero on an empty list.
			if (value < count)
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			if (value > 0)
			{
				int[] array = new int[value];
				if (count > 0)
				{
					Array.Copy(items, 0, array, 0, count);
				}
				items = array;
			}
			else
			{
				// Zero gives a fresh 16-slot buffer rather than an empty one, so TrimToSize on an
				// empty list leaves capacity 16.
				items = new int[16];
			}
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
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= count)
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 7));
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
		// Returns the new element's index, then increments count.
		return count++;
	}

	public int BinarySearch(int index, int length, int value)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		// Example: count 10, index 8, length 3 leaves only 2 elements, so this throws.
		if (count - index < length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		return ArrayRangeSearch.ajai(items, index, length, value);
	}

	public int BinarySearch(int value)
	{
		return BinarySearch(0, Count, value);
	}

	public void Clear()
	{
		Array.Clear(items, 0, count);
		count = 0;
	}

	public IntList Clone()
	{
		// Capacity equals count, so a clone of an empty list starts with a zero-length buffer,
		// which EnsureCapacity later grows to 16.
		IntList intList = new IntList(count);
		intList.count = count;
		Array.Copy(items, 0, intList.items, 0, count);
		return intList;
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
		// Example: a 16-slot buffer grows to 32, unless min is larger, in which case min is used.
		int num = (items.Length == 0) ? 16 : (items.Length * 2);
		if (num < min)
		{
			num = min;
		}
		Capacity = num;
	}

	public int IndexOf(int value)
	{
		return Array.IndexOf(items, value, 0, count);
	}

	public int IndexOf(int value, int startIndex)
	{
		// startIndex equal to count is allowed and searches zero elements, returning -1.
		if (startIndex > count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		return Array.IndexOf(items, value, startIndex, count - startIndex);
	}

	public int IndexOf(int value, int startIndex, int length)
	{
		if (startIndex + length > count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		return Array.IndexOf(items, value, startIndex, length);
	}

	public void Insert(int index, int value)
	{
		if (index < 0 || index > count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			// Shifts the tail right by one slot to open index; the capacity check above guarantees
			// room for the extra element.
			Array.Copy(items, index, items, index + 1, count - index);
		}
		items[index] = value;
		count++;
	}

	public int LastIndexOf(int value)
	{
		// On an empty list this passes startIndex -1 and length 0, which the three-argument
		// overload answers with -1 before validating.
		return LastIndexOf(value, count - 1, count);
	}

	public int LastIndexOf(int value, int startIndex)
	{
		if (startIndex >= count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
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
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		// The search runs backward from startIndex, so length may not exceed startIndex + 1.
		// Example: startIndex 4 allows at most 5 elements, indexes 4 down to 0.
		if (startIndex >= count || length > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		return Array.LastIndexOf(items, value, startIndex, length);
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
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		count--;
		if (index < count)
		{
			Array.Copy(items, index + 1, items, index, count - index);
		}
		// Zeroes the slot vacated by the shift.
		items[count] = 0;
	}

	public void RemoveRange(int startIndex, int length)
	{
		if (startIndex < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (count - startIndex < length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (length > 0)
		{
			int num = count;
			count -= length;
			if (startIndex < count)
			{
				// Example: count 10, startIndex 2, length 3 gives count 7, moves items 5–9 to 2–6,
				// and the loop below zeroes slots 7–9.
				Array.Copy(items, startIndex + length, items, startIndex, count - startIndex);
			}
			while (num > count)
			{
				items[--num] = 0;
			}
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
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		if (count - index < length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		Array.Reverse(items, index, length);
	}

	public void Sort()
	{
		Sort(0, Count);
	}

	public void Sort(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		if (count - index < length)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		Array.Sort(items, index, length);
	}

	public int[] ToArray()
	{
		int[] array = new int[count];
		Array.Copy(items, 0, array, 0, count);
		return array;
	}

	public void TrimToSize()
	{
		Capacity = count;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			// The separator goes between values only, not after the last one.
			if (i < Count - 1)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 12));
			}
		}
		return stringBuilder.ToString();
	}
}
