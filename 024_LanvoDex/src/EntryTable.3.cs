/*
 * Reads and writes a table of TaggedRecord entries of one kind. The layout is flags, an entry
 * count and a per-entry size, followed by that many entries, each read or written at the stored
 * size. Parse checks the count and size before allocating anything. Write emits the same three
 * header fields in the same order, then each entry. Normalize replaces the stored size with one
 * derived from the kind.
 */
using System;
using LanvoDex.Actions;

internal class EntryTable : DataWriterBase
{
    private TaggedRecord[] entries;
    private int recordKind;
    private uint flags;
    private int entrySize;

    public EntryTable()
    {
    }

    internal static EntryTable Parse(ByteReader2 reader, int kind)
    {
        EntryTable table = new EntryTable();
        table.recordKind = kind;
        table.flags = reader.aazz();
        int count = reader.aazy();
        table.entrySize = reader.aazv();
        // A negative count, or an entry size smaller than the padded length for this kind, aborts
        // before the array is allocated.
        if (count < 0 || table.entrySize < TaggedRecord.PaddedLength(kind))
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        table.entries = new TaggedRecord[count];
        for (int i = 0; i < count; i++)
        {
            table.entries[i] = TaggedRecord.ReadFrom(reader, kind, table.entrySize);
        }
        return table;
    }

    internal override void Write(OutputWriter writer)
    {
        writer.aazs((int)flags);
        writer.aazr(entries.Length);
        writer.aazp(entrySize);
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].WriteTo(writer, entrySize);
        }
    }

    internal void Normalize()
    {
        // The size is recomputed from the kind's padded length and 4 through StringUtil.aaxl.
        // Write pads every entry to it, so calling this before Write changes the output entry
        // size.
        entrySize = StringUtil.aaxl((long)TaggedRecord.PaddedLength(recordKind), 4);
    }
}
