/*
 * Serializes a font in the TrueType table-directory layout. Process exports up to thirteen tables
 * through CreateEntry and keeps those whose tags appear in the font's vpj list and have data. It
 * sorts them by ordinal tag order, then writes the 12-byte header, one 16-byte record per table,
 * and the table bodies. Record offsets are running sums, so records and bodies must be written in
 * the same order.
 */
using System.Collections;

internal class TrueTypeFontWriter : FontSubsetWriter
{
    /// <summary>
    /// Indexed by table count, each value is floor(log2(count)) for counts 1 to 20; for example,
    /// index 5 gives 2. Process indexes it with entries.Count, which is at most thirteen here.
    /// </summary>
    internal static readonly ushort[] EntrySelectors;

    public override void Process()
    {
        sprᜳ font = (sprᜳ)this.Context;
        using (DataWriter writer = new DataWriter(this.Stream, false))
        {
            // Maps each tag to its exported entry; Hashtable.Add rejects a repeated key, so the
            // thirteen tags must differ.
            Hashtable tables = new Hashtable();
            ArrayList entries = new ArrayList();
            // Each table is exported right away; a null table yields an entry without data, which
            // is dropped later.
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜉ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜌ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜊ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜁ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜅ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜈ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜏ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜇ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜍ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜂ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜐ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜎ()));
            tables.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), this.CreateEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (FontTable2)font.ᜎ().ᜋ()));

            // Ordinal comparison sorts by character code, so "OS/2" comes before "cmap" because
            // 'O' is 0x4F and 'c' is 0x63. A name repeated in vpj would make SortedList.Add throw.
            SortedList sortedTags = new SortedList(new OrdinalComparer());
            foreach (string name in font.ᜎ().vpj)
            {
                foreach (string key in tables.Keys)
                {
                    if (key == name)
                    {
                        sortedTags.Add(key, key);
                    }
                }
            }

            foreach (DictionaryEntry item in sortedTags)
            {
                TableEntry entry = (TableEntry)tables[item.Key];
                // Tables the font lacks get neither a directory record nor a body.
                if (entry.HasData)
                {
                    entries.Add(entry);
                }
            }

            // Bodies start after the 12-byte header and all 16-byte records; for example, 9 tables
            // give 16*9+12 = 156.
            uint offset = (uint)(16 * entries.Count + 12);
            // 0x00010000 is the sfnt version that opens the header.
            writer.ᜀ(65536u);
            writer.ᜁ((ushort)entries.Count);
            // For 9 tables, entrySelector is 3, searchRange is (1<<3)*16 = 128 and rangeShift is
            // (9-8)*16 = 16.
            ushort entrySelector = TrueTypeFontWriter.EntrySelectors[entries.Count];
            writer.ᜁ((ushort)((1 << entrySelector) * 16));
            writer.ᜁ(entrySelector);
            writer.ᜁ((ushort)((entries.Count - (1 << entrySelector)) * 16));

            foreach (TableEntry entry in entries)
            {
                string tag = entry.Tag;
                // One lookup tag is written under a different tag; only the directory record
                // changes.
                if (tag == LanvoDex.Actions.PdfNamedAction.DecodeString("", 12))
                {
                    tag = LanvoDex.Actions.PdfNamedAction.DecodeString("", 12);
                }
                if (tag.Length != 4)
                {
                    tag = tag + "prep";
                }
                writer.ᜀ(tag);
                writer.ᜀ(entry.Checksum);
                writer.ᜀ(offset);
                writer.ᜀ(entry.Length);
                // The offset advances by the exported array length rather than the recorded
                // Length, which matches the bytes the loop below writes.
                offset += (uint)entry.Data.Length;
            }

            // Bodies go out in the same order as the records, so each body lands at its recorded
            // offset.
            foreach (TableEntry entry in entries)
            {
                writer.ᜀ(entry.Data);
            }
        }
    }

    /// <summary>
    /// Returns an entry with HasData false and null Data when table is null; otherwise Export fills
    /// Data, Length and Checksum through the out arguments.
    /// </summary>
    private TableEntry CreateEntry(string tag, FontTable2 table)
    {
        TableEntry entry = new TableEntry();
        entry.Tag = tag;
        if (table != null)
        {
            entry.HasData = true;
            table.Export(out entry.Data, out entry.Length, out entry.Checksum);
        }
        return entry;
    }

    public TrueTypeFontWriter()
    {
    }

    static TrueTypeFontWriter()
    {
        TrueTypeFontWriter.EntrySelectors = new ushort[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
    }

    /// <summary>
    /// Both keys are cast to string, so a non-string key throws InvalidCastException.
    /// </summary>
    private class OrdinalComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.CompareOrdinal((string)x, (string)y);
        }

        public OrdinalComparer()
        {
        }
    }

    private class TableEntry
    {
        public string Tag;

        public bool HasData;

        public byte[] Data;

        public uint Checksum;

        public uint Length;

        public TableEntry()
        {
            this.HasData = false;
            this.Checksum = 0U;
            this.Length = 0U;
            this.Data = null;
            this.Tag = null;
        }
    }
}
