/*
 * Reads and writes a fixed-layout chunk: a 32-bit Offset, a 16-bit Code, the Brush record, 14
 * reserved bytes, the Pen record and a 2-byte pad.
 */
using System.IO;

class ChunkRecord : SerializableBase
{
    internal int Offset { get; set; }
    internal short Code { get; set; }
    internal ShortPaddedRecord Brush { get; set; }
    internal BorderSet Pen { get; set; }

    public ChunkRecord()
    {
        Brush = new ShortPaddedRecord();
        Pen = new BorderSet();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        Offset = reader.ReadInt32();
        Code = reader.ReadInt16();
        Brush.Read(reader);

        //Reserved block
        reader.ReadBytes(14);

        Pen.Read(reader);

        //Pad field
        reader.ReadInt16();
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(Offset);
        writer.Write(Code);
        Brush.Write(writer);
        // Reserved and pad bytes are written as zeros, so whatever a read skipped is not kept on a
        // round trip.
        writer.Write(new byte[14]);
        Pen.Write(writer);
        writer.Write((short)0); // Pad field
    }
}
