/*
 * Serializes a ushort key followed by an ItemListRecord, with the key also handed to the record
 * before it reads.
 */
using System.IO;

internal partial class KeyedRecord : SerializableBase
{
    private ushort key;

    public KeyedRecord()
    {
        this.record = new ItemListRecord();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        this.key = reader.ReadUInt16();
        // Code must run before Read so the record is set up for this key; writing needs no such
        // step.
        this.record.Code(this.key);
        this.record.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(this.key);
        this.record.Write(writer);
    }
}
