/*
 * Pack = 4 keeps the size at 12 bytes rather than 16.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
struct LongIntBlock
{
    public Int64 LongValue;
    public int IntValue;
}
