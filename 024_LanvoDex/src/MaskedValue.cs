/*
 * Stores one 32-bit integer that keeps only its low 22 bits when read.
 */
using System.IO;

internal class MaskedValue : RecordBase
{
    private int value;

    internal int Value()
    {
        return value;
    }

    internal void SetValue(int newValue)
    {
        value = newValue;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Masking keeps bits 0 to 21, so a stored 0x7FFFFFFF reads as 4194303.
        SetValue(reader.ReadInt32() & 0x3FFFFF);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        // Writes the value as held, so bits set through SetValue above bit 21 are written.
        writer.Write(Value());
    }
}
