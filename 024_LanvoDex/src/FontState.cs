/// <summary>
/// Reads, holds and writes a font table of nine header values (two floats, two shorts, five uints)
/// plus two hashtables that map glyph indices to names and names back to indices. ReadState fills
/// the header fields in the same order ToBytes writes them. For version 2.0 it builds the name maps
/// from a per-glyph index array, where indices up to 257 select from StandardNames and higher ones
/// select length-prefixed strings read after the array. For version 4.0 each glyph gets the decimal
/// text of a ushort as its name. The getters and lookups all call isu() before reading any field.
/// </summary>
internal class FontState : FontTableBase {
    #region Constructors
    /// <summary>
    /// Sets version to 3 and isFixedPitch to 0 but creates neither name map.
    /// </summary>
    public FontState(DocumentContext2 context) : base(context) {
        version = 3f;
        isFixedPitch = 0;
    }

    /// <summary>
    /// Creates the two maps that ReadState fills and the lookups read.
    /// </summary>
    public FontState(FontTableSource source, uint checksum, uint offset, uint length) : base(source, checksum, offset, length) {
        nameToIndex = new System.Collections.Hashtable();
        indexToName = new System.Collections.Hashtable();
    }
    #endregion

    #region Serialization
    internal override void ToBytes(out byte[] data, out uint checksum, out uint length) {
        // When isq() is false, the base class produces the bytes instead. Only the nine header
        // fields are written here, never the glyph names.
        if (isq()) {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // The finally block disposes the stream even if isr throws.
            try {
                BinaryStateWriter writer = new BinaryStateWriter(stream, true);
                writer.ljp(version);
                writer.ljp(italicAngle);
                writer.ljr(underlinePosition);
                writer.ljr(underlineThickness);
                writer.ljp(isFixedPitch);
                writer.ljp(minMemType42);
                writer.ljp(maxMemType42);
                writer.ljp(minMemType1);
                writer.ljp(maxMemType1);
                isr(writer, stream, out data, out checksum, out length);
            }
            finally {
                if (stream != null) {
                    stream.Dispose();
                }
            }
            return;
        } else {
            base.isr(out data, out checksum, out length);
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each getter returns one stored field as it is. This one returns version.
    /// </summary>
    public float GetScale() {
        isu();
        return version;
    }

    public float GetBias() {
        isu();
        return italicAngle;
    }

    public short GetFlags() {
        isu();
        return underlinePosition;
    }

    public short GetOptions() {
        isu();
        return underlineThickness;
    }

    public uint GetStart() {
        isu();
        return isFixedPitch;
    }

    public uint GetLength() {
        isu();
        return minMemType42;
    }

    public uint GetTotal() {
        isu();
        return maxMemType42;
    }

    public uint GetLimit() {
        isu();
        return minMemType1;
    }

    public uint GetExtent() {
        isu();
        return maxMemType1;
    }

    public string LookupName(int glyphIndex) {
        isu();
        // Checks the map read from the table first. An index with no entry there falls back to
        // StandardNames. For example, glyph 5 with no entry returns StandardNames[5], and any
        // index of 258 or more returns an empty string.
        if (indexToName.ContainsKey(glyphIndex)) {
            return ((string)indexToName[ glyphIndex ]);
        }
        if (glyphIndex < StandardNames.Length) {
            return StandardNames[ glyphIndex ];
        }
        return "";
    }

    public int LookupIndex(string name) {
        isu();
        // Returns 0 for an unknown name, so a miss looks the same as glyph 0.
        if (nameToIndex.ContainsKey(name)) {
            return (int)nameToIndex[ name ];
        }
        return 0;
    }
    #endregion

    internal override void ReadHeader(BinaryStateReader reader) {
        base.isr(reader);
    }

    protected override void ReadState(BinaryStateReader reader) {
        base.__n8b940be7fb78aaa6b6567dd7(reader);
        // Header fields are read in the order ToBytes writes them.
        reader.ite(iss());
        version = reader.iti();
        italicAngle = reader.iti();
        underlinePosition = reader.itm();
        underlineThickness = reader.itm();
        isFixedPitch = reader.itr();
        minMemType42 = reader.itr();
        maxMemType42 = reader.itr();
        minMemType1 = reader.itr();
        maxMemType1 = reader.itr();
        if (version == 2.0F) {
            ushort glyphCount = reader.itq();
            // A count that differs from isn().aovx().ajlo() is only logged; parsing continues with
            // the count read from the table.
            if (glyphCount != isn().aovx().ajlo()) {
                DiagnosticLog.lkq("");
            }
            ushort[] glyphNameIndices = new ushort[glyphCount];
            ushort maxIndex = 0;
            int glyph = 0;
            while (glyph < glyphCount) {
                ushort nameIndex = reader.itq();
                // Any name index of 32768 or more is logged and replaced by 0, so it maps through
                // StandardNames[0].
                if (nameIndex >= 32768) {
                    DiagnosticLog.lkq(string.Format("{0}:{1}", glyph, nameIndex));
                    nameIndex = 0;
                }
                glyphNameIndices[ glyph ] = nameIndex;
                if (nameIndex > maxIndex) {
                    maxIndex = nameIndex;
                }
                glyph++;
            }
            int customCount;
            // The number of custom strings is the highest index minus 257. For example, a highest
            // index of 260 reads three strings, and every index up to 257 reads none.
            if (maxIndex > 257) {
                customCount = maxIndex - 257;
            } else {
                customCount = 0;
            }
            string[] customNames = new string[customCount];
            int position = 0;
            while (position < customCount) {
                // Each custom string is read as a length from itf() followed by that many
                // characters.
                int nameLength = reader.itf();
                customNames[ position ] = reader.ite(nameLength, "");
                position++;
            }
            int index = 0;
            while (index < glyphCount) {
                ushort nameIndex = glyphNameIndices[ index ];
                if (nameIndex <= 257 + customCount) {
                    if (nameIndex > 257) {
                        // Index 258 maps to customNames[0]. For example, 260 maps to
                        // customNames[2].
                        indexToName[ index ] = customNames[ nameIndex - 257 - 1 ];
                    } else {
                        indexToName[ index ] = StandardNames[ nameIndex ];
                    }
                    // If two glyphs share a name, the later glyph overwrites the earlier one in
                    // nameToIndex.
                    nameToIndex[ indexToName[ index ] ] = index;
                }
                index++;
            }
        } else if (version == 4.0F) {
            int glyph = 0;
            // Version 4.0 reads one ushort per glyph, using the glyph count from
            // isn().aovx().ajlo(), and the decimal text of that ushort becomes the glyph's name.
            // For any other version both maps stay empty and lookups use only StandardNames.
            while (glyph < isn().aovx().ajlo()) {
                indexToName[ glyph ] = string.Format("{0}", reader.itq());
                nameToIndex[ indexToName[ glyph ] ] = glyph;
                glyph++;
            }
        }
    }

    #region Member Variables
    /// <summary>
    /// "post"
    /// </summary>
    public const string PostVerb = "post";
    /// <summary>
    /// "post"
    /// </summary>
    public const string PostMethod = "post";
    float version;
    float italicAngle;
    short underlinePosition;
    short underlineThickness;
    uint isFixedPitch;
    uint minMemType42;
    uint maxMemType42;
    uint minMemType1;
    uint maxMemType1;
    /// <summary>
    /// Maps string names to int glyph indices. It is filled by ReadState.
    /// </summary>
    System.Collections.Hashtable nameToIndex;
    /// <summary>
    /// Maps int glyph indices to string names. It is filled by ReadState.
    /// </summary>
    System.Collections.Hashtable indexToName;
    /// <summary>
    /// Holds 258 entries, covering every name index from 0 through 257 that ReadState resolves
    /// without custom strings.
    /// </summary>
    internal static readonly string[] StandardNames = new string[] {
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                                          "", "", ""
                                         }
                                         ;
    #endregion
}
