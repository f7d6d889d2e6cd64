/*
 * Nine consecutive 16-bit fields in default sequential layout, 18 bytes with no padding.
 */
using System;

struct NineWordBlock
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
    public UInt16 Word4;
    public UInt16 Word5;
    public UInt16 Word6;
    public UInt16 Word7;
    public UInt16 Word8;
    public UInt16 Word9;
}
