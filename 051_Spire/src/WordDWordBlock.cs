/*
 * Two-byte-packed 16-byte layout alternating word pairs and 32-bit values at offsets 0, 2, 4, 8,
 * 10 and 12.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct WordDWordBlock
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt32 DWord1;
    public UInt16 Word3;
    public UInt16 Word4;
    public UInt32 DWord2;
}
