/*
 * Holds an ordered list of Sprm entries and stores it as a length prefix followed by the entries
 * themselves. Reading keeps reading entries until the stream reaches the end of the prefixed byte
 * span, and writing recomputes that prefix from each entry's ComputeSize. Equals2 treats two
 * collections as equal only when they hold equal entries in the same order.
 */
using System;
using System.IO;
using System.Collections;

class ItemCollection : RecordBase2
{
    ArrayList items = new ArrayList();

    public ArrayList Items()
    {
        return items;
    }

    public void Items(ArrayList value)
    {
        items = value;
    }

    protected override void ReadItems(BinaryReader reader)
    {
        int count = BinaryHelper.ReadLength(reader);
        // The prefix is a byte count, not an entry count, so this end position is what stops the
        // loop.
        long pos = reader.BaseStream.Position + count;
        while (reader.BaseStream.Position < pos)
        {
            Sprm temp = new Sprm();
            temp.Read(reader);
            Items().Add(temp);
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        // The total is computed before any entry is written because the prefix has to come first
        // in the output.
        int size = 0;
        foreach (Sprm entity in Items())
        {
            size += entity.ComputeSize();
        }

        BinaryHelper.WriteLength(writer, size);
        foreach (Sprm entity in Items())
        {
            entity.Write(writer);
        }
    }

    public override bool Equals2(object obj)
    {
        ItemCollection other = obj as ItemCollection;
        if (null == other)
        {
            return false;
        }
        if (Items().Count != other.Items().Count)
        {
            return false;
        }
        for (int i = 0; i < Items().Count; i++)
        {
            // Entries are compared pairwise by index, so the same entries in a different order are
            // not equal.
            if (!Items()[i].Equals(other.Items()[i]))
            {
                return false;
            }
        }
        return true;
    }
}
