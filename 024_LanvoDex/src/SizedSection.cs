/*
 * Reads a 32-bit byte size and parses sprᾙ records until the stream passes that many bytes;
 * writing emits only a zero size.
 */
using System.IO;

internal class SizedSection : Serializable
{
    protected override void ReadFields(BinaryReader reader)
    {
        uint size = reader.ReadUInt32();
        long end = reader.BaseStream.Position + size;
        while (reader.BaseStream.Position < end)
        {
            new sprᾙ().ᜉ(reader);
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(0);
    }

}
