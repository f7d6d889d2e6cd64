/*
 * Holds one int value that is read and written as a four-byte field.
 */
using System.IO;

internal class MaskedValueRecord : RecordBase
{
    private int value;

    internal int Value()
    {
        return this.value;
    }

    internal void Value(int value)
    {
        this.value = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // Only the low 22 bits survive reading (mask 4194303), so a raw -1 reads as 4194303;
        // writing sends the stored value unmasked.
        this.Value(reader.ReadInt32() & 4194303);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.Value());
    }
}
