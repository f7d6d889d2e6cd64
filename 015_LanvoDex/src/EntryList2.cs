/*
 * Holds a list of FlagsRecord entries behind an integer count record. Read uses the count to
 * decide how many entries to parse. Write14 sets the count from the list size before writing the
 * count and each entry. WriteEntries writes only each entry's payload, with no count in front.
 */
using System.Collections;
using System.IO;

internal class EntryList2 : SerializableBase
{
    private IntValueRecord count;
    private ArrayList entries;

    internal ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        count.ReadFrom(reader);
        if (count.Value == 0)
        {
            return;
        }
        // Entries are appended to the existing list, so reading twice into one instance keeps the
        // earlier entries.
        for (int i = 0; i < count.Value; i++)
        {
            FlagsRecord entry = new FlagsRecord();
            entry.ReadFrom(reader);
            entries.Add(entry);
        }
    }

    internal void WriteEntries(BinaryWriter writer)
    {
        foreach (FlagsRecord entry in Entries)
        {
            entry.WritePayload(writer);
        }
    }

    protected override void Write14(BinaryWriter writer)
    {
        // The count is refreshed from the list here, so the written count always matches the
        // entries that follow it.
        count.Value = Entries.Count;
        count.Write(writer);
        foreach (FlagsRecord entry in Entries)
        {
            entry.Write(writer);
        }
    }

    public EntryList2()
    {
        count = new IntValueRecord();
        entries = new ArrayList();
    }
}
