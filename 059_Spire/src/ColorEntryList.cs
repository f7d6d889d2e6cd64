/*
 * Collects color entries, each made of two ratio and color pairs, and serializes them as a count
 * byte followed by each entry's own bytes.
 */
using System;
using System.Collections;
using System.Drawing;

class ColorEntryList
{
    public ArrayList Entries;

    public ColorEntryList()
    {
        this.Entries = new ArrayList();
    }

    public void Clear()
    {
        this.Entries.Clear();
    }

    public void AddEntry(byte firstRatio, Color firstColor, byte secondRatio, Color secondColor)
    {
        // At most 8 entries are kept and further calls are ignored without error, so entries added
        // through AddEntry never push the count byte above 8.
        if (this.Entries.Count < 8)
        {
            ColorEntry entry = new ColorEntry(firstRatio, firstColor, secondRatio, secondColor);
            this.Entries.Add(entry);
        }
    }

    public Array ToArray()
    {
        BitWriter writer = new BitWriter();
        writer.WriteByte((uint) this.Entries.Count);
        foreach (object current in this.Entries)
        {
            ColorEntry entry = (ColorEntry) current;
            writer.WriteBytes(entry.Serialize());
        }
        return writer.Buffer.ToArray();
    }
}
