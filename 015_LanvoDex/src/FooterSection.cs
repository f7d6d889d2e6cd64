/*
 * Reads a 16-bit flags word and gives it to the record list before the records load, then writes
 * the flags back ahead of the records.
 */
using System.IO;

internal partial class FooterSection : SerializableBase
{
    private ushort flags;

    public FooterSection()
    {
        this.records = new RecordList2();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        this.flags = reader.ReadUInt16();
        this.records.Flags(this.flags);
        this.records.Load(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(this.flags);
        this.records.Write(writer);
    }
}
