/*
 * Lays out a 16-byte tagged value. A 16-bit type code sits at offset 0, and the payload fields all
 * begin at offset 8, so they share storage; only the field matching the type code holds a
 * meaningful value.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
internal struct RawValueUnion
{
    [FieldOffset(0)]
    public Int16 VarType;
    [FieldOffset(8)]
    public IntPtr PointerValue;
    [FieldOffset(8)]
    public byte ByteValue;
    [FieldOffset(8)]
    public Int32 IntValue;
    [FieldOffset(8)]
    public bool BoolValue;
    [FieldOffset(8)]
    public Int64 LongValue;
    [FieldOffset(8)]
    public double DoubleValue;
    [FieldOffset(8)]
    public Int16 ShortValue;
    /// <summary>
    /// Shares bytes 12 to 15 with the upper half of LongValue and DoubleValue.
    /// </summary>
    [FieldOffset(12)]
    public IntPtr RecordInfo;
}
