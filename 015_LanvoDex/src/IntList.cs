/*
 * Stores ints in a growable array where only the first size slots of items are live, and the
 * removal methods reset freed slots to zero. Add and Insert grow storage through EnsureCapacity,
 * which picks a larger length and assigns Capacity; the Capacity setter copies the live prefix
 * into a new array. Removals shift the tail down and clear the slots they free. The range methods
 * for search, reverse and sort check index and length against size before passing the slice to
 * Array or ArrayHelper.
 */
using System;
using System.Linq;
using System.Text;
using LanvoDex.Actions;

class IntList
{
	/// <summary>
	/// Initial length for the parameterless constructor, and the length used when Capacity is set
	/// to zero.
	/// </summary>
	const int DefaultCapacity = 16;
	int[] items;
	/// <summary>
	/// Number of live elements, kept at most items.Length; it is also the slot that Add writes
	/// next.
	/// </summary>
	int size;

	public IntList()
	{
		items = new int[DefaultCapacity];
	}
	public IntList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		items = new int[capacity];
	}
	public int Capacity
	{
		get
		{
			return this.items.Length;
		}
		// Reallocates to exactly value slots and copies the first size elements, and throws if
		// value is below size. Setting 0 on an empty list gives DefaultCapacity slots rather than
		// an empty array, so TrimToSize on an empty list leaves 16 slots.
		set
		{
			if (value == this.items.Length)
			{
				return;
			}
			if (value < this.size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
			}
			if (value > 0)
			{
				int[] array = new int[value];
				if (this.size > 0)
				{
					Array.Copy(this.items, 0, array, 0, this.size);
				}
				this.items = array;
			}
			else
			{
				this.items = new int[DefaultCapacity];
			}
		}
	}
	public int Count
	{
		get
		{
			return this.size;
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
			if (index < 0 || index >= this.size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
			}
			return this.items[index];
		}
		set
		{
			if (index < 0 || index >= this.size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
			}
			this.items[index] = value;
		}
	}
	/// <summary>
	/// Returns the index where the value was stored: with size 3 it writes items[3], returns 3 and
	/// leaves size at 4.
	/// </summary>
	public int Add(int value)
	{
		if (this.size == this.items.Length)
		{
			EnsureCapacity(this.size + 1);
		}
		this.items[this.size] = value;
		int result;
		this.size = (result = this.size) + 1;
		return result;
	}
	/// <summary>
	/// Checks that the window from startIndex of length elements lies within the live elements,
	/// then hands the search to ArrayHelper.BinarySearchInt; for example, size 5, start 3 and
	/// length 3 throws because only 2 elements remain.
	/// </summary>
	public int FindIndexInRange(int startIndex, int length, int value)
	{
		if (startIndex < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
		}
		if (this.size - startIndex < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
		return ArrayHelper.BinarySearchInt(this.items, startIndex, length, value);
	}
	/// <summary>
	/// Goes through FindIndexInRange over the whole list, unlike IndexOf, which scans linearly with
	/// Array.IndexOf.
	/// </summary>
	public int IndexOfValue(int value)
	{
		return FindIndexInRange(0, Count, value);
	}
	public void Clear()
	{
		Array.Clear(this.items, 0, this.size);
		this.size = 0;
	}
	/// <summary>
	/// The copy's array is exactly size long, so its first Add must grow it; an empty clone gets a
	/// zero-length array, which EnsureCapacity replaces with 16 slots.
	/// </summary>
	public IntList Clone()
	{
		IntList copy = new IntList(this.size);
		copy.size = this.size;
		Array.Copy(this.items, 0, copy.items, 0, this.size);
		return copy;
	}
	public bool Contains(int value)
	{
		int i = 0;
		while (i < this.size)
		{
			if (value != this.items[i])
			{
				i++;
				continue;
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Picks double the current length, or 16 if the array is empty, or min if that is larger: a
	/// length of 16 with min 17 gives 32.
	/// </summary>
	void EnsureCapacity(int min)
	{
		if (this.items.Length < min)
		{
			int num;
			if (this.items.Length == 0)
			{
				num = 16;
			}
			else
			{
				num = this.items.Length * 2;
			}
			if (num < min)
			{
				num = min;
			}
			Capacity = num;
		}
	}
	public int IndexOf(int value)
	{
		return Array.IndexOf<int>(this.items, value, 0, this.size);
	}
	public int IndexOf(int value, int startIndex)
	{
		if (startIndex > this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
		}
		return Array.IndexOf<int>(this.items, value, startIndex, this.size - startIndex);
	}
	public int IndexOf(int value, int startIndex, int length)
	{
		if (startIndex + length <= this.size)
		{
			return Array.IndexOf<int>(this.items, value, startIndex, length);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
	}
	/// <summary>
	/// An index equal to size appends. Elements from index onward first shift up one slot: [1,2,3]
	/// with Insert(1, 9) moves 2 and 3 into slots 2 and 3, giving [1,9,2,3].
	/// </summary>
	public void Insert(int index, int value)
	{
		if (index < 0 || index > this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
		}
		if (this.size == this.items.Length)
		{
			EnsureCapacity(this.size + 1);
		}
		if (index < this.size)
		{
			Array.Copy(this.items, index, this.items, index + 1, this.size - index);
		}
		this.items[index] = value;
		this.size ++;
	}
	public int LastIndexOf(int value)
	{
		// On an empty list this passes startIndex -1 and length 0, which the three-argument
		// overload answers with -1 before its range checks run.
		return LastIndexOf(value, this.size - 1, this.size);
	}
	public int LastIndexOf(int value, int startIndex)
	{
		if (startIndex < this.size)
		{
			return LastIndexOf(value, startIndex, startIndex + 1);
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
	}
	/// <summary>
	/// Searches backward from startIndex over length elements, so length may not exceed startIndex
	/// + 1 or the window would run past index 0.
	/// </summary>
	public int LastIndexOf(int value, int startIndex, int length)
	{
		if (this.size == 0)
		{
			return -1;
		}
		if (startIndex < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
		}
		if (startIndex >= this.size || length > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
		}
		return Array.LastIndexOf<int>(this.items, value, startIndex, length);
	}
	public void Remove(int value)
	{
		int num = this.IndexOf(value);
		if (num >= 0)
		{
			this.RemoveAt(num);
		}
	}
	public void RemoveAt(int index)
	{
		if (index < 0 || index >= this.size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
		}
		// size drops first so it points at the last live slot; the tail then moves down one place
		// and that slot is zeroed.
		this.size --;
		if (index < this.size)
		{
			Array.Copy(this.items, index + 1, this.items, index, this.size - index);
		}
		this.items[this.size] = 0;
	}
	public void RemoveRange(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		if (this.size - index < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		// With size 5, index 1 and length 2, size becomes 3, items[3..4] move to [1..2], and the
		// loop zeroes slots 4 and 3.
		if (length > 0)
		{
			int num = this.size;
			this.size -= length;
			if (index < this.size)
			{
				Array.Copy(this.items, index + length, this.items, index, this.size - index);
			}
			while (num > this.size)
			{
				this.items[--num] = 0;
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
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		// The remaining elements must cover length: with size 5 and index 3, length 2 is reversed
		// but length 3 throws.
		if (this.size - index >= length)
		{
			Array.Reverse(this.items, index, length);
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
	}
	public void Sort()
	{
		Sort(0, Count);
	}
	public void Sort(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
		}
		if (this.size - index >= length)
		{
			Array.Sort<int>(this.items, index, length);
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
	}
	public int[] ToArray()
	{
		int[] array = new int[this.size];
		Array.Copy(this.items, 0, array, 0, this.size);
		return array;
	}
	public void TrimToSize()
	{
		Capacity = this.size;
	}
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		int i = 0;
		// Appends the separator after every element except the last.
		while (i < Count)
		{
			builder.Append(this[i]);
			if (i < Count - 1)
			{
				builder.Append(PdfNamedAction.b("", 6));
			}
			i++;
		}
		return builder.ToString();
	}
}
