/*
 * Reads a version, an entry count, an entry size and then fixed-stride entries from the reader,
 * starting at header.Flags; with a null header every field stays at its default and Entries stays
 * null.
 */
using System;

internal class TableHeader
{
    internal ushort Version;
    internal short EntryCount;
    private int entrySize;
    internal TableEntry[] Entries;

    internal TableHeader(EndianReader reader, FileHeader header, int length)
    {
        if (header != null)
        {
            reader.afjp().Position = header.Flags;
            this.Version = reader.afjt();
            this.EntryCount = reader.afjs();
            this.entrySize = reader.afjq();
            this.Entries = new TableEntry[this.EntryCount];
            for (int i = 0; i < this.EntryCount; i++)
            {
                // Entry i starts 8 bytes past header.Flags plus i times entrySize: Flags 100,
                // entrySize 12 and i 2 give 124.
                reader.afjp().Position = header.Flags + 8 + (i * this.entrySize);
                TableEntry local = new TableEntry();
                local.zvw = reader.afju();
                local.zvx = reader.afju();
                local.zvy = reader.afjp(length);
                this.Entries[i] = local;
            }
        }
    }
}
