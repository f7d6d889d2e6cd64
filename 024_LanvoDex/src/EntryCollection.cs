/*
 * Keeps a list of KeyedEntry objects and serializes it as a 16-bit count, a 16-bit zero field,
 * then each entry in list order; AddEntry wraps FontFileData, and IndexOfKey searches by either of
 * two keys.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryCollection : sprḭ
{
    private ArrayList items = new ArrayList();

    internal ArrayList Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }

    internal int AddEntry(FontFileData entry)
    {
        return this.Items.Add(new KeyedEntry(entry));
    }

    protected override void ReadEntries(BinaryReader reader)
    {
        // Clearing first makes each read replace the list rather than append.
        this.Items.Clear();

        short num = reader.ReadInt16();
        KeyedEntry item = null;

        // A nonzero second field aborts the read by throwing, with the list left empty.
        if (reader.ReadInt16() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        for (int i = 0; i < num; i++)
        {
            item = new KeyedEntry();
            item.ᜉ(reader);
            this.Items.Add(item);
        }
    }

    protected override void WriteEntries(BinaryWriter writer)
    {
        ByteConverter.WriteUInt16(writer, (int)this.Items.Count);
        ByteConverter.WriteUInt16(writer, 0);
        foreach (KeyedEntry item in this.Items)
        {
            item.ᜉ(writer);
        }
    }

    internal int IndexOfKey(string key)
    {
        foreach (KeyedEntry item in this.Items)
        {
            // Either key string may match; the first match in list order wins, otherwise -1.
            if (item.ᜄ() == key || item.ᜅ() == key)
            {
                return this.Items.IndexOf(item);
            }
        }
        return -1;
    }
}
