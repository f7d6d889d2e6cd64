/*
 * Keeps a growable list of ints in a backing array whose first size slots hold the elements. Add
 * and Insert grow the array through EnsureCapacity and the Capacity setter, which copies the live
 * elements across. Removal and Clear zero the slots they free, so every slot at or past size stays
 * 0. Range methods check index and count against size, not against the array length.
 */
using LanvoDex.Actions;
using System;

internal class IntList2
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Backing store; its length is the capacity, and only indices below size are live.
	/// </summary>
	private int[] items;

	private int size;

	public IntList2()
	{
		items = new int[16];
	}

	public IntList2(int capacity)
	{
		int num = 2;
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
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
			int num = 16;
			if (value == items.Length)
			{
				return;
			}
			if (value < size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
			}
			// A request of 0 or less, possible only while size is 0, allocates 16 slots rather
			// than an empty array.
			if (value > 0)
			{
				int[] array = new int[value];
				if (size > 0)
				{
					System.Array.Copy(items, 0, array, 0, size);
				}
				items = array;
			}
			else
			{
				items = new int[16];
			}
		}
	}

	public int Count
	{
		get
		{
			return size;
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
			int num = 13;
			// Bounds use size, so slots past Count throw even when the array is large enough.
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
			}
			return items[index];
		}
		set
		{
			int num = 11;
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
			}
			items[index] = value;
		}
	}

	public int Add(int value)
	{
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		items[size] = value;
		// Returns the slot just written, then bumps size: adding to a list of 3 returns 3.
		return size++;
	}

	public int SearchRange(int index, int count, int value)
	{
		int num = 6;
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		// Hands the range to ArrayHelper.BinarySearchInt; IndexOf takes this path, while
		// FirstIndexOf and Remove scan linearly with Array.IndexOf.
		return ArrayHelper.BinarySearchInt(items, index, count, value);
	}

	public int IndexOf(int value)
	{
		return SearchRange(0, Count, value);
	}

	public void Clear()
	{
		System.Array.Clear(items, 0, size);
		size = 0;
	}

	public IntList2 Clone()
	{
		// The copy gets exactly size slots of capacity; a clone of an empty list has capacity 0
		// and grows to 16 on its first Add.
		IntList2 list = new IntList2(size);
		list.size = size;
		System.Array.Copy(items, 0, list.items, 0, size);
		return list;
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
		if (items.Length >= min)
		{
			return;
		}
		// Doubles the array, or starts at 16 when it is empty, never going below min: a full
		// 16-slot array becomes 32.
		int newCapacity = (items.Length == 0) ? 16 : (items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		Capacity = newCapacity;
	}

	public int FirstIndexOf(int value)
	{
		return System.Array.IndexOf(items, value, 0, size);
	}

	public int IndexOfFrom(int value, int startIndex)
	{
		int num = 19;
		if (startIndex > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		return System.Array.IndexOf(items, value, startIndex, size - startIndex);
	}

	public int IndexOfInRange(int value, int startIndex, int count)
	{
		int num = 13;
		if (startIndex + count > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		return System.Array.IndexOf(items, value, startIndex, count);
	}

	public void Insert(int index, int value)
	{
		int num = 11;
		if (index < 0 || index > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		if (index < size)
		{
			// Shifts the tail one slot right: inserting 9 at index 1 into [1,2,3] moves 2 and 3 up
			// one slot and gives [1,9,2,3].
			System.Array.Copy(items, index, items, index + 1, size - index);
		}
		items[index] = value;
		size++;
	}

	public int LastIndexOf(int value)
	{
		return LastIndexOfRange(value, size - 1, size);
	}

	public int LastIndexOfFrom(int value, int startIndex)
	{
		int num = 9;
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		return LastIndexOfRange(value, startIndex, startIndex + 1);
	}

	public int LastIndexOfRange(int value, int startIndex, int count)
	{
		int num = 16;
		// An empty list returns -1 before validation, since LastIndexOf passes startIndex -1 in
		// that case.
		if (size == 0)
		{
			return -1;
		}
		// count may not exceed startIndex + 1, so the backward search cannot run past index 0.
		if (startIndex < 0 || count < 0 || startIndex >= size || count > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		return System.Array.LastIndexOf(items, value, startIndex, count);
	}

	public void Remove(int value)
	{
		int num = FirstIndexOf(value);
		if (num >= 0)
		{
			RemoveAt(num);
		}
	}

	public void RemoveAt(int index)
	{
		int num = 5;
		if (index < 0 || index >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		// size drops first so the shift length and the slot to clear both use the new count:
		// removing index 1 of 4 copies slots 2..3 to 1..2 and zeroes slot 3.
		size--;
		if (index < size)
		{
			System.Array.Copy(items, index + 1, items, index, size - index);
		}
		items[size] = 0;
	}

	public void RemoveRange(int index, int count)
	{
		int num = 15;
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		if (count > 0)
		{
			int oldSize = size;
			size -= count;
			if (index < size)
			{
				System.Array.Copy(items, index + count, items, index, size - index);
			}
			// Zeroes every slot from the new size up to the old one, so removing 2 from a size of
			// 5 clears slots 4 and 3.
			while (oldSize > size)
			{
				items[--oldSize] = 0;
			}
		}
	}

	public void Reverse()
	{
		ReverseRange(0, Count);
	}

	public void ReverseRange(int index, int count)
	{
		int num = 16;
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		System.Array.Reverse(items, index, count);
	}

	public void Sort()
	{
		SortRange(0, Count);
	}

	public void SortRange(int index, int count)
	{
		int num = 19;
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", num));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		System.Array.Sort<int>(items, index, count);
	}

	public int[] ToArray()
	{
		int[] array = new int[size];
		System.Array.Copy(items, 0, array, 0, size);
		return array;
	}

	public void TrimExcess()
	{
		// Goes through the Capacity setter, so an empty list keeps 16 slots rather than 0.
		Capacity = size;
	}

	public override string ToString()
	{
		int num = 11;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			// The separator goes between elements only, not after the last.
			if (i < Count - 1)
			{
				stringBuilder.Append(PdfNamedAction.b("", num));
			}
		}
		return stringBuilder.ToString();
	}
}
