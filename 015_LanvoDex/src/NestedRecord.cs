/*
 * Reads a 32-bit byte count and parses Sprm2 entries until that many bytes are consumed, keeping
 * none; writing emits only a zero count.
 */
using System.IO;

internal class NestedRecord : SerializableBase
{
    protected override void SerializeBody(BinaryReader reader)
    {
        long end = (long)reader.ReadUInt32() + reader.BaseStream.Position;
        while (reader.BaseStream.Position < end)
        {
            Sprm2 sprm = new Sprm2();
            sprm.Load(reader);
        }
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(0);
    }
}
