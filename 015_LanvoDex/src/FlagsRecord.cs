/*
 * Reads and writes a fixed record of a timestamp, a level, a two-bit flag word and a length, and
 * can also copy an attached payload stream to the output. WritePayload overwrites Timestamp with
 * the output position where the payload starts, so WriteFields writes that offset only if it runs
 * after WritePayload.
 */
using System;
using System.IO;

internal class FlagsRecord : SerializableBase 
{
    private Int64 timestamp;
    private Int16 level;
    private bool isHidden;
    private bool isReadOnly;
    private Int64 length;
    private Stream payload;

    internal Int64 Timestamp()
    {
        return timestamp;
    }

    internal void Timestamp(Int64 value)
    {
        timestamp = value;
    }

    internal Int16 Level()
    {
        return level;
    }

    internal void Level(Int16 value)
    {
        level = value;
    }

    internal bool IsHidden()
    {
        return isHidden;
    }

    internal void IsHidden(bool value)
    {
        isHidden = value;
    }

    internal bool IsReadOnly()
    {
        return isReadOnly;
    }

    internal void IsReadOnly(bool value)
    {
        isReadOnly = value;
    }

    internal Int64 Length()
    {
        return length;
    }

    internal void Length(Int64 value)
    {
        length = value;
    }
    protected override void ReadFields(BinaryReader reader)
    {
        Timestamp(BinaryHelper.ReadUInt32AsLong(reader));
        Level(reader.ReadInt16());
        // Only bit 0 (hidden) and bit 1 (read-only) are kept and the other bits are dropped, so a
        // flag word of 7 reads as both flags set and is written back as 3.
        Int16 flags;
        flags = reader.ReadInt16();
        IsHidden((flags & 1) == 1);
        IsReadOnly((flags & 2) == 2);
        Length(BinaryHelper.ReadUInt32AsLong(reader));
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        BinaryHelper.WriteInt32FromLong(writer, Timestamp());
        BinaryHelper.WriteInt16FromInt(writer, Level());
        if (IsHidden())
        {
            Int16 flags;
            flags = (Int16)(1 | (IsReadOnly() ? 2 : 0));
            writer.Write(flags);
            BinaryHelper.WriteInt32FromLong(writer, Length());
        }
        else
        {
            Int16 flags;
            flags = (Int16)(0 | (IsReadOnly() ? 2 : 0));
            writer.Write(flags);
            BinaryHelper.WriteInt32FromLong(writer, Length());
        }
    }

    internal void WritePayload(BinaryWriter writer)
    {
        if (payload != null)
        {
            Timestamp(writer.BaseStream.Position);
            DataUtilities.CopyStream(payload, writer.BaseStream);
            // Clearing the payload makes a second call write nothing and keep the earlier offset.
            payload = null;
        }
    }
}
