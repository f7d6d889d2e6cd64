/*
 * A growable list of float values, kept in an array whose used prefix has length size; slots past
 * size are spare room. Adding and inserting grow the array through EnsureCapacity, which sets
 * Capacity, and the Capacity setter allocates a new array and copies the used prefix into it.
 * Search, sort, reverse and removal methods check index and count against size and then call the
 * matching Array method on that prefix only. Removals shift later elements left and reset the
 * freed slots to zero. Exception messages and the ToString separator come from PdfNamedAction.b.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class FloatList
{
	private const int DefaultCapacity = 16;

	private float[] items;

	private int size;

	public virtual int Capacity
	{
		get
		{
			return this.items.Length;
		}
		set
		{
			if (value == this.items.Length)
			{
				return;
			}
			// Shrinking below size would cut off live elements, so that is refused.
			if (value < size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
			}
			// A value of zero or less does not give an empty array: it gives a fresh 16-slot
			// array. So TrimToSize on an empty list leaves a capacity of 16.
			if (value > 0)
			{
				float[] array = new float[value];
				if (size > 0)
				{
					Array.Copy(this.items, 0, array, 0, size);
				}
				this.items = array;
			}
			else
			{
				this.items = new float[16];
			}
		}
	}

	public virtual int Count => this.size;

	public virtual bool IsFixedSize => false;

	public virtual bool IsReadOnly => false;

	public virtual bool IsSynchronized => false;

	public virtual object SyncRoot => this;

	public virtual float this[int index]
	{
		get
		{
			// The bound is size, not the array length, so spare slots past the end can't be read
			// or written.
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
			}
			return items[index];
		}
		set
		{
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
			}
			items[index] = value;
		}
	}

	public FloatList()
	{
		this.items = new float[16];
	}

	public FloatList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		// A capacity of zero is allowed here. The first Add then grows the array to 16, because
		// EnsureCapacity treats a zero length as a special case.
		this.items = new float[capacity];
	}

	public virtual int Add(float value)
	{
		if (size == this.items.Length)
		{
			EnsureCapacity(size + 1);
		}
		this.items[size] = value;
		// The post-increment returns the old size, which is the index the value was just stored
		// at.
		int result = size++;
		return result;
	}

	public virtual float BinarySearchRange(int index, int count, float value)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		// Written as size - index < count rather than index + count > size, so a large count can't
		// overflow the sum.
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 11));
		}
		return ArrayHelper.ajso(this.items, index, count, value);
	}

	public virtual float BinarySearch(float value)
	{
		return BinarySearchRange(0, Count, value);
	}

	public virtual void Clear()
	{
		Array.Clear(this.items, 0, size);
		size = 0;
	}

	public virtual FloatList Clone()
	{
		// The new array is sized to the element count, so the clone has no spare slots.
		FloatList list = new FloatList(size);
		list.size = size;
		Array.Copy(this.items, 0, list.items, 0, size);
		return list;
	}

	public virtual bool Contains(int value)
	{
		for (int i = 0; i < size; i++)
		{
			if (value == this.items[i])
			{
				return true;
			}
		}
		return false;
	}

	private void EnsureCapacity(int min)
	{
		if (this.items.Length >= min)
		{
			return;
		}
		// Growth doubles the array, for example 16 to 32, or starts at 16 if the array is empty.
		// If doubling still falls short, min is used instead.
		int newCapacity = (this.items.Length == 0) ? 16 : (this.items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		Capacity = newCapacity;
	}

	public virtual int IndexOf(float value)
	{
		return Array.IndexOf(this.items, value, 0, size);
	}

	public virtual int IndexOfFrom(float value, int startIndex)
	{
		if (startIndex > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		return Array.IndexOf(this.items, value, startIndex, size - startIndex);
	}

	public virtual int IndexOfRange(float value, int startIndex, int count)
	{
		if (startIndex + count > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
		}
		return Array.IndexOf(this.items, value, startIndex, count);
	}

	public virtual void Insert(int index, float value)
	{
		if (index < 0 || index > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		if (size == this.items.Length)
		{
			EnsureCapacity(size + 1);
		}
		if (index < size)
		{
			// This shifts the tail right by one. For [a,b,c], Insert(1,x) moves b and c to slots 2
			// and 3, giving [a,x,b,c].
			Array.Copy(this.items, index, this.items, index + 1, size - index);
		}
		this.items[index] = value;
		size++;
	}

	public virtual int LastIndexOf(float value)
	{
		// The search starts at the last element and walks backward over all size elements. With
		// size 3, it starts at 2 with count 3 and covers slots 2, 1 and 0.
		return LastIndexOfRange(value, size - 1, size);
	}

	public virtual int LastIndexOfFrom(float value, int startIndex)
	{
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
		return LastIndexOfRange(value, startIndex, startIndex + 1);
	}

	public virtual int LastIndexOfRange(float value, int startIndex, int count)
	{
		// An empty list returns -1 before the arguments are checked, so LastIndexOf on an empty
		// list does not throw.
		if (size == 0)
		{
			return -1;
		}
		if (startIndex < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		if (startIndex >= size || count > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		return Array.LastIndexOf(this.items, value, startIndex, count);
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
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
		}
		// size is decremented first, so size - index is the number of elements after the removed
		// one. Slot size is then the vacated last slot.
		size--;
		if (index < size)
		{
			Array.Copy(this.items, index + 1, this.items, index, size - index);
		}
		items[size] = 0f;
	}

	public virtual void RemoveRange(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10));
		}
		if (count > 0)
		{
			int oldSize = size;
			size -= count;
			if (index < size)
			{
				// With size 5, index 1 and count 2, size becomes 3. Slots 3 and 4 move down to 1
				// and 2, and the loop below zeroes slots 4 and 3.
				Array.Copy(this.items, index + count, this.items, index, size - index);
			}
			while (oldSize > size)
			{
				this.items[--oldSize] = 0f;
			}
		}
	}

	public virtual void Reverse()
	{
		ReverseRange(0, Count);
	}

	public virtual void ReverseRange(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 0));
		}
		Array.Reverse(this.items, index, count);
	}

	public virtual void Sort()
	{
		SortRange(0, Count);
	}

	public virtual void SortRange(int index, int count)
	{
		if (index < 0 || count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10));
		}
		Array.Sort(this.items, index, count);
	}

	public virtual float[] ToArray()
	{
		float[] array = new float[this.size];
		Array.Copy(this.items, 0, array, 0, size);
		return array;
	}

	public virtual void TrimToSize()
	{
		Capacity = size;
	}

	public override string ToString()
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			result.Append(this[i]);
			// The separator goes only between elements, so there is none after the last one, and
			// an empty list gives an empty string.
			if (i < Count - 1)
			{
				result.Append(PdfNamedAction.b("", 2));
			}
		}
		return result.ToString();
	}
}
