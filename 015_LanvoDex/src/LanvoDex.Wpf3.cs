/*
 * Holds a table's start and end, entry count, flags, offset array and raw data, each behind a
 * getter and setter pair; FindRange turns the offset array into the position and size of one
 * entry.
 */
using Spire.License;
using System;

internal partial class SearchableTable
{
    private int length;
    private byte flags;
    private int[] offsets;
    private byte[] data;
    private long start;
    private long end;

    [System.Runtime.CompilerServices.SpecialName]
    public long Start()
    {
        return start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Start(long value)
    {
        start = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long End()
    {
        return end;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void End(long value)
    {
        end = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Length()
    {
        return length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Length(int value)
    {
        length = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Flags(byte value)
    {
        flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int[] Offsets()
    {
        return offsets;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offsets(int[] value)
    {
        offsets = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(byte[] value)
    {
        data = value;
    }

    /// <summary>
    /// Skips later zero offsets to find the next used one. The size is that offset's difference
    /// from this entry's offset, and the offset is the stored value minus one, so stored offsets
    /// count from 1. Offsets {1, 0, 5} with Length 3 and index 0 give next 2, size 4 and offset 0.
    /// If every later entry below Length is zero, Offsets[Length] is read, so the array needs a
    /// slot past Length.
    /// </summary>
    public void FindRange(int index, out int offset, out int size)
    {
        int next = index + 1;
        while (next < Length() && Offsets()[next] == 0)
        {
            next++;
        }
        size = Offsets()[next] - Offsets()[index];
        offset = Offsets()[index] - 1;
    }
}
