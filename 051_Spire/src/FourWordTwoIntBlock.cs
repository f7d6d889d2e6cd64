/*
 * Two-byte-packed 16-byte layout: four words, then two ints starting at offset 8.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct FourWordTwoIntBlock
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
    public UInt16 Word4;
    public int Int1;
    public int Int2;
}
