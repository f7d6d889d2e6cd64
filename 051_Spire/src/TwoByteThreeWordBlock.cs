/*
 * Byte-packed eight-byte layout: two bytes, then three words at offsets 2, 4 and 6.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct TwoByteThreeWordBlock
{
    public Byte Byte1;
    public Byte Byte2;
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
}
