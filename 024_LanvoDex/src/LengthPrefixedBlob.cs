/*
 * Reads a binary block whose total length is encoded in its own leading fields, keeping the whole
 * block, header included, as raw bytes. Write then emits those bytes unchanged. MeasureLength
 * reads a 16-bit header. The low 7 bits pick how a count is turned into a length, and bit 0x80
 * adds an extension part. ReadBlob measures first and then rewinds to read the block.
 */
using System;
using LanvoDex.Actions;
internal class LengthPrefixedBlob : BinaryBlockBase
{
    private byte[] data;

    private LengthPrefixedBlob()
    {
    }

    public override int Size
    {
        get
        {
            return this.data.Length;
        }
    }

    public override int GetPaddedSize(int size)
    {
        return size;
    }

    public override void Write(BinaryWriter2 writer)
    {
        writer.WriteBytes(this.data);
    }

    /// <summary>
    /// The start position is saved and restored because MeasureLength consumes header and count
    /// fields. Without the rewind, ReadBytes would miss the block's leading bytes.
    /// </summary>
    public static LengthPrefixedBlob ReadBlob(BinaryReader2 reader)
    {
        LengthPrefixedBlob blob = new LengthPrefixedBlob();
        long position = reader.BaseStream().Position;
        int length = LengthPrefixedBlob.MeasureLength(reader);
        reader.BaseStream().Position = position;
        blob.data = reader.ReadBytes(length);
        return blob;
    }

    /// <summary>
    /// Lengths are measured from the block start. For example, kind 0 with count 10 gives 12. With
    /// bit 0x80 set, the reader seeks to start+12 and reads count 3, which adds 1+3*3=10 for a
    /// total of 22.
    /// </summary>
    private static int MeasureLength(BinaryReader2 reader)
    {
        long position = reader.BaseStream().Position;
        short header = reader.ReadInt16();
        int kind = header & 0x7F;
        bool hasExtension = (header & 0x80) != 0;
        int length = LengthPrefixedBlob.ReadPartLength(reader, kind);
        if (hasExtension)
        {
            // The extension count is read right after the main part, so the reader seeks there
            // from the saved start rather than continuing from its current position.
            reader.BaseStream().Position = position + length;
            length += LengthPrefixedBlob.ReadExtensionLength(reader);
        }

        return length;
    }

    private static int ReadPartLength(BinaryReader2 reader, int kind)
    {
        switch (kind)
        {
            case 0:
                return LengthPrefixedBlob.ReadByteRunLength(reader);
            case 1:
                return LengthPrefixedBlob.ReadWordRunLength(reader);
            default:
                throw new InvalidOperationException(PdfNamedAction.b("潻桻白百瀽氿", 12));
        }
    }

    private static int ReadByteRunLength(BinaryReader2 reader)
    {
        short count = reader.ReadInt16();
        return 2 + count;
    }

    private static int ReadWordRunLength(BinaryReader2 reader)
    {
        short count = reader.ReadInt16();
        return 2 + count * 2;
    }

    private static int ReadExtensionLength(BinaryReader2 reader)
    {
        short count = reader.ReadInt16();
        return 1 + count * 3;
    }
}
