/*
 * Keeps a growable list of floats in an array whose first count slots hold the items, with
 * bounds-checked access, search, insertion, removal, reversal and sorting. Add and Insert call
 * EnsureCapacity when the array is full, which goes through SetCapacity to copy the items into a
 * larger array. Removals shift later items down and zero the slots freed at the end. Methods
 * taking an index and a length check them against count before touching the array, and their
 * exception messages come from PdfNamedAction.b.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class FloatList
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Backing array; slots at and beyond count are kept zero by Clear and the removal methods.
	/// </summary>
	private float[] items;

	private int count;

	public FloatList()
	{
		items = new float[DefaultCapacity];
	}

	public FloatList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 16));
		}
		items = new float[capacity];
	}

	public virtual int Capacity()
	{
		return items.Length;
	}

	/// <summary>
	/// Replaces the backing array with one of the requested size and keeps the first count items. A
	/// value at or below zero passes the count check only when the list is empty, and it then
	/// yields a fresh DefaultCapacity array, so TrimToSize on an empty list leaves 16 slots, not
	/// none.
	/// </summary>
	public virtual void SetCapacity(int value)
	{
		if (value == items.Length)
		{
			return;
		}
		if (value < count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
		}
		if (value > 0)
		{
			float[] newItems = new float[value];
			if (count > 0)
			{
				Array.Copy(items, 0, newItems, 0, count);
			}
			items = newItems;
		}
		else
		{
			items = new float[DefaultCapacity];
		}
	}

	public virtual int Count()
	{
		return count;
	}

	public virtual bool IsFixedSize()
	{
		return false;
	}

	public virtual bool IsReadOnly()
	{
		return false;
	}

	public virtual bool IsSynchronized()
	{
		return false;
	}

	public virtual object SyncRoot()
	{
		return this;
	}

	public virtual float GetAt(int index)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
		}
		return items[index];
	}

	public virtual void SetAt(int index, float value)
	{
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
		items[index] = value;
	}

	public virtual int Add(float value)
	{
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		items[count] = value;
		// Returns the index just written, then advances count.
		return count++;
	}

	/// <summary>
	/// Checks that index and length lie within the items, then passes that slice to
	/// ArrayHelpers.BinarySearchFloat and returns its result.
	/// </summary>
	public virtual float ComputeRange(int index, int length, float value)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
		}
		if (count - index < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 9));
		}
		return ArrayHelpers.BinarySearchFloat(items, index, length, value);
	}

	public virtual float ComputeAll(float value)
	{
		return ComputeRange(0, Count(), value);
	}

	public virtual void Clear()
	{
		Array.Clear(items, 0, count);
		count = 0;
	}

	/// <summary>
	/// The copy's array is exactly count long, so a clone of an empty list has zero capacity and
	/// grows to DefaultCapacity on its first Add.
	/// </summary>
	public virtual FloatList Clone()
	{
		FloatList result = new FloatList(count);
		result.count = count;
		Array.Copy(items, 0, result.items, 0, count);
		return result;
	}

	public virtual bool Contains(int value)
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
		// Doubles the array, for example 16 to 32, or starts at DefaultCapacity when it is empty;
		// the comparison with min covers a request larger than double.
		int newCapacity = (items.Length == 0) ? DefaultCapacity : (items.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		SetCapacity(newCapacity);
	}

	public virtual int IndexOf(float value)
	{
		return Array.IndexOf(items, value, 0, count);
	}

	public virtual int IndexOfFrom(float value, int startIndex)
	{
		if (startIndex > count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
		return Array.IndexOf(items, value, startIndex, count - startIndex);
	}

	public virtual int IndexOfRange(float value, int startIndex, int length)
	{
		if (startIndex + length > count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
		}
		return Array.IndexOf(items, value, startIndex, length);
	}

	public virtual void Insert(int index, float value)
	{
		if (index < 0 || index > count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
		}
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			// Shifts the items from index onward one slot right to open a gap; inserting at index
			// == count needs no shift.
			Array.Copy(items, index, items, index + 1, count - index);
		}
		items[index] = value;
		count++;
	}

	public virtual int LastIndexOf(float value)
	{
		// Searches backward from the last item over the whole list; an empty list returns -1 in
		// LastIndexOfRange before the bounds checks.
		return LastIndexOfRange(value, count - 1, count);
	}

	public virtual int LastIndexOfFrom(float value, int startIndex)
	{
		if (startIndex >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		return LastIndexOfRange(value, startIndex, startIndex + 1);
	}

	public virtual int LastIndexOfRange(float value, int startIndex, int length)
	{
		if (count == 0)
		{
			return -1;
		}
		if (startIndex < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
		}
		// A backward search covers startIndex down to startIndex - length + 1, so length may not
		// exceed startIndex + 1.
		if (startIndex >= count || length > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
		}
		return Array.LastIndexOf(items, value, startIndex, length);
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
		if (index < 0 || index >= count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		count--;
		if (index < count)
		{
			Array.Copy(items, index + 1, items, index, count - index);
		}
		// Zeroes the slot freed at the end by the shift.
		items[count] = 0f;
	}

	public virtual void RemoveRange(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		if (count - index < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 18));
		}
		if (length > 0)
		{
			int oldCount = count;
			count -= length;
			if (index < count)
			{
				// Example: count 10, index 2 and length 3 give count 7, copy items 5..9 into 2..6,
				// and the loop below zeroes slots 9, 8 and 7.
				Array.Copy(items, index + length, items, index, count - index);
			}
			while (oldCount > count)
			{
				items[--oldCount] = 0f;
			}
		}
	}

	public virtual void Reverse()
	{
		ReverseRange(0, Count());
	}

	public virtual void ReverseRange(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		if (count - index < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 0));
		}
		Array.Reverse(items, index, length);
	}

	public virtual void Sort()
	{
		SortRange(0, Count());
	}

	public virtual void SortRange(int index, int length)
	{
		if (index < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
		}
		if (count - index < length)
		{
			throw new ArgumentException(PdfNamedAction.b("", 7));
		}
		Array.Sort(items, index, length);
	}

	public virtual float[] ToArray()
	{
		float[] array = new float[count];
		Array.Copy(items, 0, array, 0, count);
		return array;
	}

	public virtual void TrimToSize()
	{
		SetCapacity(count);
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < Count(); i++)
		{
			builder.Append(GetAt(i));
			if (i < Count() - 1)
			{
				// Separator goes between items, not after the last.
				builder.Append(PdfNamedAction.b("", 3));
			}
		}
		return builder.ToString();
	}
}
