/*
 * Keeps a growable list of float values in an array whose first size slots are in use, with
 * list-style add, insert, remove, search, sort and reverse operations. Reads, writes and searches
 * are bounded by size rather than the array length, so slots past size are spare capacity. Add and
 * Insert grow the array through EnsureCapacity, which picks a new length and passes it to
 * SetCapacity to copy the live values across. Removals shift later values down and zero the
 * vacated slots, and the range methods check index, count and size before touching the array.
 */
using System;
using System.Reflection;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal class FloatList
{
    private const int DefaultCapacity = 16;
    /// <summary>
    /// Backing store; only the first size entries are live, the rest are spare capacity.
    /// </summary>
    private float[] items;
    /// <summary>
    /// Number of live values, kept between 0 and items.Length.
    /// </summary>
    private int size;

    public FloatList()
    {
        items = new float[16];
    }
    /// <summary>
    /// A capacity of 0 is accepted and gives an empty array; the first Add then grows it to 16
    /// through EnsureCapacity.
    /// </summary>
    public FloatList(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
        }
        items = new float[capacity];
    }
    public virtual int GetCapacity()
    {
        return items.Length;
    }

    /// <summary>
    /// Reallocates to exactly capacity slots and copies the live values, refusing to shrink below
    /// size.
    /// </summary>
    public virtual void SetCapacity(int capacity)
    {
        float[] retVal;
        if (capacity == items.Length)
        {
            return;
        }
        if (capacity < size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
        }
        if (capacity > 0)
        {
            retVal = new float[capacity];
            if (size > 0)
            {
                Array.Copy(items, 0, retVal, 0, size);
            }
            items = retVal;
            return;
        }
        // Reached only for capacity 0 on an empty list, such as TrimToSize with no values, which
        // leaves 16 slots rather than an empty array.
        items = new float[16];
    }
    public virtual int GetCount()
    {
        return size;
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

    /// <summary>
    /// The index must fall within the live values, not merely within the array.
    /// </summary>
    public virtual float GetValueAt(int index)
    {
        if (index < 0 || index >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 7));
        }
        return items[index];
    }

    public virtual void SetValueAt(int index, float value)
    {
        if (index < 0 || index >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
        }
        items[index] = value;
    }

    /// <summary>
    /// Returns the index the value was stored at, which is the count before the add; with 16 slots
    /// full, adding a 17th value grows the array to 32 and returns 16.
    /// </summary>
    public virtual int Add(float value)
    {
        int retVal;
        if (size == items.Length)
        {
            EnsureCapacity(size + 1);
        }
        items[size] = value;
        // retVal captures the old size before the increment.
        size = (retVal = size) + 1;
        return retVal;
    }

    /// <summary>
    /// Checks that index and count stay within the live values (for size 5 and index 3, count may
    /// be at most 2), then passes the backing array and that range to FloatArrayHelper.wrj and
    /// returns its result.
    /// </summary>
    public virtual float ProcessRange(int index, int count, float value)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        if (size - index < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 18));
        }
        return FloatArrayHelper.wrj(items, index, count, value);
    }

    public virtual float ProcessAll(float value)
    {
        return ProcessRange(0, GetCount(), value);
    }

    public virtual void Clear()
    {
        // Zeroes only the live slots and keeps the current capacity.
        Array.Clear(items, 0, size);
        size = 0;
    }

    /// <summary>
    /// The copy is sized to exactly the current count, so it has no spare capacity; with size 0 its
    /// array has length 0 and grows to 16 on its first Add.
    /// </summary>
    public virtual FloatList Clone()
    {
        FloatList floatList = new FloatList(size);
        floatList.size = size;
        Array.Copy(items, 0, floatList.items, 0, size);
        return floatList;
    }

    /// <summary>
    /// Linear scan over the live values; the int argument is converted to float for each
    /// comparison.
    /// </summary>
    public virtual bool ContainsValue(int value)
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

    /// <summary>
    /// Doubles the current length, or starts at 16 from an empty array, and uses min when doubling
    /// is still too small: length 16 with min 17 gives 32, and length 0 with min 1 gives 16.
    /// </summary>
    private void EnsureCapacity(int min)
    {
        if (items.Length < min)
        {
            int num = items.Length != 0 ? (items.Length * 2) : 16;
            if (num < min)
            {
                num = min;
            }
            SetCapacity(num);
        }
    }

    public virtual int IndexOf(float value)
    {
        // Limits the search to the live values, so spare zero slots never match a search for 0.
        return Array.IndexOf(items, value, 0, size);
    }

    public virtual int IndexOfFrom(float value, int startIndex)
    {
        // A startIndex equal to size is allowed and searches an empty range, returning -1.
        if (startIndex > size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        return Array.IndexOf(items, value, startIndex, size - startIndex);
    }

    public virtual int IndexOfRange(float value, int startIndex, int count)
    {
        // The requested range must end at or before size.
        if (startIndex + count <= size)
        {
            return Array.IndexOf(items, value, startIndex, count);
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Accepts an index from 0 to size; an index equal to size appends.
    /// </summary>
    public virtual void Insert(int index, float value)
    {
        if (index >= 0)
        {
            if (index > size)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
            }
            if (size == items.Length)
            {
                EnsureCapacity(size + 1);
            }
            if (index < size)
            {
                // Shifts the tail one slot right to open a slot at index; the growth above leaves
                // room for the last value.
                Array.Copy(items, index, items, index + 1, size - index);
            }
            items[index] = value;
            size++;
            return;
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
    }

    public virtual int LastIndexOf(float value)
    {
        // Searches backward from the last live value across the whole list; on an empty list
        // startIndex is -1, but LastIndexOfRange returns -1 before checking it.
        return LastIndexOfRange(value, size - 1, size);
    }

    public virtual int LastIndexOfFrom(float value, int startIndex)
    {
        if (startIndex >= size)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
        }
        // A count of startIndex + 1 covers everything from startIndex back to index 0.
        return LastIndexOfRange(value, startIndex, startIndex + 1);
    }

    /// <summary>
    /// Searches backward from startIndex over count values, so count may be at most startIndex + 1;
    /// for example, startIndex 4 allows a count from 0 to 5. An empty list returns -1 without
    /// checking its arguments.
    /// </summary>
    public virtual int LastIndexOfRange(float value, int startIndex, int count)
    {
        if (size != 0)
        {
            if (startIndex >= 0)
            {
                if (startIndex < size)
                {
                    if (count >= 0)
                    {
                        if (count > startIndex + 1)
                        {
                            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
                        }
                        return Array.LastIndexOf(items, value, startIndex, count);
                    }
                    throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
                }
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
            }
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        return -1;
    }

    /// <summary>
    /// Removes only the first occurrence; a value that is not found is ignored.
    /// </summary>
    public virtual void Remove(float value)
    {
        int num = IndexOf(value);
        if (num >= 0)
        {
            RemoveAt(num);
        }
    }

    /// <summary>
    /// Shifts later values left by one and zeroes the freed last slot, so spare slots stay zero.
    /// </summary>
    public virtual void RemoveAt(int index)
    {
        if (index >= 0)
        {
            if (index < size)
            {
                size--;
                if (index < size)
                {
                    Array.Copy(items, index + 1, items, index, size - index);
                }
                items[size] = 0.0f;
                return;
            }
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// For size 10, index 2 and count 3, values 5..9 move to 2..6, size becomes 7 and slots 7..9
    /// are zeroed; a count of 0 changes nothing.
    /// </summary>
    public virtual void RemoveRange(int index, int count)
    {
        if (index >= 0)
        {
            if (count >= 0)
            {
                if (size - index >= count)
                {
                    if (count > 0)
                    {
                        int num = size;
                        size -= count;
                        if (index < size)
                        {
                            Array.Copy(items, index + count, items, index, size - index);
                        }
                        // num walks down from the old size, zeroing each slot now beyond size.
                        while (num > size)
                        {
                            items[--num] = 0.0f;
                        }
                        return;
                    }
                    return;
                }
                throw new ArgumentException(PdfNamedAction.b("", 0));
            }
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
    }

    public virtual void Reverse()
    {
        ReverseRange(0, GetCount());
    }

    /// <summary>
    /// Reverses in place within the live values once index, count and size agree.
    /// </summary>
    public virtual void ReverseRange(int index, int count)
    {
        if (index >= 0)
        {
            if (count >= 0)
            {
                if (size - index >= count)
                {
                    Array.Reverse(items, index, count);
                    return;
                }
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
    }

    public virtual void Sort()
    {
        SortRange(0, GetCount());
    }

    /// <summary>
    /// Sorts the range in ascending order using Array.Sort's float comparison.
    /// </summary>
    public virtual void SortRange(int index, int count)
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
        Array.Sort(items, index, count);
    }

    /// <summary>
    /// Returns a new array of exactly size elements, separate from the backing store.
    /// </summary>
    public virtual float[] ToArray()
    {
        float[] array = new float[size];
        Array.Copy(items, 0, array, 0, size);
        return array;
    }

    /// <summary>
    /// Shrinks capacity to the count; on an empty list SetCapacity gives 16 slots instead of 0.
    /// </summary>
    public virtual void TrimToSize()
    {
        SetCapacity(size);
    }
    /// <summary>
    /// Joins each value's default string form with a separator placed between values but not after
    /// the last; an empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int num = 0; num < GetCount(); num++)
        {
            stringBuilder.Append(GetValueAt(num));
            if (num < GetCount() - 1)
            {
                stringBuilder.Append(PdfNamedAction.b("", 11));
            }
        }
        return stringBuilder.ToString();
    }
}
