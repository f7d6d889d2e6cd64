/*
 * Holds one Int32 value, carried in the stream as a four-byte integer.
 */
using System;
using System.IO;

internal class MaskedValueRecord : SerializableBase
{
    private Int32 value;

    internal Int32 Value()
    {
        return value;
    }

    internal void Value(Int32 newValue)
    {
        value = newValue;
    }
    protected override void SerializeBody(BinaryReader reader)
    {
        // The mask drops the top 10 bits, so 0x7FC00005 reads back as 5.
        Value(reader.ReadInt32() & 0x3fffff);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(Value());
    }
}
