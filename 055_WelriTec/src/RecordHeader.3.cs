/*
 * Holds a six-byte record header made of two Int16 words and two bytes, copied field by field
 * between a byte array and this object by Read and Write, with Size reporting the fixed length.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
[CLSCompliant(false)]
internal class RecordHeader : FlagStore
{
    private const Int32 RecordSize = 6;

    /// <summary>
    /// WordValue and FirstWord share offset 0, so writing either one changes the other.
    /// </summary>
    [FieldOffset(0)]
    internal Int16 WordValue;
    [FieldOffset(0)]
    internal Int16 FirstWord;
    [FieldOffset(2)]
    internal Int16 SecondWord;
    [FieldOffset(4)]
    internal byte FirstByte;
    [FieldOffset(5)]
    internal byte SecondByte;

    internal override Int32 Size()
    {
        return RecordHeader.RecordSize;
    }

    internal override void Read(byte[] A_0, int A_1)
    {
        this.FirstWord = FlagStore.ᜄ(A_0, ref A_1);
        this.SecondWord = FlagStore.ᜄ(A_0, ref A_1);
        this.FirstByte = A_0[A_1];
        A_1++;
        this.SecondByte = A_0[A_1];
        A_1++;
    }

    internal override Int32 Write(byte[] A_0, int A_1)
    {
        FlagStore.ᜀ(A_0, ref A_1, this.FirstWord);
        FlagStore.ᜀ(A_0, ref A_1, this.SecondWord);
        A_0[A_1] = this.FirstByte;
        A_1++;
        A_0[A_1] = this.SecondByte;
        A_1++;
        // Returns the constant 6 whatever start offset the caller passed.
        return RecordHeader.RecordSize;
    }
}
