/*
 * Keeps a growable list of bytes in a backing array whose first size slots hold the items. Add and
 * Insert grow that array through EnsureCapacity. EnsureCapacity picks a new length and assigns it
 * to Capacity, and the Capacity setter copies the live items across. Removals shift later items
 * down and zero the slots they free. Searches, Reverse, Sort and ToArray act only on the live
 * range, and argument errors take their messages from PdfNamedAction.b.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class ByteList
{
	private const int DefaultCapacity = 16;

	/// <summary>
	/// Backing store; only indices below size hold list items, and the rest is spare room for
	/// growth.
	/// </summary>
	private byte[] buffer;

	private int size;

	public ByteList()
	{
		buffer = new byte[DefaultCapacity];
	}

	public ByteList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
		}
		buffer = new byte[capacity];
	}

	public int Capacity
	{
		get
		{
			return buffer.Length;
		}
		set
		{
			if (value == buffer.Length)
			{
				return;
			}
			if (value < size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
			}
			// A positive value copies the first size bytes into a new array of exactly that
			// length. Zero resets the buffer to DefaultCapacity, so TrimToSize on an empty list
			// leaves 16 slots rather than none.
			if (value > 0)
			{
				byte[] array = new byte[value];
				if (size > 0)
				{
					Array.Copy(buffer, 0, array, 0, size);
				}
				buffer = array;
			}
			else
			{
				buffer = new byte[DefaultCapacity];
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

	public byte this[int index]
	{
		get
		{
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
			}
			return buffer[index];
		}
		set
		{
			if (index < 0 || index >= size)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
			}
			buffer[index] = value;
		}
	}

	/// <summary>
	/// Returns the slot the byte was stored in, which is the Count before the call.
	/// </summary>
	public int Add(byte value)
	{
		if (size == buffer.Length)
		{
			EnsureCapacity(size + 1);
		}
		buffer[size] = value;
		int index = size;
		size = index + 1;
		return index;
	}

	public int IndexOfRange(int index, int count, byte value)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 4));
		}
		// Hands the validated range buffer[index .. index+count) to ArrayUtil.BinarySearchByte and
		// returns its result unchanged.
		return ArrayUtil.BinarySearchByte(buffer, index, count, value);
	}

	public int FindIndex(byte value)
	{
		return IndexOfRange(0, Count, value);
	}

	public void Clear()
	{
		// Only the live range is zeroed, and the capacity is kept.
		Array.Clear(buffer, 0, size);
		size = 0;
	}

	public ByteList Clone()
	{
		// The copy's buffer is sized exactly to size. For an empty list that is a zero-length
		// buffer, which its first Add grows to DefaultCapacity.
		ByteList list = new ByteList(size);
		list.size = size;
		Array.Copy(buffer, 0, list.buffer, 0, size);
		return list;
	}

	public bool Contains(byte value)
	{
		for (int i = 0; i < size; i++)
		{
			if (buffer[i] == value)
			{
				return true;
			}
		}
		return false;
	}

	private void EnsureCapacity(int min)
	{
		if (buffer.Length >= min)
		{
			return;
		}
		// A full 16-byte buffer doubles to 32. min is used only when doubling still falls short of
		// it.
		int newCapacity = (buffer.Length == 0) ? DefaultCapacity : (buffer.Length * 2);
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		Capacity = newCapacity;
	}

	public int IndexOf(byte value)
	{
		return Array.IndexOf<byte>(buffer, value, 0, size);
	}

	public int IndexOfFrom(byte value, int startIndex)
	{
		if (startIndex > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15));
		}
		return Array.IndexOf<byte>(buffer, value, startIndex, size - startIndex);
	}

	public int IndexOfSpan(byte value, int startIndex, int count)
	{
		if (startIndex + count > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
		return Array.IndexOf<byte>(buffer, value, startIndex, count);
	}

	public void Insert(int index, byte value)
	{
		if (index < 0 || index > size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
		}
		if (size == buffer.Length)
		{
			EnsureCapacity(size + 1);
		}
		if (index < size)
		{
			Array.Copy(buffer, index, buffer, index + 1, size - index);
		}
		buffer[index] = value;
		size++;
	}

	public int LastIndexOf(byte value)
	{
		// Searches backward from the last item across all items. On an empty list, LastIndexOfSpan
		// returns -1 before checking arguments, so the start index of -1 is never rejected.
		return LastIndexOfSpan(value, size - 1, size);
	}

	public int LastIndexOfFrom(byte value, int startIndex)
	{
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		// A count of startIndex + 1 makes the backward search cover startIndex down to 0; for
		// example, startIndex 4 scans five bytes.
		return LastIndexOfSpan(value, startIndex, startIndex + 1);
	}

	public int LastIndexOfSpan(byte value, int startIndex, int count)
	{
		if (size == 0)
		{
			return -1;
		}
		if (startIndex < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
		if (startIndex >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
		if (count > startIndex + 1)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
		return Array.LastIndexOf<byte>(buffer, value, startIndex, count);
	}

	public void Remove(byte value)
	{
		int index = IndexOf(value);
		if (index >= 0)
		{
			RemoveAt(index);
		}
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		// Decrementing first makes size - index the number of items after the removed one. For
		// example, size 5 and index 1 gives size 4 and moves 3 bytes down.
		size--;
		if (index < size)
		{
			Array.Copy(buffer, index + 1, buffer, index, size - index);
		}
		// Zeroes the vacated last slot so that no stale byte stays past size.
		buffer[size] = 0;
	}

	public void RemoveRange(int index, int count)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 16));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 16));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		// A zero count returns only after the arguments have passed validation, leaving the list
		// unchanged.
		if (count <= 0)
		{
			return;
		}
		int oldSize = size;
		size -= count;
		if (index < size)
		{
			Array.Copy(buffer, index + count, buffer, index, size - index);
		}
		// Zeroes every slot from the new size up to the old one; removing 2 items from 6 clears
		// indices 4 and 5.
		while (oldSize > size)
		{
			buffer[--oldSize] = 0;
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
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 13));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 13));
		}
		Array.Reverse(buffer, index, count);
	}

	public void Sort()
	{
		Sort(0, Count);
	}

	public void Sort(int index, int count)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
		}
		if (size - index < count)
		{
			throw new ArgumentException(PdfNamedAction.b("", 8));
		}
		Array.Sort<byte>(buffer, index, count);
	}

	public byte[] ToArray()
	{
		byte[] array = new byte[size];
		Array.Copy(buffer, 0, array, 0, size);
		return array;
	}

	public void TrimToSize()
	{
		// Reallocates to exactly Count bytes through the Capacity setter, with the empty-list
		// exception noted there.
		Capacity = size;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < Count; i++)
		{
			stringBuilder.Append(this[i]);
			if (i < Count - 1)
			{
				// The separator goes between items but not after the last one.
				stringBuilder.Append(PdfNamedAction.b("", 19));
			}
		}
		return stringBuilder.ToString();
	}
}
