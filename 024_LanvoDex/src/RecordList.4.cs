/*
 * Keeps an ordered list of Sprm items, read and written as a size prefix followed by each item's
 * own encoding.
 */
using System.IO;

internal class RecordList : RecordBase
{
    private System.Collections.ArrayList itemList = null;

    public System.Collections.ArrayList GetItems()
    {
        return itemList;
    }

    public void SetItems(System.Collections.ArrayList value)
    {
        itemList = value;
    }

    protected override void ReadItems(System.IO.BinaryReader reader)
    {
        // The prefix is a byte count, not an item count. Items are read until the stream reaches
        // its start plus that size, and they are appended to whatever the list already holds.
        int num = StreamHelper.hya(reader);
        long position = reader.BaseStream.Position + num;
        while (reader.BaseStream.Position < position)
        {
            Sprm sprm = new Sprm();
            sprm.__n5feceb66ffc86f38d952786c(reader);
            GetItems().Add(sprm);
        }
    }

    protected override void WriteItems(System.IO.BinaryWriter writer)
    {
        // Summing SerializedSize first gives the prefix. It must match the bytes each Sprm
        // actually writes, or a reader stops at the wrong place.
        int num = 0;
        foreach (Sprm sprm in GetItems())
        {
            num += sprm.SerializedSize();
        }
        StreamHelper.hxy(writer, num);
        foreach (Sprm sprm in GetItems())
        {
            sprm.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public override bool Equals2(object obj)
    {
        RecordList other = obj as RecordList;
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

    public RecordList()
    {
        itemList = new System.Collections.ArrayList();
    }
}
