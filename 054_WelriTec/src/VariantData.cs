/*
 * Overlays a variant's payload. The type tag sits at offset 0 and every value field starts at
 * offset 8, so writing one overwrites the others. PointerValue, at offset 12, shares the upper
 * bytes of LongValue and DoubleValue.
 */
using System;

using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[StructLayout(LayoutKind.Explicit, Pack=1)]
internal struct VariantData
{
    [FieldOffset(0)]
    public short Tag;
    [FieldOffset(8)]
    public nint Handle;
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
    public nint PointerValue;
}
