/*
 * Reads and writes a run of entry items followed by one trailer record, and compares two such
 * collections. ReadEntries creates a fresh EntryItem on each pass and asks it whether another
 * entry follows before reading it, then reads the trailer once the probe says no. WriteEntries
 * emits the entries in list order and then the trailer. Equals compares the entry count, the
 * trailer flags and table shape, and per-item header ids and content types, but never the entries
 * themselves.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryCollection2 : RecordContainer
{
    internal readonly ArrayList Entries = new ArrayList();
    internal TrailerRecord Trailer = new TrailerRecord();

    protected override void ReadEntries(BinaryReader reader)
    {
        while (true)
        {
            EntryItem entry = new EntryItem();
            // The probe on an unread item decides where the list ends, so the trailer is read only
            // after it fails.
            if (!entry.HasNext(reader))
            {
                break;
            }
            entry.Read(reader);
            Entries.Add(entry);
        }
        Trailer.Read(reader);
    }

    protected override void WriteEntries(BinaryWriter writer)
    {
        // A collection without a trailer cannot be written; this throws before this method writes
        // any entry.
        if (Trailer == null)
        {
            throw new Exception("");
        }
        foreach (EntryItem entry in Entries)
        {
            entry.Write(writer);
        }
        Trailer.Write(writer);
    }

    public override bool Equals(object obj)
    {
        EntryCollection2 other = obj as EntryCollection2;
        if (other == null)
        {
            return false;
        }
        if (Entries.Count != other.Entries.Count)
        {
            return false;
        }
        if (Trailer.GetFlags() != other.Trailer.GetFlags())
        {
            return false;
        }
        if (Trailer.GetTable().GetKeys().Count != other.Trailer.GetTable().GetKeys().Count)
        {
            return false;
        }
        if (Trailer.GetTable().GetKind() != other.Trailer.GetTable().GetKind())
        {
            return false;
        }
        if (Trailer.GetTable().GetItems().Count != other.Trailer.GetTable().GetItems().Count)
        {
            return false;
        }
        // Items are matched by index, so the same items in a different order compare unequal; each
        // item must be a ListItem2 or the cast throws.
        for (int i = 0; i < Trailer.GetTable().GetItems().Count; i++)
        {
            ListItem2 item = (ListItem2)Trailer.GetTable().GetItems()[i];
            ListItem2 otherItem = (ListItem2)other.Trailer.GetTable().GetItems()[i];
            if (item.GetHeader().GetId() != otherItem.GetHeader().GetId())
            {
                return false;
            }
            // Only the runtime types of the contents are compared, not their values.
            if (item.GetContent().GetType() != otherItem.GetContent().GetType())
            {
                return false;
            }
        }
        return true;
    }
}
