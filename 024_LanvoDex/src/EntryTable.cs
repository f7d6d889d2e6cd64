/*
 * Reads and writes a table of entries whose byte length is held in Flags rather than in the
 * stream, padding the data to an even number of bytes.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryTable : RecordBase
{
    private ushort version;

    private ushort flags;

    private ArrayList entries = new ArrayList();

    public ushort Version()
    {
        return version;
    }

    public void SetVersion(ushort value)
    {
        version = value;
    }

    public ArrayList Entries()
    {
        return entries;
    }

    public void SetEntries(ArrayList value)
    {
        entries = value;
    }

    internal ushort Flags()
    {
        return flags;
    }

    internal void SetFlags(ushort value)
    {
        flags = value;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Flags must be set before loading: it is the length in bytes, counted from here, of the
        // version plus all entries.
        long num = reader.BaseStream.Position + Flags();
        version = reader.ReadUInt16();
        // Entries are read until that end is reached or passed, so with Flags 7 the version and
        // entries fill 7 bytes.
        while (reader.BaseStream.Position < num)
        {
            TableEntry entry = new TableEntry();
            entry.Load(reader);
            entries.Add(entry);
        }
        // An odd length means one pad byte follows; in the example of 7, one byte is skipped.
        if (Flags() % 2 == 1)
        {
            reader.ReadByte();
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        long position = writer.BaseStream.Position;
        writer.Write(version);
        foreach (TableEntry entry in entries)
        {
            entry.Save(writer);
        }
        // Pads by the length actually written, not by Flags.
        if ((writer.BaseStream.Position - position) % 2 != 0)
        {
            writer.Write((byte)0);
        }
    }
}
