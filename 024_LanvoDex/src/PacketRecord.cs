/*
 * Reads and writes a record as a 16-bit tag followed by its payload, using the same order in both
 * directions.
 */
using System.IO;

#pragma warning disable 0282

internal class PacketRecord : RecordBase
{
    private ushort tag;
    private Payload payload = new Payload();

    protected override void Deserialize(BinaryReader reader)
    {
        tag = reader.ReadUInt16();
        payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(tag);
        payload.__n06de973bb45531d52cdbd483(writer);
    }
}
