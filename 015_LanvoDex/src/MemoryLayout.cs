/*
 * Flags, a data pointer and length, plus two more native pointers.
 */
using System;

internal struct MemoryLayout
{
    public int Flags;
    public IntPtr Data;
    public int Length;
    public IntPtr Context;
    public IntPtr Extra;
}
