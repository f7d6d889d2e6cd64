/*
 * Byte-packed four-byte layout: one word, then two single bytes.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct WordTwoByteBlock
{
    public UInt16 Word;
    public Byte Byte1;
    public Byte Byte2;
}
