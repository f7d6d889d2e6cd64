/*
 * Parses a TrueType or OpenType font from a binary stream and builds a reduced TrueType file
 * holding only the glyphs a set of characters needs. The constructor reads the table directory,
 * the naming records and the header. Close then reads horizontal metrics, widths and character
 * maps into the lookup dictionaries that GetGlyph, EncodeText and the width table depend on, so
 * Close must run before glyph lookups give real results. BuildSubset maps characters to glyph
 * indices, pulls in composite components, copies their outlines, writes a new location table and
 * reassembles a file from the copied tables. Each table reader seeks the one shared reader to an
 * offset taken from the tables dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Actions;

/// <summary>
/// Instances own the wrapped reader: Reset closes it and drops the parsed lookups, after which no
/// further table reads are possible.
/// </summary>
internal class TrueTypeFont2
{
    /// <summary>
    /// Target units per em: ReadWidths rescales every advance to this scale, so a width of 500
    /// means half an em.
    /// </summary>
    internal const int StandardUnits = 1000;
    /// <summary>
    /// The first four bytes of the font must equal one of these two values, or CheckVersion throws.
    /// </summary>
    private const int TrueTypeVersion = 65536;
    private const int OpenTypeVersion = 1330926671;
    /// <summary>
    /// Bytes per table directory record (tag, checksum, offset, length). Used both to size the
    /// directory and to compute searchRange and rangeShift.
    /// </summary>
    private const int TableRecordSize = 16;
    /// <summary>
    /// Decodes byte values 0–255 into characters when BuildWidthTable fills the width table for a
    /// non-symbolic font.
    /// </summary>
    internal static readonly Encoding AnsiEncoding;
    /// <summary>
    /// Tags of the tables a subset font can contain. They are in ascending order of their tag
    /// bytes, and both the directory and the table bodies are written in this order so the offsets
    /// match.
    /// </summary>
    private static readonly string[] TableNames;
    /// <summary>
    /// Indexed by table count to give the entrySelector for the subset header. With 9 tables it
    /// yields 3, so searchRange is 8 × 16 = 128 and rangeShift is (9 − 8) × 16 = 16.
    /// </summary>
    private static readonly short[] EntrySelectors;
    /// <summary>
    /// Shared positioned reader. Every table read seeks it first, so no method may rely on the
    /// position another method left behind.
    /// </summary>
    private TtfBinaryReader reader;
    /// <summary>
    /// Table records keyed by four-character tag. Step holds the record's checksum, Current its
    /// offset (possibly shifted in ReadTableDirectory) and Limit its length, as the seeks and
    /// WriteTableDirectory use them.
    /// </summary>
    private Dictionary<string, TableEntry> tables;
    /// <summary>
    /// Font-wide values filled by Initialize and rebuilt from scratch by LoadMetrics; IsCompact
    /// selects the symbolic lookup path in GetGlyph.
    /// </summary>
    private GlyphMetrics2 metrics;
    /// <summary>
    /// Advance widths per glyph index, in thousandths of an em. This is null until LoadMetrics
    /// runs, and GetWidth dereferences it, so cmap parsing must come after ReadWidths.
    /// </summary>
    private int[] widths;

    /// <summary>
    /// Glyphs keyed by character code: from formats 0 and 6, and from non-Unicode format 4
    /// subtables. Read by the symbolic branch of GetGlyph.
    /// </summary>
    private Dictionary<int, OrderedIndex> codeGlyphs;
    /// <summary>
    /// Glyphs keyed by Unicode code point, from Unicode format 4 subtables.
    /// </summary>
    private Dictionary<int, OrderedIndex> unicodeGlyphs;
    /// <summary>
    /// Character-to-glyph-index overrides loaded by LoadCharMap. GetGlyph consults them only on the
    /// non-symbolic path, when the Unicode map misses.
    /// </summary>
    private Dictionary<char, int> charMap;
    /// <summary>
    /// Glyphs keyed by glyph index from symbol and Macintosh subtables, for GetGlyphByCode on
    /// symbolic fonts.
    /// </summary>
    private Dictionary<int, OrderedIndex> symbolIndexGlyphs;
    /// <summary>
    /// Glyphs keyed by glyph index from Unicode subtables, for GetGlyphByCode on non-symbolic
    /// fonts.
    /// </summary>
    private Dictionary<int, OrderedIndex> unicodeIndexGlyphs;
    /// <summary>
    /// True when the head table selects 2-byte location entries. Set by LoadMetrics and used both
    /// when reading and when writing the location table.
    /// </summary>
    private bool shortLocaFormat;
    /// <summary>
    /// Stream position just after the table directory; used only by AdjustTableOffsets.
    /// </summary>
    private long tableDirectoryEnd;
    /// <summary>
    /// Largest character code seen in format 0 or 6 subtables. GetGlyph reduces symbolic codes
    /// modulo this value plus one.
    /// </summary>
    private int maxCharCode;
    /// <summary>
    /// Source font handed to GDI by FindTableOffset to locate tables. May be null, in which case no
    /// offset search happens.
    /// </summary>
    private Font font;

    /// <summary>
    /// Exposes the stream under the wrapper; assigning a new reader changes where all later table
    /// reads come from.
    /// </summary>
    public BinaryReader Reader
    {
        get { return reader.Reader; }
        set { reader.Reader = value; }
    }

    public TtfBinaryReader FontStream
    {
        get { return reader; }
    }

    public GlyphMetrics2 Descriptor
    {
        get { return metrics; }
    }

    /// <summary>
    /// Created lazily, so that Reset can drop the dictionary and later access starts empty.
    /// HasTableEntry reads the field directly and so reports false instead of creating it.
    /// </summary>
    private Dictionary<string, TableEntry> Tables { get { return tables ?? (tables = new Dictionary<string, TableEntry>()); } }

    private Dictionary<int, OrderedIndex> CodeGlyphs { get { return codeGlyphs ?? (codeGlyphs = new Dictionary<int, OrderedIndex>()); } }

    private Dictionary<int, OrderedIndex> UnicodeGlyphs { get { return unicodeGlyphs ?? (unicodeGlyphs = new Dictionary<int, OrderedIndex>()); } }

    private Dictionary<int, OrderedIndex> SymbolIndexGlyphs { get { return symbolIndexGlyphs ?? (symbolIndexGlyphs = new Dictionary<int, OrderedIndex>()); } }

    private Dictionary<int, OrderedIndex> UnicodeIndexGlyphs { get { return unicodeIndexGlyphs ?? (unicodeIndexGlyphs = new Dictionary<int, OrderedIndex>()); } }

    internal Font Font { get { return font; } }

    static TrueTypeFont2()
    {
        AnsiEncoding = Encoding.GetEncoding("windows-1252");
        TableNames = new string[9] { "OS/2", "cmap", "glyf", "head",
	"hhea", "hmtx", "loca", "maxp", "name"};
        EntrySelectors = new short[] {
	0, 0, 1, 1, 2, 2, 2, 2, 3, 3,
	3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
    }

    public TrueTypeFont2(BinaryReader binaryReader)
        : this(binaryReader, null)
    {
    }

    /// <summary>
    /// Parses the directory, naming records and header immediately, so a stream that is not
    /// TrueType or OpenType fails here with the exception from CheckVersion.
    /// </summary>
    public TrueTypeFont2(BinaryReader binaryReader, Font font)
    {
        if (binaryReader == null)
            throw new ArgumentNullException("");

        // The wrapper takes over the given reader, and Reset closes it.
        reader = new TtfBinaryReader(binaryReader);

        this.font = font;
        Initialize();
    }

    /// <summary>
    /// Releases the parsed lookups and closes the reader; charMap and metrics are kept. After this,
    /// any table read fails because reader is null.
    /// </summary>
    public void Reset()
    {
        if (symbolIndexGlyphs != null)
        {
            symbolIndexGlyphs.Clear();
            symbolIndexGlyphs = null;
        }
        if (unicodeGlyphs != null)
        {
            unicodeGlyphs.Clear();
            unicodeGlyphs = null;
        }
        if (codeGlyphs != null)
        {
            codeGlyphs.Clear();
            codeGlyphs = null;
        }
        if (tables != null)
        {
            tables.Clear();
            tables = null;
        }
        if (unicodeIndexGlyphs != null)
        {
            unicodeIndexGlyphs.Clear();
            unicodeIndexGlyphs = null;
        }
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        widths = null;
    }

    internal bool HasTableEntry(string tableName)
    {
        return tables == null
            ? false
            : tables.ContainsKey(tableName);
    }

    /// <summary>
    /// A later call for the same character replaces the earlier code.
    /// </summary>
    internal void SetCharCode(char symbol, int code)
    {
        if (charMap == null)
            charMap = new Dictionary<char, int>();

        charMap[symbol] = code;
    }

    /// <summary>
    /// codes is a semicolon-separated list aligned with symbols, and only the part before the first
    /// comma of each item is used. For symbols "AB" and codes "36,5;37,5", A maps to 36 and B to
    /// 37. If the counts differ nothing is loaded, and an item that does not parse maps its
    /// character to 0.
    /// </summary>
    internal void LoadCharMap(string symbols, string codes)
    {
        var strArray = codes.Split(new[] { ';' });
        if (strArray.Length != symbols.Length)
            return;

        for (var index = 0; index < symbols.Length; ++index)
        {
            int result;
            int.TryParse(strArray[index].Split(new[] { ',' })[0], out result);
            SetCharCode(symbols[index], result);
        }
    }

    /// <summary>
    /// Looks up the glyph for a character, choosing the map by whether a symbol-encoded cmap was
    /// found. Any miss ends in the space glyph. For the space itself a miss returns the default
    /// value, which stops the recursion through GetDefaultGlyph.
    /// </summary>
    public OrderedIndex GetGlyph(char symbol)
    {
        // Boxed so that null can mark "not found" separately from a default OrderedIndex.
        object glyph = null;
        int code = symbol;
        if (!metrics.IsCompact && unicodeGlyphs != null)
        {
            // The Unicode map is tried first. charMap values are glyph indices, so they are
            // resolved through the index-keyed maps.
            if (unicodeGlyphs.ContainsKey(code))
                glyph = unicodeGlyphs[code];
            else if (charMap != null && charMap.ContainsKey(symbol))
                glyph = GetGlyphByCode(charMap[symbol]);
        }
        else if (metrics.IsCompact && codeGlyphs != null)
        {
            // Folds large codes into the range seen in the subtables: with maxCharCode 255, code
            // 61505 becomes 61505 % 256 = 65.
            code %= maxCharCode + 1;
            if (codeGlyphs.ContainsKey(code))
                glyph = codeGlyphs[code];
            // Under PDF/A-1b conformance a miss yields the default value instead of falling back
            // to the space glyph.
            if (glyph == null && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                glyph = default(OrderedIndex);
        }
        if (glyph == null && symbol == ' ')
            glyph = default(OrderedIndex);

        return glyph != null ? (OrderedIndex)glyph : GetDefaultGlyph();
    }

    /// <summary>
    /// Looks up by glyph index rather than character code, using the index-keyed maps filled by
    /// AddGlyph. A miss returns the space glyph.
    /// </summary>
    public OrderedIndex GetGlyphByCode(int code)
    {
        object glyph = null;
        if (!metrics.IsCompact && unicodeIndexGlyphs != null)
        {
            if (unicodeIndexGlyphs.ContainsKey(code))
                glyph = unicodeIndexGlyphs[code];
        }
        else if (metrics.IsCompact && symbolIndexGlyphs != null)
        {
            if (symbolIndexGlyphs.ContainsKey(code))
                glyph = symbolIndexGlyphs[code];
        }

        return glyph != null ? (OrderedIndex)glyph : GetDefaultGlyph();
    }

    /// <summary>
    /// Loads metrics, widths and character maps. Until this runs the glyph maps are null, and every
    /// lookup returns the default value.
    /// </summary>
    public void Close()
    {
        LoadMetrics();
    }

    /// <summary>
    /// Only the keys of chars are used. The steps must run in this order: the loca table read here
    /// is needed both to find composite components and to copy outlines, and the new loca offsets
    /// come out of the copy.
    /// </summary>
    public byte[] BuildSubset(Dictionary<char, char> chars)
    {
        var gids = MapCharCodes(chars);
        var locaTable = ReadLocaTable(shortLocaFormat);
        // Adds glyph 0 and the components of composite glyphs, so the subset can draw every
        // selected glyph.
        AddCompositeGlyphs(gids, locaTable);
        int[] newIndex;
        byte[] glyphTable, indexToLocation;
        var glyfTableSize = CopyGlyphData(gids, locaTable, out newIndex, out glyphTable);
        // The returned length is the unpadded size recorded in the directory; the byte array
        // itself is padded to four bytes.
        var locaTableSize = WriteLocaTable(newIndex, shortLocaFormat, out indexToLocation);

        return BuildFontFile(indexToLocation, glyphTable, glyfTableSize, (uint)locaTableSize);
    }

    /// <summary>
    /// Replaces each character with its glyph index stored as a char, giving one char per glyph.
    /// Glyphs reported empty are dropped, so the result can be shorter than the input.
    /// </summary>
    public string EncodeText(string text)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));

        var buffer = new char[text.Length];
        var num = 0;
        var startIndex = 0;
        var length = text.Length;
        while (startIndex < length)
        {
            var symbol = text[startIndex];
            var glyph = GetGlyph(symbol);
            if (!glyph.IsEmpty)
                buffer[num++] = (char)glyph.Index;
            ++startIndex;
        }
        return new string(buffer, 0, num);
    }

    /// <summary>
    /// Returns the glyph's width in thousandths of an em, not its index. Returns 0 when both the
    /// lookup and the space fallback are empty.
    /// </summary>
    public int GetGlyphIndex(char symbol)
    {
        var glyph = GetGlyph(symbol);
        if (glyph.IsEmpty)
            glyph = GetDefaultGlyph();
        return glyph.IsEmpty ? 0 : glyph.Width;
    }

    /// <summary>
    /// True only when the found glyph was mapped from this very character; a space fallback counts
    /// only for ' ' itself.
    /// </summary>
    internal bool HasGlyph(char symbol)
    {
        var glyph = GetGlyph(symbol);
        if (glyph.IsEmpty)
            glyph = GetDefaultGlyph();
        return glyph.CharCode == symbol && !glyph.IsEmpty;
    }

    /// <summary>
    /// Builds a map from glyph index to character. When two characters share a glyph, the one
    /// enumerated later wins. Characters whose lookup is empty are skipped, while unmapped ones
    /// arrive as the space glyph.
    /// </summary>
    internal Dictionary<int, int> MapCharCodes(Dictionary<char, char> chars)
    {
        if (chars == null)
            throw new ArgumentNullException("");

        var glyphIds = new Dictionary<int, int>();
        foreach (var keyValuePair in chars)
        {
            var symbol = keyValuePair.Key;
            var glyph = GetGlyph(symbol);
            if (glyph.IsEmpty)
                continue;
            glyphIds[glyph.Index] = symbol;
        }
        return glyphIds;
    }

    /// <summary>
    /// Runs at construction. The naming records and header flags read here are read again by
    /// LoadMetrics, which resets metrics first.
    /// </summary>
    private void Initialize()
    {
        ReadTableDirectory();
        var nameTable = ReadNameTable();
        var headerTable = ReadHeadTable();
        ReadNames(nameTable);
        metrics.Flags = headerTable.Padding;
    }

    /// <summary>
    /// Reads the offset table and one 16-byte record per table. Each record's offset can be
    /// corrected by a shift found by comparing the file's bytes with GDI's copy of the table.
    /// </summary>
    private void ReadTableDirectory()
    {
        reader.Seek(0L);
        CheckVersion();
        var tableCount = reader.ReadInt16();
        var offset = 0;
        var found = false;
        // Skips searchRange, entrySelector and rangeShift, which reading does not need.
        reader.Skip(6L);
        for (var index = 0; index < tableCount; ++index)
        {
            var entry = default(TableEntry);
            var tag = reader.ReadString(4);
            entry.Step = reader.ReadInt32();
            entry.Current = reader.ReadInt32();
            entry.Limit = reader.ReadInt32();
            // Without the font cache every table gets its own search. With the cache, the shift is
            // taken from the cache or found once from the first record, then applied to every
            // later record.
            if (!PdfDocument.EnableFontCache)
            {
                offset = FindTableOffset(entry, tag, reader);
                found = true;
            }
            else if (!found)
            {
                if (Font != null)
                {
                    if (PdfNewDocument.Cache.GetFontOffsets().ContainsKey(Font))
                    {
                        offset = PdfNewDocument.Cache.GetFontOffsets()[Font];
                    }
                    else
                    {
                        offset = FindTableOffset(entry, tag, reader);
                        PdfNewDocument.Cache.GetFontOffsets().Add(Font, offset);
                    }
                }
                found = true;
            }

            // Offsets from FindTableOffset are zero or negative, moving the entry back to where
            // the matching bytes lie.
            if (offset != 0)
                entry.Current += offset;
            Tables[tag] = entry;
        }
        // The directory-end shift applies only when no record went through the offset logic above.
        if (found)
            return;

        tableDirectoryEnd = reader.BaseStream.Position;
        AdjustTableOffsets();
    }

    /// <summary>
    /// Moves every table offset so the lowest one lands right after the directory. If the directory
    /// ends at 156 and the lowest offset is 1180, the shift is 1024 and each offset drops by 1024.
    /// The scan stops at the first offset found at or before the directory end.
    /// </summary>
    private void AdjustTableOffsets()
    {
        var minValue = int.MaxValue;
        foreach (var keyValuePair in Tables)
        {
            var offset = keyValuePair.Value.Current;
            if (minValue > offset)
            {
                minValue = offset;
                if (minValue <= tableDirectoryEnd)
                    break;
            }
        }
        var shift = minValue - (int)tableDirectoryEnd;
        if (shift == 0)
            return;

        // Entries are structs, so modified copies go into a new dictionary, which then replaces
        // the old one.
        var adjustedTables = new Dictionary<string, TableEntry>();
        foreach (var keyValuePair in Tables)
        {
            var entry = Tables[keyValuePair.Key];
            entry.Current -= shift;
            adjustedTables[keyValuePair.Key] = entry;
        }
        tables = adjustedTables;
    }

    /// <summary>
    /// The order matters. shortLocaFormat and widths must be set before the cmap subtables are
    /// parsed, since those call GetWidth. All maps must be filled before ApplyMetrics builds the
    /// width table through GetGlyph.
    /// </summary>
    private void LoadMetrics()
    {
        metrics = default(GlyphMetrics2);
        var nameTable = ReadNameTable();
        var headerTable = ReadHeadTable();
        // The head field read into Top is the location format; zero means 2-byte entries.
        shortLocaFormat = headerTable.Top == 0;
        var horizontalHeader = ReadHorizontalHeader();
        var os2Table = ReadOs2Table();
        var postTable = ReadPostTable();
        // The header's AdvanceWidth field supplies the count of width records, and the head
        // Revision field supplies the units per em.
        widths = ReadWidths(horizontalHeader.AdvanceWidth, headerTable.Revision);
        var cmapEntries = ReadCmapEntries();
        ApplyMetrics(nameTable, headerTable, horizontalHeader, os2Table, postTable, cmapEntries);
    }

    /// <summary>
    /// Converts font units to thousandths of an em with scale = 1000 / units per em. With 2048
    /// units, an ascender of 1491 becomes about 728.
    /// </summary>
    private void ApplyMetrics(FontTable4 nameTable, TtfHeadTable headTable, GlyphMetrics horizontalHeader, TtfOs2Table os2Table, TtfPostTable postTable, CmapEntry[] cmapEntries)
    {
        if (cmapEntries == null)
            throw new ArgumentNullException("");

        ReadNames(nameTable);
        var symbolic = false;
        // The font is treated as symbolic when any cmap record is platform 3, encoding 0.
        foreach (var entry in cmapEntries)
        {
            if (GetEncoding(entry.First, entry.Second) == TtfCmapEncoding.Symbol)
            {
                symbolic = true;
                break;
            }
        }

        metrics.IsCompact = symbolic;
        metrics.Flags = headTable.Padding;
        metrics.IsFixed = postTable.IsFixedPitch != 0U;
        metrics.Advance = postTable.ItalicAngle;
        var scale = 1000f / headTable.Revision;
        metrics.Height = os2Table.TypoAscender * scale;
        metrics.Right = horizontalHeader.Ascender != 0
            ? horizontalHeader.Ascender * scale
            : os2Table.WinAscent * scale;
        // A non-zero cap height is used as read; otherwise the value is 0.7 × units × scale, which
        // is always 700.
        metrics.Left = os2Table.CapHeight != 0
            ? os2Table.CapHeight
            : 0.7f * headTable.Revision * scale;
        metrics.Width = os2Table.TypoDescender * scale;
        // Falls back to the negated Windows descent when the header field is zero.
        metrics.Bottom = horizontalHeader.LineGap != 0
            ? horizontalHeader.LineGap * scale
            : -os2Table.WinDescent * scale;
        metrics.Top = (os2Table.TypoAscender - os2Table.TypoDescender + os2Table.TypoLineGap) * scale;
        // Rounded up; it is added to metrics.Right to give the top of the rectangle below.
        metrics.Index = (int)Math.Ceiling(horizontalHeader.LeftBearing * scale);
        // The rectangle takes the head table's bounding values scaled to 1000 units and truncated
        // toward zero.
        var left = (int)(headTable.Major * scale);
        var top = (int)Math.Ceiling(metrics.Right + metrics.Index);
        var right = (int)(headTable.OffsetY * scale);
        var bottom = (int)metrics.Bottom;
        metrics.Origin = new IntRectangle(left, top, right, bottom);
        metrics.Depth = 80f;
        // Must follow the IsCompact assignment, which decides how BuildWidthTable maps bytes to
        // glyphs.
        metrics.Codes = BuildWidthTable();
        metrics.IsDefault = Tables.ContainsKey(PdfNamedAction.DecryptString("", 1));
        // Guarded so that a zero size can never be a divisor.
        if (os2Table.SubscriptYSize != 0 && os2Table.SuperscriptYSize != 0)
        {
            metrics.Scale = (float)headTable.Revision / os2Table.SubscriptYSize;
            metrics.Skew = (float)headTable.Revision / os2Table.SuperscriptYSize;
        }
        metrics.Weight = os2Table.Selection;
        metrics.Offset = os2Table.TypeFlags;
    }

    /// <summary>
    /// Reads the naming header (format, record count, string storage offset) and every 12-byte
    /// record, then each record's text at table offset + storage offset + record offset. The saved
    /// position returns the reader to the next record after each text read.
    /// </summary>
    private FontTable4 ReadNameTable()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 12));

        reader.Seek(entry.Current);
        var table = default(FontTable4);
        table.Version = reader.ReadUInt16();
        table.GlyphCount = reader.ReadUInt16();
        table.Flags = reader.ReadUInt16();
        table.Tables = new StringRecord[table.GlyphCount];
        var position = reader.BaseStream.Position;
        var recordSize = 12;
        for (var index = 0; index < table.GlyphCount; ++index)
        {
            reader.Seek(position);
            var record = default(StringRecord);
            record.A = reader.ReadUInt16();
            record.B = reader.ReadUInt16();
            record.C = reader.ReadUInt16();
            record.D = reader.ReadUInt16();
            record.E = reader.ReadUInt16();
            record.F = reader.ReadUInt16();

            reader.Seek(entry.Current + table.Flags + record.F);
            // Platform IDs 0 and 3 set the flag that tells ReadTextString to decode two-byte text.
            var unicode = record.A == 0 || record.A == 3;
            record.Text = reader.ReadTextString(record.E, unicode);
            table.Tables[index] = record;
            position += recordSize;
        }
        return table;
    }

    /// <summary>
    /// Fields are read in file order, so the sequence must not change. Revision is used elsewhere
    /// as units per em, and Top as the location format flag.
    /// </summary>
    private TtfHeadTable ReadHeadTable()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 14));

        reader.Seek(entry.Current);
        var headTable = new TtfHeadTable();
        headTable.Ratio = reader.ReadF2Dot14();
        headTable.Scale = reader.ReadF2Dot14();
        headTable.Checksum = reader.ReadUInt32();
        headTable.Size = reader.ReadUInt32();
        headTable.Reserved = reader.ReadUInt16();
        headTable.Revision = reader.ReadUInt16();
        headTable.ModifiedTicks = reader.ReadInt64();
        headTable.CreatedTicks = reader.ReadInt64();
        headTable.Major = reader.ReadInt16();
        headTable.Minor = reader.ReadInt16();
        headTable.OffsetY = reader.ReadInt16();
        headTable.OffsetX = reader.ReadInt16();
        headTable.Padding = reader.ReadUInt16();
        headTable.Marker = reader.ReadUInt16();
        headTable.Left = reader.ReadInt16();
        headTable.Top = reader.ReadInt16();
        headTable.Right = reader.ReadInt16();
        return headTable;
    }

    /// <summary>
    /// Reads the horizontal header in file order, skipping 8 reserved bytes before the last two
    /// fields. The final field is the number of width records that ReadWidths reads.
    /// </summary>
    private GlyphMetrics ReadHorizontalHeader()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 18));

        reader.Seek(entry.Current);
        var header = default(GlyphMetrics);
        header.Scale = reader.ReadF2Dot14();
        header.Ascender = reader.ReadInt16();
        header.LineGap = reader.ReadInt16();
        header.LeftBearing = reader.ReadInt16();
        header.Descender = reader.ReadUInt16();
        header.RightBearing = reader.ReadInt16();
        header.XMin = reader.ReadInt16();
        header.YMin = reader.ReadInt16();
        header.XMax = reader.ReadInt16();
        header.YMax = reader.ReadInt16();
        header.Slant = reader.ReadInt16();
        reader.Skip(8L);
        header.Weight = reader.ReadInt16();
        header.AdvanceWidth = reader.ReadUInt16();
        return header;
    }

    /// <summary>
    /// Version 0 and 1 tables end after the code page ranges, so the later fields stay zero and
    /// ApplyMetrics falls back for the cap height.
    /// </summary>
    private TtfOs2Table ReadOs2Table()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 0));

        reader.Seek(entry.Current);
        var table = default(TtfOs2Table);
        table.Version = reader.ReadUInt16();
        table.AverageCharWidth = reader.ReadInt16();
        table.WeightClass = reader.ReadUInt16();
        table.WidthClass = reader.ReadUInt16();
        table.TypeFlags = reader.ReadInt16();
        table.SubscriptXSize = reader.ReadInt16();
        table.SubscriptYSize = reader.ReadInt16();
        table.SubscriptXOffset = reader.ReadInt16();
        table.SubscriptYOffset = reader.ReadInt16();
        table.SuperscriptXSize = reader.ReadInt16();
        table.SuperscriptYSize = reader.ReadInt16();
        table.SuperscriptXOffset = reader.ReadInt16();
        table.SuperscriptYOffset = reader.ReadInt16();
        table.StrikeoutSize = reader.ReadInt16();
        table.StrikeoutPosition = reader.ReadInt16();
        table.FamilyClass = reader.ReadInt16();
        table.Panose = reader.ReadBytes(10);
        table.UnicodeRange1 = reader.ReadUInt32();
        table.UnicodeRange2 = reader.ReadUInt32();
        table.UnicodeRange3 = reader.ReadUInt32();
        table.UnicodeRange4 = reader.ReadUInt32();
        table.VendorId = reader.ReadBytes(4);
        table.Selection = reader.ReadUInt16();
        table.FirstCharIndex = reader.ReadUInt16();
        table.LastCharIndex = reader.ReadUInt16();
        table.TypoAscender = reader.ReadInt16();
        table.TypoDescender = reader.ReadInt16();
        table.TypoLineGap = reader.ReadInt16();
        table.WinAscent = reader.ReadUInt16();
        table.WinDescent = reader.ReadUInt16();
        table.CodePageRange1 = reader.ReadUInt32();
        table.CodePageRange2 = reader.ReadUInt32();
        if (table.Version > 1)
        {
            table.XHeight = reader.ReadInt16();
            table.CapHeight = reader.ReadInt16();
            table.DefaultChar = reader.ReadUInt16();
            table.BreakChar = reader.ReadUInt16();
            table.MaxContext = reader.ReadUInt16();
        }
        return table;
    }

    /// <summary>
    /// Only IsFixedPitch and ItalicAngle are used by ApplyMetrics.
    /// </summary>
    private TtfPostTable ReadPostTable()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 12));

        reader.Seek(entry.Current);
        var postTable = new TtfPostTable();
        postTable.FormatType = reader.ReadF2Dot14();
        postTable.ItalicAngle = reader.ReadF2Dot14();
        postTable.UnderlinePosition = reader.ReadInt16();
        postTable.UnderlineThickness = reader.ReadInt16();
        postTable.IsFixedPitch = reader.ReadUInt32();
        postTable.MinMemType42 = reader.ReadUInt32();
        postTable.MaxMemType42 = reader.ReadUInt32();
        postTable.MinMemType1 = reader.ReadUInt32();
        postTable.MaxMemType1 = reader.ReadUInt32();
        return postTable;
    }

    /// <summary>
    /// Reads count 4-byte records (advance, side bearing) and scales each advance to 1000 units
    /// with integer division: 1229 × 1000 / 2048 = 600.
    /// </summary>
    private int[] ReadWidths(int count, int unitsPerEm)
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 17));

        reader.Seek(entry.Current);
        var numArray = new int[count];
        var index = 0;
        while (index < count)
        {
            var pair = default(PairEntry);
            pair.Key = reader.ReadUInt16();
            pair.Value = reader.ReadInt16();
            var width = pair.Key * StandardUnits / unitsPerEm;
            numArray[index] = width;
            ++index;
        }
        return numArray;
    }

    /// <summary>
    /// Each 8-byte record holds platform, encoding and subtable offset. The position is saved
    /// because ReadCmapSubtable seeks away, and the next record is read from the saved position.
    /// </summary>
    private CmapEntry[] ReadCmapEntries()
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 4));

        reader.Seek(entry.Current);
        var header = default(TtfCmapHeader);
        header.Version = reader.ReadUInt16();
        header.TableCount = reader.ReadUInt16();
        var position = reader.BaseStream.Position;
        var array = new CmapEntry[header.TableCount];
        var num = 0;

        while (num < header.TableCount)
        {
            reader.Seek(position);
            var cmapEntry = default(CmapEntry);
            cmapEntry.First = reader.ReadUInt16();
            cmapEntry.Second = reader.ReadUInt16();
            cmapEntry.Third = reader.ReadUInt32();
            position = reader.BaseStream.Position;
            ReadCmapSubtable(cmapEntry);
            array[num] = cmapEntry;
            ++num;
        }
        return array;
    }

    /// <summary>
    /// Subtables with an unrecognised platform/encoding pair are skipped before their format is
    /// looked at. Formats other than the three handled are ignored, leaving their codes unmapped.
    /// </summary>
    private void ReadCmapSubtable(CmapEntry cmapEntry)
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 11));

        reader.Seek(entry.Current + cmapEntry.Third);
        var format = (TtfCmapFormat)reader.ReadUInt16();
        var encoding = GetEncoding(cmapEntry.First, cmapEntry.Second);
        if (encoding == TtfCmapEncoding.Unknown)
            return;

        switch (format)
        {
            case TtfCmapFormat.Apple:
                ReadCmapFormat0(cmapEntry, encoding);
                break;

            case TtfCmapFormat.Microsoft:
                ReadCmapFormat4(cmapEntry, encoding);
                break;

            case TtfCmapFormat.Trimmed:
                ReadCmapFormat6(cmapEntry, encoding);
                break;
        }
    }

    /// <summary>
    /// Maps each of the 256 byte codes to the one-byte glyph index that follows the 6-byte header.
    /// </summary>
    private void ReadCmapFormat0(CmapEntry cmapEntry, TtfCmapEncoding encoding)
    {
        var entry = GetTable(PdfNamedAction.DecryptString("", 0));

        reader.Seek(entry.Current + cmapEntry.Third);
        var header = default(CmapFormat0Header);
        header.Format = reader.ReadUInt16();
        header.Length = reader.ReadUInt16();
        header.Language = reader.ReadUInt16();
        var index = 0;
        var count = 256;
        while (index < count)
        {
            var glyph = default(OrderedIndex);
            glyph.Index = reader.ReadByte();
            glyph.Width = GetWidth(glyph.Index);
            glyph.CharCode = index;
            CodeGlyphs[index] = glyph;
            AddGlyph(glyph, encoding);
            maxCharCode = Math.Max(index, maxCharCode);
            ++index;
        }
    }

    /// <summary>
    /// Reads a segment-mapped subtable. The field read into UnitsPerEm is twice the segment count;
    /// Offsets holds each segment's end code, Widths its start code, Heights the delta added to the
    /// glyph index, Advances the range offset, and Kerning the trailing glyph index array. Unicode
    /// subtables fill UnicodeGlyphs; others fill CodeGlyphs.
    /// </summary>
    private void ReadCmapFormat4(CmapEntry cmapEntry, TtfCmapEncoding encoding)
    {
        var entry = GetTable("cmap");

        reader.Seek(entry.Current + cmapEntry.Third);
        var glyphs = encoding == TtfCmapEncoding.Unicode ? UnicodeGlyphs : CodeGlyphs;
        var table = default(CmapFormat4Table);
        table.Version = reader.ReadUInt16();
        table.Revision = reader.ReadUInt16();
        table.Flags = reader.ReadUInt16();
        table.UnitsPerEm = reader.ReadUInt16();
        table.Created = reader.ReadUInt16();
        table.Modified = reader.ReadUInt16();
        table.MinX = reader.ReadUInt16();
        var segmentCount = table.UnitsPerEm / 2;
        table.Offsets = ReadUInt16Array(segmentCount);
        table.MacStyle = reader.ReadUInt16();
        table.Widths = ReadUInt16Array(segmentCount);
        table.Heights = ReadUInt16Array(segmentCount);
        table.Advances = ReadUInt16Array(segmentCount);
        // Length in 2-byte words, minus the 8 header words and the four segment arrays. For length
        // 48 and 2 segments: 48 / 2 − 8 − 2 × 4 = 8 entries. Clamped at zero.
        var glyphIdCount = Math.Max(0, table.Revision / 2 - 8 - segmentCount * 4);
        table.Kerning = ReadUInt16Array(glyphIdCount);
        var glyphIndex = 0;
        for (var segment = 0; segment < segmentCount; ++segment)
        {
            int code = table.Widths[segment];
            int endCode = table.Offsets[segment];
            while (code <= endCode)
            {
                // Code 65535 ends the walk of this segment without mapping it.
                if (code == 65535)
                    break;

                if (table.Advances[segment] == 0)
                {
                    // Without a range offset the glyph is code + delta, wrapped to 16 bits: code
                    // 65 with delta 65507 gives (65 + 65507) & 65535 = 36.
                    glyphIndex = code + table.Heights[segment] & 65535;
                }
                else
                {
                    // Turns the byte range offset, which is relative to this segment's slot in the
                    // range-offset array, into an index into the glyph array. Segment 1 of 2 with
                    // range offset 4 and a code 3 past the start gives 1 + 2 − 2 + 3 = 4. Indices
                    // outside the array skip the code.
                    var arrayIndex = segment + table.Advances[segment] / 2 - segmentCount + code - table.Widths[segment];
                    if (arrayIndex < 0 || arrayIndex >= table.Kerning.Length)
                    {
                        ++code;
                        continue;
                    }
                    // The delta is added to the looked-up index too, modulo 65536.
                    glyphIndex = table.Kerning[arrayIndex] + table.Heights[segment] & 65535;
                }

                var glyph = default(OrderedIndex);
                glyph.Index = glyphIndex;
                glyph.Width = GetWidth(glyph.Index);
                // In a symbol subtable, codes 0xF000–0xF0FF are stored under their low byte, so
                // 0xF041 is stored as 0x41. Later codes overwrite earlier entries with the same
                // key.
                var charCode = encoding == TtfCmapEncoding.Symbol && (code & 65280) == 61440
                    ? code & 255
                    : code;
                glyph.CharCode = charCode;
                glyphs[charCode] = glyph;
                AddGlyph(glyph, encoding);
                ++code;
            }
        }
    }

    /// <summary>
    /// Reads a trimmed table. After the 10-byte header, header.D is the first code and header.E the
    /// entry count. CodeGlyphs is keyed by position in the run, while CharCode carries the real
    /// code: with first code 32, the third entry is stored under key 2 with CharCode 34.
    /// </summary>
    private void ReadCmapFormat6(CmapEntry cmapEntry, TtfCmapEncoding encoding)
    {
        var entry = GetTable("cmap");

        reader.Seek(entry.Current + cmapEntry.Third);
        var header = default(CmapFormat6Header);
        header.A = reader.ReadUInt16();
        header.B = reader.ReadUInt16();
        header.C = reader.ReadUInt16();
        header.D = reader.ReadUInt16();
        header.E = reader.ReadUInt16();
        var i = 0;
        var num = header.E;
        while (i < num)
        {
            var glyph = default(OrderedIndex);
            glyph.Index = reader.ReadUInt16();
            glyph.Width = GetWidth(glyph.Index);
            glyph.CharCode = i + header.D;
            CodeGlyphs[i] = glyph;
            AddGlyph(glyph, encoding);
            maxCharCode = Math.Max(i, maxCharCode);
            ++i;
        }
    }

    /// <summary>
    /// Reads as many entries as the table length allows, clamped to the bytes left in the stream.
    /// Short entries are stored halved, so 0x0100 reads as 512; long entries are taken as they are.
    /// </summary>
    private TtfLocaTable ReadLocaTable(bool shortFormat)
    {
        var entry = GetTable("loca");

        reader.Seek(entry.Current);
        var table = default(TtfLocaTable);
        uint[] numArray;
        var available = reader.BaseStream.Length - reader.BaseStream.Position;
        var limit = (int)Math.Max(0L, Math.Min(entry.Limit, available));
        if (shortFormat)
        {
            var count = limit / 2;
            numArray = new uint[count];
            var index = 0;
            while (index < count)
            {
                numArray[index] = reader.ReadUInt16() * 2U;
                ++index;
            }
        }
        else
        {
            var count = limit / 4;
            numArray = new uint[count];
            var index = 0;
            while (index < count)
            {
                numArray[index] = reader.ReadUInt32();
                ++index;
            }
        }
        table.Entries = numArray;
        return table;
    }

    private ushort[] ReadUInt16Array(int count)
    {
        var ushortArray = new ushort[count];
        var index = 0;
        while (index < count)
        {
            ushortArray[index] = reader.ReadUInt16();
            ++index;
        }
        return ushortArray;
    }

    /// <summary>
    /// Files the glyph under its glyph index, with Macintosh subtables sharing the symbol
    /// dictionary. ReadCmapSubtable filters out Unknown encodings before any caller gets here.
    /// </summary>
    private void AddGlyph(OrderedIndex glyph, TtfCmapEncoding encoding)
    {
        Dictionary<int, OrderedIndex> dictionary = null;
        switch (encoding)
        {
            case TtfCmapEncoding.Symbol:
                dictionary = SymbolIndexGlyphs;
                break;

            case TtfCmapEncoding.Unicode:
                dictionary = UnicodeIndexGlyphs;
                break;

            case TtfCmapEncoding.Macintosh:
                dictionary = SymbolIndexGlyphs;
                break;
        }

        dictionary[glyph.Index] = glyph;
    }

    internal int GetGlyphWidth(int glyphIndex)
    {
        return GetWidth(glyphIndex);
    }

    /// <summary>The other copies' name of LoadCharMap (characters and their glyph codes).</summary>
    internal void SetUsedGlyphs(string symbols, string codes)
    {
        LoadCharMap(symbols, codes);
    }

    /// <summary>
    /// Indices past the end take the last width, since width records may cover fewer glyphs than
    /// the font has. Negative indices or an empty array give 0.
    /// </summary>
    private int GetWidth(int glyphIndex)
    {
        if (widths.Length == 0 || glyphIndex < 0)
            return 0;

        if (glyphIndex >= widths.Length)
            glyphIndex = widths.Length - 1;

        return widths[glyphIndex];
    }

    /// <summary>
    /// Gives a width for each byte 0–255. Symbolic fonts look the byte up as a code directly.
    /// Others first decode it as Windows-1252, so byte 0x80 asks for U+20AC, and a missing glyph
    /// takes the space width.
    /// </summary>
    private int[] BuildWidthTable()
    {
        var numArray = new int[256];
        if (metrics.IsCompact)
        {
            for (var index = 0; index < 256; ++index)
            {
                var glyph = GetGlyph((char)index);
                numArray[index] = glyph.IsEmpty ? 0 : glyph.Width;
            }
        }
        else
        {
            var bytes = new byte[1];
            for (var index = 0; index < 256; ++index)
            {
                bytes[0] = (byte)index;
                var text = AnsiEncoding.GetString(bytes, 0, bytes.Length);
                // '?' stands in if decoding yields no character.
                var symbol = text.Length > 0 ? text[0] : '?';
                var glyph = GetGlyph(symbol);
                if (glyph.IsEmpty)
                    glyph = GetGlyph(' ');
                numArray[index] = glyph.IsEmpty ? 0 : glyph.Width;
            }
        }
        return numArray;
    }

    private void CheckVersion()
    {
        // Consumes the first four bytes, leaving the reader at the table count.
        var version = reader.ReadInt32();
        if (version != TrueTypeVersion && version != OpenTypeVersion)
            throw new PdfException(PdfNamedAction.DecryptString("", 13));
    }

    /// <summary>
    /// Only three platform/encoding pairs are recognised: (3,0) symbol, (3,1) Unicode and (1,0)
    /// Macintosh.
    /// </summary>
    private TtfCmapEncoding GetEncoding(int platformId, int encodingId)
    {
        TtfCmapEncoding ttfCmapEncoding;
        if (platformId == 3 && encodingId == 0)
            ttfCmapEncoding = TtfCmapEncoding.Symbol;
        else if (platformId == 3 && encodingId == 1)
            ttfCmapEncoding = TtfCmapEncoding.Unicode;
        else if (platformId == 1 && encodingId == 0)
            ttfCmapEncoding = TtfCmapEncoding.Macintosh;
        else
            ttfCmapEncoding = TtfCmapEncoding.Unknown;

        return ttfCmapEncoding;
    }

    /// <summary>
    /// A missing tag yields a default entry instead of an exception; only a null name throws.
    /// </summary>
    private TableEntry GetTable(string tableName)
    {
        return tableName == null
            ? throw new ArgumentNullException(nameof(tableName))
            : Tables.ContainsKey(tableName) ? Tables[tableName] : default(TableEntry);
    }

    /// <summary>
    /// Glyph 0 is always kept. The snapshot lets AddCompositeGlyph add component indices to
    /// glyphIds while the original keys are enumerated; enumerating glyphIds itself would throw
    /// once it changes.
    /// </summary>
    private void AddCompositeGlyphs(Dictionary<int, int> glyphIds, TtfLocaTable locaTable)
    {
        if (glyphIds == null)
            throw new ArgumentNullException(nameof(glyphIds));

        if (!glyphIds.ContainsKey(0))
            glyphIds.Add(0, 0);

        var dictionary = new Dictionary<int, int>(glyphIds.Count);
        foreach (var pair in glyphIds)
            dictionary.Add(pair.Key, pair.Value);

        foreach (var pair in dictionary)
            AddCompositeGlyph(glyphIds, pair.Key, locaTable);
    }

    /// <summary>
    /// Reads the glyph header; a negative contour count marks a composite, whose component records
    /// are walked and added with value 0. Empty glyphs (equal consecutive loca offsets) and indices
    /// without a following entry are skipped.
    /// </summary>
    private void AddCompositeGlyph(Dictionary<int, int> glyphIds, int glyphIndex, TtfLocaTable locaTable)
    {
        if (glyphIds == null)
            throw new ArgumentNullException(nameof(glyphIds));

        if (glyphIndex >= locaTable.Entries.Length - 1)
            return;

        var offset = locaTable.Entries[glyphIndex];
        if (offset == locaTable.Entries[glyphIndex + 1])
            return;

        var entry = GetTable("glyf");

        reader.Seek(entry.Current + offset);
        var header = default(ShortRecord);
        header.A = reader.ReadInt16();
        header.B = reader.ReadInt16();
        header.C = reader.ReadInt16();
        header.D = reader.ReadInt16();
        header.E = reader.ReadInt16();
        if (header.A >= 0)
            return;

        while (true)
        {
            var flags = reader.ReadUInt16();
            var componentIndex = reader.ReadUInt16();

            if (!glyphIds.ContainsKey(componentIndex))
                glyphIds.Add(componentIndex, 0);

            // Bit 32 says more components follow; without it the walk ends.
            if ((flags & 32) == 0)
                return;

            // Skips the arguments (4 bytes when bit 1 marks word arguments, else 2) and then the
            // transform: 2 bytes for one scale, 4 for separate x and y scales, 8 for a 2×2 matrix.
            // Flags 0x0029 thus skip 4 + 2 = 6 bytes.
            var skip = (flags & 1) != 0 ? 4 : 2;
            if ((flags & 8) != 0)
                skip += 2;
            else if ((flags & 64) != 0)
                skip += 4;
            else if ((flags & 128) != 0)
                skip += 8;

            reader.Skip(skip);
        }
    }

    /// <summary>
    /// Totals the outline bytes of the selected glyphs, with checked arithmetic so an overflow
    /// throws. It then walks every old index, recording the current write position as its new
    /// offset and copying bytes only for selected glyphs. With glyphs 0 and 3 of lengths 20 and 40,
    /// the new offsets start 0, 20, 20, 20, 60, leaving glyphs 1 and 2 empty while glyph indices
    /// stay unchanged.
    /// </summary>
    private uint CopyGlyphData(Dictionary<int, int> glyphIds, TtfLocaTable locaTable, out int[] newLocaTable, out byte[] glyphData)
    {
        if (glyphIds == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));

        newLocaTable = new int[locaTable.Entries.Length];
        var intList = new List<int>(glyphIds.Keys);
        var array = intList.ToArray();
        Array.Sort(array);
        var entry = GetTable("glyf");
        uint num1 = 0;
        foreach (var key in array)
        {
            if (IsGlyphRangeValid(locaTable, key, entry))
                num1 = checked(num1 + (locaTable.Entries[key + 1] - locaTable.Entries[key]));
        }

        // Padded to a multiple of four; the padding bytes stay zero.
        glyphData = new byte[Align(num1)];
        var position = 0;
        var next = 0;
        for (var index = 0; index < newLocaTable.Length; ++index)
        {
            newLocaTable[index] = position;
            // array is sorted, so a single cursor matches the selected indices in step with the
            // walk.
            if (next >= array.Length || array[next] != index)
                continue;

            ++next;
            if (!IsGlyphRangeValid(locaTable, index, entry))
                continue;

            var start = (int)locaTable.Entries[index];
            var length = (int)(locaTable.Entries[index + 1] - locaTable.Entries[index]);
            if (length <= 0)
                continue;

            reader.Seek(entry.Current + start);
            reader.FillBuffer(glyphData, position, length);
            position += length;
        }
        return num1;
    }

    /// <summary>
    /// A glyph is copied only when it has a following loca entry, a non-empty range, and ends
    /// within the stored glyf length.
    /// </summary>
    private bool IsGlyphRangeValid(TtfLocaTable locaTable, int glyphIndex, TableEntry glyfEntry)
    {
        if (glyphIndex < 0 || glyphIndex + 1 >= locaTable.Entries.Length || glyfEntry.Limit < 0)
            return false;

        var start = locaTable.Entries[glyphIndex];
        var end = locaTable.Entries[glyphIndex + 1];
        return end > start && end <= (uint)glyfEntry.Limit;
    }

    /// <summary>
    /// Writes the new offsets, halved as 16-bit values in short format or as 32-bit values in long
    /// format. 5 entries in short format make 10 bytes in a 12-byte padded buffer, and 10 is
    /// returned.
    /// </summary>
    private int WriteLocaTable(int[] offsets, bool shortFormat, out byte[] data)
    {
        if (offsets == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));

        var length = offsets.Length * 2;
        if (!shortFormat)
            length = offsets.Length * 4;
        int val = (int)Align((uint)length);
        var writer = new BigEndianWriter(val);
        data = writer.Buffer;

        foreach (int offset in offsets)
        {
            if (shortFormat)
                writer.Write((short)(offset / 2));
            else
                writer.Write(offset);
        }
        return length;
    }

    /// <summary>
    /// Writes the offset table (version, table count, searchRange, entrySelector, rangeShift), then
    /// the directory and the table bodies, into one buffer sized in advance by GetFontFileSize.
    /// </summary>
    private byte[] BuildFontFile(byte[] indexToLocation, byte[] glyphData, uint glyphTableSize, uint locaTableSize)
    {
        if (indexToLocation == null)
            throw new ArgumentNullException("indexToGlyphData");

        if (glyphData == null)
            throw new ArgumentNullException("glyphData");
        short tableCount = 0;
        var size = GetFontFileSize(indexToLocation, glyphData, out tableCount);

        var writer = new BigEndianWriter(size);
        writer.Write(TrueTypeVersion);
        writer.Write(tableCount);

        // tableCount is at most 2 plus the seven other names, so it stays within the table.
        short entrySelector = EntrySelectors[tableCount];
        writer.Write((short)((1 << entrySelector) * TableRecordSize));
        writer.Write(entrySelector);
        writer.Write((short)((tableCount - (1 << entrySelector)) * TableRecordSize));

        WriteTableDirectory(writer, tableCount, indexToLocation, glyphData, glyphTableSize, locaTableSize);
        WriteTables(writer, indexToLocation, glyphData);
        return writer.Buffer;
    }

    /// <summary>
    /// Counts loca and glyf as always present, plus each other listed table whose entry is not
    /// IsDone, and adds those tables' 4-byte-aligned lengths. It then adds the two new tables, 16
    /// bytes per directory record and the 12-byte header.
    /// </summary>
    private int GetFontFileSize(byte[] indexToLocation, byte[] glyphData, out short tableCount)
    {
        if (indexToLocation == null)
            throw new ArgumentNullException("");

        if (glyphData == null)
            throw new ArgumentNullException(nameof(glyphData));

        tableCount = 2;
        var names = TableNames;
        var size = 0;
        foreach (string name in names)
        {
            if (name == "loca" || name == "glyf")
                continue;

            var entry = GetTable(name);
            if (entry.IsDone)
                continue;

            tableCount = (short)(tableCount + 1);
            size += (int)Align((uint)entry.Limit);
        }
        size += indexToLocation.Length;
        size += glyphData.Length;
        size += tableCount * TableRecordSize + 12;
        return size;
    }

    /// <summary>
    /// Sums the data as big-endian 32-bit words by adding each byte lane separately and
    /// recombining. For bytes 00 00 01 02 00 00 00 03, the lane sums give 5 + (1 &lt;&lt; 8) = 261,
    /// the same as 0x0102 + 0x0003.
    /// </summary>
    private int CalculateChecksum(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("");

        var num1 = 0;
        var num2 = 0;
        var num3 = 0;
        var num4 = 0;
        var num5 = 0;
        var num6 = 0;
        var num7 = (data.Length + 1) / 4;
        while (num6 < num7)
        {
            num5 += data[num1++] & 255;
            num4 += data[num1++] & 255;
            num3 += data[num1++] & 255;
            num2 += data[num1++] & 255;
            ++num6;
        }
        return num2 + (num3 << 8) + (num4 << 16) + (num5 << 24);
    }

    /// <summary>
    /// Writes one 16-byte record per present table, in TableNames order. The first body starts
    /// after the header and directory, at 9 × 16 + 12 = 156 for nine tables, and each next offset
    /// adds the previous length rounded up to four. Copied tables keep their original checksum;
    /// loca and glyf get new ones computed over the new data.
    /// </summary>
    private void WriteTableDirectory(BigEndianWriter writer, short tableCount, byte[] indexToLocation, byte[] glyphData, uint glyphTableSize, uint locaTableSize)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));

        if (indexToLocation == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));

        if (glyphData == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));

        var names = TableNames;
        var num1 = (uint)(tableCount * TableRecordSize + 12);
        uint num3 = 0;

        foreach (string name in names)
        {
            var entry = GetTable(name);
            if (entry.IsDone)
                continue;

            writer.Write(name);
            if (name == "glyf")
            {
                writer.Write(CalculateChecksum(glyphData));
                num3 = glyphTableSize;
            }
            else if (name == "loca")
            {
                writer.Write(CalculateChecksum(indexToLocation));
                num3 = locaTableSize;
            }
            else
            {
                writer.Write(entry.Step);
                num3 = (uint)entry.Limit;
            }
            writer.Write(num1);
            writer.Write(num3);
            num1 += Align(num3);
        }
    }

    /// <summary>
    /// Writes the bodies in the same order and with the same padding as the directory, so the
    /// recorded offsets hold. Each copied table is read into a buffer rounded up to four bytes,
    /// leaving the extra bytes zero.
    /// </summary>
    private void WriteTables(BigEndianWriter writer, byte[] indexToLocation, byte[] glyphData)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));

        if (indexToLocation == null)
            throw new ArgumentNullException("indexToLocation");

        if (glyphData == null)
            throw new ArgumentNullException("glyphData");

        var names = TableNames;
        foreach (string name in names)
        {
            var entry = GetTable(name);
            if (entry.IsDone)
                continue;

            if (name == "glyf")
            {
                writer.WriteBytes(glyphData);
            }
            else if (name == "loca")
            {
                writer.WriteBytes(indexToLocation);
            }
            else
            {
                var numArray = new byte[(int)Align((uint)entry.Limit)];
                reader.Seek(entry.Current);
                reader.FillBuffer(numArray, 0, entry.Limit);
                writer.WriteBytes(numArray);
            }
        }
    }

    /// <summary>
    /// Only platform 3 records are used: name ID 1 fills Label, 6 fills Name and 4 fills Tag. Later
    /// matches overwrite earlier ones until all three are set, at which point the scan stops.
    /// </summary>
    private void ReadNames(FontTable4 nameTable)
    {
        for (var index = 0; index < nameTable.GlyphCount; ++index)
        {
            var record = nameTable.Tables[index];
            if (record.A == 3)
            {
                if (record.D == 1)
                    metrics.Label = record.Text;
                else if (record.D == 6)
                    metrics.Name = record.Text;
                else if (record.D == 4)
                    metrics.Tag = record.Text;
            }
            if (metrics.Label != null && metrics.Name != null && metrics.Tag != null)
                return;
        }
    }

    /// <summary>
    /// Rounds up to a multiple of four: 13 becomes 16, and 16 stays 16.
    /// </summary>
    private uint Align(uint value)
    {
        return value + 3U & 4294967292U;
    }

    private OrderedIndex GetDefaultGlyph()
    {
        return GetGlyph(' ');
    }

    /// <summary>
    /// Selects the font into a GDI device context and asks GDI for one table's raw bytes. A first
    /// call with no buffer returns the size (uint.MaxValue signals failure), and a second call
    /// fills an array of that size.
    /// </summary>
    private byte[] GetFontData(Font sourceFont, uint table)
    {
        if (sourceFont == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));

        var dc = GdiNative.CreateDC(PdfNamedAction.DecryptString("", 8), null, null, IntPtr.Zero);
        var hfont = sourceFont.ToHfont();
        var other = GdiNative.SelectObject(dc, hfont);
        var fontData = GdiNative.GetFontData(dc, table, 0U, null, 0U);
        if (fontData == uint.MaxValue)
        {
            Win32Native.GetLastError();
            throw new PdfException("");
        }
        var numArray = new byte[fontData];
        GdiNative.GetFontData(dc, table, 0U, numArray, fontData);
        var obj = GdiNative.SelectObject(dc, other);
        GdiNative.DeleteObject(obj);
        GdiNative.DeleteObject(other);
        GdiNative.DeleteDC(hfont);
        GdiNative.DeleteDC(dc);
        return numArray;
    }

    /// <summary>
    /// Finds how far a table's bytes in the stream sit before the offset the directory gives.
    /// Starting at the recorded offset, it compares Limit bytes with GDI's copy of the table and
    /// steps back 4 bytes at a time until they match; a match at 1024 for a recorded 2048 returns
    /// −1024. No match, or no font, returns 0. The stream position is restored so directory reading
    /// can continue.
    /// </summary>
    private int FindTableOffset(TableEntry entry, string tag, TtfBinaryReader source)
    {
        if (tag == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));

        if (source == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));

        var offset = 0;
        if (Font == null)
            return offset;

        var tableData = GetFontData(Font, TagToUInt32(tag));
        if (tableData == null)
            return offset;

        var position = (int)source.BaseStream.Position;
        var candidate = entry.Current;
        while (candidate >= 0)
        {
            source.BaseStream.Position = candidate;
            var bytes = source.ReadBytes(entry.Limit);
            if (BytesEqual(tableData, bytes))
            {
                offset = candidate - entry.Current;
                break;
            }
            candidate -= 4;
        }
        source.BaseStream.Position = position;
        return offset;
    }

    /// <summary>
    /// Compares byte by byte; arrays of different length never match.
    /// </summary>
    private bool BytesEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
            return false;
        for (var index = 0; index < second.Length; ++index)
        {
            if (second[index] != first[index])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Packs the tag with its first character in the lowest byte, the order GDI's GetFontData
    /// expects for a table tag.
    /// </summary>
    private uint TagToUInt32(string tag)
    {
        if (tag == null)
            throw new ArgumentNullException("s");

        var bytes = Encoding.UTF8.GetBytes(tag);
        BitConverter.ToUInt32(bytes, 0);
        return (uint)bytes[3] << 24 | (uint)bytes[2] << 16 | (uint)bytes[1] << 8 | bytes[0];
    }
}
