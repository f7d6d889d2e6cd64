/*
 * Parses a TrueType or OpenType font from a binary reader and produces a reduced font program that
 * keeps only the glyphs a caller needs. The constructors read the table directory, the naming
 * records and the header, and Open then reads the glyph count, metrics, widths, character maps and
 * post data into dictionaries and a TextStyle. FindGlyph and its helpers resolve characters
 * against those dictionaries, and EncodeText, BuildGlyphRemap and the width queries build on them.
 * CompileSubset collects the needed glyph indices, adds composite components, rebuilds the glyph
 * data and its offset table, and writes a new directory followed by the tables. All reading goes
 * through one shared stream, and each reader method seeks to its own position first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;

/// <summary>
/// Reads the tables of a TrueType font and builds font subsets.
/// </summary>
internal class TrueTypeFont
{
    internal const int DefaultCapacity = 1000;
    /// <summary>
    /// Accepted values for the first 32-bit word of the font. CheckPreamble rejects any other
    /// value, and GetFontProgram always writes TrueTypeVersion into the subset header.
    /// </summary>
    private const int TrueTypeVersion = 65536;
    private const int OpenTypeVersion = 1330926671;
    /// <summary>
    /// Size in bytes of one table directory record: tag, checksum, offset and length, four bytes
    /// each.
    /// </summary>
    private const int TableEntrySize = 16;
    /// <summary>
    /// The exact number of codes in the 3584–3711 range that, with no code outside the common
    /// ranges, makes ReadMicrosoftCmap set isSymbolFont.
    /// </summary>
    private const int ThaiCharacterCount = 87;

    internal static readonly Encoding NameEncoding;
    /// <summary>
    /// Tags of the tables that a subset can carry. GetFontProgram writes their directory records in
    /// this order and WriteTables writes their data in the same order.
    /// </summary>
    private static readonly string[] TableNames;
    /// <summary>
    /// Indexed by table count. GetFontProgram uses the value as the exponent n in the 2^n × 16
    /// search range and in the range shift, so a count must stay within the array's 21 entries.
    /// </summary>
    private static readonly short[] EntrySelectors;

    /// <summary>
    /// Wraps the caller's reader. Every table reader seeks explicitly, so no method relies on where
    /// the previous one left the stream.
    /// </summary>
    private FontStreamReader reader;
    private Dictionary<string, TableDirectoryEntry> tableDirectory;
    /// <summary>
    /// Metrics collected from the tables. IsHidden is true when a symbol cmap record exists, and it
    /// decides which dictionaries FindGlyph and FindGlyphByIndex search.
    /// </summary>
    private TextStyle metrics;
    private ActionTable postTable;
    /// <summary>
    /// Advance widths in thousandths of an em, one per horizontal metric record. GetLocaOffset
    /// repeats the last entry for higher glyph indices.
    /// </summary>
    private int[] widths;
    /// <summary>
    /// Keyed by character code. Filled from byte and trimmed subtables and from segment subtables
    /// that are not Unicode.
    /// </summary>
    private Dictionary<int, GlyphEntry> glyphsByCode;
    /// <summary>
    /// Keyed by character code despite its name. Filled only from Unicode-encoded segment
    /// subtables.
    /// </summary>
    private Dictionary<int, GlyphEntry> glyphsByIndex;
    /// <summary>
    /// Character to glyph index, filled by ParseCharPairs. FindGlyph uses it when a character is
    /// missing from glyphsByIndex.
    /// </summary>
    private Dictionary<char, int> charMappings;
    /// <summary>
    /// Substitutions applied to characters before BuildGlyphRemap looks them up. Cleared at the end
    /// of each BuildGlyphRemap call.
    /// </summary>
    private Dictionary<char, int> unicodeMap;
    /// <summary>
    /// Keyed by glyph index. AddGlyph fills it from symbol and Macintosh subtables.
    /// </summary>
    private Dictionary<int, GlyphEntry> macGlyphs;
    /// <summary>
    /// Keyed by glyph index. AddGlyph fills it from Unicode subtables.
    /// </summary>
    private Dictionary<int, GlyphEntry> symbolGlyphs;
    /// <summary>
    /// True when the header's IndexToLocFormat is 0, meaning offsets are stored as 16-bit halves.
    /// Set by ReadMetrics and used both to read and to write the offset table.
    /// </summary>
    private bool isShortLoca;
    /// <summary>
    /// Stream position just after the directory records, the base that NormalizeTableOffsets
    /// measures against.
    /// </summary>
    private long tablesStart;
    /// <summary>
    /// Largest code seen in byte or trimmed subtables. FindGlyph reduces symbol-mode codes modulo
    /// maxCharCode + 1.
    /// </summary>
    private int maxCharCode;
    private int glyphCount;
    /// <summary>
    /// Set by ReadMicrosoftCmap for fonts whose mapped codes are the Thai set alone. It turns on
    /// post name reading and the mark substitution in EncodeText and BuildGlyphRemap.
    /// </summary>
    private bool isSymbolFont;
    /// <summary>
    /// Created in InitializeMetrics. In symbol mode, FindGlyph runs them in list order over codes
    /// above 255.
    /// </summary>
    private List<MappedItemCollector> collectors;
    /// <summary>
    /// Optional system font. When present, ReadTableDirectory compares tables against its GDI data
    /// to correct offsets.
    /// </summary>
    private Font font;

    static TrueTypeFont()
    {
        // GetCharWidths uses NameEncoding to turn each single byte value into a character.
        NameEncoding = Encoding.GetEncoding(PdfNamedAction.b("", 16));
        TableNames = new string[9];
        TableNames[0] = PdfNamedAction.b("", 16);
        TableNames[1] = PdfNamedAction.b("", 16);
        TableNames[2] = PdfNamedAction.b("", 16);
        TableNames[3] = PdfNamedAction.b("", 16);
        TableNames[4] = PdfNamedAction.b("", 16);
        TableNames[5] = PdfNamedAction.b("", 16);
        TableNames[6] = PdfNamedAction.b("", 16);
        TableNames[7] = PdfNamedAction.b("", 16);
        TableNames[8] = PdfNamedAction.b("", 16);
        EntrySelectors = new short[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
    }

    /// <summary>
    /// Creates a new instance from the font data of the reader.
    /// </summary>
    public TrueTypeFont(BinaryReader reader)
    {
        // Null is rejected before wrapping, so Initialize never runs without a stream.
        if (reader == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        this.reader = new FontStreamReader(reader);
        // Initialize must run last because it reads through the wrapper just created.
        Initialize();
    }

    /// <summary>
    /// Creates a new instance from the font data of the reader and the matching system font.
    /// </summary>
    public TrueTypeFont(BinaryReader reader, Font font)
    {
        if (reader == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        this.reader = new FontStreamReader(reader);
        // The font is stored before Initialize because ReadTableDirectory uses it to find and
        // cache table offset shifts.
        this.font = font;
        Initialize();
    }

    public int GlyphCount
    {
        get { return glyphCount; }
    }

    public bool IsSymbolFont
    {
        get { return isSymbolFont; }
    }

    /// <summary>
    /// This property and the dictionary properties below create their collection on first access,
    /// so they never return null. The fields themselves stay null until then, and code that tests
    /// the fields directly, such as FindGlyph and ContainsTable, treats null as empty.
    /// </summary>
    private List<MappedItemCollector> Collectors
    {
        get
        {
            if (collectors == null)
                collectors = new List<MappedItemCollector>();
            return collectors;
        }
    }

    /// <summary>
    /// Swapping the underlying reader keeps all parsed tables, and the directory offsets then apply
    /// to the new stream.
    /// </summary>
    public BinaryReader DataReader
    {
        get { return reader.GetReader(); }
        set { reader.SetReader(value); }
    }

    public FontStreamReader TableReader
    {
        get { return reader; }
    }

    public TextStyle FontMetrics
    {
        get { return metrics; }
    }

    /// <summary>
    /// Returns the data read by ReadPostTable, which is only set once Open has run.
    /// </summary>
    public ActionTable HeadTable
    {
        get { return postTable; }
    }

    private Dictionary<string, TableDirectoryEntry> TableDirectory
    {
        get
        {
            if (tableDirectory == null)
                tableDirectory = new Dictionary<string, TableDirectoryEntry>();
            return tableDirectory;
        }
    }

    internal Dictionary<int, GlyphEntry> GlyphsByCode
    {
        get
        {
            if (glyphsByCode == null)
                glyphsByCode = new Dictionary<int, GlyphEntry>();
            return glyphsByCode;
        }
    }

    internal Dictionary<int, GlyphEntry> GlyphsByIndex
    {
        get
        {
            if (glyphsByIndex == null)
                glyphsByIndex = new Dictionary<int, GlyphEntry>();
            return glyphsByIndex;
        }
    }

    internal Dictionary<int, GlyphEntry> MacGlyphs
    {
        get
        {
            if (macGlyphs == null)
                macGlyphs = new Dictionary<int, GlyphEntry>();
            return macGlyphs;
        }
    }

    internal Dictionary<int, GlyphEntry> SymbolGlyphs
    {
        get
        {
            if (symbolGlyphs == null)
                symbolGlyphs = new Dictionary<int, GlyphEntry>();
            return symbolGlyphs;
        }
    }

    internal Font Font
    {
        get { return font; }
    }

    /// <summary>
    /// Frees the reader and the cached tables.
    /// </summary>
    public void ClearCaches()
    {
        // Once the reader is closed and set to null, every later table read fails, so call this
        // only after subsetting is done. Metrics, postTable, charMappings and unicodeMap are left
        // in place.
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        if (tableDirectory != null)
        {
            tableDirectory.Clear();
            tableDirectory = null;
        }
        if (glyphsByCode != null)
        {
            glyphsByCode.Clear();
            glyphsByCode = null;
        }
        if (glyphsByIndex != null)
        {
            glyphsByIndex.Clear();
            glyphsByIndex = null;
        }
        if (macGlyphs != null)
        {
            macGlyphs.Clear();
            macGlyphs = null;
        }
        if (symbolGlyphs != null)
        {
            symbolGlyphs.Clear();
            symbolGlyphs = null;
        }
        if (collectors != null)
        {
            collectors.Clear();
            collectors = null;
        }
        widths = null;
    }

    /// <summary>
    /// Tells whether the font contains the table.
    /// </summary>
    internal bool ContainsTable(string name)
    {
        // Before the directory is read, or after ClearCaches, the answer is false rather than an
        // exception.
        if (tableDirectory != null)
            return tableDirectory.ContainsKey(name);
        return false;
    }

    internal void AddCharMapping(char ch, int index)
    {
        if (charMappings == null)
            charMappings = new Dictionary<char, int>();
        // A repeated character overwrites its earlier index.
        charMappings[ch] = index;
    }

    internal void ParseCharPairs(string chars, string pairs)
    {
        // Example: chars "ab" with pairs "12,5;7" gives a→12 and b→7. Only the part before the
        // first comma is used.
        string[] entries = pairs.Split(new char[] { ';' });
        // If the counts differ, the whole input is dropped without notice.
        if (entries.Length != chars.Length)
            return;
        for (int i = 0; i < chars.Length; i++)
        {
            int index = 0;
            // A part that does not parse leaves index at 0, because TryParse sets its out value to
            // zero on failure.
            int.TryParse(entries[i].Split(new char[] { ',' })[0], out index);
            AddCharMapping(chars[i], index);
        }
    }

    internal void LoadUnicodeMap(string chars, string unicodes)
    {
        // Pairs chars[i] with unicodes[i] by position. Unequal lengths add nothing.
        char[] values = unicodes.ToCharArray();
        if (values.Length != chars.Length)
            return;
        for (int i = 0; i < chars.Length; i++)
        {
            int value = values[i];
            if (unicodeMap == null)
                unicodeMap = new Dictionary<char, int>();
            unicodeMap[chars[i]] = value;
        }
    }

    /// <summary>
    /// Returns the glyph of the character.
    /// </summary>
    public GlyphEntry FindGlyph(char ch)
    {
        // Nullable so that a failed lookup can be told apart from a found glyph and replaced by
        // the space glyph at the end.
        GlyphEntry? glyph = null;
        int code = ch;
        // Without a symbol cmap, the Unicode dictionary is searched by code first, then the
        // ParseCharPairs mapping by glyph index.
        if (!metrics.IsHidden && glyphsByIndex != null)
        {
            if (glyphsByIndex.ContainsKey(code))
                glyph = glyphsByIndex[code];
            else if (charMappings != null && charMappings.ContainsKey(ch))
                glyph = FindGlyphByIndex(charMappings[ch]);
        }
        else if (metrics.IsHidden && glyphsByCode != null)
        {
            // In symbol mode, codes above 255 are offered to each collector. If the list grows,
            // its last code is the one looked up.
            if (ch > 255 && Collectors.Count > 0)
            {
                ArrayList codes = new ArrayList();
                codes.Add((int)ch);
                foreach (ItemCollector collector in Collectors)
                    collector.Collect(codes);
                if (codes.Count > 1)
                    code = (int)codes[codes.Count - 1];
            }
            // Example: with maxCharCode 255, code 321 becomes 321 % 256 = 65. When no byte or
            // trimmed subtable was read, maxCharCode is 0 and every code becomes 0.
            code %= maxCharCode + 1;
            if (glyphsByCode.ContainsKey(code))
                glyph = glyphsByCode[code];
            // Under PDF/A-1b conformance, a missing glyph becomes the default entry instead of
            // falling back to space.
            if (glyph == null && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                glyph = default(GlyphEntry);
        }
        // Giving a missing space the default entry ends the recursion through GetSpaceGlyph.
        // FindGlyph(' ') never calls GetSpaceGlyph, so the fallback nests at most once.
        if (ch == ' ' && glyph == null)
            glyph = default(GlyphEntry);
        return glyph ?? GetSpaceGlyph();
    }

    /// <summary>
    /// Returns the glyph with the glyph index.
    /// </summary>
    public GlyphEntry FindGlyphByIndex(int index)
    {
        GlyphEntry? glyph = null;
        // Looks up by glyph index. Without a symbol cmap it uses the Unicode-derived entries; with
        // one it uses the symbol and Macintosh entries.
        if (!metrics.IsHidden && symbolGlyphs != null)
        {
            if (symbolGlyphs.ContainsKey(index))
                glyph = symbolGlyphs[index];
        }
        else if (metrics.IsHidden && macGlyphs != null)
        {
            if (macGlyphs.ContainsKey(index))
                glyph = macGlyphs[index];
        }
        return glyph ?? GetSpaceGlyph();
    }

    /// <summary>
    /// Returns the character code recorded for a glyph index. It searches only the Unicode-derived
    /// entries and only when there is no symbol cmap; anything else yields the space glyph's code.
    /// </summary>
    internal int MapCodeToIndex(int index)
    {
        GlyphEntry? glyph = null;
        if (!metrics.IsHidden && symbolGlyphs != null && symbolGlyphs.ContainsKey(index))
            glyph = symbolGlyphs[index];
        return (glyph ?? GetSpaceGlyph()).CharCode;
    }

    /// <summary>
    /// Must run before FindGlyph, EncodeText or CompileSubset, since the character maps, widths,
    /// metrics and offset format are only read here.
    /// </summary>
    public void Open()
    {
        ReadMetrics();
    }

    /// <summary>
    /// Builds a font program holding only the glyphs of the characters.
    /// </summary>
    public byte[] CompileSubset(Dictionary<char, char> chars)
    {
        // The order matters. The remap supplies the glyph index set, composite components are
        // added to it, the new glyph data yields the offsets, and those offsets produce the new
        // offset table.
        Dictionary<int, int> glyphs = BuildGlyphRemap(chars);
        // isShortLoca comes from ReadMetrics, so Open must have run.
        GlyphOffsetTable locaTable = ReadLocaTable(isShortLoca);
        AddCompositeGlyphs(glyphs, locaTable);
        int[] newOffsets = null;
        byte[] glyphData = null;
        byte[] locaData = null;
        uint glyphTableSize = GenerateGlyphTable(glyphs, locaTable, out newOffsets, out glyphData);
        int locaSize = GenerateLocaTable(newOffsets, isShortLoca, out locaData);
        byte[] fontProgram = GetFontProgram(locaData, glyphData, glyphTableSize, (uint)locaSize);
        return fontProgram;
    }

    /// <summary>
    /// Replaces the characters of the text by their glyph indices.
    /// </summary>
    public string EncodeText(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        // Sized for the worst case. Characters whose glyph is empty are skipped, so the result can
        // be shorter than the text.
        char[] result = new char[text.Length];
        int count = 0;
        char previous = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            GlyphEntry glyph = FindGlyph(ch);
            int index = glyph.Index;
            // previous advances only in this branch, so the mark test looks back at the last
            // character seen here.
            if (isSymbolFont)
            {
                // A mark that follows one of the listed vowels is replaced by the glyph the post
                // data links to its name, provided that record is valid.
                bool isMark = IsThaiMark(ch, previous);
                previous = ch;
                if (isMark)
                {
                    string name = postTable.GetName(index);
                    PostGlyphRecord record = postTable.GetEntry(name);
                    if (record.IsValid())
                        index = record.Index;
                }
            }
            if (!glyph.IsEmpty())
                result[count++] = (char)index;
        }
        return new string(result, 0, count);
    }

    /// <summary>
    /// Returns the width of the glyph of the character.
    /// </summary>
    public int GetGlyphIndex(char ch)
    {
        // Returns a width in thousandths of an em, not an index. A missing glyph falls back to
        // space, then to 0.
        GlyphEntry glyph = FindGlyph(ch);
        glyph = !glyph.IsEmpty() ? glyph : GetSpaceGlyph();
        return glyph.IsEmpty() ? 0 : glyph.Width;
    }

    internal bool HasGlyph(char ch)
    {
        GlyphEntry glyph = FindGlyph(ch);
        glyph = !glyph.IsEmpty() ? glyph : GetSpaceGlyph();
        // A missing character resolves to the space glyph, whose code differs. The result is
        // therefore true only for a character that maps to a glyph carrying its own code.
        if (glyph.CharCode != ch)
            return false;
        return !glyph.IsEmpty();
    }

    /// <summary>
    /// Builds glyph index → character for every requested character. CompileSubset uses only the
    /// keys, as the set of glyphs to keep.
    /// </summary>
    internal Dictionary<int, int> BuildGlyphRemap(Dictionary<char, char> chars)
    {
        if (chars == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (KeyValuePair<char, char> pair in chars)
        {
            char ch = pair.Key;
            // The unicodeMap substitution happens before the lookup, so the substituted character
            // is the one mapped.
            if (unicodeMap != null && unicodeMap.ContainsKey(ch))
                ch = (char)unicodeMap[ch];
            GlyphEntry glyph = FindGlyph(ch);
            int index = glyph.Index;
            // For Thai-only fonts, the glyph the post data links to the base glyph's name is also
            // kept. This makes the indices EncodeText substitutes present in the subset.
            if (isSymbolFont)
            {
                string name = postTable.GetName(index);
                PostGlyphRecord record = postTable.GetEntry(name);
                if (record.IsValid())
                {
                    int markIndex = record.Index;
                    result[markIndex] = ch;
                }
            }
            if (!glyph.IsEmpty())
                result[index] = ch;
        }
        // Clearing makes the substitutions one-shot, so LoadUnicodeMap must be called again before
        // the next remap.
        if (unicodeMap != null)
            unicodeMap.Clear();
        return result;
    }

    /// <summary>
    /// Example: 0x0E48 after 0x0E35 returns true, and after 0x0E01 it returns false. Anything
    /// outside 0x0E47–0x0E4E is never a mark.
    /// </summary>
    internal bool IsThaiMark(char ch, char previous)
    {
        if (ch < 0x0E47 || ch > 0x0E4E)
            return false;
        if (previous >= 0x0E34 && previous <= 0x0E37)
            return true;
        return previous == 0x0E31;
    }

    /// <summary>
    /// The directory must be read first because the name and header readers find their tables
    /// through it. The metrics set here are replaced when Open resets them.
    /// </summary>
    private void Initialize()
    {
        ReadTableDirectory();
        NameTableHeader nameTable = ReadNameTable();
        FontHeader header = ReadHeadTable();
        ApplyNames(nameTable);
        metrics.Flags = header.MacStyle;
    }

    private void ReadTableDirectory()
    {
        // Reads from byte 0: the version, the table count, then six bytes of search fields that
        // are skipped below.
        reader.Seek(0L);
        CheckPreamble();
        int tableCount = reader.ReadInt16();
        int shift = 0;
        bool shiftKnown = false;
        reader.Skip(6L);
        for (int i = 0; i < tableCount; i++)
        {
            TableDirectoryEntry entry = default(TableDirectoryEntry);
            string tag = reader.ReadString(4);
            entry.Checksum = reader.ReadInt32();
            entry.Offset = reader.ReadInt32();
            entry.Length = reader.ReadInt32();
            // With caching off, the shift is recomputed for every entry. With caching on, the
            // first entry's shift is looked up or computed once per system font and reused for the
            // remaining entries.
            if (!PdfDocument.EnableFontCache)
            {
                shift = FindTableShift(entry, tag, reader);
                shiftKnown = true;
            }
            else if (!shiftKnown && Font != null && PdfNewDocument.Cache.GetTableShifts().ContainsKey(Font))
            {
                shift = PdfNewDocument.Cache.GetTableShifts()[Font];
                shiftKnown = true;
            }
            else
            {
                if (!shiftKnown && Font != null && !PdfNewDocument.Cache.GetTableShifts().ContainsKey(Font))
                {
                    shift = FindTableShift(entry, tag, reader);
                    PdfNewDocument.Cache.GetTableShifts().Add(Font, shift);
                }
                shiftKnown = true;
            }
            // A shift moves the offset to where FindTableShift found matching bytes. It is zero or
            // negative, because that search walks backwards.
            if (shift != 0)
                entry.Offset = entry.Offset + shift;
            // A repeated tag overwrites the earlier record.
            TableDirectory[tag] = entry;
        }
        if (!shiftKnown)
        {
            tablesStart = reader.GetStream().Position;
            NormalizeTableOffsets();
        }
    }

    /// <summary>
    /// Shifts all offsets so that the smallest lands on tablesStart. Example: tablesStart 140 and
    /// smallest offset 1140 give a correction of 1000, subtracted from every entry. The scan stops
    /// early at the first offset at or below tablesStart, and the dictionary is replaced rather
    /// than edited during enumeration.
    /// </summary>
    private void NormalizeTableOffsets()
    {
        int minOffset = int.MaxValue;
        foreach (KeyValuePair<string, TableDirectoryEntry> pair in TableDirectory)
        {
            int offset = pair.Value.Offset;
            if (minOffset > offset)
            {
                minOffset = offset;
                if (minOffset <= tablesStart)
                    break;
            }
        }
        int correction = minOffset - (int)tablesStart;
        if (correction != 0)
        {
            Dictionary<string, TableDirectoryEntry> corrected = new Dictionary<string, TableDirectoryEntry>();
            foreach (KeyValuePair<string, TableDirectoryEntry> pair in TableDirectory)
            {
                TableDirectoryEntry entry = TableDirectory[pair.Key];
                entry.Offset = entry.Offset - correction;
                corrected[pair.Key] = entry;
            }
            tableDirectory = corrected;
        }
    }

    private void ReadMetrics()
    {
        // Resets metrics so that values from Initialize do not mix with the full read. Every field
        // below is read again.
        metrics = default(TextStyle);
        glyphCount = ReadGlyphCount();
        NameTableHeader nameTable = ReadNameTable();
        FontHeader header = ReadHeadTable();
        isShortLoca = header.IndexToLocFormat == 0;
        PostHeader horizontalHeader = ReadHorizontalHeader();
        Os2Metrics os2 = ReadOs2Table();
        // Widths must exist before the character maps, because each subtable reader stores a width
        // per glyph through GetLocaOffset.
        widths = ReadWidths((int)horizontalHeader.NumberOfHMetrics, (int)header.UnitsPerEm);
        // The character maps must be read before ReadPostTable, because they set isSymbolFont,
        // which decides whether glyph names are loaded.
        CmapSubtableRecord[] cmapRecords = ReadCmapTable();
        postTable = ReadPostTable();
        InitializeMetrics(nameTable, header, horizontalHeader, os2, postTable, cmapRecords);
    }

    /// <summary>
    /// Reads the unsigned 16-bit value four bytes into the looked-up table.
    /// </summary>
    internal int ReadGlyphCount()
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 6));
        reader.Seek((long)(entry.Offset + 4));
        return reader.ReadUInt16();
    }

    private void InitializeMetrics(NameTableHeader nameTable, FontHeader header, PostHeader horizontalHeader, Os2Metrics os2, ActionTable post, CmapSubtableRecord[] cmapRecords)
    {
        if (cmapRecords == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        ApplyNames(nameTable);
        // Any record with platform 3 and encoding 0 makes the font symbolic, which switches
        // FindGlyph to the byte-code dictionaries.
        bool isSymbol = false;
        for (int i = 0; i < cmapRecords.Length; i++)
        {
            CmapSubtableRecord record = cmapRecords[i];
            TtfCmapEncoding encoding = GetCmapEncoding((int)record.PlatformId, (int)record.EncodingId);
            if (encoding == TtfCmapEncoding.Symbol)
            {
                isSymbol = true;
                break;
            }
        }
        metrics.IsHidden = isSymbol;
        metrics.Flags = header.MacStyle;
        metrics.HasBorder = !(post.Position == 0u);
        metrics.Left = post.Ratio;
        // Example: with 2048 units per em, scale is about 0.488, and a typographic ascender of
        // 1638 gives about 800.
        float scale = 1000f / header.UnitsPerEm;
        metrics.OffsetY = os2.TypoAscender * scale;
        // A zero ascender in the horizontal header falls back to the Windows ascent. The Windows
        // descent below is read unsigned, so it is negated.
        if (horizontalHeader.Ascender == 0)
            metrics.Width = os2.WinAscent * scale;
        else
            metrics.Width = horizontalHeader.Ascender * scale;
        float capHeight;
        if (os2.CapHeight != 0)
            capHeight = os2.CapHeight;
        else
            capHeight = 0.7f * header.UnitsPerEm * scale;
        metrics.Top = capHeight;
        metrics.OffsetX = os2.TypoDescender * scale;
        if (horizontalHeader.Descender == 0)
            metrics.Height = -os2.WinDescent * scale;
        else
            metrics.Height = horizontalHeader.Descender * scale;
        // The order matters: FindGlyph passes codes through the collectors in list order and keeps
        // the last code.
        Collectors.Add((MappedItemCollector)new PostNameEntry());
        if (isSymbol)
            Collectors.Add((MappedItemCollector)new DummyTableEntry());
        // Line height is the typographic ascender minus the descender plus the line gap, scaled.
        metrics.Bottom = (os2.TypoAscender - os2.TypoDescender + os2.TypoLineGap) * scale;
        metrics.Index = (int)Math.Ceiling((double)(horizontalHeader.LineGap * scale));
        int left = (int)(header.XMin * scale);
        // The top of the extent is the ascent plus the rounded-up line gap, rounded up again.
        int top = (int)Math.Ceiling((double)(metrics.Width + metrics.Index));
        int right = (int)(header.XMax * scale);
        int bottom = (int)metrics.Height;
        metrics.Extent = new Extent(left, top, right, bottom);
        metrics.Scale = 80f;
        // Must run after IsHidden is set, since GetCharWidths chooses its lookup by that flag.
        metrics.Codes = GetCharWidths();
        metrics.IsEnabled = TableDirectory.ContainsKey(PdfNamedAction.b("", 11));
        // Both sizes must be nonzero before dividing; otherwise the two ratios keep their
        // defaults.
        if (os2.SubscriptYSize != 0 && os2.SuperscriptYSize != 0)
        {
            metrics.Opacity = (float)header.UnitsPerEm / (float)os2.SubscriptYSize;
            metrics.Zoom = (float)header.UnitsPerEm / (float)os2.SuperscriptYSize;
        }
        metrics.Weight = os2.Selection;
        metrics.Kind = os2.Type;
    }

    private NameTableHeader ReadNameTable()
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 11));
        reader.Seek((long)entry.Offset);
        NameTableHeader header = default(NameTableHeader);
        header.Format = reader.ReadUInt16();
        header.Count = reader.ReadUInt16();
        header.StringOffset = reader.ReadUInt16();
        // A count of zero gives an empty array, and ApplyNames then sets nothing.
        header.Records = new NameRecord2[(int)header.Count];
        long position = reader.GetStream().Position;
        int recordSize = 12;
        for (int i = 0; i < header.Count; i++)
        {
            reader.Seek(position);
            NameRecord2 record = default(NameRecord2);
            record.PlatformId = reader.ReadUInt16();
            record.EncodingId = reader.ReadUInt16();
            record.LanguageId = reader.ReadUInt16();
            record.NameId = reader.ReadUInt16();
            record.Length = reader.ReadUInt16();
            record.Offset = reader.ReadUInt16();
            // Each string lies at the table offset plus the string storage offset plus the
            // record's own offset.
            long stringPosition = entry.Offset + header.StringOffset + record.Offset;
            reader.Seek(stringPosition);
            // Strings on platforms 0 and 3 are read as Unicode; all others are read as single-byte
            // text.
            bool isUnicode = record.PlatformId == 0 || record.PlatformId == 3;
            record.Value = reader.ReadString((int)record.Length, isUnicode);
            header.Records[i] = record;
            position += recordSize;
        }
        return header;
    }

    private FontHeader ReadHeadTable()
    {
        // Fields are read in file order. IndexToLocFormat decides isShortLoca, and UnitsPerEm
        // drives all scaling.
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 12));
        reader.Seek((long)entry.Offset);
        return new FontHeader()
        {
            Version = reader.ReadFixed(),
            FontRevision = reader.ReadFixed(),
            CheckSumAdjustment = reader.ReadUInt32(),
            MagicNumber = reader.ReadUInt32(),
            Flags = reader.ReadUInt16(),
            UnitsPerEm = reader.ReadUInt16(),
            Created = reader.ReadInt64(),
            Modified = reader.ReadInt64(),
            XMin = reader.ReadInt16(),
            YMin = reader.ReadInt16(),
            XMax = reader.ReadInt16(),
            YMax = reader.ReadInt16(),
            MacStyle = reader.ReadUInt16(),
            LowestReadableSize = reader.ReadUInt16(),
            FontDirectionHint = reader.ReadInt16(),
            IndexToLocFormat = reader.ReadInt16(),
            GlyphDataFormat = reader.ReadInt16()
        };
    }

    private PostHeader ReadHorizontalHeader()
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 1));
        reader.Seek((long)entry.Offset);
        PostHeader header = default(PostHeader);
        header.Version = reader.ReadFixed();
        header.Ascender = reader.ReadInt16();
        header.Descender = reader.ReadInt16();
        header.LineGap = reader.ReadInt16();
        header.AdvanceWidthMax = reader.ReadUInt16();
        header.MinLeftSideBearing = reader.ReadInt16();
        header.MinRightSideBearing = reader.ReadInt16();
        header.XMaxExtent = reader.ReadInt16();
        header.CaretSlopeRise = reader.ReadInt16();
        header.CaretSlopeRun = reader.ReadInt16();
        header.CaretOffset = reader.ReadInt16();
        // Skips four reserved 16-bit fields between the caret offset and the metric data format.
        reader.Skip(8L);
        header.MetricDataFormat = reader.ReadInt16();
        header.NumberOfHMetrics = reader.ReadUInt16();
        return header;
    }

    private Os2Metrics ReadOs2Table()
    {
        // Reads fields in the OS/2 layout from the table this key names.
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 1));
        reader.Seek((long)entry.Offset);
        Os2Metrics os2 = default(Os2Metrics);
        os2.Version = reader.ReadUInt16();
        os2.AvgCharWidth = reader.ReadInt16();
        os2.WeightClass = reader.ReadUInt16();
        os2.WidthClass = reader.ReadUInt16();
        os2.Type = reader.ReadInt16();
        os2.SubscriptXSize = reader.ReadInt16();
        os2.SubscriptYSize = reader.ReadInt16();
        os2.SubscriptXOffset = reader.ReadInt16();
        os2.SubscriptYOffset = reader.ReadInt16();
        os2.SuperscriptXSize = reader.ReadInt16();
        os2.SuperscriptYSize = reader.ReadInt16();
        os2.SuperscriptXOffset = reader.ReadInt16();
        os2.SuperscriptYOffset = reader.ReadInt16();
        os2.StrikeoutSize = reader.ReadInt16();
        os2.StrikeoutPosition = reader.ReadInt16();
        os2.FamilyClass = reader.ReadInt16();
        os2.Panose = reader.ReadBytes(10);
        os2.UnicodeRange1 = reader.ReadUInt32();
        os2.UnicodeRange2 = reader.ReadUInt32();
        os2.UnicodeRange3 = reader.ReadUInt32();
        os2.UnicodeRange4 = reader.ReadUInt32();
        os2.VendorId = reader.ReadBytes(4);
        os2.Selection = reader.ReadUInt16();
        os2.FirstCharIndex = reader.ReadUInt16();
        os2.LastCharIndex = reader.ReadUInt16();
        os2.TypoAscender = reader.ReadInt16();
        os2.TypoDescender = reader.ReadInt16();
        os2.TypoLineGap = reader.ReadInt16();
        os2.WinAscent = reader.ReadUInt16();
        os2.WinDescent = reader.ReadUInt16();
        os2.CodePageRange1 = reader.ReadUInt32();
        os2.CodePageRange2 = reader.ReadUInt32();
        // Versions 0 and 1 lack these fields, which leaves CapHeight at 0; InitializeMetrics then
        // uses 700.
        if (os2.Version > 1)
        {
            os2.XHeight = reader.ReadInt16();
            os2.CapHeight = reader.ReadInt16();
            os2.DefaultChar = reader.ReadUInt16();
            os2.BreakChar = reader.ReadUInt16();
            os2.MaxContext = reader.ReadUInt16();
        }
        return os2;
    }

    private ActionTable ReadPostTable()
    {
        // The glyph count is read first because version 4 name data has one entry per glyph.
        int count = ReadGlyphCount();
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 18));
        reader.Seek((long)entry.Offset);
        ActionTable post = default(ActionTable);
        post.Progress = reader.ReadFixed();
        post.Ratio = reader.ReadFixed();
        post.Level = reader.ReadInt16();
        post.Column = reader.ReadInt16();
        post.Position = reader.ReadUInt32();
        post.Size = reader.ReadUInt32();
        post.Length = reader.ReadUInt32();
        post.Capacity = reader.ReadUInt32();
        post.Checksum = reader.ReadUInt32();
        // isSymbolFont is known only after ReadCmapTable, which ReadMetrics runs first.
        if (isSymbolFont)
        {
            ReadPostGlyphNames(ref post, count);
            post.IsLoaded(true);
        }
        return post;
    }

    private void ReadPostGlyphNames(ref ActionTable post, int count)
    {
        // Version 1 needs no name data. Versions other than 1, 2 and 4 leave the maps empty.
        if (post.Progress == 1d)
            return;
        if (post.Progress == 2d)
        {
            ushort nameCount = reader.ReadUInt16();
            ushort[] nameIndices = new ushort[(int)nameCount];
            ushort maxIndex = 0;
            for (int i = 0; i < nameCount; i++)
            {
                ushort index = reader.ReadUInt16();
                // Indices of 32768 and above are reset to 0, the first standard name.
                if (index >= 32768)
                    index = 0;
                nameIndices[i] = index;
                if (index > maxIndex)
                    maxIndex = index;
            }
            // Indices 0–257 are standard names, and higher ones point into the custom list.
            // Example: maxIndex 260 gives 3 custom names, and index 258 maps to customNames[0].
            int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
            string[] customNames = new string[customCount];
            for (int i = 0; i < customCount; i++)
            {
                // Each custom name is stored as a length byte followed by that many characters.
                byte length = reader.ReadByte();
                customNames[i] = reader.ReadString((int)length);
            }
            for (int i = 0; i < nameCount; i++)
            {
                int index = nameIndices[i];
                if (index >= 258 + customCount)
                    continue;
                if (index > 257)
                    post.NamesByCode()[i] = customNames[index - 257 - 1];
                else
                    post.NamesByCode()[i] = PostTable2.StandardGlyphNames[index];
                // The reverse map lets EncodeText and BuildGlyphRemap find a glyph by name. A
                // repeated name keeps the last glyph.
                post.CodesByName()[post.NamesByCode()[i]] = i;
            }
        }
        else if (post.Progress == 4f)
        {
            for (int i = 0; i < count; i++)
            {
                // Version 4 stores one 16-bit value per glyph, formatted into a name with the
                // fixed pattern.
                post.NamesByCode()[i] = string.Format(PdfNamedAction.b("", 15), reader.ReadUInt16());
                post.CodesByName()[post.NamesByCode()[i]] = i;
            }
        }
    }

    /// <summary>
    /// Example: with 1024 units per em, an advance of 512 gives 500. Integer division truncates, so
    /// 513 also gives 500. Left side bearings are read only to step past them.
    /// </summary>
    private int[] ReadWidths(int metricCount, int unitsPerEm)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 19));
        reader.Seek((long)entry.Offset);
        int[] result = new int[metricCount];
        for (int i = 0; i < metricCount; i++)
        {
            HorizontalMetricRecord record = default(HorizontalMetricRecord);
            record.AdvanceWidth = reader.ReadUInt16();
            record.LeftSideBearing = reader.ReadInt16();
            int width = record.AdvanceWidth * 1000 / unitsPerEm;
            result[i] = width;
        }
        return result;
    }

    private CmapSubtableRecord[] ReadCmapTable()
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 11));
        reader.Seek((long)entry.Offset);
        Dimensions2 header = default(Dimensions2);
        header.Width = reader.ReadUInt16();
        header.Height = reader.ReadUInt16();
        // ReadCmapSubtable moves the stream, so the record position is saved and restored before
        // the next 8-byte record.
        long position = reader.GetStream().Position;
        CmapSubtableRecord[] records = new CmapSubtableRecord[(int)header.Height];
        for (int i = 0; i < header.Height; i++)
        {
            reader.Seek(position);
            CmapSubtableRecord record = default(CmapSubtableRecord);
            record.PlatformId = reader.ReadUInt16();
            record.EncodingId = reader.ReadUInt16();
            record.Offset = reader.ReadUInt32();
            position = reader.GetStream().Position;
            ReadCmapSubtable(record);
            records[i] = record;
        }
        return records;
    }

    private void ReadCmapSubtable(CmapSubtableRecord record)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 17));
        reader.Seek(entry.Offset + record.Offset);
        TtfCmapFormat format = (TtfCmapFormat)reader.ReadUInt16();
        TtfCmapEncoding encoding = GetCmapEncoding((int)record.PlatformId, (int)record.EncodingId);
        // Subtables whose encoding is not symbol, Unicode or Macintosh are skipped, which also
        // keeps AddGlyph from receiving Unknown.
        if (encoding == TtfCmapEncoding.Unknown)
            return;
        switch (format)
        {
            case TtfCmapFormat.Apple:
                ReadAppleCmap(record, encoding);
                break;
            case TtfCmapFormat.Microsoft:
                ReadMicrosoftCmap(record, encoding);
                break;
            case TtfCmapFormat.Trimmed:
                ReadTrimmedCmap(record, encoding);
                break;
        }
    }

    private void ReadAppleCmap(CmapSubtableRecord record, TtfCmapEncoding encoding)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 8));
        reader.Seek(entry.Offset + record.Offset);
        CmapFormat0Header header = default(CmapFormat0Header);
        header.Format = reader.ReadUInt16();
        header.Length = reader.ReadUInt16();
        header.Language = reader.ReadUInt16();
        // Reads 256 one-byte glyph indices, with the code being the array position, so this
        // subtable also raises maxCharCode to 255.
        for (int code = 0; code < 256; code++)
        {
            GlyphEntry glyph = default(GlyphEntry);
            glyph.Index = reader.ReadByte();
            glyph.Width = GetLocaOffset(glyph.Index);
            glyph.CharCode = code;
            GlyphsByCode[code] = glyph;
            AddGlyph(glyph, encoding);
            maxCharCode = Math.Max(code, maxCharCode);
        }
    }

    private void ReadMicrosoftCmap(CmapSubtableRecord record, TtfCmapEncoding encoding)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 11));
        reader.Seek(entry.Offset + record.Offset);
        // Unicode subtables feed the dictionary searched when there is no symbol cmap, and symbol
        // subtables feed the byte-code dictionary.
        Dictionary<int, GlyphEntry> glyphs = encoding == TtfCmapEncoding.Unicode ? GlyphsByIndex : GlyphsByCode;
        CmapFormat12Data data = default(CmapFormat12Data);
        data.Format = reader.ReadUInt16();
        data.Length = reader.ReadUInt16();
        data.Language = reader.ReadUInt16();
        data.SegCountX2 = reader.ReadUInt16();
        data.SearchRange = reader.ReadUInt16();
        data.EntrySelector = reader.ReadUInt16();
        data.RangeShift = reader.ReadUInt16();
        // SegCountX2 holds twice the segment count.
        int segmentCount = data.SegCountX2 / 2;
        data.EndCount = ReadUShortArray(segmentCount);
        data.ReservedPad = reader.ReadUInt16();
        data.StartCount = ReadUShortArray(segmentCount);
        data.IdDelta = ReadUShortArray(segmentCount);
        data.IdRangeOffset = ReadUShortArray(segmentCount);
        // Counts the 16-bit words left after the eight header words and the four per-segment
        // arrays. Example: length 64 with 4 segments gives 32 − 8 − 16 = 8 glyph ids.
        int glyphIdCount = data.Length / 2 - 8 - segmentCount * 4;
        data.GlyphIdArray = ReadUShortArray(glyphIdCount);
        bool hasOtherChars = false;
        int thaiCount = 0;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            // Code 65535 is never mapped, so a segment ending there stops just before it.
            for (int charCode = data.StartCount[segment]; charCode <= data.EndCount[segment] && charCode != 65535; charCode++)
            {
                int glyphIndex;
                if (data.IdRangeOffset[segment] != 0)
                {
                    // Turns the range offset, counted in bytes from this segment's entry, into an
                    // index into GlyphIdArray. Example: with 4 segments, segment 1, range offset 8
                    // and the third code of the segment, the index is 1 + 4 − 4 + 2 = 3.
                    // Out-of-range indices are skipped.
                    int arrayIndex = segment + data.IdRangeOffset[segment] / 2 - segmentCount + charCode - data.StartCount[segment];
                    if (arrayIndex < 0 || arrayIndex >= data.GlyphIdArray.Length)
                        continue;
                    // Because + binds tighter than &, the sum is masked to 16 bits, so a delta
                    // stored unsigned still wraps like a negative one.
                    glyphIndex = data.GlyphIdArray[arrayIndex] + data.IdDelta[segment] & 65535;
                }
                else
                {
                    glyphIndex = charCode + data.IdDelta[segment] & 65535;
                }
                GlyphEntry glyph = default(GlyphEntry);
                glyph.Index = glyphIndex;
                glyph.Width = GetLocaOffset(glyph.Index);
                int code;
                if (encoding == TtfCmapEncoding.Symbol)
                    code = (charCode & 65280) == 61440 ? charCode & 255 : charCode;
                else
                    code = charCode;
                glyph.CharCode = code;
                glyphs[code] = glyph;
                AddGlyph(glyph, encoding);
                // Counts codes in the 3584–3711 block, and any code outside the listed ranges sets
                // hasOtherChars.
                if (code >= 3584 && code <= 3711)
                    thaiCount++;
                bool isCommon = (code >= 0 && code <= 591)
                    || (code >= 688 && code <= 767)
                    || (code >= 3584 && code <= 3711)
                    || (code >= 8192 && code <= 8303)
                    || (code >= 8352 && code <= 8399)
                    || (code >= 8448 && code <= 8527)
                    || (code >= 8704 && code <= 8959)
                    || (code >= 9632 && code <= 9727);
                if (!isCommon)
                    hasOtherChars = true;
            }
        }
        // Only an exact count of 87 with nothing outside the ranges marks the font. The flag is
        // never reset, so one matching subtable is enough.
        if (thaiCount == ThaiCharacterCount && !hasOtherChars)
            isSymbolFont = true;
    }

    private void ReadTrimmedCmap(CmapSubtableRecord record, TtfCmapEncoding encoding)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 10));
        reader.Seek(entry.Offset + record.Offset);
        CmapFormat6Header header = default(CmapFormat6Header);
        header.Format = reader.ReadUInt16();
        header.Length = reader.ReadUInt16();
        header.Language = reader.ReadUInt16();
        header.FirstCode = reader.ReadUInt16();
        header.EntryCount = reader.ReadUInt16();
        for (int i = 0; i < header.EntryCount; i++)
        {
            GlyphEntry glyph = default(GlyphEntry);
            glyph.Index = reader.ReadUInt16();
            glyph.Width = GetLocaOffset(glyph.Index);
            glyph.CharCode = i + header.FirstCode;
            // Keyed by position from FirstCode, while CharCode holds the full code. Example:
            // FirstCode 32 and position 1 give key 1 and CharCode 33. maxCharCode grows with the
            // position, not with the code.
            GlyphsByCode[i] = glyph;
            AddGlyph(glyph, encoding);
            maxCharCode = Math.Max(i, maxCharCode);
        }
    }

    private GlyphOffsetTable ReadLocaTable(bool isShort)
    {
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 16));
        reader.Seek((long)entry.Offset);
        GlyphOffsetTable table = default(GlyphOffsetTable);
        uint[] offsets = null;
        long available = reader.GetStream().Length - entry.Offset;
        // The length is clamped to the bytes actually present in the stream and is never negative.
        int tableLength = (int)Math.Max(0L, Math.Min((long)entry.Length, available));
        if (isShort)
        {
            // Short offsets are stored halved and doubled here. Example: 10 bytes give 5 offsets.
            int count = tableLength / 2;
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
                offsets[i] = reader.ReadUInt16() * 2u;
        }
        else
        {
            int count = tableLength / 4;
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
                offsets[i] = reader.ReadUInt32();
        }
        table.Offsets = offsets;
        return table;
    }

    private ushort[] ReadUShortArray(int count)
    {
        ushort[] result = new ushort[count];
        for (int i = 0; i < count; i++)
            result[i] = reader.ReadUInt16();
        return result;
    }

    private void AddGlyph(GlyphEntry glyph, TtfCmapEncoding encoding)
    {
        // A later glyph with the same index overwrites the earlier one, so each index keeps the
        // last code mapped to it.
        Dictionary<int, GlyphEntry> glyphs = null;
        switch (encoding)
        {
            case TtfCmapEncoding.Symbol:
            case TtfCmapEncoding.Macintosh:
                glyphs = MacGlyphs;
                break;
            case TtfCmapEncoding.Unicode:
                glyphs = SymbolGlyphs;
                break;
        }
        glyphs[glyph.Index] = glyph;
    }

    /// <summary>
    /// Returns an advance width, not an offset. Indices past the end take the last width, and
    /// widths must hold at least one entry.
    /// </summary>
    internal int GetLocaOffset(int index)
    {
        if (index >= widths.Length)
            index = widths.Length - 1;
        return widths[index];
    }

    /// <summary>
    /// Produces 256 widths, one per single-byte code.
    /// </summary>
    private int[] GetCharWidths()
    {
        int count = 256;
        int[] result = new int[count];
        // In symbol mode the byte value itself is the code.
        if (metrics.IsHidden)
        {
            for (int i = 0; i < count; i++)
            {
                GlyphEntry glyph = FindGlyph((char)i);
                result[i] = glyph.IsEmpty() ? 0 : glyph.Width;
            }
        }
        else
        {
            byte[] bytes = new byte[1];
            char defaultChar = '?';
            char space = ' ';
            for (int i = 0; i < count; i++)
            {
                bytes[0] = (byte)i;
                // Otherwise each byte is decoded through NameEncoding, with '?' when decoding
                // yields nothing, and a missing glyph takes the space width.
                string text = NameEncoding.GetString(bytes, 0, bytes.Length);
                char ch = text.Length > 0 ? text[0] : defaultChar;
                GlyphEntry glyph = FindGlyph(ch);
                if (glyph.IsEmpty())
                {
                    glyph = FindGlyph(space);
                    result[i] = glyph.IsEmpty() ? 0 : glyph.Width;
                }
                else
                {
                    result[i] = glyph.Width;
                }
            }
        }
        return result;
    }

    private void CheckPreamble()
    {
        int version = reader.ReadInt32();
        if (version != TrueTypeVersion && version != OpenTypeVersion)
            throw new PdfException(PdfNamedAction.b("", 3));
    }

    private TtfCmapEncoding GetCmapEncoding(int platformId, int encodingId)
    {
        TtfCmapEncoding encoding = TtfCmapEncoding.Unknown;
        // Maps platform/encoding pairs from the TrueType cmap scheme: 3/0 is symbol, 3/1 is
        // Unicode, 1/0 is Macintosh, and every other pair is Unknown.
        if (platformId == 3 && encodingId == 0)
            encoding = TtfCmapEncoding.Symbol;
        else if (platformId == 3 && encodingId == 1)
            encoding = TtfCmapEncoding.Unicode;
        else if (platformId == 1 && encodingId == 0)
            encoding = TtfCmapEncoding.Macintosh;
        return encoding;
    }

    private TableDirectoryEntry GetTable(string name)
    {
        if (name == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        // A missing tag yields a default entry, so callers seek relative to its zero offset
        // instead of failing.
        if (TableDirectory.ContainsKey(name))
            return TableDirectory[name];
        return default(TableDirectoryEntry);
    }

    private void AddCompositeGlyphs(Dictionary<int, int> glyphs, GlyphOffsetTable locaTable)
    {
        if (glyphs == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        // Glyph 0 is always kept, since it is the glyph shown for missing characters.
        if (!glyphs.ContainsKey(0))
            glyphs.Add(0, 0);
        // Iterating over a copy lets ProcessCompositeGlyph add components to glyphs. Only glyphs
        // present before the copy are scanned, so components of added components are not followed.
        Dictionary<int, int> copy = new Dictionary<int, int>(glyphs.Count);
        foreach (KeyValuePair<int, int> pair in glyphs)
            copy.Add(pair.Key, pair.Value);
        foreach (KeyValuePair<int, int> pair in copy)
            ProcessCompositeGlyph(glyphs, pair.Key, locaTable);
    }

    private void ProcessCompositeGlyph(Dictionary<int, int> glyphs, int glyphIndex, GlyphOffsetTable locaTable)
    {
        if (glyphs == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        // A glyph needs a following offset to know its length. Equal offsets mean an empty glyph.
        if (glyphIndex >= locaTable.Offsets.Length - 1)
            return;
        uint glyphOffset = locaTable.Offsets[glyphIndex];
        if (glyphOffset == locaTable.Offsets[glyphIndex + 1])
            return;
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 9));
        reader.Seek(entry.Offset + glyphOffset);
        GlyphComposite header = default(GlyphComposite);
        header.ContourCount = reader.ReadInt16();
        header.XMin = reader.ReadInt16();
        header.YMin = reader.ReadInt16();
        header.XMax = reader.ReadInt16();
        header.YMax = reader.ReadInt16();
        // A contour count of 0 or more means a simple glyph with no components.
        if (header.ContourCount >= 0)
            return;
        int skip = 0;
        while (true)
        {
            ushort flags = reader.ReadUInt16();
            int componentIndex = reader.ReadUInt16();
            if (!glyphs.ContainsKey(componentIndex))
                glyphs.Add(componentIndex, 0);
            // Flag 32 signals that more components follow; without it, this was the last one.
            if ((flags & 32) == 0)
                return;
            // Skips the arguments (two words if flag 1 is set, otherwise two bytes) and any
            // transform: one, two or four 2.14 values for flags 8, 64 or 128.
            skip = (flags & 1) != 0 ? 4 : 2;
            if ((flags & 8) != 0)
                skip += 2;
            else if ((flags & 64) != 0)
                skip += 4;
            else if ((flags & 128) != 0)
                skip += 8;
            reader.Skip((long)skip);
        }
    }

    /// <summary>
    /// Copies the data of every kept glyph, in index order, into a new 4-byte-aligned buffer and
    /// records each old slot's new start, so unkept glyphs become zero-length. Example: kept glyphs
    /// 0 and 3 with lengths 12 and 20 give offsets 0, 12, 12, 12, 32, 32 and so on. Returns the
    /// unaligned total.
    /// </summary>
    private uint GenerateGlyphTable(Dictionary<int, int> glyphs, GlyphOffsetTable locaTable, out int[] newOffsets, out byte[] glyphData)
    {
        if (glyphs == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        newOffsets = new int[locaTable.Offsets.Length];
        List<int> keys = new List<int>((IEnumerable<int>)glyphs.Keys);
        int[] indices = keys.ToArray();
        // Sorting lets the walk below match kept indices against slots with a single moving
        // pointer.
        Array.Sort<int>(indices);
        TableDirectoryEntry entry = GetTable(PdfNamedAction.b("", 6));
        uint size = 0u;
        for (int i = 0; i < indices.Length; i++)
        {
            int index = indices[i];
            if (IsGlyphInTable(locaTable, index, entry))
                size += locaTable.Offsets[index + 1] - locaTable.Offsets[index];
        }
        uint alignedSize = Align(size);
        // The new buffer is zero-filled, so the alignment padding is zero bytes.
        glyphData = new byte[(long)alignedSize];
        int position = 0;
        int next = 0;
        for (int i = 0; i < newOffsets.Length; i++)
        {
            newOffsets[i] = position;
            // Kept indices at or beyond the last slot are never reached and are left out.
            if (next >= indices.Length || indices[next] != i)
                continue;
            next++;
            newOffsets[i] = position;
            if (!IsGlyphInTable(locaTable, i, entry))
                continue;
            int offset = (int)locaTable.Offsets[i];
            int length = (int)locaTable.Offsets[i + 1] - offset;
            if (length > 0)
            {
                reader.Seek((long)(entry.Offset + offset));
                reader.Read(glyphData, position, length);
                position += length;
            }
        }
        return size;
    }

    private bool IsGlyphInTable(GlyphOffsetTable locaTable, int index, TableDirectoryEntry glyphTable)
    {
        // Requires a next offset, offsets in order, an end within the table length, and the
        // table's end inside the stream.
        if (index < 0 || index >= locaTable.Offsets.Length - 1)
            return false;
        uint start = locaTable.Offsets[index];
        uint end = locaTable.Offsets[index + 1];
        if (start > end || end > (uint)Math.Max(glyphTable.Length, 0))
            return false;
        return glyphTable.Offset + (long)end <= reader.GetStream().Length;
    }

    private int GenerateLocaTable(int[] offsets, bool isShort, out byte[] locaData)
    {
        if (offsets == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        // Example: 5 offsets in short form need 10 bytes in a 12-byte buffer, and the unaligned 10
        // is returned as the table length.
        int size = isShort ? offsets.Length * 2 : offsets.Length * 4;
        int alignedSize = (int)Align((uint)size);
        ByteWriter writer = new ByteWriter(alignedSize);
        locaData = writer.GetBuffer();
        for (int i = 0; i < offsets.Length; i++)
        {
            int offset = offsets[i];
            if (isShort)
            {
                // Offsets stay even, because every short-form glyph length read earlier was
                // doubled, so halving loses nothing.
                offset /= 2;
                writer.Write((short)offset);
            }
            else
            {
                writer.Write(offset);
            }
        }
        return size;
    }

    private byte[] GetFontProgram(byte[] locaData, byte[] glyphData, uint glyphTableSize, uint locaTableSize)
    {
        if (locaData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (glyphData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        short tableCount = 0;
        int fontSize = GetFontSize(locaData, glyphData, out tableCount);
        ByteWriter writer = new ByteWriter(fontSize);
        writer.Write(TrueTypeVersion);
        writer.Write(tableCount);
        // Example: 11 tables give entrySelector 3, a search range of 8 × 16 = 128, and a range
        // shift of (11 − 8) × 16 = 48.
        short entrySelector = EntrySelectors[(int)tableCount];
        writer.Write((short)((1 << entrySelector) * TableEntrySize));
        writer.Write(entrySelector);
        writer.Write((short)((tableCount - (1 << entrySelector)) * TableEntrySize));
        // The directory and the tables are written in the same TableNames order, so the offsets
        // written match where WriteTables puts the data.
        WriteTableDirectory(writer, tableCount, locaData, glyphData, glyphTableSize, locaTableSize);
        WriteTables(writer, locaData, glyphData);
        return writer.GetBuffer();
    }

    private int GetFontSize(byte[] locaData, byte[] glyphData, out short tableCount)
    {
        if (locaData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        if (glyphData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        // Starts at 2 for the two names the test excludes, whose size comes from the new buffers.
        // Every other present table adds one to the count and adds its aligned length to the size.
        tableCount = 2;
        int size = 0;
        for (int i = 0; i < TableNames.Length; i++)
        {
            string name = TableNames[i];
            if (name != PdfNamedAction.b("", 11) && name != PdfNamedAction.b("", 11))
            {
                TableDirectoryEntry entry = GetTable(name);
                if (!entry.IsEmpty())
                {
                    tableCount = (short)(tableCount + 1);
                    size += (int)Align((uint)entry.Length);
                }
            }
        }
        size += locaData.Length;
        size += glyphData.Length;
        // Adds a 12-byte header plus 16 bytes per record. Example: 7 tables, with 2000 bytes of
        // copied tables, 12 of offsets and 400 of glyph data, give 2000 + 12 + 400 + 124 = 2536.
        int directorySize = tableCount * TableEntrySize + 12;
        size += directorySize;
        return size;
    }

    private int CalculateChecksum(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        int position = 0;
        int byte0 = 0;
        int byte1 = 0;
        int byte2 = 0;
        int byte3 = 0;
        // Sums each byte lane separately, and shifting the lanes back into place gives the sum of
        // the big-endian 32-bit words. The int addition wraps unless checked arithmetic is on. The
        // buffers passed in are 4-byte aligned.
        int count = (data.Length + 1) / 4;
        for (int i = 0; i < count; i++)
        {
            byte3 += data[position++] & 255;
            byte2 += data[position++] & 255;
            byte1 += data[position++] & 255;
            byte0 += data[position++] & 255;
        }
        int checksum = byte0;
        checksum += byte1 << 8;
        checksum += byte2 << 16;
        checksum += byte3 << 24;
        return checksum;
    }

    private void WriteTableDirectory(ByteWriter writer, short tableCount, byte[] locaData, byte[] glyphData, uint glyphTableSize, uint locaTableSize)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        if (locaData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        if (glyphData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        // The first table's data follows the 12-byte header and the records. Example: 7 tables
        // start at 124, and a 54-byte table moves the next offset to 180 because lengths are
        // padded to 4.
        uint offset = (uint)(tableCount * TableEntrySize + 12);
        uint length = 0u;
        for (int i = 0; i < TableNames.Length; i++)
        {
            string name = TableNames[i];
            TableDirectoryEntry entry = GetTable(name);
            if (entry.IsEmpty())
                continue;
            writer.Write(name);
            if (name == PdfNamedAction.b("", 8))
            {
                // Rebuilt tables get a checksum over their new data and the lengths passed in. All
                // other tables keep their original checksum and length.
                int checksum = CalculateChecksum(glyphData);
                writer.Write(checksum);
                length = glyphTableSize;
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                int checksum = CalculateChecksum(locaData);
                writer.Write(checksum);
                length = locaTableSize;
            }
            else
            {
                writer.Write(entry.Checksum);
                length = (uint)entry.Length;
            }
            writer.Write(offset);
            writer.Write(length);
            offset += Align(length);
        }
    }

    private void WriteTables(ByteWriter writer, byte[] locaData, byte[] glyphData)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (locaData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (glyphData == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        for (int i = 0; i < TableNames.Length; i++)
        {
            string name = TableNames[i];
            TableDirectoryEntry entry = GetTable(name);
            // Uses the same skip test as the directory, so each record written has its data here.
            if (entry.IsEmpty())
                continue;
            if (name == PdfNamedAction.b("", 4))
            {
                writer.WriteBytes(glyphData);
            }
            else if (name == PdfNamedAction.b("", 4))
            {
                writer.WriteBytes(locaData);
            }
            else
            {
                int size = (int)Align((uint)entry.Length);
                // The copy is zero-padded to a 4-byte boundary, matching the offsets advanced by
                // Align.
                byte[] data = new byte[size];
                reader.Seek((long)entry.Offset);
                reader.Read(data, 0, entry.Length);
                writer.WriteBytes(data);
            }
        }
    }

    private void ApplyNames(NameTableHeader nameTable)
    {
        // Uses only platform 3 records with name IDs 1, 6 and 4. A later record with the same ID
        // overwrites an earlier one, and the scan stops as soon as all three are set.
        for (int i = 0; i < nameTable.Count; i++)
        {
            NameRecord2 record = nameTable.Records[i];
            if (record.NameId == 1 && record.PlatformId == 3)
                metrics.Title = record.Value;
            else if (record.NameId == 6 && record.PlatformId == 3)
                metrics.Name = record.Value;
            else if (record.NameId == 4 && record.PlatformId == 3)
                metrics.Label = record.Value;
            if (metrics.Title != null && metrics.Name != null && metrics.Label != null)
                return;
        }
    }

    private uint Align(uint value)
    {
        // Rounds up to a multiple of 4: 5 becomes 8, 8 stays 8, and 0 stays 0.
        return (value + 3u) & 0xFFFFFFFCu;
    }

    private GlyphEntry GetSpaceGlyph()
    {
        GlyphEntry glyph = FindGlyph(' ');
        return glyph;
    }

    private byte[] GetSystemFontData(Font systemFont, uint tableTag)
    {
        if (systemFont == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        byte[] data = null;
        IntPtr dc = GdiMethods.CreateDC(PdfNamedAction.b("", 11), null, null, IntPtr.Zero);
        IntPtr fontHandle = systemFont.ToHfont();
        IntPtr oldObject = GdiMethods.SelectObject(dc, fontHandle);
        // With a null buffer, GDI reports only the size, and uint.MaxValue is its error value. The
        // tag is in the packed form TagToUInt builds.
        uint size = GdiMethods.GetFontData(dc, tableTag, 0u, null, 0u);
        if (size == uint.MaxValue)
        {
            NativeMethods2.GetLastError();
            throw new PdfException(PdfNamedAction.b("", 11));
        }
        data = new byte[(long)size];
        // The second call fills a buffer of the reported size.
        GdiMethods.GetFontData(dc, tableTag, 0u, data, size);
        IntPtr selected = GdiMethods.SelectObject(dc, oldObject);
        GdiMethods.DeleteObject(selected);
        GdiMethods.DeleteObject(oldObject);
        GdiMethods.DeleteDC(fontHandle);
        GdiMethods.DeleteDC(dc);
        return data;
    }

    /// <summary>
    /// Reads entry.Length bytes at the recorded offset, then at every 4 bytes earlier, until they
    /// match the system font's copy of the table. Example: a match at 992 for a recorded 1000 gives
    /// a shift of −8. With no font or no match the shift is 0, and the stream position is restored
    /// either way.
    /// </summary>
    private int FindTableShift(TableDirectoryEntry entry, string tag, FontStreamReader tableReader)
    {
        if (tag == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        if (tableReader == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        int shift = 0;
        if (Font == null)
            return shift;
        uint tableTag = TagToUInt(tag);
        byte[] systemData = GetSystemFontData(Font, tableTag);
        if (systemData == null)
            return shift;
        int position = (int)tableReader.GetStream().Position;
        int offset = entry.Offset;
        while (offset >= 0)
        {
            tableReader.GetStream().Position = (long)offset;
            byte[] data = tableReader.ReadBytes(entry.Length);
            if (CompareArrays(systemData, data))
            {
                shift = offset - entry.Offset;
                break;
            }
            offset -= 4;
        }
        tableReader.GetStream().Position = (long)position;
        return shift;
    }

    private bool CompareArrays(byte[] first, byte[] second)
    {
        bool equal = false;
        if (first.Length != second.Length)
            return equal;
        int i = 0;
        // Stops at the first differing byte. The result is true only when the lengths agree and
        // every byte matches.
        while (i < second.Length && second[i] == first[i])
            i++;
        if (i == second.Length)
            equal = true;
        return equal;
    }

    private uint TagToUInt(string tag)
    {
        if (tag == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        byte[] bytes = Encoding.UTF8.GetBytes(tag);
        // Packs the first tag byte into the low byte, for example "abcd" into 0x64636261, the byte
        // order GetFontData expects for its table argument. The tag must yield at least four
        // bytes.
        uint value = (uint)bytes[3] << 24 | (uint)bytes[2] << 16 | (uint)bytes[1] << 8 | bytes[0];
        return value;
    }
}
