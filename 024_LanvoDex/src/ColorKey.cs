/*
 * Sequentially laid out signed offset, unsigned weight and flag byte.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct ColorKey
{
    public short Offset;

    public ushort Weight;

    public byte Flags;
}
