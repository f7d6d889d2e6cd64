/*
 * Parses a length-bounded property-set stream into tagged 8-byte values and passes each one to a
 * writer. Load checks the declared content length against the stream before reading.
 * ReadPropertySet first calls the overridable ReadHeader and then walks 16-byte entries. Every
 * bounds failure raises ParseException, which Load swallows, so any values already written stay
 * written and parsing simply stops.
 */
using System;
using System.IO;

internal class PropertySetData : EntryWriter
{
    public override void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage storage)
    {
        try
        {
            MemoryStream stream = storage.GetStream(entry.Name());
            // A length that is negative or larger than the stream ends the load before anything is
            // written.
            if (entry.ContentLength() < 0 || entry.ContentLength() > stream.Length)
            {
                throw new ParseException();
            }
            byte[] data = new byte[entry.ContentLength()];
            stream.Read(data, 0, (int)entry.ContentLength());
            ReadPropertySet(writer, data);
        }
        catch (ParseException)
        {
        }
    }

    /// <summary>
    /// The bytes are assembled little-endian from offset+3 down to offset; for example, bytes 01 00
    /// 00 00 give 1.
    /// </summary>
    public static long ReadInt32(byte[] data, int offset)
    {
        int last = offset + 3;
        int value = data[last];
        for (int index = 1; index < 4; index++)
        {
            value = (value << 8) + data[last - index];
        }
        return value;
    }

    /// <summary>
    /// Position is left on the last byte of the header, not the first byte after it. Two counters
    /// are emitted from offsets 8 and 12, and position reaches 23. If bytes 23 to 30 are all zero,
    /// position moves on to 31.
    /// </summary>
    public virtual void ReadHeader(PropertyWriter2 writer, byte[] data, ref int position)
    {
        int length = data.Length;
        AdvancePosition(ref position, 8, length);
        writer.__n5feceb66ffc86f38d952786c(ReadInt32(data, position), PropertyItem.DefaultTypeCode, Constants.NextRecipientIdTag);
        AdvancePosition(ref position, 4, length);
        writer.__n5feceb66ffc86f38d952786c(ReadInt32(data, position), PropertyItem.DefaultTypeCode, Constants.NextAttachmentIdTag);
        AdvancePosition(ref position, 11, length);
        bool reservedIsEmpty = true;
        for (int index = 0; index < 8; index++)
        {
            if (position + index >= length || data[position + index] != 0)
            {
                reservedIsEmpty = false;
            }
        }
        if (reservedIsEmpty)
        {
            AdvancePosition(ref position, 8, length);
        }
    }

    public virtual void ReadPropertySet(PropertyWriter2 writer, byte[] data)
    {
        int position = 0;
        int length = data.Length;
        ReadHeader(writer, data, ref position);
        while (TryAdvance(ref position, 16, length))
        {
            // Because position points at the last consumed byte, advancing by 16 and stepping back
            // 15 gives the entry start. After a full header, position goes from 31 to 47 and the
            // entry starts at 32.
            int start = position - 15;
            long tag = data[start + 3];
            for (int index = 2; index >= 0; index--)
            {
                tag = (tag << 8) + data[start + index];
            }
            int flags = data[start + 4];
            PropertyItem item = CreatePropertyItem(data, start + 8, 8L, flags, tag);
            writer.__n5feceb66ffc86f38d952786c(item, flags, tag);
        }
    }

    private static PropertyItem CreatePropertyItem(byte[] data, long offset, long count, long flags, long tag)
    {
        byte[] value = new byte[count];
        Array.Copy(data, offset, value, 0L, count);
        return new PropertyItem(tag, flags, value);
    }

    /// <summary>
    /// Advancing fails when it would reach the last byte or beyond, so at least one byte must
    /// remain after the new position.
    /// </summary>
    public static void AdvancePosition(ref int position, int count, int length)
    {
        if (position + count >= length)
        {
            throw new ParseException();
        }
        position = position + count;
    }

    /// <summary>
    /// This succeeds only if a full 16 bytes remain, since the entry spans position+1 to
    /// position+16.
    /// </summary>
    public static bool TryAdvance(ref int position, int count, int length)
    {
        if (position + count < length)
        {
            position = position + count;
            return true;
        }
        return false;
    }

    public override PropertyValue CreateEntry()
    {
        return new PropertySetData();
    }

    public override string Name()
    {
        return "PropertySet";
    }

    public override long Size()
    {
        return 9223372036854774807L;
    }

    public PropertySetData()
    {
    }
}
