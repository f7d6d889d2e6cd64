/*
 * Keeps integers in an array plus a count, with the top of the stack at count - 1. Push and Add
 * both append through EnsureCapacity, and Pop removes from the top. EnsureCapacity grows the array
 * to twice the needed size when it is full. It halves the array when the needed size falls below a
 * third of its length, but only while more than eight slots are needed. Clear drops all items and
 * restores an eight-slot array.
 */
using System;

/// <summary>
/// A growable stack of integers.
/// </summary>
internal class IntStack
{
    private int[] items;
    private int count;

    public IntStack(int capacity)
    {
        items = new int[capacity];
        count = 0;
    }

    public IntStack()
    {
        items = new int[8];
        count = 0;
    }

    public void Push(int value)
    {
        EnsureCapacity(1);
        items[count++] = value;
    }

    public int Count()
    {
        return count;
    }

    public int GetCapacity()
    {
        return items.Length;
    }

    public void SetCapacity(int capacity)
    {
        // A capacity smaller than the current count is ignored, so no stored items are lost.
        if (capacity < count)
        {
            return;
        }
        int[] newItems = new int[capacity];
        Array.Copy(items, newItems, count);
        items = newItems;
    }

    public int this[int index]
    {
        get
        {
            // Index 0 is the bottom, that is the first item pushed.
            return items[index];
        }
    }

    internal int Pop()
    {
        if (count == 0)
        {
            // Popping an empty stack throws CriteriaException with StatusCode.InvalidOperation.
            throw new CriteriaException(StatusCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        int value = items[count - 1];
        // The shrink check runs before count is decremented, so a shrink copies only the items
        // that remain. Example: length 64 and count 20 give required 19, which is below 21, so the
        // array becomes 32 slots holding 19 items.
        EnsureCapacity(-1);
        count--;
        return value;
    }

    internal void Add(int value)
    {
        EnsureCapacity(1);
        items[count++] = value;
    }

    internal void Clear()
    {
        count = 0;
        items = new int[8];
    }

    internal void EnsureCapacity(int delta)
    {
        int required = count + delta;
        if (required > items.Length)
        {
            // Grows to double the required size, so 8 full slots plus one push give required 9 and
            // a new length of 18.
            int[] grown = new int[required * 2];
            Array.Copy(items, 0, grown, 0, count);
            items = grown;
            return;
        }
        if (required > 8 && required < items.Length / 3)
        {
            int[] shrunk = new int[items.Length / 2];
            Array.Copy(items, 0, shrunk, 0, required);
            items = shrunk;
        }
    }
}
