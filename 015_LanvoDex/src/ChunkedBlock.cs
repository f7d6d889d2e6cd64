/*
 * Defines binary record types that fill in the ReadBody/WriteBody hooks of a base record class,
 * plus a table of long keys mapped to entry records. ChunkedBlock reads a 32-bit byte length, then
 * reads nested records one after another until the stream reaches that length; it writes only a
 * zero length. OffsetTable keeps values in fixed-width slots by jumping to the next slot boundary
 * after each entry. HeaderRecord reads its version before its options, so the options know which
 * layout to parse.
 */
using System.Collections;
using System.IO;

internal class ChunkedBlock : RecordBase2
{
    protected override void ReadBody(BinaryReader reader)
    {
        uint length = reader.ReadUInt32();
        // The end is measured from just after the length field, e.g. position 100 with length 20
        // gives end 120; a record that runs past 120 still finishes and then stops the loop.
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            Record record = new Record();
            // Each record is read only to move the stream forward; it is not stored.
            record.Read(reader);
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        writer.Write(0);
    }
}

internal class OffsetTable : KeyValueTable
{
    internal OffsetTable(long capacity) : base(capacity)
    {
        KeySize = 4L;
    }

    /// <summary>
    /// Returns the base table's own list, so changes made through it change the table.
    /// </summary>
    internal ArrayList Keys
    {
        get { return keys; }
    }

    internal ArrayList Values
    {
        get { return values; }
    }

    protected override object ReadKey(BinaryReader reader)
    {
        return BinaryHelper.ReadLong(reader);
    }

    protected override object ReadValue(BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        EntryRecord entry = new EntryRecord();
        entry.Read(reader);
        // Jumps to the slot boundary however many bytes the entry used, e.g. start 40 with
        // ValueSize 16 lands at 56 for the next value.
        reader.BaseStream.Position = start + ValueSize;
        return entry;
    }

    protected override void WriteKey(BinaryWriter writer, object key)
    {
        BinaryHelper.WriteLong(writer, (long)key);
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        EntryRecord entry = (EntryRecord)value;
        entry.Write(writer);
    }
}

internal class HeaderRecord : RecordBase2
{
    protected override void ReadBody(BinaryReader reader)
    {
        version = reader.ReadUInt16();
        // The version must be passed in before Read so the options parse the layout for that
        // version.
        options.SetVersion(version);
        options.Read(reader);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        writer.Write(version);
        options.Write(writer);
    }

    private ushort version;
    private CodecOptions options = new CodecOptions();
}

internal class PlaceholderRecord
{
    public PlaceholderRecord()
    {
    }
}
