/*
 * Reads and writes a block made of a fixed header followed by a record collection. On read, the
 * header's Offset and Category size the collection. On write, the header is first written as a
 * placeholder and then rewritten once the collection's length is known, so the stream must support
 * seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TextBlock2 : SerializableBase
{
    private RecordCollection size;
    private PackedHeader payload;

    internal RecordCollection Size
    {
        get { return size; }
        set { size = value; }
    }

    internal PackedHeader Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    public static ValueStore CreateHeader()
    {
        ValueStore header = new ValueStore();
        header.ReplaceExtraShort(3);
        header.ReplaceInt(61451);
        return header;
    }

    protected override void Read(BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 6));
        }
        Payload.ReadFrom(reader);
        // From the write path, Offset is the collection's byte length and Category its record
        // count, both taken from the header just read.
        Size = new RecordCollection((int)Payload.Offset, Payload.Category);
        Size.ReadFrom(reader);
    }

    protected override void Write15(BinaryWriter writer)
    {
        Payload = CreateHeader().BuildValueRecord();
        Payload.Category = (short)Size.Records.Count;
        long start = writer.BaseStream.Position;
        Payload.Write(writer);
        Size.Write(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Offset excludes the 8-byte header itself, so a block of 40 bytes in total gets an Offset
        // of 32.
        Payload.Offset = end - start - 8L;
        Payload.Write(writer);
        // Moving back to the end lets later writes follow the block instead of overwriting the
        // collection.
        writer.BaseStream.Position = end;
    }

    public TextBlock2()
    {
        payload = new PackedHeader();
    }
}
