/*
 * Pack = 2 puts the double at offset 6, which gives 14 bytes rather than 16.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct NumberCellRecord
{
    public UInt16 Row;
    public UInt16 Column;
    public UInt16 FormatIndex;
    public double Value;
}
