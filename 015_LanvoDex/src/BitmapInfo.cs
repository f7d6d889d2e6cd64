/*
 * Value struct holding seven integers, flags, a count, a native pointer, an offset and an integer
 * array.
 */
using System;

internal struct BitmapInfo
{
    public int Value1;
    public int Value2;
    public int Value3;
    public int Value4;
    public int Value5;
    public int Value6;
    public int Value7;
    public uint Flags;
    public int Count;
    public IntPtr Data;
    public int Offset;
    public int[] Entries;
}
