/*
 * Overlays a 16-bit type tag at offset 0 with a payload starting at offset 8. All payload fields
 * share the same bytes, so writing one overwrites the others.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
internal struct ValueUnion
{
    [FieldOffset(0)]
    public short VarType;
    [FieldOffset(8)]
    public IntPtr Pointer;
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
    /// <summary>
    /// SecondPointer at offset 12 overlaps the high four bytes of LongValue and DoubleValue, and on
    /// 64-bit processes the high half of Pointer.
    /// </summary>
    [FieldOffset(12)]
    public IntPtr SecondPointer;
}
