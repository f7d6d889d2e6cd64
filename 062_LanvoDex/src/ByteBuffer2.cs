/*
 * A growable list of bytes backed by an array: items holds the storage and size counts the live
 * leading slots, so every indexer, search and range check is measured against size rather than the
 * array length. Growth goes through EnsureCapacity, which doubles the array (or starts at 16) and
 * resizes through the Capacity setter, which copies only the live prefix into the new array.
 * Removals shift later bytes left and zero the slots they free, and Clear zeroes the live range.
 * Searches, reversal and sorting check their range against size and then delegate to Array methods
 * or ArrayHelper.BinarySearchByte.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class ByteBuffer2
{
    private const int DefaultCapacity = 16;

    /// <summary>
    /// Count of live bytes; it stays between 0 and items.Length, and only positions below it are
    /// readable or writable.
    /// </summary>
    private int size;

    private byte[] items;

    public int Capacity
    {
        get
        {
            return items.Length;
        }
        set
        {
            // Setting the current length is a no-op, so the array is not reallocated needlessly.
            if (value == items.Length)
            {
                return;
            }
            // Refuses a capacity below the live count, since the bytes past it would be lost.
            if (value < size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 6));
            }
            if (value > 0)
            {
                // Allocates exactly value bytes and copies only the first size bytes; stale bytes
                // beyond size are not carried over.
                byte[] array = new byte[value];
                if (size > 0)
                {
                    Array.Copy(items, 0, array, 0, size);
                }
                items = array;
            }
            else
            {
                // Reached only for value 0 with size 0 (a negative value already fails the check
                // above), and it allocates 16 bytes instead of an empty array, so TrimToSize on an
                // empty buffer leaves 16 bytes of storage.
                items = new byte[16];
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

    public byte this[int A_0]
    {
        get
        {
            // Bounds are checked against size, not capacity, so spare slots past the live bytes
            // cannot be read.
            if (A_0 < 0 || A_0 >= size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("旍", 8));
            }
            return items[A_0];
        }
        set
        {
            if (A_0 < 0 || A_0 >= size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("旃", 19));
            }
            items[A_0] = value;
        }
    }

    public ByteBuffer2()
    {
        items = new byte[16];
    }

    /// <summary>
    /// Storage starts at exactly A_0 bytes; zero is allowed, and the first Add then grows it to 16.
    /// </summary>
    public ByteBuffer2(int A_0)
    {
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("日", 15));
        }
        items = new byte[A_0];
    }

    private void EnsureCapacity(int capacity)
    {
        if (items.Length < capacity)
        {
            // Doubles the length, or starts at 16 from an empty array; for example 16 bytes with a
            // 17th needed becomes 32, and the larger requested capacity wins if doubling is not
            // enough.
            int newCapacity = (items.Length == 0) ? 16 : items.Length * 2;
            if (newCapacity < capacity)
            {
                newCapacity = capacity;
            }
            Capacity = newCapacity;
        }
    }

    public int Add(byte item)
    {
        if (size == items.Length)
        {
            EnsureCapacity(size + 1);
        }
        items[size] = item;
        // Returns the position the byte was stored at: the old size, before the post-increment.
        return size++;
    }

    public int IndexOf(byte item)
    {
        return IndexOfInRange(0, Count, item);
    }

    public void Clear()
    {
        // Only the live range is zeroed; the allocated capacity is kept for reuse.
        Array.Clear(items, 0, size);
        size = 0;
    }

    public ByteBuffer2 Clone()
    {
        // The copy's storage is sized to the live count, so cloning an empty buffer yields a
        // zero-length array that grows to 16 on its first Add.
        ByteBuffer2 copy = new ByteBuffer2(size);
        copy.size = size;
        Array.Copy(items, 0, copy.items, 0, size);
        return copy;
    }

    public bool Contains(byte item)
    {
        for (int i = 0; i < size; i++)
        {
            if (item == items[i])
            {
                return true;
            }
        }
        return false;
    }

    public int IndexOfInRange(int A_0, int A_1, byte A_2)
    {
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("旺", 16));
        }
        if (A_1 < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("旹", 16));
        }
        // Rejects a window running past the live bytes, e.g. size 10 with A_0 8 and A_1 3.
        if (size - A_0 < A_1)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("旻", 16));
        }
        // Hands the checked window to ArrayHelper.BinarySearchByte and returns its result
        // unchanged.
        return ArrayHelper.BinarySearchByte(items, A_0, A_1, A_2);
    }

    public int FindIndex(byte item)
    {
        return Array.IndexOf(items, item, 0, size);
    }

    public int IndexOfFrom(byte item, int index)
    {
        // Index may equal size, which searches an empty tail and returns -1.
        if (index > size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("无", 1));
        }
        return Array.IndexOf(items, item, index, size - index);
    }

    public int IndexOfRange(byte item, int index, int count)
    {
        if (index + count > size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("元", 6));
        }
        return Array.IndexOf(items, item, index, count);
    }

    public void Insert(int index, byte item)
    {
        if (index < 0 || index > size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("云", 4));
        }
        if (size == items.Length)
        {
            EnsureCapacity(size + 1);
        }
        // Shifts the bytes at index and after one slot right to open a gap; inserting at size
        // skips the shift and acts like Add.
        if (index < size)
        {
            Array.Copy(items, index, items, index + 1, size - index);
        }
        items[index] = item;
        size++;
    }

    public int LastIndexOf(byte item)
    {
        // Searches backward over the whole live range, from the last byte down to position 0.
        return LastIndexOfRange(item, size - 1, size);
    }

    public int LastIndexOfFrom(byte item, int index)
    {
        if (index >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("互", 10));
        }
        // A count of index + 1 covers positions index down to 0.
        return LastIndexOfRange(item, index, index + 1);
    }

    public int LastIndexOfRange(byte item, int index, int count)
    {
        // An empty buffer returns -1 before any argument check, so arguments are not validated in
        // that case.
        if (size == 0)
        {
            return -1;
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("亝", 17));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伅", 17));
        }
        if (index >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伂", 17));
        }
        // The backward window runs from index down to index - count + 1, which must not go below
        // 0; index 4 with count 5 covers 0 to 4.
        if (count > index + 1)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("亏", 17));
        }
        return Array.LastIndexOf(items, item, index, count);
    }

    public void Remove(byte item)
    {
        int index = FindIndex(item);
        if (index >= 0)
        {
            RemoveAt(index);
        }
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伌", 11));
        }
        // With size 5 and index 1, size becomes 4, bytes 2 to 4 move to 1 to 3, and slot 4 is
        // zeroed.
        size--;
        if (index < size)
        {
            Array.Copy(items, index + 1, items, index, size - index);
        }
        items[size] = 0;
    }

    public void RemoveRange(int A_0, int A_1)
    {
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伖", 12));
        }
        if (A_1 < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伕", 12));
        }
        if (size - A_0 < A_1)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("伒", 12));
        }
        if (A_1 <= 0)
        {
            return;
        }
        // With size 10, A_0 2 and A_1 3: size becomes 7, the five bytes at 5 to 9 move to 2 to 6,
        // and the loop zeroes slots 9, 8 and 7.
        int num = size;
        size -= A_1;
        if (A_0 < size)
        {
            Array.Copy(items, A_0 + A_1, items, A_0, size - A_0);
        }
        for (; num > size; num--)
        {
            items[num - 1] = 0;
        }
    }

    public void ReverseAll()
    {
        Reverse(0, Count);
    }

    public void Reverse(int index, int count)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伙", 12));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伙", 12));
        }
        if (size - index < count)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("伡", 12));
        }
        // Reverses in place within the live range only.
        Array.Reverse(items, index, count);
    }

    public void Sort()
    {
        SortRange(0, Count);
    }

    public void SortRange(int index, int count)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伢", 4));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("伩", 4));
        }
        if (size - index < count)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("伣", 4));
        }
        // Orders the range in ascending byte value, in place.
        Array.Sort(items, index, count);
    }

    public byte[] ToArray()
    {
        // Returns a separate array of exactly the live bytes, so later changes to the buffer do
        // not affect it.
        byte[] array = new byte[size];
        Array.Copy(items, 0, array, 0, size);
        return array;
    }

    public void TrimToSize()
    {
        Capacity = size;
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < Count; i++)
        {
            // Each byte is appended as its decimal number, with the separator string between bytes
            // but not after the last.
            stringBuilder.Append(this[i]);
            if (i < Count - 1)
            {
                stringBuilder.Append(PdfNamedAction.DecryptString("伦", 8));
            }
        }
        return stringBuilder.ToString();
    }
}
