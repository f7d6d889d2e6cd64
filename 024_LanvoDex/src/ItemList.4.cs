/*
 * Keeps an ordered list of SprmInstruction items and stores it as a length-prefixed block:
 * ReadItems reads items until the byte count is used up, WriteItems writes the summed sizes and
 * then each item, and Equals2 compares the items pairwise in order.
 */
using System;
using System.IO;
using System.Collections;

internal partial class ItemList : RecordBase2
{
    // IList of items
    public ArrayList GetItems()
    {
        return uvz;
    }

    public void SetItems(ArrayList value)
    {
        uvz = value;
    }

    protected override void ReadItems(BinaryReader reader)
    {
        int num = BinaryHelpers.hvx(reader);
        // The prefix counts bytes, not items, and the loop ends once the position reaches end, so
        // a zero prefix reads no items.
        long end = reader.BaseStream.Position + num;
        while (reader.BaseStream.Position < end)
        {
            var item = new SprmInstruction();
            item.__n5feceb66ffc86f38d952786c(reader);
            GetItems().Add(item);
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        // Sizes are summed first because the prefix comes before the items, and it must equal the
        // bytes the items write for ReadItems to find the end.
        int total = 0;
        foreach (SprmInstruction item in GetItems())
        {
            total += item.ComputeSize();
        }

        BinaryHelpers.hvv(writer, total);

        foreach (SprmInstruction item in GetItems())
        {
            item.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public override bool Equals2(object obj)
    {
        var other = obj as ItemList;
        if (other == null)
        {
            return false;
        }

        if (GetItems().Count != other.GetItems().Count)
        {
            return false;
        }

        for (int i = 0; i < GetItems().Count; i++)
        {
            if (!GetItems()[i].Equals(other.GetItems()[i]))
            {
                return false;
            }
        }

        return true;
    }

    public ItemList()
    {
        uvz = new ArrayList();
    }
}
