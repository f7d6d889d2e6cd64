/*
 * Serializes a two-byte kind followed by a CompositeRecord5 body, reading and writing in the same
 * order so a record round-trips; kind is a ushort, so Write emits exactly the two bytes ReadUInt16
 * consumes.
 */
using System; using System.Collections.Generic; using System.Text; using System.IO;

internal class ThirdRecord : SerializableBase
{
    private CompositeRecord5 body;
    private ushort kind;
    public ThirdRecord()
    {
        this.body = new CompositeRecord5();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        this.kind = reader.ReadUInt16();
        this.body.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(this.kind);
        this.body.Write(writer);
    }
}
