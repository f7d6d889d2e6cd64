/*
 * Base for length-prefixed lists of string entries in a binary stream; subclasses handle each
 * entry and write the body. A header is either a plain UInt16 count or the 0xFFFF marker followed
 * by a count. Each entry's string is then read and handed to ReadText. WriteRecord always emits
 * the marker form and returns the bytes written.
 */
#region Using Directives

using System.IO;

#endregion

// ReSharper disable CheckNamespace
internal abstract class ShapeRecordBase
{
    protected abstract void ReadText(string text, System.IO.BinaryReader reader);

    protected abstract int GetSize();

    protected abstract int GetCount();

    protected abstract void WriteBody(System.IO.BinaryWriter writer);

    internal void ReadItems(System.IO.BinaryReader reader, int offset, int length)
    {
        int header;
        bool hasLongSizes;

        // An empty range means no data, and the stream is not moved.
        if (length == 0)
        {
            return;
        }

        reader.BaseStream.Position = offset;
        header = reader.ReadUInt16();
        // 0xFFFF marks the long form. Here it is followed by an Int16 count, and each entry's
        // string length becomes an Int16 instead of a byte.
        hasLongSizes = (header == 65535);

        int count;

        if (hasLongSizes)
        {
            count = reader.ReadInt16();
        }
        else
        {
            count = header;
        }

        int extraSize = reader.ReadInt16();

        // A zero count with a positive second field is still read as one entry.
        if ((count == 0) && (extraSize > 0))
        {
            count = 1;
        }

        int end = offset + length;
        for (int p = 0; p < count; p++)
        {
            // Stops at offset + length even if the count promises more entries.
            if (reader.BaseStream.Position >= end)
            {
                return;
            }

            this.ReadEntry(reader, hasLongSizes);
        }
    }

    internal void ReadHeader(System.IO.BinaryReader reader)
    {
        var header = reader.ReadUInt16();
        var hasLongSizes = header == 65535;
        // Unlike ReadItems, this starts at the current position, takes an Int32 count in the long
        // form and has no end bound.
        var count = hasLongSizes ? reader.ReadInt32() : header;

        reader.ReadInt16();

        for (int i = 0; i < count; i++)
        {
            this.ReadEntry(reader, hasLongSizes);
        }
    }

    private void ReadEntry(System.IO.BinaryReader reader, bool hasLongSizes)
    {
        // The length prefix is read while the arguments are evaluated, before the characters;
        // ReadText then reads whatever follows the string.
        string str = new string(StringCodec.ReadChars(reader, hasLongSizes, hasLongSizes ? reader.ReadInt16() : reader.ReadByte()));
        this.ReadText(str, reader);
    }

    internal int Save(System.IO.BinaryWriter writer)
    {
        return this.WriteRecord(writer, false);
    }

    internal int WriteRecord(System.IO.BinaryWriter writer, bool longSizes)
    {
        long position;

        var count = this.GetSize();
        // An empty list in the short form writes nothing, so Save returns 0 and emits no header.
        if ((count == 0) && !longSizes)
        {
            return 0;
        }

        position = writer.BaseStream.Position;
        // The marker is written even when longSizes is false. In the short form, a GetSize of 3
        // gives a 6-byte header of 0xFFFF, 3 and the GetCount value before the body.
        writer.Write((ushort)65535);

        if (longSizes)
        {
            writer.Write(count);
        }
        else
        {
            writer.Write((short)count);
        }

        writer.Write((short)this.GetCount());
        this.WriteBody(writer);
        return (int)(writer.BaseStream.Position - position);
    }

    protected static void WriteText(string text, System.IO.BinaryWriter writer)
    {
        StringCodec.WriteString(text, int.MaxValue, writer, true, false);
    }
}
