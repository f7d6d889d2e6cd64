/*
 * Reads one length-prefixed binary record from a ByteReader in two passes: it first measures the
 * record from its header and counts, then rewinds and copies the whole record as raw bytes. The
 * parameterless override reports that byte count, and the writer override emits the same bytes
 * unchanged.
 */
using System;

internal class EncodedBlob : ReferenceResolver
{
    private byte[] data;

    private EncodedBlob()
    {
    }

    public override int __n4e07408562bedb8b60ce05c1()
    {
        return data.Length;
    }

    public override int __n4e07408562bedb8b60ce05c1(int value)
    {
        return value;
    }

    public override void __n4e07408562bedb8b60ce05c1(EncodedWriter writer)
    {
        writer.WriteBytes(data);
    }

    public static EncodedBlob ReadBlob(ByteReader reader)
    {
        EncodedBlob blob = new EncodedBlob();
        // Measuring advances the reader, so the start is saved and restored; the copied bytes then
        // include the header itself.
        long position = reader.aemt().Position;
        int size = EncodedBlob.ComputeSize(reader);
        reader.aemt().Position = position;

        blob.data = reader.aemu(size);
        return blob;
    }

    private static int ComputeSize(ByteReader reader)
    {
        long start = reader.aemt().Position;
        short header = reader.aemv();
        // Low seven bits pick the count layout, and bit 128 flags an extra tail section.
        int kind = header & 127;
        bool hasTail = (header & 128) != 0;
        int size = EncodedBlob.GetKindSize(reader, kind);

        if (hasTail)
        {
            // Size is measured from start, so this jumps past the main section before reading the
            // tail count. Example: header 129 gives kind 1 with a tail, count 3 gives 2+6=8, tail
            // count 2 adds 1+6 for a total of 15.
            reader.aemt().Position = start + size;
            size += EncodedBlob.ReadTripleSize(reader);
        }

        return size;
    }

    private static int GetKindSize(ByteReader reader, int kind)
    {
        switch (kind)
        {
            case 0:
                return ReadByteSize(reader);

            case 1:
                return ReadWordSize(reader);

            // Kinds other than 0 and 1 throw.
            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    private static int ReadByteSize(ByteReader reader)
    {
        short count = reader.aemv();
        return 2 + count;
    }

    private static int ReadWordSize(ByteReader reader)
    {
        short count = reader.aemv();
        return 2 + count * 2;
    }

    private static int ReadTripleSize(ByteReader reader)
    {
        short count = reader.aemv();
        return 1 + count * 3;
    }
}
