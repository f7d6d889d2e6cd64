/*
 * Keeps an ordered list of Sprm entries, written as a length prefix followed by the entries. The
 * prefix counts the bytes the entries take up, not how many entries there are.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordList : RecordBase
{
    private ArrayList _tags;

    public ArrayList GetItems()
    {
        return _tags;
    }

    public void SetItems(ArrayList value)
    {
        _tags = value;
    }

    protected override void ReadData(BinaryReader reader)
    {
        // The prefix is used as a byte span, and entries are read until the stream position
        // reaches its end, so a span of 0 yields an empty list.
        int num = (int)BinaryHelper.ise(reader);
        long num2 = reader.BaseStream.Position + num;
        while (reader.BaseStream.Position < num2)
        {
            Sprm tag = new Sprm();
            tag.__n5feceb66ffc86f38d952786c(reader);
            GetItems().Add(tag);
        }
    }

    protected override void WriteData(BinaryWriter writer)
    {
        // Sizes are summed before anything is written so that the prefix matches the combined
        // TotalSize of the entries that follow it.
        int pos = 0;
        foreach (Sprm tag in GetItems())
        {
            pos += tag.TotalSize();
        }

        BinaryHelper.isc(writer, pos);

        foreach (Sprm tag in GetItems())
        {
            tag.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public override bool Equals3(object obj)
    {
        RecordList other = obj as RecordList;
        if (other == null)
            return false;

        if (GetItems().Count != other.GetItems().Count)
            return false;

        for (int i = 0; i < GetItems().Count; i++)
        {
            // Equality is positional: the same entries in a different order compare unequal.
            if (!GetItems()[i].Equals(other.GetItems()[i]))
                return false;
        }

        return true;
    }

    public RecordList()
    {
        _tags = new ArrayList();
    }
}
