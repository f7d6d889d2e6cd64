/*
 * Byte-packed 32-byte layout: two bytes, one word, five 32-bit values and four words, with no
 * padding between fields.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct ByteWordDWordBlock
{
    public Byte Byte1;
    public Byte Byte2;
    public UInt16 Word1;
    public UInt32 DWord1;
    public uint DWord2;
    public uint DWord3;
    public uint DWord4;
    public uint DWord5;
    public UInt16 Word2;
    public UInt16 Word3;
    public UInt16 Word4;
    public UInt16 Word5;
}
