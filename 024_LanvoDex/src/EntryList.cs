/*
 * Reads and writes a list of PrlEntry records that sits behind a short byte-count prefix. Read
 * takes the count and then parses entries until the stream reaches the end of that span. Write
 * sends the stored count and then each entry, and it does not measure them. Any change to Entries
 * therefore needs a call to RecalculateLength before Write, or the prefix will not match the bytes
 * that follow.
 */
using System;
using System.IO;
using System.Collections;

internal class EntryList : RecordBase
{
    private short payloadSize;

    internal short Length()
    {
        return payloadSize;
    }

    internal void Length(short value)
    {
        payloadSize = value;
    }

    private ArrayList entries;

    internal ArrayList Entries()
    {
        return entries;
    }

    internal EntryList()
    {
        entries = new ArrayList();
    }

    protected override void Read(BinaryReader reader)
    {
        Length(BinaryHelper.iqh(reader));
        // The end is measured from just after the prefix, so the count covers only entry bytes. A
        // count of zero or less leaves the list empty.
        long end = reader.BaseStream.Position + Length();
        while (reader.BaseStream.Position < end)
        {
            PrlEntry entry = new PrlEntry();
            entry.ReadFrom(reader);
            Entries().Add(entry);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.iqh(writer, Length());
        foreach (PrlEntry entry in Entries())
        {
            entry.WriteTo(writer);
        }
    }

    public override bool Equals3(object obj)
    {
        EntryList other = obj as EntryList;
        if (other == null) return false;
        short length = Length();
        if (!length.Equals(other.Length())) return false;
        // Entries are compared in order, so the same entries in a different order are not equal.
        if (Entries().Count != other.Entries().Count) return false;
        for (int index = 0; index < Entries().Count; index++)
        {
            if (!Entries()[index].Equals(other.Entries()[index])) return false;
        }
        return true;
    }

    internal void RecalculateLength()
    {
        Length(0);
        foreach (PrlEntry entry in Entries())
        {
            // The sum is cast back to short each step, so totals above 32767 wrap to negative
            // values in an unchecked context.
            Length((short)(Length() + entry.get_Size()));
        }
    }
}
