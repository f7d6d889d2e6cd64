/*
 * Gives SerializableBase four-byte entries. Plain values are stored as 32-bit unsigned integers,
 * and blob entries as MaskedValue records.
 */
using System.IO;

internal class OffsetRecord : SerializableBase
{
    public OffsetRecord(long A_0) : base(A_0)
    {
        SetEntrySize(4L);
    }
    protected override object ReadValue(BinaryReader A_0)
    {
        return ByteConverter.ReadUInt32(A_0);
    }
    protected override object ReadBlob(BinaryReader A_0)
    {
        long position = A_0.BaseStream.Position;
        MaskedValue maskedValue = new MaskedValue();
        maskedValue.Load(A_0);
        // This moves the position to exactly one entry past the start, whatever Load consumed.
        A_0.BaseStream.Position = position + GetEntrySize();
        return maskedValue;
    }
    protected override void WriteValue(BinaryWriter A_0, object A_1)
    {
        // The value must be a boxed long, because unboxing an int or uint as long throws.
        ByteConverter.WriteUInt32(A_0, (long)A_1);
    }
    protected override void WriteBlob(BinaryWriter A_0, object A_1)
    {
        MaskedValue maskedValue = (MaskedValue)A_1;
        maskedValue.Save(A_0);
    }
}
