/*
 * Pack = 2 puts Int1 at offset 6 and Int2 at offset 14, for 18 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct ThreeWordIntBlock
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
    public int Int1;
    public UInt16 Word4;
    public UInt16 Word5;
    public int Int2;
}
