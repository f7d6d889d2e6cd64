/*
 * Reads and writes a 16-bit tag, then the payload, padded to an even byte count.
 */
using System.IO;

class PayloadRecord : Record
{
    ushort tag;

    protected override void Deserialize(BinaryReader reader)
    {
        tag = reader.ReadUInt16();

        long start = reader.BaseStream.Position;
        this.payload.Deserialize(reader);

        // A 5-byte payload, for example, is odd, so one pad byte is skipped.
        if ((reader.BaseStream.Position - start) % 2 != 0)
        {
            reader.ReadByte();
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(tag);

        long start = writer.BaseStream.Position;
        this.payload.Serialize(writer);

        // Emits the zero pad byte that Deserialize skips.
        if ((writer.BaseStream.Position - start) % 2 != 0)
        {
            writer.Write((byte)0);
        }
    }
    PayloadSerializer payload = new PayloadSerializer();
}
