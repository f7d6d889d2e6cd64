/// <summary>
/// Reads and rewrites a font's post table: a fixed header of italic angle, underline metrics, pitch
/// flag and four memory values, plus, for version 2.0 and 4 data, a two-way map between glyph
/// indices and glyph names. ReadTable seeks to the table's offset, reads the header, then fills
/// glyphNameByIndex and glyphIndexByName according to the version; both branches consult the font
/// file's max profile for the glyph count. Every public accessor and lookup calls EnsureLoaded
/// before touching fields. GetGlyphName falls back to the 258-entry StandardGlyphNames table and
/// then to a fixed string. Serialize reuses the base output unless the table is modified, in which
/// case it writes only the header fields.
/// </summary>
internal class PostTable2 : FontTable2 {
    public const string PostTag = "post";

    public const string PostTagAlias = "post";

    private float version;

    private float italicAngle;

    private short underlinePosition;

    private short underlineThickness;

    private uint isFixedPitch;

    private uint minMemType42;

    private uint maxMemType42;

    private uint minMemType1;

    private uint maxMemType1;

    /// <summary>
    /// Name-to-index map built alongside glyphNameByIndex; when several glyphs share a name, the
    /// last one parsed wins.
    /// </summary>
    private System.Collections.Hashtable glyphIndexByName;

    /// <summary>
    /// Index-to-name map filled by ReadTable for version 2.0 and 4 data only; other versions leave
    /// it empty, so lookups fall through to the standard names.
    /// </summary>
    private System.Collections.Hashtable glyphNameByIndex;

    /// <summary>
    /// Holds 258 entries, indices 0 to 257, filled by the static constructor; version 2.0 name
    /// indices up to 257 refer here, and larger ones refer to the names stored in the table itself.
    /// </summary>
    internal static readonly string[] StandardGlyphNames;

    /// <summary>
    /// Builds a table from scratch with version 3 and a zero pitch flag, without reading any
    /// stream; the other header fields keep their default of zero.
    /// </summary>
    public PostTable2(FontFile fontFile)
        : base(fontFile) {
        version = 3f;
        isFixedPitch = 0u;
    }

    /// <summary>
    /// Used for a table found in an existing file; the two lookup maps start empty and are filled
    /// when ReadTable runs.
    /// </summary>
    public PostTable2(TableRecord record, uint checkSum, uint offset, uint length)
        : base(record, checkSum, offset, length) {
        glyphIndexByName = new System.Collections.Hashtable();
        glyphNameByIndex = new System.Collections.Hashtable();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Version() {
        EnsureLoaded();
        return version;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ItalicAngle() {
        EnsureLoaded();
        return italicAngle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short UnderlinePosition() {
        EnsureLoaded();
        return underlinePosition;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short UnderlineThickness() {
        EnsureLoaded();
        return underlineThickness;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint IsFixedPitch() {
        EnsureLoaded();
        return isFixedPitch;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint MinMemType42() {
        EnsureLoaded();
        return minMemType42;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint MaxMemType42() {
        EnsureLoaded();
        return maxMemType42;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint MinMemType1() {
        EnsureLoaded();
        return minMemType1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint MaxMemType1() {
        EnsureLoaded();
        return maxMemType1;
    }

    /// <summary>
    /// Resolves a name in three steps: a name parsed from the table, then the standard name at the
    /// same position, then a fixed fallback string. For example, index 5 in a version 3 table has
    /// no parsed entry and yields StandardGlyphNames[5], while index 300 yields the fallback.
    /// </summary>
    public string GetGlyphName(int glyphIndex) {
        EnsureLoaded();
        if (glyphNameByIndex.ContainsKey((object)glyphIndex)) {
            return (string)glyphNameByIndex[(object)glyphIndex];
        }
        // A negative index also passes this length check, and the array access then throws
        // IndexOutOfRangeException.
        if (glyphIndex < StandardGlyphNames.Length) {
            return StandardGlyphNames[glyphIndex];
        }
        return LanvoDex.Actions.PdfNamedAction.b("", 3);
    }

    /// <summary>
    /// Returns 0 for an unknown name, which callers cannot tell apart from a real match on glyph 0.
    /// A null name makes Hashtable.ContainsKey throw ArgumentNullException.
    /// </summary>
    public int GetGlyphIndex(string glyphName) {
        EnsureLoaded();
        if (glyphIndexByName.ContainsKey((object)glyphName)) {
            return (int)glyphIndexByName[(object)glyphName];
        }
        return 0;
    }

    internal override void Parse(FontDataReader reader) {
        base.Parse(reader);
    }

    /// <summary>
    /// Reads from the table's own offset regardless of where the reader stood, then branches on the
    /// version value it has just read. Any other version keeps the header fields and leaves both
    /// maps empty.
    /// </summary>
    protected override void ReadTable(FontDataReader reader) {
        base.ReadTable(reader);
        // The seek must follow base.ReadTable, because the header fields are read positionally
        // from here in the order they appear in the table.
        reader.Seek((long)GetOffset());
        version = reader.ReadFixed();
        italicAngle = reader.ReadFixed();
        underlinePosition = reader.ReadInt16();
        underlineThickness = reader.ReadInt16();
        isFixedPitch = reader.ReadUInt32();
        minMemType42 = reader.ReadUInt32();
        maxMemType42 = reader.ReadUInt32();
        minMemType1 = reader.ReadUInt32();
        maxMemType1 = reader.ReadUInt32();
        // The version arrives as a Fixed value, so the comparison matches only exactly 2.0; other
        // encodings such as 2.5 fall through to the version 4 test.
        if (version == 2.0) {
            ushort glyphCount = reader.ReadUInt16();
            // A glyph count that differs from the max profile is only reported. Parsing continues
            // with the count stored in this table, so the maps may cover fewer or more glyphs than
            // the font has.
            if (glyphCount != GetFontFile().GetMaxProfile().GetNumGlyphs()) {
                NoOpHelper.DoNothing(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
            ushort[] nameIndices = new ushort[(int)glyphCount];
            ushort maxIndex = 0;
            for (int i = 0; i < glyphCount; i++) {
                ushort nameIndex = reader.ReadUInt16();
                // Indices of 32768 or more are reported and replaced with 0. This keeps them from
                // inflating maxIndex and so the number of custom name strings read below.
                if (nameIndex >= 32768) {
                    NoOpHelper.DoNothing(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)i, (object)nameIndex));
                    nameIndex = 0;
                }
                nameIndices[i] = nameIndex;
                if (nameIndex > maxIndex) {
                    maxIndex = nameIndex;
                }
            }
            // The custom name strings hold exactly the indices above 257, so their count comes
            // from the largest index seen. For example, maxIndex 260 gives customCount 3, and
            // three length-prefixed strings are read; a maxIndex of 257 or less reads none.
            int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
            string[] customNames = new string[customCount];
            for (int i = 0; i < customCount; i++) {
                // Each custom name is one length byte followed by that many bytes. The names are
                // read in file order whether or not any glyph refers to them, which keeps the
                // reader positioned correctly.
                byte length = reader.ReadByte();
                customNames[i] = reader.ReadString((int)length, LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
            for (int i = 0; i < glyphCount; i++) {
                int nameIndex = nameIndices[i];
                // Guards the customNames lookup below; since customCount is derived from the
                // largest index, any index that passed the 32768 check stays within this bound.
                if (nameIndex > 257 + customCount) {
                    continue;
                }
                if (nameIndex > 257) {
                    // Custom names start at index 258, so 258 maps to customNames[0] and 260 maps
                    // to customNames[2]; the minus 257 minus 1 performs that shift.
                    glyphNameByIndex[(object)i] = (object)customNames[nameIndex - 257 - 1];
                } else {
                    glyphNameByIndex[(object)i] = (object)StandardGlyphNames[nameIndex];
                }
                // The reverse entry is written after the forward one for the same glyph, so a
                // duplicated name ends up pointing at the highest index that uses it.
                glyphIndexByName[glyphNameByIndex[(object)i]] = (object)i;
            }
        } else if (version == 4f) {
            // Version 4 stores one 16-bit value per glyph with no count of its own. The loop bound
            // comes from the max profile, which must therefore be available when this table is
            // read.
            for (int i = 0; i < GetFontFile().GetMaxProfile().GetNumGlyphs(); i++) {
                // Each value is formatted into a name string, so different glyphs with equal
                // values receive the same name, and the later glyph wins in glyphIndexByName.
                glyphNameByIndex[(object)i] = (object)string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)reader.ReadUInt16());
                glyphIndexByName[glyphNameByIndex[(object)i]] = (object)i;
            }
        }
    }

    /// <summary>
    /// An unmodified table is passed through the base serializer unchanged. A modified one is
    /// rebuilt from the header fields alone; no glyph-name data follows them.
    /// </summary>
    internal override void Serialize(out byte[] data, out uint checkSum, out uint length) {
        if (!IsModified()) {
            base.Serialize(out data, out checkSum, out length);
            return;
        }
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            // The writer is created over the memory stream that WriteTable later turns into the
            // output bytes, checksum and length; the header fields must be written in the same
            // order ReadTable reads them.
            DataWriter writer = new DataWriter(memoryStream, true);
            writer.Write(version);
            writer.Write(italicAngle);
            writer.Write(underlinePosition);
            writer.Write(underlineThickness);
            writer.Write(isFixedPitch);
            writer.Write(minMemType42);
            writer.Write(maxMemType42);
            writer.Write(minMemType1);
            writer.Write(maxMemType1);
            WriteTable(writer, memoryStream, out data, out checkSum, out length);
        } finally {
            if (memoryStream != null) {
                ((System.IDisposable)memoryStream).Dispose();
            }
        }
    }

    /// <summary>
    /// Fills the 258 standard names once for all instances. The array size must stay in step with
    /// the 257 threshold used by ReadTable and the length check in GetGlyphName.
    /// </summary>
    static PostTable2() {
        StandardGlyphNames = new string[258] {
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
            LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11)
        };
    }
}
