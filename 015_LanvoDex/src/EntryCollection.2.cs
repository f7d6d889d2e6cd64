/*
 * Holds a list of named entries and reads them as a record: a 16-bit count, a 16-bit value that
 * must be zero, then each entry in turn. Writing emits the count, a zero and the entries in list
 * order, so a read list round-trips in the same order.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class EntryCollection : BinaryRecord
{
    private ArrayList entries = new ArrayList();

    internal ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    internal int AddEntry(EntryTable.EntryInfo entry)
    {
        return Entries.Add(new NamedEntry(entry));
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // Clearing first makes a second read replace the list instead of appending to it.
        Entries.Clear();
        short count = reader.ReadInt16();
        // A non-zero second value aborts the read with an exception before any entry is parsed.
        if (reader.ReadInt16() != 0)
            throw new Exception(PdfNamedAction.b("", 3));
        for (int i = 0; i < count; i++)
        {
            NamedEntry entry = new NamedEntry();
            entry.Deserialize(reader);
            Entries.Add(entry);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        BinaryUtil.Write(writer, Entries.Count);
        BinaryUtil.Write(writer, 0);
        // The setter accepts any ArrayList, but every element must be a NamedEntry or this cast
        // throws.
        foreach (NamedEntry entry in Entries)
        {
            entry.Serialize(writer);
        }
    }

    /// <summary>
    /// Returns the index of the first entry whose name matches, or -1 when none does.
    /// </summary>
    internal int IndexOfName(string name)
    {
        foreach (NamedEntry entry in Entries)
        {
            if (entry.Name == name)
                return Entries.IndexOf(entry);
        }
        return -1;
    }
}
