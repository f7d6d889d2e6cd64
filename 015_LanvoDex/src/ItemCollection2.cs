/*
 * Keeps an ordered list of font records and moves it to and from a binary form: a 16-bit count, a
 * 16-bit field that must be zero, then each record in order. IndexOfName finds a record by its
 * face name.
 */
using System;
using System.IO;
using System.Collections;
using LanvoDex.Actions;

internal class ItemCollection2 : SerializableBase
{
    private ArrayList items;

    internal ArrayList Items()
    {
        return items;
    }

    internal void Items(ArrayList value)
    {
        items = value;
    }

    internal int Add3(ResourceTable table)
    {
        return Items().Add(new FontRecord2(table));
    }

    protected override void ReadFields(BinaryReader reader)
    {
        Items().Clear();
        short count = reader.ReadInt16();
        // The list was already cleared above, so if a nonzero reserved field throws here, the
        // collection is left empty.
        if (reader.ReadInt16() != 0)
            throw new Exception(PdfNamedAction.b("", 4));

        for (int i = 0; i < count; i++)
        {
            FontRecord2 record = new FontRecord2();
            record.Read(reader);
            Items().Add(record);
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        BinaryHelper.WriteInt16FromInt(writer, Items().Count);
        BinaryHelper.WriteInt16FromInt(writer, 0);
        foreach (FontRecord2 record in Items())
        {
            record.Write(writer);
        }
    }

    /// <summary>
    /// Returns the position of the first record whose face name matches exactly, or -1 when none
    /// does.
    /// </summary>
    internal int IndexOfName(string name)
    {
        foreach (FontRecord2 record in Items())
        {
            if (record.FaceName() == name)
                return Items().IndexOf(record);
        }
        return -1;
    }

    public ItemCollection2()
    {
        items = new ArrayList();
    }
}
