/*
 * Reads and writes a record body: a character count, then that many two-byte units kept as raw
 * bytes.
 */
using System.IO;

internal class CharPayload : RecordBase
{
    internal int CharCount { get; set; }

    internal byte[] Data { get; set; }

    protected override void ReadFields(BinaryReader reader)
    {
        this.CharCount = PrimitiveIO.fla(reader);
        // Two bytes per character, so a count of 5 reads 10 bytes.
        this.Data = reader.ReadBytes(2 * this.CharCount);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, this.CharCount);
        writer.Write(this.Data);
    }
}
