/// <summary>
/// Keeps a growable sequence of float values in a backing array whose first size slots hold the
/// elements in order. Adding or inserting grows the array through EnsureCapacity, which doubles it
/// and copies the live slots by way of the Capacity setter, while removals shift later elements
/// left and zero the vacated slots. Every index check is made against size rather than the array
/// length. Searching, sorting and reversing are handed to System.Array over the live range only.
/// </summary>
internal class FloatList
{
	private const int DefaultCapacity = 16;

	private float[] items;

	/// <summary>
	/// Number of live elements; slots from this index to the end of the array are spare.
	/// </summary>
	private int size;

	public FloatList()
	{
		items = new float[DefaultCapacity];
	}

	public FloatList(int capacity)
	{
		// A capacity of zero is allowed and yields an empty array, which the first Add then grows
		// to DefaultCapacity.
		if (capacity < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
		}
		items = new float[capacity];
	}

	public virtual int Capacity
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
			// Shrinking below the live count would drop elements, so it throws instead.
			if (value < size)
			{
				throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
			}
			if (value > 0)
			{
				float[] newItems = new float[value];
				if (size > 0)
				{
					System.Array.Copy(items, 0, newItems, 0, size);
				}
				items = newItems;
			}
			else
			{
				// Reached only for a value of zero with no live elements, because a negative value
				// already failed the size check; the array is reset to DefaultCapacity instead of
				// being left empty, so TrimToSize on an empty list gives 16 slots.
				items = new float[DefaultCapacity];
			}
		}
	}

	public virtual int Count
	{
		get
		{
			return size;
		}
	}

	public virtual bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public virtual bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual float this[int index]
	{
		get
		{
			// Checked against size, not the array length, so spare slots beyond the live elements
			// can never be read or written.
			if (index < 0 || index >= size)
			{
				throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= size)
			{
				throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
			}
			items[index] = value;
		}
	}

	public virtual int Add(float value)
	{
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		items[size] = value;
		// Returns the index the value was stored at, then advances size; the first Add on an empty
		// list returns 0.
		return size++;
	}

	public virtual float BinarySearch(int index, int count, float value)
	{
		if (index < 0 || count < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
		}
		if (size - index < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
		}
		return qp.ᜀ(items, index, count, value);
	}

	public virtual float BinarySearch(float value)
	{
		return BinarySearch(0, Count, value);
	}

	public virtual void Clear()
	{
		System.Array.Clear(items, 0, size);
		size = 0;
	}

	public virtual FloatList Clone()
	{
		FloatList clone = new FloatList(size);
		clone.size = size;
		System.Array.Copy(items, 0, clone.items, 0, size);
		return clone;
	}

	public virtual bool Contains(int value)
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
		// Doubles the array, or starts at DefaultCapacity when it is empty, and uses min when
		// doubling is not enough; a full 16-slot list grows to 32.
		int newCapacity = (items.Length == 0) ? DefaultCapacity : (items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		// Goes through the Capacity setter, which allocates the new array and copies the live
		// elements.
		Capacity = newCapacity;
	}

	public virtual int IndexOf(float value)
	{
		return System.Array.IndexOf(items, value, 0, size);
	}

	public virtual int IndexOf(float value, int startIndex)
	{
		// A startIndex equal to size is allowed and searches an empty range, returning -1.
		if (startIndex > size)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
		}
		return System.Array.IndexOf(items, value, startIndex, size - startIndex);
	}

	public virtual int IndexOf(float value, int startIndex, int count)
	{
		if (startIndex + count > size)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
		}
		return System.Array.IndexOf(items, value, startIndex, count);
	}

	public virtual void Insert(int index, float value)
	{
		if (index < 0 || index > size)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
		}
		if (size == items.Length)
		{
			EnsureCapacity(size + 1);
		}
		if (index < size)
		{
			// Shifts the tail one slot right before writing, so an index equal to size appends
			// without any copy.
			System.Array.Copy(items, index, items, index + 1, size - index);
		}
		items[index] = value;
		size++;
	}

	public virtual int LastIndexOf(float value)
	{
		// Searches backward from the last element over the whole list; on an empty list startIndex
		// is -1, but the size check in the three-argument overload returns -1 before validation.
		return LastIndexOf(value, size - 1, size);
	}

	public virtual int LastIndexOf(float value, int startIndex)
	{
		if (startIndex >= size)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
		}
		return LastIndexOf(value, startIndex, startIndex + 1);
	}

	public virtual int LastIndexOf(float value, int startIndex, int count)
	{
		if (size == 0)
		{
			return -1;
		}
		if (startIndex < 0 || count < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
		}
		// The range runs backward from startIndex, so count may not exceed startIndex + 1.
		if (startIndex >= size || count > startIndex + 1)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
		}
		return System.Array.LastIndexOf(items, value, startIndex, count);
	}

	public virtual void Remove(float value)
	{
		int index = IndexOf(value);
		if (index >= 0)
		{
			RemoveAt(index);
		}
	}

	public virtual void RemoveAt(int index)
	{
		if (index < 0 || index >= size)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
		}
		size--;
		if (index < size)
		{
			System.Array.Copy(items, index + 1, items, index, size - index);
		}
		// Clears the freed slot so spare slots stay zero.
		items[size] = 0f;
	}

	public virtual void RemoveRange(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
		}
		if (size - index < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
		}
		if (count <= 0)
		{
			return;
		}
		int oldSize = size;
		size -= count;
		if (index < size)
		{
			// Example: with size 10, index 2 and count 3, size becomes 7, items 5 through 9 move
			// down to 2 through 6, and the loop below zeroes slots 7 through 9.
			System.Array.Copy(items, index + count, items, index, size - index);
		}
		while (oldSize > size)
		{
			items[--oldSize] = 0f;
		}
	}

	public virtual void Reverse()
	{
		Reverse(0, Count);
	}

	public virtual void Reverse(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
		}
		if (size - index < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
		}
		System.Array.Reverse(items, index, count);
	}

	public virtual void Sort()
	{
		Sort(0, Count);
	}

	public virtual void Sort(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
		}
		if (size - index < count)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
		}
		System.Array.Sort(items, index, count);
	}

	public virtual float[] ToArray()
	{
		float[] array = new float[size];
		System.Array.Copy(items, 0, array, 0, size);
		return array;
	}

	public virtual void TrimToSize()
	{
		Capacity = size;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			// The separator goes only between elements, never after the last one.
			if (i < Count - 1)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
			}
		}
		return stringBuilder.ToString();
	}
}
