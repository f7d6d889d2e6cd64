/*
 * Keeps an ordered list of named items and serializes it as a record. On read, a 16-bit count and
 * a 16-bit word that must be zero come before the items. On write, BinaryHelper emits the count
 * and a zero, then each item writes itself in list order. Items can be appended from a record
 * block or looked up by name or key.
 */
using LanvoDex.Actions;
using System;
using System.IO;
using System.Collections;
internal class ItemListRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList GetItems()
    {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetItems(System.Collections.ArrayList value)
    {
        this.items = value;
    }

    internal int AddItem(RecordBlock block)
    {
        // Returns the position that ArrayList.Add gave the new item.
        return this.GetItems().Add(new NamedItem(block));
    }

    protected override void ReadRecord(System.IO.BinaryReader reader)
    {
        this.GetItems().Clear();
        short count = reader.ReadInt16();
        // A nonzero word throws after the list has already been cleared, so the record ends up
        // empty.
        if (reader.ReadInt16() != 0)
        {
            throw new Exception(PdfNamedAction.DecryptString("脢笤稦刨ᦪ㪬ᖮரⲲ覴ꂶ贸㺺껼⪾₀", 5));
        }
        // A zero or negative count skips the loop and leaves the list empty.
        for (short index = 0; index < count; index = (short)(index + 1))
        {
            NamedItem item = new NamedItem();
            item.Read(reader);
            this.GetItems().Add(item);
        }
    }

    protected override void WriteRecord(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteInt(writer, this.GetItems().Count);
        BinaryHelper.WriteInt(writer, 0);
        foreach (NamedItem current in this.GetItems())
        {
            current.Write(writer);
        }
    }

    internal int FindItemIndex(string name)
    {
        foreach (NamedItem item in this.GetItems())
        {
            // The first item whose name or key matches wins. Its index is found with a second scan
            // through IndexOf, and -1 is returned when nothing matches.
            if (item.GetName() == name || item.GetKey() == name)
            {
                return this.GetItems().IndexOf(item);
            }
        }
        return -1;
    }

    public ItemListRecord()
    {
        this.items = new System.Collections.ArrayList();
    }

    private System.Collections.ArrayList items;
}
