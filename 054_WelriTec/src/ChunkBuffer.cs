/*
 * Keeps two byte arrays, two int offset lists and two DocumentProtection values behind plain
 * getter and setter pairs, and zeroes both arrays on Dispose. The private helpers edit one offset
 * list at a time, chosen by a bool. ReplaceRange uses FindIndex to locate the entries for a start
 * and an end position, then FillRange overwrites the entries between them with start, and
 * ShiftFrom subtracts a delta from every entry after them.
 */
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
internal class ChunkBuffer : IDisposable
{
    private byte[] dataBytes;
    private byte[] scratchBytes;
    private List<int> primaryOffsets;
    private List<int> secondaryOffsets;
    private DocumentProtection primarySegment;
    private DocumentProtection secondarySegment;

    internal ChunkBuffer()
    {
    }

    /// <summary>
    /// Both arrays are overwritten with zeros before their references are dropped. Each field is
    /// null-checked, so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.dataBytes != null)
        {
            Array.Clear(this.dataBytes, 0, this.dataBytes.Length);
            this.dataBytes = null;
        }
        if (this.scratchBytes != null)
        {
            for (int i = 0; i < this.scratchBytes.Length; i++)
            {
                this.scratchBytes[i] = 0;
            }
            this.scratchBytes = null;
        }
        if (this.primaryOffsets != null)
        {
            this.primaryOffsets.Clear();
            this.primaryOffsets = null;
        }
        if (this.secondaryOffsets != null)
        {
            this.secondaryOffsets.Clear();
            this.secondaryOffsets = null;
        }
    }

    internal byte[] GetDataBytes()
    {
        return this.dataBytes;
    }

    internal void SetDataBytes(byte[] value)
    {
        this.dataBytes = value;
    }

    internal byte[] GetScratchBytes()
    {
        return this.scratchBytes;
    }

    internal void SetScratchBytes(byte[] value)
    {
        this.scratchBytes = value;
    }

    internal DocumentProtection GetPrimarySegment()
    {
        return this.primarySegment;
    }

    internal void SetPrimarySegment(DocumentProtection value)
    {
        this.primarySegment = value;
    }

    internal DocumentProtection GetSecondarySegment()
    {
        return this.secondarySegment;
    }

    internal void SetSecondarySegment(DocumentProtection value)
    {
        this.secondarySegment = value;
    }

    /// <summary>
    /// Returns false without changing anything if either position is greater than every entry.
    /// Example with list [2,5,9,12], start 4, end 9 and delta 3: num is 1 and endIndex is 2, then
    /// it moves to 3 because entry 2 equals 9. FillRange gives [2,4,4,12], and ShiftFrom then gives
    /// [2,4,4,9].
    /// </summary>
    private bool ReplaceRange(bool usePrimary, int start, int end, int delta)
    {
        int num = this.FindIndex(usePrimary, start);
        int endIndex = this.FindIndex(usePrimary, end);
        if ((num == 0x7fffffff) || (endIndex == 0x7fffffff))
        {
            return false;
        }
        // The entry found for end is also filled when it equals end, so the bound becomes
        // exclusive for FillRange and ShiftFrom.
        if ((usePrimary ? this.primaryOffsets : this.secondaryOffsets)[endIndex] == end)
        {
            endIndex++;
        }
        this.FillRange(start, num, endIndex, usePrimary);
        this.ShiftFrom(endIndex, delta, usePrimary);
        return true;
    }

    /// <summary>
    /// toIndex is exclusive, so nothing is written when fromIndex is not less than toIndex.
    /// </summary>
    private void FillRange(int value, int fromIndex, int toIndex, bool usePrimary)
    {
        List<int> list;
        if (usePrimary)
        {
            list = this.primaryOffsets;
        }
        else
        {
            list = this.secondaryOffsets;
        }
        for (int index = fromIndex; index < toIndex; index++)
        {
            list[index] = value;
        }
    }

    /// <summary>
    /// A linear scan returns the first index whose entry is at least position. 0x7fffffff serves as
    /// the not-found result, which includes the case of an empty list.
    /// </summary>
    private int FindIndex(bool usePrimary, int position)
    {
        List<int> list;
        if (usePrimary)
        {
            list = this.primaryOffsets;
        }
        else
        {
            list = this.secondaryOffsets;
        }
        int num = 0x7fffffff;
        int index = 0;
        for (int i = list.Count; index < i; index++)
        {
            if (list[index] >= position)
            {
                num = index;
                return num;
            }
        }
        return num;
    }

    /// <summary>
    /// A positive amount lowers every entry from fromIndex to the end of the list.
    /// </summary>
    private void ShiftFrom(int fromIndex, int amount, bool usePrimary)
    {
        List<int> list;
        if (usePrimary)
        {
            list = this.primaryOffsets;
        }
        else
        {
            list = this.secondaryOffsets;
        }
        int index = fromIndex;
        for (int i = list.Count; index < i; index++)
        {
            list[index] -= amount;
        }
    }
}
