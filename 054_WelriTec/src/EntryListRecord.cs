/*
 * Holds a fixed header and a list of DataItem entries, which are serialised separately. The header
 * carries three 32-bit values, the entry count and Depth as single bytes, and Size as 16 bits; the
 * entries follow after a four-byte marker. ReadHeader must run before ReadEntries, because only
 * the header supplies the number of items to read.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class EntryListRecord : RecordBase3
{
    internal EntryListRecord()
    {
        entries = new ObjectList();
    }

    internal EntryListRecord(Stream stream)
    {
        entries = new ObjectList();
        // Only the header is read here; the caller reads the entries afterwards.
        ReadHeader(stream);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal List<object> Entries()
    {
        return entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Kind()
    {
        return kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Kind(int value)
    {
        kind = value;
    }

    internal void WriteHeader(Stream stream)
    {
        BinaryIoHelper.WriteInt32(stream, kind);
        BinaryIoHelper.WriteInt32(stream, secondValue);
        BinaryIoHelper.WriteInt32(stream, thirdValue);
        // Only the low 8 bits of the count are stored, so 260 entries are written as 4.
        stream.WriteByte((byte)entries.Count);
        stream.WriteByte((byte)Depth);
        BinaryIoHelper.WriteInt16(stream, (short)Size);
    }

    internal void ReadHeader(Stream stream)
    {
        _ = stream.Position;
        kind = BinaryIoHelper.ReadInt32(stream);
        secondValue = BinaryIoHelper.ReadInt32(stream);
        thirdValue = BinaryIoHelper.ReadInt32(stream);
        entryCount = stream.ReadByte();
        Depth = stream.ReadByte();
        Size = BinaryIoHelper.ReadInt16(stream);
    }

    internal void WriteEntries(Stream stream)
    {
        // ReadEntries reads this marker back and discards it without checking its value.
        BinaryIoHelper.WriteUInt32(stream, uint.MaxValue);
        DataItem item = null;
        int count = entries.Count;
        for (int i = 0; i < count; i++)
        {
            // Each entry must be a DataItem, or the cast throws.
            item = (DataItem)entries[i];
            item.lbs(stream);
        }
    }

    internal void ReadEntries(Stream stream)
    {
        BinaryIoHelper.ReadUInt32(stream);
        // The count comes from ReadHeader; on a record built without a stream it is 0, and no
        // items are read.
        for (int i = 0; i < entryCount; i++)
        {
            entries.Add(new DataItem(stream));
        }
    }

    private int kind;

    private int secondValue;

    private int thirdValue;

    internal int Depth;

    internal int Size;

    private List<object> entries;

    private int entryCount;
}
