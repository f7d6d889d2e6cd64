/*
 * Reads and writes a record as a fixed header followed by its items, and RecordEntryList gives
 * indexed get and set access to a list of them. ReadHeader stores the item count that ReadItems
 * uses, so the header must be read first; the stream constructor does this. WriteItems writes
 * uint.MaxValue before the items, and ReadItems calls sprᴷ.ᜃ before reading them.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// List of stream entries
/// </summary>
internal class RecordEntryList : List<RecordEntry>
{
    internal RecordEntry GetItem(int index)
    {
        return base[index];
    }

    internal void SetItem(int index, RecordEntry value)
    {
        base[index] = value;
    }
}

/// <summary>
/// Entry with a fixed header followed by a list of items
/// </summary>
internal class RecordEntry : sprᴷ
{
    private int id;
    private int firstValue;
    private int secondValue;
    internal int Kind;
    internal int Flags;
    private List<object> items;
    private int itemCount;

    internal RecordEntry()
    {
        items = new sprᮡ();
    }

    internal RecordEntry(Stream stream)
    {
        items = new sprᮡ();
        this.ReadHeader(stream);
    }

    internal List<object> GetItems()
    {
        return items;
    }

    internal int GetId()
    {
        return id;
    }

    internal void SetId(int value)
    {
        id = value;
    }

    internal void WriteHeader(Stream stream)
    {
        sprᴷ.ᜁ(stream, id);
        sprᴷ.ᜁ(stream, firstValue);
        sprᴷ.ᜁ(stream, secondValue);
        // Counts above 255 wrap when cast to byte; for example, 300 items are written as 44.
        stream.WriteByte((byte)items.Count);
        stream.WriteByte((byte)Kind);
        sprᴷ.ᜀ(stream, (short)Flags);
    }

    internal void ReadHeader(Stream stream)
    {
        id = sprᴷ.ᜁ(stream);
        firstValue = sprᴷ.ᜁ(stream);
        secondValue = sprᴷ.ᜁ(stream);
        // ReadByte returns -1 at the end of the stream, and that value then becomes the item count
        // and Kind; with an itemCount of -1, ReadItems reads no items.
        itemCount = stream.ReadByte();
        Kind = stream.ReadByte();
        Flags = sprᴷ.ᜂ(stream);
    }

    internal void WriteItems(Stream stream)
    {
        sprᴷ.ᜀ(stream, uint.MaxValue);
        for (int i = 0; i < items.Count; i++)
        {
            sprᡨ item = (sprᡨ)items[i];
            item.ᜀ(stream);
        }
    }

    internal void ReadItems(Stream stream)
    {
        sprᴷ.ᜃ(stream);
        for (int i = 0; i < itemCount; i++)
        {
            items.Add(new sprᡨ(stream));
        }
    }
}
