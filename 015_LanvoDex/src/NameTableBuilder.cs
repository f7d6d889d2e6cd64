/*
 * Writes a TrueType-style font header. It pairs tags with the font's tables and keeps the ones
 * whose tag is in the font's own tag list and that have data. It sorts them by ordinal tag order,
 * then writes the offset table, one 16-byte directory record per table, and finally the table
 * bytes in the same order. CreateTableEntry captures each table's bytes, length and checksum
 * first, so every directory offset is known before any data is written.
 */
using System;
using System.Collections;

internal class NameTableBuilder : FontConverterBase
{
    private static readonly ushort[] entrySelectors;

    public override void __n5feceb66ffc86f38d952786c()
    {
        int a = 14;
        // Throws InvalidCastException if the font in abep is not a TrueTypeFont.
        TrueTypeFont font = (TrueTypeFont)abep;
        using (BinaryStreamWriter writer = new BinaryStreamWriter(abeq, false))
        {
            Hashtable entries = new Hashtable();
            ArrayList tables = new ArrayList();
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqm()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqn()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqf()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqb()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqh()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqi()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqe()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqd()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqo()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqc()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqg()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqj()));
            entries.Add(LanvoDex.Actions.PdfNamedAction.b("", a), CreateTableEntry(LanvoDex.Actions.PdfNamedAction.b("", a), (FontTable2)font.GetTables().anqp()));
            SortedList sorted = new SortedList(new NameTableBuilder.OrdinalKeyComparer());
            // SortedList.Add throws ArgumentException on a duplicate key, so a tag listed twice in
            // the font's tag list stops the build.
            foreach (string present in font.GetTables().anpx)
            {
                foreach (string name in entries.Keys)
                {
                    if (name == present)
                    {
                        sorted.Add(name, name);
                    }
                }
            }
            foreach (DictionaryEntry item in sorted)
            {
                PendingEntry found = (PendingEntry)entries[item.Key];
                // Entries whose table was null are dropped here, so tables.Count counts only the
                // tables that are actually written.
                if (found.HasData)
                {
                    tables.Add(found);
                }
            }
            // The first table starts after the 12-byte offset table and all directory records,
            // e.g. 10 tables give 16*10+12 = 172.
            uint offset = (uint)(16 * tables.Count + 12);
            // 65536 is the sfnt version 1.0 value 0x00010000.
            writer.Write(65536u);
            writer.WriteUInt16((ushort)tables.Count);
            // entrySelectors covers counts 0 to 20, and more tables would index past its end. For
            // 10 tables the selector is 3, so searchRange is 8*16 = 128 and rangeShift is
            // (10-8)*16 = 32.
            ushort selector = entrySelectors[tables.Count];
            writer.WriteUInt16((ushort)((1 << selector) * 16));
            writer.WriteUInt16(selector);
            writer.WriteUInt16((ushort)((tables.Count - (1 << selector)) * 16));
            foreach (PendingEntry entry in tables)
            {
                string tag = entry.Tag;
                if (tag == LanvoDex.Actions.PdfNamedAction.b("", a))
                {
                    tag = LanvoDex.Actions.PdfNamedAction.b("", a);
                }
                // A tag whose length is not four gets a fixed string appended before it is
                // written.
                if (tag.Length != 4)
                {
                    tag = string.Concat(tag, LanvoDex.Actions.PdfNamedAction.b("", a));
                }
                writer.Write(tag);
                writer.Write(entry.Checksum);
                writer.Write(offset);
                writer.Write(entry.Length);
                // Offsets advance by the actual byte array length rather than the recorded Length,
                // which matches where the second loop places each table's bytes.
                offset += (uint)entry.Data.Length;
            }
            // Data goes out in the same sorted order as the directory, with no gaps, which keeps
            // the offsets above correct.
            foreach (PendingEntry entry in tables)
            {
                writer.Write(entry.Data);
            }
        }
    }
    /// <summary>
    /// A null table gives an entry with HasData false, which the builder later skips. Otherwise hsd
    /// fills in the bytes, length and checksum.
    /// </summary>
    private NameTableBuilder.PendingEntry CreateTableEntry(string tag, FontTable2 table)
    {
        PendingEntry entry = new NameTableBuilder.PendingEntry();
        entry.Tag = tag;
        if (table != null)
        {
            entry.HasData = true;
            table.hsd(out entry.Data, out entry.Length, out entry.Checksum);
        }
        return entry;
    }
    public NameTableBuilder() { }
    static NameTableBuilder() { entrySelectors = new ushort[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 }; }
    /// <summary>
    /// Ordinal comparison orders tags by character code rather than by culture rules.
    /// </summary>
    private class OrdinalKeyComparer : IComparer
    {
        public int Compare(object x, object y) { return string.CompareOrdinal((string)x, (string)y); }
    }
    private class PendingEntry
    {
        public string Tag;
        public bool HasData;
        public byte[] Data;
        public uint Checksum;
        public uint Length;

        public PendingEntry() { HasData = false; Checksum = 0u; Length = 0u; Data = null; Tag = null; }
    }
}
