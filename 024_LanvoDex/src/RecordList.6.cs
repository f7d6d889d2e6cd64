/*
 * A record whose body is a list of StoredItem entries, read back to back until the stream ends and
 * written in list order.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordList : RecordBase
{
    // Fields
    private ArrayList _items;

    // Methods
    public RecordList()
    {
        _items = new ArrayList();
    }

    // Properties
    public ArrayList Items { get { return _items; } }

    protected override void ReadBody(BinaryReader reader)
    {
        // Any exception ends reading quietly and keeps the items already added; an item whose Read
        // throws is not added.
        try
        {
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                StoredItem item = new StoredItem();
                item.Read(reader);
                Items.Add(item);
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        foreach (StoredItem item in Items)
        {
            item.Write(writer);
        }
    }
}
