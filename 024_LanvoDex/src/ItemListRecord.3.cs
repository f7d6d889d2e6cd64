using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Record holding two item lists and an item count, stored in a fixed-size block.
/// </summary>
internal class ItemListRecord : RecordBase
{
    private ArrayList shortItems;
    private ArrayList byteItems;
    private short itemCount;

    public ItemListRecord()
    {
        shortItems = new ArrayList();
        byteItems = new ArrayList();
    }

    /// <summary>
    /// Gets the list of short items.
    /// </summary>
    internal ArrayList ShortItems()
    {
        return shortItems;
    }

    /// <summary>
    /// Gets the second item list.
    /// </summary>
    internal ArrayList ByteItems()
    {
        return byteItems;
    }

    /// <summary>
    /// Gets the item count.
    /// </summary>
    internal short ItemCount()
    {
        return itemCount;
    }

    internal void ItemCount(short value)
    {
        itemCount = value;
    }

    /// <summary>
    /// Reads the record from the specified stream.
    /// </summary>
    /// <param name="reader">stream with the record data</param>
    protected override void ReadItems(BinaryReader reader)
    {
        reader.BaseStream.Position += 511L;
        ItemCount(BinaryHelper.hym(reader));
        reader.BaseStream.Position -= 512L;
        for (short i = 0; i <= ItemCount(); i++)
        {
            ByteItems().Add(BinaryHelper.hyn(reader));
        }
        for (short i = 0; i < ItemCount(); i++)
        {
            ShortItems().Add(BinaryHelper.hym(reader));
        }
    }

    /// <summary>
    /// Writes the record to the specified stream.
    /// </summary>
    /// <param name="writer">stream to write to</param>
    protected override void WriteItems(BinaryWriter writer)
    {
        if (ByteItems().Count - 1 != ShortItems().Count)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        if (ShortItems().Count != ItemCount())
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        long start = writer.BaseStream.Position;
        foreach (long value in ByteItems())
        {
            BinaryHelper.hym(writer, value);
        }
        foreach (short value in ShortItems())
        {
            BinaryHelper.hym(writer, value);
        }
        short length = (short)(writer.BaseStream.Position - start);
        if (length >= 511)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        writer.Write(new byte[511 - length]);
        BinaryHelper.hym(writer, ItemCount());
    }
}
