/*
 * Writes and reads a page cache as two sections located through the CacheHeader: a list of page
 * ids, and the free ids followed by one 16-bit flag per item. AddItem builds the free-id and flag
 * lists in step. During writing, each section's start offset and size are recorded in the header
 * so the read methods can seek back to them.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;

[CLSCompliant(false)]
internal class RecordSerializer : PageCacheBase
{
    internal int Marker
    {
        get
        {
            return SlotCount;
        }
        set
        {
            SlotCount = value;
        }
    }

    internal RecordSerializer()
    {
    }

    internal RecordSerializer(Stream stream, CacheHeader header) : base(stream, header)
    {
    }

    /// <summary>
    /// Flags keeps a running count of items with extras. Starting with ExtraCount at 0, AddItem(5,
    /// true), AddItem(6, false) and AddItem(7, true) give flags 1, 0, 2.
    /// </summary>
    internal void AddItem(int id, bool hasExtra)
    {
        FreeIds.Add(id);
        if (hasExtra)
        {
            ExtraCount++;
        }
        Flags.Add((short)(hasExtra ? ExtraCount : 0));
    }

    internal int GetItem(int index)
    {
        return Flags[index];
    }

    protected override void WriteChildren()
    {
        if (PageIds.Count <= 0)
        {
            return;
        }
        Header.onj((int)Writer.BaseStream.Position);
        WriteIds();
        Header.onl((int)(Writer.BaseStream.Position - Header.oni()));
    }

    protected override void WriteBody()
    {
        if (Flags.Count <= 0)
        {
            return;
        }
        Header.onf((int)Writer.BaseStream.Position);
        WriteFreeIds(HeaderSize);
        // BinaryWriter writes each flag as two little-endian bytes.
        foreach (short current in Flags)
        {
            Writer.Write(current);
        }
        Header.onh((int)(Writer.BaseStream.Position - Header.one()));
    }

    protected override void ReadIndex()
    {
        int size = Header.onk();
        if (size <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.oni();
        // Ids take four bytes each, so a size of 8 gives 2 entries.
        int count = size / 4;
        __nef2d127de37b942baad06145(count);
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        if (Header.ong() <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.one();
        Header.ong();
        Reader.ReadBytes(Header.ong());
        Reader.BaseStream.Position = (long)Header.one();
        ReadRange(Header.ong(), 2);
        base.__n4e07408562bedb8b60ce05c1();
    }

    protected override void ReadEntries(BinaryReader reader, int start, int length)
    {
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
        {
            return;
        }
        Flags.Add(reader.ReadInt16());
        base.__n5feceb66ffc86f38d952786c(reader, start, length);
    }
}
