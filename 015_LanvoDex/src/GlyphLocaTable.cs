/*
 * Holds a font's glyph location offsets as unsigned byte offsets, loading them on first access and
 * writing them back out. WriteLocaTable reads one more entry than the glyph count, starting at the
 * table offset, and picks 16-bit or 32-bit entries from the head table's index format.
 * GenerateData writes the list back in that same format, and the Offsets property calls
 * EnsureLoaded before it returns the list.
 */
using System.Collections.Generic;
using System.IO;

internal class GlyphLocaTable : FontTable
{
    /// <summary>
    /// Thin wrapper over a list of uint offsets, always kept in real byte units rather than the
    /// halved short form.
    /// </summary>
    internal class OffsetList
    {
        private List<uint> items;

        public OffsetList(int capacity)
        {
            items = new List<uint>(capacity);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public uint this[int position]
        {
            get { return items[position]; }
            set { items[position] = value; }
        }

        public void Add(uint value)
        {
            items.Add(value);
        }

        /// <summary>
        /// Reinterprets the int's bits rather than rejecting negatives, so -1 is stored as
        /// 4294967295.
        /// </summary>
        public void AddSigned(int value)
        {
            items.Add((uint)value);
        }
    }

    public const string LocaTableTag = "loca";

    public const string LocaTableTagAlias = "loca";

    private OffsetList offsets;

    public GlyphLocaTable(FontTableEntry entry)
        : base(entry)
    {
    }

    public GlyphLocaTable(TrueTypeFont font, uint checkSum, uint offset, uint length)
        : base(font, checkSum, offset, length)
    {
    }

    internal virtual OffsetList Offsets
    {
        get
        {
            EnsureLoaded();
            return offsets;
        }
    }

    internal override void WriteTo(BigEndianReader reader)
    {
        base.WriteTo(reader);
    }

    protected override void WriteLocaTable(BigEndianReader reader)
    {
        base.WriteLocaTable(reader);
        // An empty table gets a list with no entries, so Offsets does not return null once loading
        // has run.
        if (IsEmpty())
        {
            offsets = new OffsetList(1);
            return;
        }
        reader.SeekTo((long)TableOffset());
        int glyphCount = Font().MaxProfile().NumGlyphs();
        int indexFormat = Font().HeadTable().IndexToLocFormat();
        offsets = new OffsetList(glyphCount + 1);
        if (indexFormat != 0)
        {
            // Reads glyph count plus one entries, because the last offset marks where the final
            // glyph's data ends; 3 glyphs give 4 offsets.
            for (int i = 0; i < glyphCount + 1; i++)
            {
                offsets.Add(reader.ReadUInt32BigEndian());
            }
        }
        else
        {
            for (int i = 0; i < glyphCount + 1; i++)
            {
                // The short format stores offsets halved, so a stored 64 becomes byte offset 128.
                offsets.Add(reader.ReadUInt16BigEndian() * 2u);
            }
        }
    }

    internal override void GenerateData(out byte[] data, out uint checkSum, out uint length)
    {
        if (!IsEmpty())
        {
            base.GenerateData(out data, out checkSum, out length);
        }
        MemoryStream stream = new MemoryStream();
        using (BigEndianWriter writer = new BigEndianWriter(stream, true))
        {
            for (int i = 0; i < Offsets.Count; i++)
            {
                // The format is read again for each entry; any format other than 0 or 1 writes
                // nothing for that entry.
                switch (Font().HeadTable().IndexToLocFormat())
                {
                    case 0:
                        // Halves back to the short form, so byte offset 128 is written as 64.
                        writer.WriteInt16((short)(Offsets[i] / 2u));
                        break;
                    case 1:
                        writer.WriteInt32((int)Offsets[i]);
                        break;
                }
            }
            // CompleteData turns the written stream into the output bytes, checksum and length.
            CompleteData(writer, stream, out data, out checkSum, out length);
        }
    }
}
