/*
 * Holds one offset into the glyph data per glyph, plus one more, and moves them between font bytes
 * and memory. Offsets are read and written as 16-bit halves or 32-bit values, as the head table's
 * index-to-location format selects. Reading needs the owning font file's maxp and head tables,
 * which supply the glyph count and that format. A newly created table skips reading and starts
 * with an empty list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The glyph location table of a TrueType font.
/// </summary>
internal class LocaTable : FontTable2
{
    public const string TableTag = "loca";
    public const string AlternateTableTag = "loca";

    private LocaTable.OffsetList offsets;

    public LocaTable(FontFile file) : base(file)
    {
    }

    public LocaTable(TableRecord record, uint checksum, uint offset, uint length) : base(record, checksum, offset, length)
    {
    }

    /// <summary>
    /// Calls EnsureLoaded before returning the field, because the field is only assigned inside
    /// ReadOffsets.
    /// </summary>
    internal virtual LocaTable.OffsetList GetOffsets()
    {
        EnsureLoaded();
        return offsets;
    }

    internal override void WriteTable(FontDataReader reader)
    {
        base.WriteTable(reader);
    }

    protected override void ReadOffsets(FontDataReader reader)
    {
        base.ReadOffsets(reader);
        // A new table has no bytes in any source, so it gets an empty list with capacity 1 and the
        // reader is left untouched.
        if (IsNew())
        {
            offsets = new LocaTable.OffsetList(1);
            return;
        }

        reader.Seek((long)GetOffset());
        // The list holds glyphCount + 1 entries because each glyph's data runs from its own offset
        // to the next glyph's offset. For example, 3 glyphs give 4 entries, and glyph 2's length
        // is entry 3 minus entry 2.
        int glyphCount = GetFontFile().GetMaxpTable().GetGlyphCount();
        int format = GetFontFile().GetHeadTable().GetIndexToLocFormat();
        offsets = new LocaTable.OffsetList(glyphCount + 1);

        // Any format other than 0 is read as full 32-bit offsets.
        if (format != 0)
        {
            for (int i = 0; i < glyphCount + 1; i++)
            {
                offsets.AddOffset(reader.ReadUInt32());
            }
            return;
        }

        // Format 0 stores each offset halved in 16 bits, so it is doubled on the way in: a stored
        // 50 becomes offset 100.
        for (int i = 0; i < glyphCount + 1; i++)
        {
            offsets.AddOffset(reader.ReadUInt16() * 2u);
        }
    }

    internal override void Serialize(out byte[] data, out uint checksum, out uint length)
    {
        if (!IsNew())
        {
            base.Serialize(out data, out checksum, out length);
        }

        MemoryStream stream = new MemoryStream();
        using (DataWriter writer = new DataWriter((Stream)stream, true))
        {
            // The format is fetched again for every entry. Case 0 halves each offset back to 16
            // bits, so 100 is written as 50. A format other than 0 or 1 matches neither case, and
            // nothing is written for that entry.
            for (int i = 0; i < GetOffsets().GetCount(); i++)
            {
                short format = GetFontFile().GetHeadTable().GetIndexToLocFormat();
                switch (format)
                {
                    case 0:
                        writer.Write((short)(GetOffsets()[i] / 2u));
                        break;
                    case 1:
                        writer.Write((int)GetOffsets()[i]);
                        break;
                }
            }
            // CompleteSerialization turns the writer and stream contents into the data, checksum
            // and length outputs.
            CompleteSerialization(writer, stream, out data, out checksum, out length);
        }
    }

    /// <summary>
    /// A growable list of unsigned offsets with indexed access. AddIndex stores an int by casting
    /// it to uint.
    /// </summary>
    internal class OffsetList
    {
        private List<uint> items;

        public OffsetList(int capacity)
        {
            items = new List<uint>(capacity);
        }

        public int GetCount()
        {
            return items.Count;
        }

        public uint this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void AddOffset(uint offset)
        {
            items.Add(offset);
        }

        public void AddIndex(int index)
        {
            items.Add((uint)index);
        }
    }
}
