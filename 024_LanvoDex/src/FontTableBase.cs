/// <summary>
/// Reads and writes a font character-to-glyph table laid out like the TrueType cmap table: a
/// version, a record count, then records of two IDs and an offset to a subtable. Read parses the
/// records and peeks at each subtable's format, and Create then picks one subtable by a fixed
/// preference and builds a concrete subclass from it. CreateCharacterMap turns the Source glyph
/// list, or a caller's chosen characters, into a CharacterMap using glyph metrics. Write emits the
/// records from BuildRecords followed by their encoded bytes.
/// </summary>
internal abstract class FontTableBase : FontBase {
    public const int HeaderSize = 4;
    public const int RecordSize = 12;
    internal const int KindUnused = 0;
    internal const int KindFirst = 1;
    internal const int KindSecond = 2;
    internal const int KindThird = 3;
    internal const int ModeDefault = 0;
    internal const int ModeAlternate = 1;
    internal const int TagLength = 10;
    internal const int StateIdle = 0;
    internal const int StateReading = 1;
    internal const int StateWriting = 2;
    internal const int StateClosed = 3;
    internal const int MaxNameLength = 25;
    internal const int EnglishUsLocale = 1033;
    internal const int NoneValue = 0;
    protected readonly int tableIndex;
    protected ActionVisitor Source;

    public abstract bool IsValid { get; }

    protected abstract Section2[] BuildRecords();

    protected FontTableBase(ActionVisitor source, int tableIndex) {
        Source = source;
        this.tableIndex = tableIndex;
    }

    public static FontTableBase Read(BigEndianReader reader) {
        int version = reader.ReadUInt16();
        // Only version 0 is accepted, and any other value throws before the record count is read.
        if (version != 0) {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        int count = reader.ReadUInt16();
        CmapSubtable[] entries = ReadEntries(reader, count);
        return Create(reader, entries);
    }

    private static CmapSubtable[] ReadEntries(BigEndianReader reader, int count) {
        // The table starts four bytes back because the version and count were just read. Subtable
        // offsets count from there, so start 1000 and offset 12 give 1012.
        long start = reader.BaseStream.Position - 4L;
        CmapSubtable[] entries = new CmapSubtable[count];
        for (int i = 0; i < count; i++) {
            int platformId = reader.ReadUInt16();
            int encodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            // Seeks to the subtable only to read its format, then restores the position so the
            // next record is read in sequence.
            long current = reader.BaseStream.Position;
            long position = start + offset;
            reader.BaseStream.Position = position;
            int format = reader.ReadUInt16();
            reader.BaseStream.Position = current;
            entries[i] = new CmapSubtable(platformId, encodingId, format, position);
        }
        return entries;
    }

    private static FontTableBase Create(BigEndianReader reader, CmapSubtable[] entries) {
        // Preference order by platform, encoding and format is (3, 10, 12) first, then (3, 0, 4),
        // then (3, 1, 4), and finally platform 0 with format 4 and any encoding. Within each test,
        // the first match in record order wins.
        CmapSubtable entry = FindSubtable(entries, 3, 10, 12);
        if (entry != null) {
            SubtableReader subtable = SubtableReader.Read(reader, entry);
            return new ByteEncoding(subtable.Resources(), subtable.GetMap());
        }
        entry = FindSubtable(entries, 3, 0, 4);
        if (entry == null) {
            entry = FindSubtable(entries, 3, 1, 4);
        }
        if (entry == null) {
            entry = FindSubtable(entries, 0, 4);
        }
        if (entry == null) {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        EncodingParser parser = EncodingParser.Read(reader, entry);
        return new EncodingMap(parser.Resources(), parser.GetMap(), entry.PlatformId(), entry.EncodingId());
    }

    private static CmapSubtable FindSubtable(CmapSubtable[] entries, int platformId, int encodingId, int format) {
        foreach (CmapSubtable entry in entries) {
            if (entry.PlatformId() == platformId && entry.EncodingId() == encodingId && entry.Format() == format) {
                return entry;
            }
        }
        return null;
    }

    private static CmapSubtable FindSubtable(CmapSubtable[] entries, int platformId, int format) {
        foreach (CmapSubtable entry in entries) {
            if (entry.PlatformId() == platformId && entry.Format() == format) {
                return entry;
            }
        }
        return null;
    }

    public CharacterMap CreateCharacterMap(CompactTable metrics, bool symbolic, System.Collections.Generic.Dictionary<char, int> usedGlyphs) {
        CharacterMap map = new CharacterMap(symbolic);
        // A non-empty usedGlyphs limits the map to those characters. A null or empty one falls
        // back to every entry in Source, which must then have been set by the constructor or
        // SetSource.
        if (usedGlyphs != null && usedGlyphs.Count != 0) {
            foreach (char ch in usedGlyphs.Keys) {
                int glyphIndex = usedGlyphs[ch];
                ShortPoint entry = metrics.GetEntry(glyphIndex);
                GlyphInfo glyph = new GlyphInfo(ch, glyphIndex, entry.X, entry.Y);
                map.Add(glyph);
                // A zero-width glyph is added normally and is also recorded through AddEmpty.
                if (glyph.Width() == 0) {
                    map.AddEmpty(glyph);
                }
            }
            return map;
        }
        for (int i = 0; i < Source.GetCount(); i++) {
            int charCode = Source.GetCharCode(i);
            int glyphIndex = (int)Source.GetGlyphIndex(i);
            ShortPoint entry = metrics.GetEntry(glyphIndex);
            GlyphInfo glyph = new GlyphInfo(charCode, glyphIndex, entry.X, entry.Y);
            map.Add(glyph);
            if (glyph.Width() == 0) {
                map.AddEmpty(glyph);
            }
        }
        return map;
    }

    public void SetSource(ActionVisitor source) {
        Source = source;
    }

    internal override void Write(BigEndianWriter writer) {
        // Every record is encoded up front so each subtable's length is known before the offsets
        // are written.
        Section2[] records = BuildRecords();
        System.Collections.ArrayList data = new System.Collections.ArrayList();
        for (int i = 0; i < records.Length; i++) {
            data.Add(records[i].Encode());
        }
        writer.WriteInt16(0);
        writer.WriteInt16(records.Length);
        // Subtables follow the 4-byte header and 8 bytes per record. With two records, the first
        // starts at 20 and the second at 20 plus the first one's length.
        int offset = 4 + 8 * records.Length;
        for (int i = 0; i < records.Length; i++) {
            // Position and Level fill the two ID slots that Read takes as the platform and
            // encoding IDs.
            writer.WriteInt16(records[i].Position());
            writer.WriteInt16(records[i].Level());
            writer.WriteUInt32((uint)offset);
            offset += ((byte[])data[i]).Length;
        }
        for (int i = 0; i < records.Length; i++) {
            writer.WriteBytes((byte[])data[i]);
        }
    }
}
