/*
 * Serializes a record as a two-byte version followed by the RecordBody content, and reads it back
 * in the same order so each field lines up.
 */
using System.IO;

internal class VersionedRecord : RecordBase
{
    private ushort version;
    protected override void ReadContent(BinaryReader reader)
    {
        version = reader.ReadUInt16();
        body.__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(version);
        body.__n06de973bb45531d52cdbd483(writer);
    }
    /// <summary>
    /// Created with the record, so both ReadContent and WriteContent have a body to delegate to.
    /// </summary>
    private RecordBody body = new RecordBody();
    public VersionedRecord()
    {
    }
}
