/*
 * Holds the glyph location offsets of a TrueType font and converts them between their stored form
 * and byte offsets. Parsing reads one entry per glyph plus one, taking the glyph count from the
 * maximum profile and the index format from the head table, so both must be readable first.
 * GetTableData writes the list back in the same format, and the nested OffsetList is a thin
 * wrapper over a list of unsigned offsets.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A table in a true type font.
/// </summary>
internal class LocaTable : FontTable3 {
    public const string LocaTag = "\x006C\x006F\x0063\x0061";
    public const string LocaTagAlias = "\x006C\x006F\x0063\x0061";
    /// <summary>
    /// ParseContent fills this list, and callers read it through GetOffsets so that it is loaded on
    /// demand.
    /// </summary>
    LocaTable.OffsetList offsets;
    /// <summary>
    /// Constructor.
    /// </summary>

    public LocaTable(TrueTypeFont font) : base(font) {
    }
    /// <param name="data">The raw table data.</param>

    public LocaTable(ChainLink data, uint checksum, uint offset, uint length) : base(data, checksum, offset, length) {
    }
    internal virtual LocaTable.OffsetList GetOffsets() {
        // EnsureLoaded triggers parsing before the list is returned.
        EnsureLoaded();
        return offsets;
    }

    internal override void Read2(BigEndianReader data) {
        base.Read2(data);
    }
    protected override void ParseContent(BigEndianReader data) {
        base.ParseContent(data);
        // When IsComplete is set the entries are not parsed, and an empty list is kept.
        if (IsComplete) {
            offsets = new LocaTable.OffsetList(1);
            return;
        }
        data.Seek(Length);
        int numGlyphs = Program.MaxProfile().NumGlyphs();
        int indexToLocFormat = Program.Head().IndexToLocFormat();
        // The extra entry marks the end of the last glyph, so glyph i spans offsets[i] to
        // offsets[i+1]; three glyphs give four entries.
        offsets = new LocaTable.OffsetList(numGlyphs + 1);
        // With format 0 a stored value of 256 becomes byte offset 512.
        if (indexToLocFormat != 0) {
            // location table uses 4 byte offsets
            for (int i = 0; i < numGlyphs + 1; i++) {
                offsets.Add(data.ReadUInt32());
            }
        } else {
            // location table uses 2 byte offsets
            for (int i = 0; i < numGlyphs + 1; i++) {
                // yes * 2, see documentation for the indexToLoc table
                offsets.Add(data.ReadUInt16() * 2u);
            }
        }
    }
    internal override void GetTableData(out byte[] data, out uint checksum, out uint length) {
        if (!IsComplete) {
            base.GetTableData(out data, out checksum, out length);
        }
        MemoryStream stream = new MemoryStream();
        using (BigEndianWriter2 writer = new BigEndianWriter2(stream, true)) {
            for (int i = 0; i < GetOffsets().GetCount(); i++) {
                // Format 0 writes each offset halved, the reverse of parsing, so 512 is written as
                // 256; formats other than 0 and 1 write no entries.
                switch (Program.Head().IndexToLocFormat()) {
                case 0:
                    writer.WriteInt16((short)(GetOffsets()[i] / 2u));
                    break;
                case 1:
                    writer.WriteInt32((int)GetOffsets()[i]);
                    break;
                }
            }
            WriteTable(writer, stream, out data, out checksum, out length);
        }
    }
    internal class OffsetList {
        private List<uint> entries;
        /// <summary>
        /// Constructor.
        /// </summary>

        public OffsetList(int nEntries) {
            // nEntries only presets the capacity; the list starts empty.
            entries = new List<uint>(nEntries);
        }
        public int GetCount() {
            return entries.Count;
        }
        /// <summary>
        /// The index must be below GetCount, because List&lt;T&gt; rejects out-of-range indexes, so
        /// the setter cannot extend the list.
        /// </summary>
        public uint this[int index] {
            get {
                return entries[index];
            }
            set {
                entries[index] = value;
            }
        }
        /// <param name="offset">The new offset value.</param>

        public void Add(uint offset) {
            entries.Add(offset);
        }
        /// <summary>
        /// Add an item to the list.
        /// </summary>
        /// <param name="offset">The new offset value.</param>

        public void AddOffset(int offset) {
            entries.Add((uint)offset);
        }
    }
}
