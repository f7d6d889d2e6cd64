/*
 * Moves a tag, a version and a payload through a slot of a size the caller gives. It throws
 * InvalidOperationException when the slot is smaller than the payload length plus two, and
 * otherwise advances the stream Position past the rest of the slot.
 */
using System;

internal class TaggedRecord
{
    internal byte Version;

    internal byte Tag;

    internal byte[] Payload;

    internal static TaggedRecord ReadFrom(ByteReader2 reader, int length, int size)
    {
        if (size < TaggedRecord.PaddedLength(length))
        {
            throw new InvalidOperationException();
        }
        TaggedRecord record = new TaggedRecord();
        // Tag is handled before Version both here and in WriteTo, so reading and writing stay in
        // step.
        record.Tag = (byte)reader.abac();
        record.Version = (byte)reader.abac();
        record.Payload = reader.abaa(length);
        // Example: length 5 and size 10 give a PaddedLength of 7, so Position skips 3 bytes; when
        // size equals length + 2, nothing is skipped.
        reader.aazu().Position += (long)(size - TaggedRecord.PaddedLength(length));
        return record;
    }

    internal void WriteTo(OutputWriter writer, int size)
    {
        if (size < TaggedRecord.PaddedLength(this.Payload.Length))
        {
            throw new InvalidOperationException();
        }
        writer.aazq(this.Tag);
        writer.aazq(this.Version);
        writer.aazq(this.Payload);
        writer.aazp().Position += (long)(size - this.TotalLength());
    }

    internal static int PaddedLength(int length)
    {
        return length + 2;
    }

    internal int TotalLength()
    {
        return TaggedRecord.PaddedLength(this.Payload.Length);
    }
}
