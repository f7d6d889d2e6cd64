/// <summary>
/// Parses and re-emits a font table made of nine fixed header fields, followed for some version
/// numbers by a mapping between glyph indices and glyph names. ReadData fills the header fields.
/// For versions 2 and 4 it also fills two hashtables, one mapping glyph index to name and one
/// mapping name back to glyph index. Every public property and both lookup methods call
/// EnsureLoaded before they read this state. A name comes either from the 258-entry StandardNames
/// array or from strings stored inside the table. When the table is marked modified, ToBytes writes
/// the header fields in the same order ReadData reads them; otherwise it hands off to the base
/// class.
/// </summary>
internal class NameTable3 : FontTable2 {
    public const string MethodPost = "post";
    public const string FormMethodPost = "post";
    /// <summary>
    /// Read as a fixed-point number and compared exactly against 1, 2, 2.5, 3 and 4 in ReadData,
    /// which uses it to choose whether and how glyph names follow the header.
    /// </summary>
    private float version;
    private float level;
    private short minValue;
    private short maxValue;
    private uint flags;
    private uint offset;
    private uint size;
    private uint length;
    private uint checksum;
    /// <summary>
    /// Maps a name string to a glyph index. When several glyphs share one name, each later glyph
    /// overwrites the entry, so the last glyph in loop order wins.
    /// </summary>
    private System.Collections.Hashtable nameToIndex;
    /// <summary>
    /// Keyed by the glyph index boxed as an object. Hashtable compares boxed ints by value, so a
    /// lookup with a freshly boxed int finds the stored entry.
    /// </summary>
    private System.Collections.Hashtable indexToName;
    /// <summary>
    /// Has 258 entries (indices 0 through 257), all filled in the static constructor. In version 2
    /// data, a name index up to 257 selects an entry here and any larger index selects a name
    /// stored in the table. The 257 boundary in ReadData depends on this length.
    /// </summary>
    internal static readonly string[] StandardNames;
    /// <summary>
    /// Builds a table in memory instead of from a stream. Version is set to 3, a version for which
    /// ReadData stores no names, and flags start at zero.
    /// </summary>
    public NameTable3(GraphicsState2 graphics) : base(graphics) {
        version = 3f;
        flags = 0u;
    }
    /// <summary>
    /// Builds a table that sits at tableOffset with tableLength bytes inside stream. Both
    /// hashtables start empty, so lookups on a table that yields no names fall back to
    /// StandardNames or the default string.
    /// </summary>
    public NameTable3(DocumentStream stream, uint tableTag, uint tableOffset, uint tableLength) : base(stream, tableTag, tableOffset, tableLength) {
        nameToIndex = new System.Collections.Hashtable();
        indexToName = new System.Collections.Hashtable();
    }
    /// <summary>
    /// Like every property below, this one calls EnsureLoaded before returning its field, so
    /// callers see the parsed header value and not a default.
    /// </summary>
    public float Version {
        get {
            EnsureLoaded();
            return version;
        }
    }
    public float Level {
        get {
            EnsureLoaded();
            return level;
        }
    }
    public short MinValue {
        get {
            EnsureLoaded();
            return minValue;
        }
    }
    public short MaxValue {
        get {
            EnsureLoaded();
            return maxValue;
        }
    }
    public uint Flags {
        get {
            EnsureLoaded();
            return flags;
        }
    }
    public uint Offset {
        get {
            EnsureLoaded();
            return offset;
        }
    }
    public uint Size {
        get {
            EnsureLoaded();
            return size;
        }
    }
    public uint Length {
        get {
            EnsureLoaded();
            return length;
        }
    }
    public uint Checksum {
        get {
            EnsureLoaded();
            return checksum;
        }
    }
    /// <summary>
    /// Resolves a glyph index to a name in three steps. A name stored from the table wins. Failing
    /// that, an index below StandardNames.Length returns the standard entry. Otherwise the string
    /// produced by b with key 6 is returned. Example: a version 1 table stores no names, so glyph 3
    /// yields StandardNames[3] and glyph 300 yields the default string.
    /// </summary>
    public string LookupName(int glyphIndex) {
        int stringKey = 6;
        EnsureLoaded();
        // The dictionary is checked before the bounds test, so a table-stored name for a low index
        // takes priority over the standard entry with the same index.
        if (!indexToName.ContainsKey((object)glyphIndex) && glyphIndex < StandardNames.Length) {
            return StandardNames[glyphIndex];
        }
        if (!indexToName.ContainsKey((object)glyphIndex)) {
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
        }
        return (string)indexToName[(object)glyphIndex];
    }
    /// <summary>
    /// Consults only names stored while reading (versions 2 and 4) and never StandardNames. An
    /// unknown name returns 0, which looks the same as a name that really maps to glyph 0.
    /// </summary>
    public int LookupIndex(string name) {
        EnsureLoaded();
        if (!nameToIndex.ContainsKey((object)name)) {
            return 0;
        }
        return (int)nameToIndex[(object)name];
    }
    internal override void ReadHeader(ByteReader reader) {
        base.ReadHeader(reader);
    }
    /// <summary>
    /// Runs the base read first, then seeks to the table's own offset, so the header is read from
    /// the start of this table wherever the base left the reader. The field order here must match
    /// the write order in ToBytes.
    /// </summary>
    protected override void ReadData(ByteReader reader) {
        int stringKey = 17;
        base.ReadData(reader);
        reader.Seek((long)GetTableOffset());
        // The nine fields are read back to back: two fixed values, two signed 16-bit values and
        // five unsigned 32-bit values.
        version = reader.ReadFixed();
        level = reader.ReadFixed();
        minValue = reader.ReadInt16();
        maxValue = reader.ReadInt16();
        flags = reader.ReadUInt32();
        offset = reader.ReadUInt32();
        size = reader.ReadUInt32();
        length = reader.ReadUInt32();
        checksum = reader.ReadUInt32();
        // Versions 1, 2.5 and 3 return with only the header loaded. A version matching none of the
        // tested values also ends with no names stored.
        if (version == 1d) {
            return;
        }
        if (version == 2d) {
            // The glyph count stored in the table drives this branch. A mismatch with the font's
            // own glyph count only produces a warning, and parsing goes on with the table's count.
            ushort glyphCount = reader.ReadUInt16();
            if (glyphCount != GetFont().LineWidth().GetGlyphCount()) {
                Diagnostics2.Warn(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
            ushort[] nameIndices = new ushort[(int)glyphCount];
            ushort maxIndex = 0;
            for (int i = 0; i < glyphCount; i++) {
                ushort nameIndex = reader.ReadUInt16();
                // Any index of 32768 or more is reported with its glyph position and then replaced
                // by 0, so that glyph resolves to StandardNames[0].
                if (nameIndex >= 32768) {
                    Diagnostics2.Warn(string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringKey), (object)i, (object)nameIndex));
                    nameIndex = 0;
                }
                nameIndices[i] = nameIndex;
                // The largest index seen decides how many table-stored names follow the index
                // array.
                if (nameIndex > maxIndex) {
                    maxIndex = nameIndex;
                }
            }
            // Example: a largest index of 260 gives 3 stored names, reached through indices 258,
            // 259 and 260. A largest index of 257 or less gives 0, and no strings are read.
            int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
            string[] customNames = new string[customCount];
            for (int i = 0; i < customCount; i++) {
                // Each stored name is a single length byte followed by that many bytes, so no name
                // can exceed 255 bytes. The names are read in order because they sit back to back.
                byte nameLength = reader.ReadByte();
                customNames[i] = reader.ReadString((int)nameLength, LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
            for (int glyph = 0; glyph < glyphCount; glyph++) {
                int nameIndex = nameIndices[glyph];
                if (nameIndex > 257 + customCount) {
                    continue;
                }
                // Indices above 257 count from 258 upward into customNames. Example: index 258
                // selects customNames[0] and index 260 selects customNames[2].
                if (nameIndex > 257) {
                    indexToName[(object)glyph] = (object)customNames[nameIndex - 257 - 1];
                } else {
                    indexToName[(object)glyph] = (object)StandardNames[nameIndex];
                }
                // The reverse entry is keyed by the name just stored for this glyph, so duplicate
                // names leave the highest glyph index in nameToIndex.
                nameToIndex[indexToName[(object)glyph]] = (object)glyph;
            }
            return;
        }
        if (version == 2.5) {
            return;
        }
        if (version == 3f) {
            return;
        }
        if (version == 4f) {
            // Version 4 loops over the font's glyph count, not a count stored in the table. It
            // reads one unsigned 16-bit value per glyph and formats it into the name through the
            // string from b.
            for (int glyph = 0; glyph < GetFont().LineWidth().GetGlyphCount(); glyph++) {
                indexToName[(object)glyph] = (object)string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringKey), (object)reader.ReadUInt16());
                nameToIndex[indexToName[(object)glyph]] = (object)glyph;
            }
        }
    }
    /// <summary>
    /// When the table is modified, the header fields are written to a memory stream in the same
    /// order ReadData reads them. GetBytes then produces the data, checksum and length. An
    /// unmodified table takes the base path.
    /// </summary>
    internal override void ToBytes(out byte[] data, out uint tableChecksum, out uint tableLength) {
        if (IsModified()) {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
                using (BinaryStreamWriter writer = new BinaryStreamWriter((System.IO.Stream)stream, true)) {
                    writer.Write(version);
                    writer.Write(level);
                    writer.Write(minValue);
                    writer.Write(maxValue);
                    writer.Write(flags);
                    writer.Write(offset);
                    writer.Write(size);
                    writer.Write(length);
                    writer.Write(checksum);
                    // Called inside both using blocks, so the writer and the memory stream are
                    // still open when GetBytes reads them.
                    GetBytes(writer, stream, out data, out tableChecksum, out tableLength);
                }
            }
            return;
        }
        base.ToBytes(out data, out tableChecksum, out tableLength);
    }
    /// <summary>
    /// Runs once, before the type is first used, so StandardNames is filled before any LookupName
    /// or ReadData call. Each of the 258 elements comes from the same call, b("", stringKey), with
    /// key 11, and the element count must stay at 258 for the version 2 index arithmetic to hold.
    /// </summary>
    static NameTable3() {
        int stringKey = 11;
        StandardNames = new string[]{
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey),
            LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)
        };
    }
}
