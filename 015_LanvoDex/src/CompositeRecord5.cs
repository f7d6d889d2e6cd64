/*
 * Serializes a body made of three nested records, reading and writing them in one fixed order into
 * instances created when the object is built.
 */
using System.IO;

internal class CompositeRecord5 : SerializableBase
{
    protected override void SerializeBody(BinaryReader reader)
    {
        // This order must match the writer below exactly, or a written body will not read back
        // into the same fields.
        serializedRecord.Read(reader);
        keyedRecord.Read(reader);
        footerSection.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        serializedRecord.Write(writer);
        keyedRecord.Write(writer);
        footerSection.Write(writer);
    }

    private SerializedRecord serializedRecord = new SerializedRecord();
    private KeyedRecord keyedRecord = new KeyedRecord();
    private FooterSection footerSection = new FooterSection();
}
