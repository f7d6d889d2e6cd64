/*
 * Mirrors a tagged native value: a 16-bit Tag at offset 0 and value fields that overlap from
 * offset 8. Writing one value field overwrites the bytes the others read.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
internal struct ExplicitUnionValue
{
    [FieldOffset(0)]
    public short Tag;

    [FieldOffset(8)]
    public IntPtr Handle;

    [FieldOffset(8)]
    public byte ByteValue;

    [FieldOffset(8)]
    public int IntValue;

    [FieldOffset(8)]
    public bool BoolValue;

    [FieldOffset(8)]
    public long LongValue;

    [FieldOffset(8)]
    public double DoubleValue;

    [FieldOffset(8)]
    public short ShortValue;

    [FieldOffset(12)]
    public IntPtr Offset;
}
