/*
 * Holds a list of EntryItem2 entries and reads or writes them as a count, a second field that must
 * be zero, and then each item in turn; IndexOfKey finds an entry by either of its two keys.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class EntryCollectionRecord : RecordBase
{
    public EntryCollectionRecord()
    {
        zna = new ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList GetItems()
    {
        return zna;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetItems(ArrayList items)
    {
        zna = items;
    }

    internal int AddItem(ContainerHeader header)
    {
        return this.GetItems().Add(new EntryItem2(header));
    }

    protected override void ReadItems(BinaryReader reader)
    {
        this.GetItems().Clear();
        // The count is a signed 16-bit value, so a negative count reads no items; a nonzero second
        // field throws before any item is read, leaving the list cleared.
        short count = reader.ReadInt16();
        if (reader.ReadInt16() == 0)
        {
            for (int index = 0; index < count; index++)
            {
                EntryItem2 item = new EntryItem2();
                item.__n5feceb66ffc86f38d952786c(reader);
                this.GetItems().Add(item);
            }
        }
        else
        {
            throw new Exception(PdfNamedAction.b("\u042d\u0003\u0030", 2));
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        BinaryHelper.hym(writer, this.GetItems().Count);
        BinaryHelper.hym(writer, 0);
        foreach (EntryItem2 item in this.GetItems())
        {
            item.__n06de973bb45531d52cdbd483(writer);
        }
    }

    internal int IndexOfKey(string key)
    {
        // Returns the index of the first item whose first or second key equals the given key, or
        // -1 when none does or the list is empty.
        foreach (EntryItem2 item in this.GetItems())
        {
            if (item.agbj() == key)
            {
                return this.GetItems().IndexOf(item);
            }
            if (item.agbk() == key)
            {
                return this.GetItems().IndexOf(item);
            }
        }
        return -1;
    }
}
