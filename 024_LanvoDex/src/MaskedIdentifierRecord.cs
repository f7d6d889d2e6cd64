/*
 * Holds one int identifier that is read and written as a four-byte field.
 */
using System.IO;

internal class MaskedIdentifierRecord : RecordBase
{
    private int identifier;

    internal int Identifier()
    {
        return this.identifier;
    }

    internal void Identifier(int value)
    {
        this.identifier = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // The AND with 4194303 keeps only the low 22 bits, so a raw 0x00400005 reads as 5;
        // WriteFields does not reapply the mask.
        this.Identifier(reader.ReadInt32() & 4194303);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.Identifier());
    }
}
