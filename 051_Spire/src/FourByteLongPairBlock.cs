/*
 * Byte-packed 30-byte layout, where Pack = 1 places the nested LongPair at offset 8 without
 * alignment padding.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct FourByteLongPairBlock
{
    public Byte Byte1;
    public Byte Byte2;
    public Byte Byte3;
    public Byte Byte4;
    public uint DWord;
    public LongPair Pair;
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
}
