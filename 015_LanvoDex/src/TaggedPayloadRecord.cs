/*
 * Reads and writes a 16-bit word followed by a nested record, in the same order in both
 * directions. The constructor creates the nested record so that Read and Write always have an
 * instance, and Payload exposes that record.
 */
using System.IO;

internal class TaggedPayloadRecord : SerializableBase
{
    private ushort protEditWord;
    private CompositeRecord3 dangerSaveXor;

    internal CompositeRecord3 Payload
    {
        get { return dangerSaveXor; }
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        this.protEditWord = reader.ReadUInt16();
        this.dangerSaveXor.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(this.protEditWord);
        this.dangerSaveXor.Write(writer);
    }

    public TaggedPayloadRecord()
        :
        base()
    {
        dangerSaveXor = new CompositeRecord3();
    }
}
