/*
 * Reads a variable-length block by measuring it from its header, then rewinding and keeping its
 * bytes as they are, so Write emits exactly what was read and MapOffset leaves offsets unchanged.
 * The leading format value decides the length: its low seven bits pick how the body is sized, and
 * bit 7 says supplements follow.
 */
using System;

internal class RawBlock : FlagBase
{
    private byte[] data;

    private RawBlock()
    {
    }

    public override int Size
    {
        get
        {
            return this.data.Length;
        }
    }

    public override int MapOffset(int offset)
    {
        return offset;
    }

    public override void Write(DataWriter writer)
    {
        writer.WriteBytes(this.data);
    }

    public static RawBlock Read(OffsetReader reader)
    {
        RawBlock block = new RawBlock();
        long start = reader.BaseStream().Position;
        int length = RawBlock.MeasureLength(reader);
        // Measuring moves the stream, so it must rewind to the format value before the bytes are
        // read.
        reader.BaseStream().Position = start;
        block.data = reader.ReadBytes(length);
        return block;
    }

    private static int MeasureLength(OffsetReader reader)
    {
        long start = reader.BaseStream().Position;
        short format = reader.ReadInt16();
        int kind = (format & 127);
        bool hasSupplements = ((format & 128) != 0);
        int length = RawBlock.MeasureBody(reader, kind);
        if (hasSupplements)
        {
            // Supplements start right after the body. For example, format 129 with a range count
            // of 3 gives 8, then a supplement count of 2 adds 7, for 15.
            reader.BaseStream().Position = (start + length);
            length = (length + RawBlock.MeasureSupplements(reader));
        }
        return length;
    }

    private static int MeasureBody(OffsetReader reader, int kind)
    {
        int messageId = 18;
        switch (kind)
        {
            case 0:
                return RawBlock.MeasureCodes(reader);
            case 1:
                return RawBlock.MeasureRanges(reader);
        }
        // Any kind other than 0 or 1 fails here.
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
    }

    private static int MeasureCodes(OffsetReader reader)
    {
        short count = reader.ReadInt16();
        return (2 + count);
    }

    private static int MeasureRanges(OffsetReader reader)
    {
        short count = reader.ReadInt16();
        return (2 + (count * 2));
    }

    private static int MeasureSupplements(OffsetReader reader)
    {
        short count = reader.ReadInt16();
        return (1 + (count * 3));
    }
}
