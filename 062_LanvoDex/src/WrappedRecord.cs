/*
 * Reads and writes a 16-bit prefix followed by an Envelope that is created with the record and
 * exposed through Payload. The prefix is kept only so it can be written back unchanged.
 */
using System.IO;

internal class WrappedRecord : BinaryRecord
{
    private ushort prefix;
    private Envelope envelope = new Envelope();

    internal Envelope Payload
    {
        get { return envelope; }
    }

    protected override void Read(BinaryReader reader)
    {
        prefix = reader.ReadUInt16();
        envelope.Deserialize(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(prefix);
        envelope.Serialize(writer);
    }

    public WrappedRecord()
    {
    }
}
