/*
 * Record made of a 16-bit value followed by a RecordPayload; both the read and the write override
 * handle the value first and the payload second, so the byte order matches.
 */
using System.IO;

internal class SerializedRecord : RecordBase2
{
    private ushort value;
    private RecordPayload payload = new RecordPayload();

    public SerializedRecord()
    {
    }

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
    {
        value = reader.ReadUInt16();
        payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
    {
        writer.Write(value);
        payload.__n353767b239099863e13ca954(writer);
    }
}
