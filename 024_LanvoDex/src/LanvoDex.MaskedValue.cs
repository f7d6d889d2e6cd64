/*
 * Stores one integer taken from a 32-bit field.
 */
using System.IO;

internal class MaskedValue : RecordBase2
{
    private int value;

    internal int Value
    {
        get { return value; }
        set { this.value = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // The mask 4194303 is 0x3FFFFF and keeps only the low 22 bits. For example, 0x7FFFFFFF
        // reads back as 4194303.
        Value = reader.ReadInt32() & 4194303;
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(Value);
    }

    public MaskedValue()
    {
    }
}
