/*
 * Writes an OpenType-style font file to Source in big-endian order. It gathers thirteen tables
 * from the owning OpenTypeFace, keeps those whose tags appear in the face's table names and that
 * exist, and sorts them by ordinal tag order. It then writes the 12-byte offset header, a 16-byte
 * directory record per table, and finally the table bytes in the same order. CreateEntry pulls
 * each table's raw data, length and checksum, and SearchPowers supplies the binary-search fields
 * of the header.
 */
using Spire.License;
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Printing;
using System.IO.Packaging;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

internal class FontSubsetWriter : StreamProcessor
{
    /// <summary>
    /// Maps a table count to the largest power-of-two exponent not above it, for counts 1 to 20;
    /// for example, index 9 gives 3 because 8 is the largest power of two up to 9.
    /// </summary>
    private static ushort[] SearchPowers;

    public override void Process()
    {
        OpenTypeFace font = (OpenTypeFace) (object) this.Owner;
        using (BigEndianWriter3 writer = new BigEndianWriter3(this.Source, false))
        {
            Hashtable tx = new Hashtable();
            ArrayList ty = new ArrayList();
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Width));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Height));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Sibling));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Next));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Style));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Border));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Child));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Parent));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Align));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Previous));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Layout));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Color));
            tx.Add(PdfNamedAction.b("soft23", 0x2), this.CreateEntry(PdfNamedAction.b("soft23", 0x2), (FontTable) font.Tables().Action));

            // Ordinal comparison orders tags by character code, so uppercase tags sort before
            // lowercase ones.
            SortedList sorted = new SortedList(new OrdinalStringComparer());
            foreach (string name in font.Tables().TableNames)
            {
                foreach (string key in tx.Keys)
                {
                    if (key == name)
                    {
                        sorted.Add(key, key);
                    }
                }
            }

            foreach (DictionaryEntry item in sorted)
            {
                GlyphEntry c = (GlyphEntry) tx[item.Key];
                // Entries whose FontTable was null stay not present and are left out of both the
                // directory and the data.
                if (c.IsPresent)
                {
                    ty.Add(c);
                }
            }

            // The first table's offset is the 12-byte header plus 16 bytes per directory record;
            // with 9 tables that is 156.
            uint quantity = (uint) (16 * ty.Count + 12);
            // 65536 is 0x00010000, the version value written first in the header.
            writer.WriteUInt32(65536u);
            writer.WriteUInt16((ushort) ty.Count);
            // With 9 tables f is 3, so searchRange is 128 and rangeShift is (9 - 8) * 16 = 16.
            ushort f = SearchPowers[ty.Count];
            writer.WriteUInt16((ushort) ((1 << f) * 16));
            writer.WriteUInt16(f);
            writer.WriteUInt16((ushort) ((ty.Count - (1 << f)) * 16));

            foreach (GlyphEntry d in ty)
            {
                string tag = d.Tag;
                if (tag == PdfNamedAction.b("soft23", 0x2))
                {
                    tag = PdfNamedAction.b("soft23", 0x2);
                }

                // Each tag is written as text, so tags of any other length get a fixed suffix
                // appended.
                if (tag.Length != 4)
                {
                    tag = string.Concat(tag, PdfNamedAction.b("soft23", 0x2));
                }

                writer.WriteAscii(tag);
                writer.WriteUInt32(d.Checksum);
                writer.WriteUInt32(quantity);
                writer.WriteUInt32(d.Length);
                // Offsets advance by each table's data byte count, so tables follow one another
                // with no gap in directory order, matching the second loop.
                quantity += (uint) d.Data.Length;
            }

            foreach (GlyphEntry d in ty)
            {
                writer.WriteBytes(d.Data);
            }
        }
    }

    private GlyphEntry CreateEntry(string A_0, FontTable A_1)
    {
        GlyphEntry c = new GlyphEntry();
        c.Tag = A_0;
        // A null table leaves IsPresent false and Data null, which Process uses to skip it.
        if (A_1 != null)
        {
            c.IsPresent = true;
            A_1.ReadRawTable(out c.Data, out c.Length, out c.Checksum);
        }

        return c;
    }

    public FontSubsetWriter()
    {
    }

    static FontSubsetWriter()
    {
        SearchPowers = new ushort[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
    }

    private class OrdinalStringComparer : IComparer
    {
        public int Compare(object A_0, object A_1)
        {
            return string.CompareOrdinal((string) A_0, (string) A_1);
        }

        public OrdinalStringComparer()
        {
        }
    }

    private class GlyphEntry
    {
        public string Tag;
        public bool IsPresent;
        public byte[] Data;
        public uint Checksum;
        public uint Length;

        public GlyphEntry()
        {
            this.IsPresent = false;
            this.Checksum = 0u;
            this.Length = 0u;
            this.Data = null;
            this.Tag = null;
        }
    }
}
