/*
 * Keeps a growable list of ints in an int array whose first count slots hold the elements, while
 * slots from count up stay zero. Add and Insert grow storage through EnsureCapacity, which picks a
 * new size and assigns Capacity, the one place that reallocates and copies. Removals shift later
 * elements down and clear the slots they vacate. Searching, sorting and reversing check their
 * range against count and then hand it to Array methods or ArrayHelper.BinarySearchInt.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class IntArrayList
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Backing store; its length is Capacity, and only the first count entries are elements.
	/// </summary>
	private int[] items;

	private int count;

	public IntArrayList()
	{
		items = new int[16];
	}

	public IntArrayList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 3));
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
			// Negative values fail the count check below, so the zero branch runs only when the
			// list is empty; it yields a fresh 16-slot array, which means TrimToSize on an empty
			// list leaves Capacity at 16.
			if (value == items.Length)
			{
				return;
			}
			if (value < count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 18));
			}
			if (value <= 0)
			{
				items = new int[16];
				return;
			}
			// Only the live elements are copied, so the added slots start at zero.
			int[] array = new int[value];
			if (count > 0)
			{
				Array.Copy(items, 0, array, 0, count);
			}
			items = array;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool IsFixedSize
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
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 12));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 17));
			}
			items[index] = value;
		}
	}

	/// <summary>
	/// Returns the index the value was stored at, which is the count before the call.
	/// </summary>
	public int Add(int value)
	{
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		items[count] = value;
		return count++;
	}

	/// <summary>
	/// Searches items from index for count elements and returns ArrayHelper.BinarySearchInt's
	/// result; a binary search gives a meaningful answer only if that range is in ascending order,
	/// for example after Sort.
	/// </summary>
	public int BinarySearch(int index, int count, int value)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 5));
		}
		// Rejects a range running past the live elements, such as index 3 and count 5 on a
		// 6-element list.
		if (this.count - index < count)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 5));
		}
		return ArrayHelper.BinarySearchInt(items, index, count, value);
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

	/// <summary>
	/// The copy is sized to exactly count, so a clone of an empty list starts with a zero-length
	/// array and its first Add grows it to DefaultCapacity.
	/// </summary>
	public IntArrayList Clone()
	{
		IntArrayList result = new IntArrayList(count)
		{
			count = count
		};
		Array.Copy(items, 0, result.items, 0, count);
		return result;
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
		// Doubles the length, or starts at DefaultCapacity from zero, and takes min itself if that
		// is still short: length 16 and min 17 give 32, and length 0 gives 16.
		int newCapacity = (items.Length == 0) ? DefaultCapacity : (items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		Capacity = newCapacity;
	}

	public int IndexOf(int value)
	{
		// Searches only the live elements, so the zeroed spare slots never match a search for 0.
		return Array.IndexOf(items, value, 0, count);
	}

	public int IndexOf(int value, int startIndex)
	{
		if (startIndex > count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 2));
		}
		// A startIndex equal to count searches an empty range and returns -1.
		return Array.IndexOf(items, value, startIndex, count - startIndex);
	}

	public int IndexOf(int value, int startIndex, int count)
	{
		if (startIndex + count > this.count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 15));
		}
		return Array.IndexOf(items, value, startIndex, count);
	}

	public void Insert(int index, int value)
	{
		// An index equal to count is allowed and appends.
		if (index < 0 || index > count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 7));
		}
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		// The tail moves up one slot before the write, after growth has made room.
		if (index < count)
		{
			Array.Copy(items, index, items, index + 1, count - index);
		}
		items[index] = value;
		count++;
	}

	public int LastIndexOf(int value)
	{
		// On an empty list this passes -1 and 0, and the empty-list check in the three-argument
		// overload returns -1 before any range check.
		return LastIndexOf(value, count - 1, count);
	}

	public int LastIndexOf(int value, int startIndex)
	{
		if (startIndex >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 4));
		}
		// Searches backwards from startIndex to the first element, a span of startIndex + 1
		// elements.
		return LastIndexOf(value, startIndex, startIndex + 1);
	}

	public int LastIndexOf(int value, int startIndex, int count)
	{
		if (this.count == 0)
		{
			return -1;
		}
		if (startIndex < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 19));
		}
		// The backward span of count elements ending at startIndex must stay inside the list, so
		// count can be at most startIndex + 1.
		if (startIndex >= this.count || count > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 19));
		}
		return Array.LastIndexOf(items, value, startIndex, count);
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
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 11));
		}
		// Decrementing first makes count the index of the old last slot, which is cleared after
		// the tail shifts down.
		count--;
		if (index < count)
		{
			Array.Copy(items, index + 1, items, index, count - index);
		}
		items[count] = 0;
	}

	public void RemoveRange(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 18));
		}
		if (this.count - index < count)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 18));
		}
		if (count <= 0)
		{
			return;
		}
		// The old end is kept so that each vacated slot can be zeroed after the shift: removing 2
		// at index 1 from 5 elements copies elements 3 and 4 to slots 1 and 2, then clears slots 3
		// and 4.
		int oldCount = this.count;
		this.count -= count;
		if (index < this.count)
		{
			Array.Copy(items, index + count, items, index, this.count - index);
		}
		while (oldCount > this.count)
		{
			items[--oldCount] = 0;
		}
	}

	public void Reverse()
	{
		Reverse(0, Count);
	}

	public void Reverse(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 9));
		}
		if (this.count - index < count)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 9));
		}
		Array.Reverse(items, index, count);
	}

	public void Sort()
	{
		Sort(0, Count);
	}

	public void Sort(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 13));
		}
		if (this.count - index < count)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 13));
		}
		Array.Sort(items, index, count);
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
			// The separator goes only between neighbours, never after the last element.
			if (i < Count - 1)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 6));
			}
		}
		return stringBuilder.ToString();
	}
}
