/*
 * Copies one raw record from a ByteReader as an opaque byte block and writes it back unchanged.
 * Read peeks a 16-bit format word to work out the record's size, rewinds to where it started, and
 * then copies that many bytes, so the stored data includes the format word itself.
 */
using System;
using LanvoDex.Actions;

internal class ContentStream2
{
    private ContentStream2() { }

    public int Length
    {
        get { return this.data.Length; }
    }

    public static ContentStream2 Read(ByteReader reader, int length)
    {
        ContentStream2 spr = new ContentStream2();
        long position = reader.BaseStream().Position;
        short format = reader.ReadInt16();
        int size;
        if (format == 0)
        {
            size = ComputeSize(length);
        }
        else if (format == 3)
        {
            size = ComputeSize(reader);
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }
        reader.BaseStream().Position = position;
        spr.data = reader.ReadBytes(size);
        return spr;
    }

    private static int ComputeSize(ByteReader reader)
    {
        int num = reader.ReadUInt16();
        // Example: a count of 2 gives 3 + 2*3 + 2 = 11 bytes.
        return 3 + num * 3 + 2;
    }

    public void Write(EncodedWriter writer)
    {
        writer.WriteBytes(this.data);
    }

    private static int ComputeSize(int length)
    {
        return length + 1;
    }

    private byte[] data;
}
