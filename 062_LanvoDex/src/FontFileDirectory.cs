/*
 * Holds a list of font file entries and serializes it as a 16-bit count, a 16-bit zero field, then
 * each entry in order. Lookups by name return list positions.
 */
using System;
using System.Collections;

internal class FontFileDirectory : BinaryRecord
{
    private ArrayList entries = new ArrayList();

    internal ArrayList Entries
    {
        get { return this.entries; }
        set { this.entries = value; }
    }

    /// <summary>
    /// Returns the new entry's position, which ArrayList.Add gives as the index it was stored at.
    /// </summary>
    internal int AddEntry(FontSubsetter.FontOutputFile file)
    {
        return this.Entries.Add(new FontFileEntry(file));
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        this.Entries.Clear();
        short count = reader.ReadInt16();
        // The second 16-bit field must be zero; any other value throws before any entry is loaded.
        if (reader.ReadInt16() != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
        }
        for (int i = 0; i < count; i++)
        {
            FontFileEntry item = new FontFileEntry();
            item.Load(reader);
            this.Entries.Add(item);
        }
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteUInt16(writer, this.Entries.Count);
        BinaryHelper.WriteUInt16(writer, 0);
        foreach (FontFileEntry current in this.Entries)
        {
            current.Save(writer);
        }
    }

    /// <summary>
    /// The first match wins when names repeat, and -1 means no entry has exactly that name.
    /// </summary>
    internal int IndexOfKey(string key)
    {
        foreach (FontFileEntry current in this.Entries)
        {
            if (current.Name == key)
            {
                return this.Entries.IndexOf(current);
            }
        }
        return -1;
    }
}
