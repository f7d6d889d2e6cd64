/*
 * Encodes long values as unsigned 32-bit fields, reads an empty slot as null without consuming
 * bytes, and hands nested values to MaskedValue.
 */
using System.IO;

internal class LongRecord : SerializableBase
{
    public LongRecord(long value) : base(value)
    {
        this.ᜁ(0L);
    }

    protected override object ReadLong(BinaryReader reader)
    {
        return ByteConverter.ReadUInt32(reader);
    }

    protected override object ReadEmpty(BinaryReader reader)
    {
        return null;
    }

    protected override void WriteLong(BinaryWriter writer, object value)
    {
        // The cast unboxes, so value must be a boxed long or an InvalidCastException is thrown.
        ByteConverter.WriteUInt32(writer, (long)value);
    }

    protected override void WriteNested(BinaryWriter writer, object value)
    {
        MaskedValue maskedValue = (MaskedValue)value;
        maskedValue.ᜉ(writer);
    }
}
