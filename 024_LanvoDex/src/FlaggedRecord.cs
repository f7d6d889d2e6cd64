/// <summary>
/// Serializes a record as a 16-bit flags value followed by an embedded table record, reading and
/// writing both parts in the same order so a round trip stays aligned.
/// </summary>
internal class FlaggedRecord : RecordBase
{
    private ushort flags;
    private TableStreamRecord tableRecord = new TableStreamRecord();

    protected override void Read(System.IO.BinaryReader reader)
    {
        flags = reader.ReadUInt16();
        tableRecord.ReadFrom(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(flags);
        tableRecord.WriteTo(writer);
    }
}
