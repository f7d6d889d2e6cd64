/*
 * Serializes an integer record as one unsigned 16-bit field, passed through the abstract Value
 * getter and setter overloads.
 */
using System.IO;

internal abstract class IntValueRecord : sprḭ
{
    protected abstract int Value();
    protected abstract void Value(int value);

    protected override void ReadValue(BinaryReader reader)
    {
        Value(ByteConverter.ReadUInt16(reader));
    }

    protected override void WriteValue(BinaryWriter writer)
    {
        ByteConverter.WriteUInt16(writer, Value());
    }
}
