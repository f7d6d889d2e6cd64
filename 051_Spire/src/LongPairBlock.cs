/*
 * Two-byte-packed 20-byte layout: a LongPair, then words at offsets 16 and 18.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct LongPairBlock
{
    public LongPair Pair;
    public UInt16 Word1;
    public UInt16 Word2;
}
