/*
 * Byte-packed 20-byte layout of four 32-bit values, two bytes and a word.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct FourDWordBlock
{
    public uint DWord1;
    public uint DWord2;
    public uint DWord3;
    public uint DWord4;
    public byte Byte1;
    public byte Byte2;
    public UInt16 Word;
}
