/*
 * Parses a TrueType or OpenType font read through a BinaryReader, answers character-to-glyph and
 * width queries, and writes subset fonts that hold only chosen glyphs. The constructor reads the
 * table directory and the naming records. When a System.Drawing Font is supplied, it can correct
 * table offsets by comparing table bytes with the copy GDI returns. LoadMetrics must then run
 * before lookups or subsetting, because it fills the widths, the loca format flag, the cmap maps
 * and FontMetrics. Cmap data lands in maps keyed by character code and by glyph index, split
 * between Unicode and symbol or Macintosh encodings, and mMetrics.IsSymbol chooses which pair
 * GetGlyph and GetGlyphByIndex consult. CreateFontSubset collects glyph indices, adds the
 * components of composite glyphs, rebuilds glyph and loca data, and copies the remaining tables
 * from the source in TableNames order.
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

internal class FontFileParser
{
    #region Fields

    /// <summary>
    /// Number of output units per em. ReadWidths and InitializeMetrics scale font units by the same
    /// 1000 written as literals, so an advance of 1229 in a 2048-unit em becomes 600.
    /// </summary>
    internal const int FontUnitScale = 1000;

    /// <summary>
    /// Version value CheckFontVersion accepts as the first 32 bits of the file, and the value
    /// CreateFont writes at the start of every subset.
    /// </summary>
    private const int TrueTypeVersion = 65536;

    /// <summary>
    /// Second version value CheckFontVersion accepts; a subset built from such a file is still
    /// headed with TrueTypeVersion.
    /// </summary>
    private const int OpenTypeVersion = 1330926671;

    /// <summary>
    /// Bytes in one table directory record: 4-byte tag, checksum, offset and length. The header
    /// before the records is 12 bytes, so a directory for 11 tables ends at byte 12 + 11 * 16 =
    /// 188.
    /// </summary>
    private const int TableRecordSize = 16;

    /// <summary>
    /// Exact count of codes in 3584 to 3711 (U+0E00 to U+0E7F) that a format-4 subtable must map,
    /// with no code outside the ranges ReadCmapFormat4 lists, for mIsSymbolic to be set.
    /// </summary>
    private const int ThaiGlyphCount = 87;

    /// <summary>
    /// Windows-1252 encoding; GetWidthTable uses it to turn each byte value from 0 to 255 into the
    /// character whose width fills that slot.
    /// </summary>
    internal static readonly Encoding AsciiEncoding;

    /// <summary>
    /// Tags of the tables a subset may contain. GetFontSize, WriteTableDirectory and WriteTables
    /// walk this array in the same order and skip the same absent tables, which keeps directory
    /// offsets in step with the bytes written.
    /// </summary>
    private static readonly string[] TableNames;

    /// <summary>
    /// floor(log2 n) for n from 0 to 20, indexed by table count when CreateFont fills the directory
    /// header; a count above 20 would index past the end.
    /// </summary>
    private static readonly short[] EntrySelectors;

    /// <summary>
    /// Positioned reader over the font bytes. Nearly every read method seeks it, so methods that
    /// loop over records save and re-seek their own positions.
    /// </summary>
    private FontStreamReader mTtfReader;

    /// <summary>
    /// Table tag to directory record, with each offset already moved by any shift found while
    /// reading the directory.
    /// </summary>
    private Dictionary<string, TableRecord3> mTableDictionary;

    private FontMetrics mMetrics;

    private GlyphTable mGlyphTable;

    private int[] mGlyphWidths;

    /// <summary>
    /// Character code to glyph for non-Unicode data: format 0 and format 6 subtables always land
    /// here, and format 4 subtables do when the encoding is symbol or Macintosh. GetGlyph reads it
    /// for symbol fonts.
    /// </summary>
    private Dictionary<int, CmapGlyph> mMacintoshCmap;

    /// <summary>
    /// Character code to glyph for Unicode format-4 subtables; GetGlyph reads it when the font is
    /// not a symbol font.
    /// </summary>
    private Dictionary<int, CmapGlyph> mUnicodeCmap;

    /// <summary>
    /// Character to glyph index overrides from ChangeCmap4TableKey; GetGlyph consults them only on
    /// the non-symbol path, when the Unicode map lacks the character.
    /// </summary>
    private Dictionary<char, int> mUnicodeDifferences;

    /// <summary>
    /// Character replacements from ChangeCmap6TableKey, applied and then cleared by
    /// GetGlyphIndices, so they last for one subset build.
    /// </summary>
    private Dictionary<char, int> mCharSubstitutions;

    /// <summary>
    /// Glyph index to glyph for symbol and Macintosh subtables, filled by AddGlyph.
    /// </summary>
    private Dictionary<int, CmapGlyph> mMacintoshGlyphs;

    /// <summary>
    /// Glyph index to glyph for Unicode subtables, filled by AddGlyph and read by GetGlyphByIndex
    /// and GetCharCode.
    /// </summary>
    private Dictionary<int, CmapGlyph> mUnicodeGlyphs;

    /// <summary>
    /// True when the header's IndexToLocFormat is 0, meaning loca offsets are stored halved in 16
    /// bits.
    /// </summary>
    private bool mIsShortLocaFormat;

    /// <summary>
    /// Stream position just after the directory records; the offset adjustment compares the lowest
    /// table offset with it.
    /// </summary>
    private long mTableDirectoryEnd;

    /// <summary>
    /// Largest code seen in format 0 or format 6 subtables; GetGlyph reduces symbol codes modulo
    /// this value plus one.
    /// </summary>
    private int mMaxCharCode;

    /// <summary>
    /// Glyph count taken from the 16-bit field at byte 4 of the table ReadGlyphCount looks up.
    /// </summary>
    private int mGlyphCount;

    /// <summary>
    /// Set by ReadCmapFormat4 when a subtable maps exactly ThaiGlyphCount Thai codes and nothing
    /// outside the common ranges. It turns on glyph-name reading in ReadPostTable and name-based
    /// remapping in GetGlyphString and GetGlyphIndices.
    /// </summary>
    private bool mIsSymbolic;

    /// <summary>
    /// Entries that rewrite symbol-font codes above 255 in GetGlyph; InitializeMetrics adds them.
    /// </summary>
    private List<TableEntry> mTableEntries;

    /// <summary>
    /// Optional source font. When set, ReadTableDirectory can compare table bytes with GDI's copy
    /// to detect shifted offsets.
    /// </summary>
    private Font mFont;
    #endregion

    #region Construction

    /// <summary>
    /// Fills the static lookup data once. Encoding.GetEncoding by name needs a code-page provider
    /// registered on runtimes that do not ship Windows-1252 by default.
    /// </summary>
    static FontFileParser()
    {
        AsciiEncoding = Encoding.GetEncoding("Windows-1252");
        TableNames = new string[9];
        TableNames[0] = PdfNamedAction.b("", 15);
        TableNames[1] = PdfNamedAction.b("", 15);
        TableNames[2] = PdfNamedAction.b("", 15);
        TableNames[3] = PdfNamedAction.b("", 15);
        TableNames[4] = PdfNamedAction.b("", 15);
        TableNames[5] = PdfNamedAction.b("", 15);
        TableNames[6] = PdfNamedAction.b("", 15);
        TableNames[7] = PdfNamedAction.b("", 15);
        TableNames[8] = PdfNamedAction.b("", 15);
        // Entry n is floor(log2 n). Entries 8 to 15 are 3, so 11 tables give a search range of 8 *
        // 16 = 128.
        EntrySelectors = new short[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
    }


    /// <summary>
    /// Without a source font, ComputeTableShift returns 0, so table offsets are taken as stored.
    /// Only the directory, the naming records and the header are read here; call LoadMetrics before
    /// any glyph work.
    /// </summary>
    public FontFileParser(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        mTtfReader = new FontStreamReader(reader);
        InitializeFont();

    }


    /// <summary>
    /// A null font is accepted and behaves like the one-argument constructor.
    /// </summary>
    public FontFileParser(BinaryReader reader, Font font)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        mTtfReader = new FontStreamReader(reader);
        this.mFont = font;

        InitializeFont();
    }
    #endregion

    #region Properties

    public int GlyphCount()
    {
        return mGlyphCount;
    }

    public bool IsSymbolic()
    {
        return mIsSymbolic;
    }

    private List<TableEntry> GetTableEntries()
    {
        if (mTableEntries == null)
        {
            mTableEntries = new List<TableEntry>();
        }

        return mTableEntries;
    }

    public BinaryReader GetReader()
    {
        return mTtfReader.GetReader();
    }

    /// <summary>
    /// Swaps the underlying reader but keeps the directory and maps already read, so the new reader
    /// must expose the same font bytes at the same offsets.
    /// </summary>
    public void SetReader(BinaryReader reader)
    {
        mTtfReader.SetReader(reader);
    }

    public FontStreamReader GetReaderWrapper()
    {
        return mTtfReader;
    }

    /// <summary>
    /// Reset and fully filled only by LoadMetrics; before that call it holds just the names and
    /// MacStyle read by the constructor.
    /// </summary>
    public FontMetrics GetFontInfo()
    {
        return mMetrics;
    }

    public GlyphTable GetGlyphTable()
    {
        return mGlyphTable;
    }

    private Dictionary<string, TableRecord3> GetTableDirectory()
    {
        if (mTableDictionary == null)
        {
            mTableDictionary = new Dictionary<string, TableRecord3>();
        }

        return mTableDictionary;
    }

    /// <summary>
    /// Returns the code-keyed map for non-Unicode subtables, creating it on first use so the
    /// readers can add to it without null checks.
    /// </summary>
    internal Dictionary<int, CmapGlyph> GetCmapByCode()
    {
        if (mMacintoshCmap == null)
        {
            mMacintoshCmap = new Dictionary<int, CmapGlyph>();
        }

        return mMacintoshCmap;
    }

    /// <summary>
    /// Returns mUnicodeCmap, which ReadCmapFormat4 keys by character code for Unicode subtables,
    /// creating it on first use.
    /// </summary>
    internal Dictionary<int, CmapGlyph> GetCmapByIndex()
    {
        if (mUnicodeCmap == null)
        {
            mUnicodeCmap = new Dictionary<int, CmapGlyph>();
        }

        return mUnicodeCmap;
    }

    /// <summary>
    /// Returns the glyph-index map AddGlyph uses for symbol and Macintosh encodings.
    /// </summary>
    internal Dictionary<int, CmapGlyph> GetCmapFormat4Map()
    {
        if (mMacintoshGlyphs == null)
        {
            mMacintoshGlyphs = new Dictionary<int, CmapGlyph>();
        }

        return mMacintoshGlyphs;
    }

    /// <summary>
    /// Returns the glyph-index map AddGlyph uses for the Unicode encoding.
    /// </summary>
    internal Dictionary<int, CmapGlyph> GetCmapFormat6Map()
    {
        if (mUnicodeGlyphs == null)
        {
            mUnicodeGlyphs = new Dictionary<int, CmapGlyph>();
        }

        return mUnicodeGlyphs;
    }

    internal Font GetSourceFont()
    {
        return mFont;
    }
    #endregion

    #region Public

    /// <summary>
    /// Disposes the reader and clears the cached maps and table entries. Afterwards mTtfReader and
    /// mGlyphWidths are null, so any further read or width lookup throws.
    /// </summary>
    public void Dispose()
    {

        if (mTtfReader != null)
        {
            mTtfReader.Dispose();
            mTtfReader = null;
        }

        if (mTableDictionary != null)
        {
            mTableDictionary.Clear();
            mTableDictionary = null;
        }

        if (mMacintoshCmap != null)
        {
            mMacintoshCmap.Clear();
            mMacintoshCmap = null;
        }

        if (mUnicodeCmap != null)
        {
            mUnicodeCmap.Clear();
            mUnicodeCmap = null;
        }

        if (mMacintoshGlyphs != null)
        {
            mMacintoshGlyphs.Clear();
            mMacintoshGlyphs = null;
        }

        if (mUnicodeGlyphs != null)
        {
            mUnicodeGlyphs.Clear();
            mUnicodeGlyphs = null;
        }

        if (mTableEntries != null)
        {
            mTableEntries.Clear();
            mTableEntries = null;
        }

        mGlyphWidths = null;
    }

    /// <summary>
    /// Returns false while no directory has been built, as with a font that lists zero tables.
    /// </summary>
    internal bool ContainsTable(string name)
    {
        if (mTableDictionary != null)
        {
            return mTableDictionary.ContainsKey(name);
        }

        else
        {
            return false;
        }
    }

    /// <summary>
    /// A later call for the same character replaces the earlier glyph index.
    /// </summary>
    internal void ChangeCmap4TableKey(char character, int value)
    {
        if (mUnicodeDifferences == null)
        {
            mUnicodeDifferences = new Dictionary<char, int>();
        }
        mUnicodeDifferences[character] = value;
    }

    /// <summary>
    /// Pairs each character with one ';'-separated entry and reads the integer before that entry's
    /// first ','. For characters "ab" and differences "36,x;37", a maps to glyph 36 and b to 37. A
    /// count mismatch changes nothing, and an entry that does not parse stores 0 because TryParse
    /// sets its output to 0 on failure.
    /// </summary>
    internal void ConstructDifferenceEncoding(string characters, string differences)
    {
        string[] differenceCharacters = differences.Split(new char[] { ';' });
        if (differenceCharacters.Length != characters.Length)
        {
            return;
        }

        for (int currentIndex = 0; currentIndex < characters.Length; currentIndex++)
        {
            int currentValue = 0;
            int.TryParse(differenceCharacters[currentIndex].Split(new char[] { ',' })[0], out currentValue);
            ChangeCmap4TableKey(characters[currentIndex], currentValue);
        }
    }

    /// <summary>
    /// Pairs characters and replacements by position, so "ab" with "xy" makes a use x and b use y
    /// in the next GetGlyphIndices call; unequal lengths change nothing.
    /// </summary>
    internal void ChangeCmap6TableKey(string characters, string replacements)
    {
        char[] values = replacements.ToCharArray();
        if (values.Length != characters.Length)
        {
            return;
        }

        for (int i = 0; i < characters.Length; i++)
        {
            int currentValue = values[i];
            if (mCharSubstitutions == null)
            {
                mCharSubstitutions = new Dictionary<char, int>();
            }
            mCharSubstitutions[characters[i]] = currentValue;
        }
    }

    /// <summary>
    /// Resolves a character to its cmap glyph. Non-symbol fonts look the code up in the Unicode map
    /// and then fall back to a glyph index from mUnicodeDifferences. Symbol fonts look it up in the
    /// code map after optional rewriting and reduction. A missing space becomes a default
    /// CmapGlyph, and any other miss returns the space glyph through GetDefaultGlyph.
    /// </summary>
    public CmapGlyph GetGlyph(char ch)
    {
        CmapGlyph? glyph = null;
        int code = ch;

        if (!mMetrics.IsSymbol && mUnicodeCmap != null)
        {
            if (mUnicodeCmap.ContainsKey(code))
            {
                glyph = mUnicodeCmap[code];
            }
            else if (mUnicodeDifferences != null && mUnicodeDifferences.ContainsKey(ch))
            {
                glyph = GetGlyphByIndex(mUnicodeDifferences[ch]);
            }
        }
        else if (mMetrics.IsSymbol && mMacintoshCmap != null)
        {
            // Codes above 255 are passed through each table entry's Process. If the list then
            // holds more than the original code, its last element replaces the code.
            if (ch > 255 && GetTableEntries().Count > 0)
            {
                ArrayList codes = new ArrayList();
                codes.Add((int)ch);
                foreach (TableEntry entry in GetTableEntries())
                {
                    entry.Process(codes);
                }
                if (codes.Count > 1)
                {
                    code = (int)codes[codes.Count - 1];
                }
            }

            // Folds the code into the range the code map covers: with mMaxCharCode 255, 0xF041
            // (61505) becomes 61505 % 256 = 65.
            code %= mMaxCharCode + 1;
            if (mMacintoshCmap.ContainsKey(code))
            {
                glyph = mMacintoshCmap[code];
            }

            // Under PDF/A-1b, a missing symbol glyph becomes a default CmapGlyph instead of
            // falling back to the space glyph.
            if (glyph == null && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                glyph = default(CmapGlyph);
            }
        }

        // Guarantees a result for space, which lets GetDefaultGlyph call back into this method
        // without recursing forever.
        if (ch == ' ' && glyph == null)
        {
            glyph = default(CmapGlyph);
        }

        return glyph ?? GetDefaultGlyph();
    }

    /// <summary>
    /// Looks a glyph up by index in the index map that matches mMetrics.IsSymbol; a miss, or a map
    /// never filled, returns the space glyph.
    /// </summary>
    public CmapGlyph GetGlyphByIndex(int glyphIndex)
    {
        CmapGlyph? glyph = null;

        if (!mMetrics.IsSymbol && mUnicodeGlyphs != null)
        {
            if (mUnicodeGlyphs.ContainsKey(glyphIndex))
            {
                glyph = mUnicodeGlyphs[glyphIndex];
            }
        }
        else if (mMetrics.IsSymbol && mMacintoshGlyphs != null)
        {
            if (mMacintoshGlyphs.ContainsKey(glyphIndex))
            {
                glyph = mMacintoshGlyphs[glyphIndex];
            }
        }

        return glyph ?? GetDefaultGlyph();
    }

    /// <summary>
    /// Only the Unicode index map is consulted, so symbol fonts always get the space glyph's
    /// CharCode.
    /// </summary>
    internal int GetCharCode(int glyphIndex)
    {
        CmapGlyph? glyph = null;

        if (!mMetrics.IsSymbol && mUnicodeGlyphs != null && mUnicodeGlyphs.ContainsKey(glyphIndex))
        {
            glyph = mUnicodeGlyphs[glyphIndex];
        }

        CmapGlyph result = glyph ?? GetDefaultGlyph();
        return result.CharCode;
    }

    /// <summary>
    /// Must run before glyph lookups, widths and subsetting, since it fills every map those methods
    /// read.
    /// </summary>
    public void LoadMetrics()
    {
        ReadFontTables();
    }

    /// <summary>
    /// Builds subset font bytes in five steps: glyph indices for the keys of chars, the source loca
    /// offsets, the components of composite glyphs, the new glyph data with matching loca offsets,
    /// and the serialized loca plus final assembly. Only the dictionary keys are read.
    /// mIsShortLocaFormat comes from LoadMetrics, so that call must come first.
    /// </summary>
    public byte[] CreateFontSubset(Dictionary<char, char> chars)
    {
        Dictionary<int, int> glyphs = GetGlyphIndices(chars);
        LocaTable locaTable = ReadLocaTable(mIsShortLocaFormat);
        AddCompositeGlyphs(glyphs, locaTable);
        int[] newLocaOffsets = null;
        byte[] newGlyphData = null;
        byte[] newLocaData = null;
        uint glyphLength = CreateGlyphTable(glyphs, locaTable, out newLocaOffsets, out newGlyphData);
        int locaLength = CreateLocaTable(newLocaOffsets, mIsShortLocaFormat, out newLocaData);
        byte[] fontData = CreateFont(newLocaData, newGlyphData, glyphLength, (uint)locaLength);
        return fontData;
    }

    /// <summary>
    /// Turns text into a string whose chars are glyph indices, one for each character that resolves
    /// to a non-empty glyph.
    /// </summary>
    public string GetGlyphString(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        char[] result = new char[text.Length];
        int count = 0;
        char previous = '\0';

        for (int i = 0, length = text.Length; i < length; i++)
        {
            char ch = text[i];
            CmapGlyph glyph = GetGlyph(ch);
            int glyphIndex = glyph.Index;

            // For symbolic fonts, a mark that follows certain vowels is swapped for the glyph that
            // the glyph table maps its name to. previous is updated for every character, so the
            // test always sees the one just before.
            if (mIsSymbolic)
            {
                bool combining = IsCombiningMark(ch, previous);
                previous = ch;
                if (combining)
                {
                    string name = mGlyphTable.GetGlyphName(glyphIndex);
                    GlyphMapping mapping = mGlyphTable.GetGlyphMapping(name);
                    if (mapping.IsValid())
                    {
                        glyphIndex = mapping.GlyphIndex;
                    }
                }
            }

            // Characters whose glyph is empty are dropped, so the result can be shorter than text.
            if (!glyph.IsEmpty())
            {
                result[count++] = (char)glyphIndex;
            }
        }

        return new string(result, 0, count);
    }

    /// <summary>
    /// Width in 1000-unit em space; returns 0 when neither the character nor space has a glyph.
    /// </summary>
    public int GetCharWidth(char ch)
    {
        CmapGlyph glyph = GetGlyph(ch);
        if (glyph.IsEmpty())
        {
            glyph = GetDefaultGlyph();
        }

        return glyph.IsEmpty() ? 0 : glyph.Width;
    }

    /// <summary>
    /// True only when the resolved glyph's CharCode equals ch, so a fallback to the space glyph
    /// counts as missing for every character except space.
    /// </summary>
    internal bool ContainsChar(char ch)
    {
        CmapGlyph glyph = GetGlyph(ch);
        if (glyph.IsEmpty())
        {
            glyph = GetDefaultGlyph();
        }

        return glyph.CharCode == ch && !glyph.IsEmpty();
    }

    /// <summary>
    /// Maps glyph index to the character that produced it. A substitution from ChangeCmap6TableKey
    /// replaces the character first, and all substitutions are cleared at the end. For symbolic
    /// fonts, the name-mapped alternate glyph is added too, so marks that GetGlyphString remaps are
    /// embedded. When two characters share a glyph, the one processed last is kept.
    /// </summary>
    internal Dictionary<int, int> GetGlyphIndices(Dictionary<char, char> chars)
    {
        if (chars == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        Dictionary<int, int> glyphs = new Dictionary<int, int>();

        foreach (KeyValuePair<char, char> pair in chars)
        {
            char ch = pair.Key;
            if (mCharSubstitutions != null && mCharSubstitutions.ContainsKey(ch))
            {
                ch = (char)mCharSubstitutions[ch];
            }

            CmapGlyph glyph = GetGlyph(ch);
            int glyphIndex = glyph.Index;

            if (mIsSymbolic)
            {
                string name = mGlyphTable.GetGlyphName(glyphIndex);
                GlyphMapping mapping = mGlyphTable.GetGlyphMapping(name);
                if (mapping.IsValid())
                {
                    glyphs[mapping.GlyphIndex] = ch;
                }
            }

            if (!glyph.IsEmpty())
            {
                glyphs[glyphIndex] = ch;
            }
        }

        if (mCharSubstitutions != null)
        {
            mCharSubstitutions.Clear();
        }

        return glyphs;
    }

    /// <summary>
    /// True for codes 3655 to 3662 (U+0E47 to U+0E4E) directly after 3633 (U+0E31) or 3636 to 3639
    /// (U+0E34 to U+0E37). For example, 3656 after 3636 is true, and 3656 after 3585 is false.
    /// </summary>
    internal bool IsCombiningMark(char ch, char previous)
    {
        if (ch < 3655 || ch > 3662)
        {
            return false;
        }

        return previous == 3633 || (previous >= 3636 && previous <= 3639);
    }

    /// <summary>
    /// Reads the 16-bit count at byte 4 of the looked-up table. This moves the reader, so callers
    /// seek again before their own reads.
    /// </summary>
    internal int ReadGlyphCount()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 13));
        mTtfReader.Seek(table.Offset + 4);
        return mTtfReader.ReadUInt16();
    }

    /// <summary>
    /// Indices past the end of the width array use the last width, so every glyph beyond the
    /// advance records shares the final advance. With 3 widths, index 7 reads entry 2.
    /// </summary>
    internal int GetWidth(int glyphIndex)
    {
        if (glyphIndex >= mGlyphWidths.Length)
        {
            glyphIndex = mGlyphWidths.Length - 1;
        }

        return mGlyphWidths[glyphIndex];
    }
    #endregion

    #region Private

    /// <summary>
    /// Reads only what naming and style need. ReadFontTables later resets FontMetrics and reads the
    /// name and header tables again, so LoadMetrics replaces everything set here.
    /// </summary>
    private void InitializeFont()
    {
        ReadTableDirectory();
        HeadTable nameTable = ReadNameTable();
        HeaderTable header = ReadHeaderTable();
        ReadNames(nameTable);
        mMetrics.MacStyle = header.MacStyle;
    }

    /// <summary>
    /// Reads the directory header and records into the table dictionary. The 6 bytes skipped after
    /// the table count hold the search fields, which CreateFont recomputes for a subset. A shift
    /// found by ComputeTableShift can move each record's offset.
    /// </summary>
    private void ReadTableDirectory()
    {
        mTtfReader.Seek(0L);
        CheckFontVersion();
        int tableCount = mTtfReader.ReadInt16();
        int shift = 0;
        bool shiftKnown = false;
        mTtfReader.Skip(6L);

        for (int i = 0; i < tableCount; i++)
        {
            TableRecord3 entry = default(TableRecord3);
            string tag = mTtfReader.ReadString(4);
            entry.Checksum = mTtfReader.ReadInt32();
            entry.Offset = mTtfReader.ReadInt32();
            entry.Length = mTtfReader.ReadInt32();

            // With the font cache off, the shift is computed again for each record from that
            // record's own table bytes.
            if (!PdfDocument.EnableFontCache)
            {
                shift = ComputeTableShift(entry, tag, mTtfReader);
                shiftKnown = true;
            }
            else
            {
                // With the cache on, only the first record decides the shift: it comes from the
                // cache entry for this Font, or it is computed from the first table and stored.
                // Later records reuse it, and with no source font it stays 0.
                Font font = GetSourceFont();
                if (!shiftKnown && font != null)
                {
                    if (PdfNewDocument.Cache.GetFontOffsets().ContainsKey(font))
                    {
                        shift = PdfNewDocument.Cache.GetFontOffsets()[font];
                    }
                    else
                    {
                        shift = ComputeTableShift(entry, tag, mTtfReader);
                        PdfNewDocument.Cache.GetFontOffsets().Add(font, shift);
                    }
                }
                shiftKnown = true;
            }

            if (shift != 0)
            {
                entry.Offset = entry.Offset + shift;
            }

            GetTableDirectory()[tag] = entry;
        }

        // The offset adjustment below runs only when no record set shiftKnown.
        if (!shiftKnown)
        {
            mTableDirectoryEnd = mTtfReader.GetBaseStream().Position;
            FixTableOffsets();
        }
    }

    /// <summary>
    /// Moves every table so that the lowest offset sits right after the directory. With the
    /// directory ending at 188 and the smallest offset at 204, the shift is 16 and each offset
    /// drops by 16. An offset at or before the directory end stops the scan and serves as the
    /// minimum. A shift of 0 leaves the dictionary as it is.
    /// </summary>
    private void FixTableOffsets()
    {
        int minOffset = int.MaxValue;

        foreach (KeyValuePair<string, TableRecord3> pair in GetTableDirectory())
        {
            int offset = pair.Value.Offset;
            if (minOffset > offset)
            {
                minOffset = offset;
                if (minOffset <= mTableDirectoryEnd)
                {
                    break;
                }
            }
        }

        int shift = minOffset - (int)mTableDirectoryEnd;
        if (shift == 0)
        {
            return;
        }

        // A new dictionary is filled because the existing one is being enumerated.
        Dictionary<string, TableRecord3> fixedTables = new Dictionary<string, TableRecord3>();
        foreach (KeyValuePair<string, TableRecord3> pair in GetTableDirectory())
        {
            TableRecord3 entry = GetTableDirectory()[pair.Key];
            entry.Offset = entry.Offset - shift;
            fixedTables[pair.Key] = entry;
        }

        mTableDictionary = fixedTables;
    }

    /// <summary>
    /// Reads the tables in an order the later steps depend on. Widths need NumberOfHMetrics and
    /// UnitsPerEm, the cmap readers call GetWidth, the post reader needs mIsSymbolic from the cmap
    /// readers, and InitializeMetrics needs the cmap maps for its width table.
    /// </summary>
    private void ReadFontTables()
    {
        mMetrics = default(FontMetrics);
        mGlyphCount = ReadGlyphCount();
        HeadTable nameTable = ReadNameTable();
        HeaderTable header = ReadHeaderTable();
        mIsShortLocaFormat = header.IndexToLocFormat == 0;
        Os2Table horizontalHeader = ReadHorizontalHeader();
        HheaTable os2Table = ReadOs2Table();
        mGlyphWidths = ReadWidths(horizontalHeader.NumberOfHMetrics, header.UnitsPerEm);
        CmapSubtable[] subtables = ReadCmapTable();
        mGlyphTable = ReadPostTable();
        InitializeMetrics(nameTable, header, horizontalHeader, os2Table, mGlyphTable, subtables);
    }

    /// <summary>
    /// Derives FontMetrics in 1000-unit em space from the parsed tables and adds the code-rewriting
    /// entries that GetGlyph walks.
    /// </summary>
    private void InitializeMetrics(HeadTable nameTable, HeaderTable header, Os2Table horizontalHeader, HheaTable os2Table, GlyphTable postTable, CmapSubtable[] subtables)
    {
        if (subtables == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        ReadNames(nameTable);
        bool isSymbol = false;

        // The font counts as a symbol font when any subtable has platform 3, encoding 0.
        for (int i = 0; i < subtables.Length; i++)
        {
            CmapSubtable subtable = subtables[i];
            TtfCmapEncoding encoding = GetCmapEncoding(subtable.PlatformId, subtable.EncodingId);
            if (encoding == TtfCmapEncoding.Symbol)
            {
                isSymbol = true;
                break;
            }
        }

        mMetrics.IsSymbol = isSymbol;
        mMetrics.MacStyle = header.MacStyle;
        mMetrics.IsFixedPitch = postTable.IsFixedPitch != 0u;
        mMetrics.ItalicAngle = postTable.ItalicAngle;
        // With UnitsPerEm 2048, scale is 0.48828125, so an ascender of 1854 becomes about 905.3.
        float scale = 1000f / header.UnitsPerEm;
        mMetrics.TypoAscent = os2Table.TypoAscender * scale;

        // An ascender of 0 falls back to WinAscent from the other metrics table.
        if (horizontalHeader.Ascender == 0)
        {
            mMetrics.Ascent = os2Table.WinAscent * scale;
        }
        else
        {
            mMetrics.Ascent = horizontalHeader.Ascender * scale;
        }

        // ReadOs2Table reads CapHeight only above version 1, so older tables always take the
        // fallback: 0.7 * UnitsPerEm * scale = 700.
        float capHeight;
        if (os2Table.CapHeight != 0)
        {
            capHeight = os2Table.CapHeight;
        }
        else
        {
            capHeight = 0.7f * header.UnitsPerEm * scale;
        }
        mMetrics.CapHeight = capHeight;
        mMetrics.TypoDescent = os2Table.TypoDescender * scale;

        // WinDescent is stored as a positive value, so it is negated to match the negative
        // descender.
        if (horizontalHeader.Descender == 0)
        {
            mMetrics.Descent = -os2Table.WinDescent * scale;
        }
        else
        {
            mMetrics.Descent = horizontalHeader.Descender * scale;
        }

        // The symbol-only entry is added after the general one, so GetGlyph runs the general entry
        // first.
        GetTableEntries().Add(new OpenTypeEntry());
        if (isSymbol)
        {
            GetTableEntries().Add(new TrueTypeEntry());
        }

        // Typo ascender minus typo descender plus typo line gap, scaled. With 1854, -434 and 67 in
        // a 2048 em, that is 2355 * 0.48828125, about 1149.9.
        mMetrics.Leading = (os2Table.TypoAscender - os2Table.TypoDescender + os2Table.TypoLineGap) * scale;
        mMetrics.LineGap = (int)Math.Ceiling(horizontalHeader.LineGap * scale);
        int left = (int)(header.XMin * scale);
        // Top of the box is the ceiling of ascent plus line gap; the bottom truncates the negative
        // descent toward zero.
        int top = (int)Math.Ceiling(mMetrics.Ascent + mMetrics.LineGap);
        int right = (int)(header.XMax * scale);
        int bottom = (int)mMetrics.Descent;
        mMetrics.FontBox = new ObjectRef(left, top, right, bottom);
        // Fixed stem width, not read from the font.
        mMetrics.StemV = 80f;
        // Needs IsSymbol, set above, and the cmap maps filled by ReadCmapTable.
        mMetrics.WidthTable = GetWidthTable();
        mMetrics.HasOptionalTable = GetTableDirectory().ContainsKey(PdfNamedAction.b("", 1));

        // Both sizes must be nonzero; otherwise the factors keep their default values. For
        // example, 2048 / 1434 gives about 1.43.
        if (os2Table.SubscriptYSize != 0 && os2Table.SuperscriptYSize != 0)
        {
            mMetrics.SubscriptSizeFactor = (float)header.UnitsPerEm / os2Table.SubscriptYSize;
            mMetrics.SuperscriptSizeFactor = (float)header.UnitsPerEm / os2Table.SuperscriptYSize;
        }

        mMetrics.FontSelection = os2Table.FsSelection;
        mMetrics.EmbeddingFlags = os2Table.FsType;
    }

    /// <summary>
    /// Reads the naming header and each 12-byte record, then the record's string from the table's
    /// storage area. Reading a string moves the reader, so position tracks the next record and is
    /// sought again on each pass. Platforms 0 and 3 pass true as ReadString's unicode argument.
    /// </summary>
    private HeadTable ReadNameTable()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 10));
        mTtfReader.Seek(table.Offset);
        HeadTable nameTable = default(HeadTable);
        nameTable.FormatSelector = mTtfReader.ReadUInt16();
        nameTable.RecordCount = mTtfReader.ReadUInt16();
        nameTable.StringOffset = mTtfReader.ReadUInt16();
        nameTable.Records = new GlyphDescriptor[nameTable.RecordCount];
        long position = mTtfReader.GetBaseStream().Position;
        int recordSize = 12;

        for (int i = 0, count = nameTable.RecordCount; i < count; i++)
        {
            mTtfReader.Seek(position);
            GlyphDescriptor record = default(GlyphDescriptor);
            record.PlatformId = mTtfReader.ReadUInt16();
            record.EncodingId = mTtfReader.ReadUInt16();
            record.LanguageId = mTtfReader.ReadUInt16();
            record.NameId = mTtfReader.ReadUInt16();
            record.Length = mTtfReader.ReadUInt16();
            record.Offset = mTtfReader.ReadUInt16();
            // A table at 5000 with storage offset 150 and record offset 20 puts the string at
            // 5170.
            long stringOffset = table.Offset + nameTable.StringOffset + record.Offset;
            mTtfReader.Seek(stringOffset);
            bool unicode = record.PlatformId == 0 || record.PlatformId == 3;
            record.Name = mTtfReader.ReadString(record.Length, unicode);
            nameTable.Records[i] = record;
            position += recordSize;
        }

        return nameTable;
    }

    /// <summary>
    /// Reads the fixed-layout header in file order. UnitsPerEm is the divisor for all later
    /// scaling, and IndexToLocFormat decides the loca format.
    /// </summary>
    private HeaderTable ReadHeaderTable()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 7));
        mTtfReader.Seek(table.Offset);
        return new HeaderTable()
        {
            Version = mTtfReader.ReadFixed(),
            FontRevision = mTtfReader.ReadFixed(),
            ChecksumAdjustment = mTtfReader.ReadUInt32(),
            MagicNumber = mTtfReader.ReadUInt32(),
            Flags = mTtfReader.ReadUInt16(),
            UnitsPerEm = mTtfReader.ReadUInt16(),
            Created = mTtfReader.ReadInt64(),
            Modified = mTtfReader.ReadInt64(),
            XMin = mTtfReader.ReadInt16(),
            YMin = mTtfReader.ReadInt16(),
            XMax = mTtfReader.ReadInt16(),
            YMax = mTtfReader.ReadInt16(),
            MacStyle = mTtfReader.ReadUInt16(),
            LowestReadableSize = mTtfReader.ReadUInt16(),
            FontDirectionHint = mTtfReader.ReadInt16(),
            IndexToLocFormat = mTtfReader.ReadInt16(),
            GlyphDataFormat = mTtfReader.ReadInt16()
        };
    }

    /// <summary>
    /// Reads the horizontal metrics header. Skip(8) passes four reserved 16-bit fields, so
    /// MetricDataFormat is read at byte 32 and NumberOfHMetrics at byte 34.
    /// </summary>
    private Os2Table ReadHorizontalHeader()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 13));
        mTtfReader.Seek(table.Offset);
        Os2Table horizontalHeader = default(Os2Table);
        horizontalHeader.Version = mTtfReader.ReadFixed();
        horizontalHeader.Ascender = mTtfReader.ReadInt16();
        horizontalHeader.Descender = mTtfReader.ReadInt16();
        horizontalHeader.LineGap = mTtfReader.ReadInt16();
        horizontalHeader.AdvanceWidthMax = mTtfReader.ReadUInt16();
        horizontalHeader.MinLeftSideBearing = mTtfReader.ReadInt16();
        horizontalHeader.MinRightSideBearing = mTtfReader.ReadInt16();
        horizontalHeader.XMaxExtent = mTtfReader.ReadInt16();
        horizontalHeader.CaretSlopeRise = mTtfReader.ReadInt16();
        horizontalHeader.CaretSlopeRun = mTtfReader.ReadInt16();
        horizontalHeader.CaretOffset = mTtfReader.ReadInt16();
        mTtfReader.Skip(8L);
        horizontalHeader.MetricDataFormat = mTtfReader.ReadInt16();
        horizontalHeader.NumberOfHMetrics = mTtfReader.ReadUInt16();
        return horizontalHeader;
    }

    /// <summary>
    /// Reads the fixed fields in file order. The five fields after CodePageRange2 are read only
    /// above version 1; below that they stay 0.
    /// </summary>
    private HheaTable ReadOs2Table()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 6));
        mTtfReader.Seek(table.Offset);
        HheaTable os2Table = default(HheaTable);
        os2Table.Version = mTtfReader.ReadUInt16();
        os2Table.AverageCharWidth = mTtfReader.ReadInt16();
        os2Table.WeightClass = mTtfReader.ReadUInt16();
        os2Table.WidthClass = mTtfReader.ReadUInt16();
        os2Table.FsType = mTtfReader.ReadInt16();
        os2Table.SubscriptXSize = mTtfReader.ReadInt16();
        os2Table.SubscriptYSize = mTtfReader.ReadInt16();
        os2Table.SubscriptXOffset = mTtfReader.ReadInt16();
        os2Table.SubscriptYOffset = mTtfReader.ReadInt16();
        os2Table.SuperscriptXSize = mTtfReader.ReadInt16();
        os2Table.SuperscriptYSize = mTtfReader.ReadInt16();
        os2Table.SuperscriptXOffset = mTtfReader.ReadInt16();
        os2Table.SuperscriptYOffset = mTtfReader.ReadInt16();
        os2Table.StrikeoutSize = mTtfReader.ReadInt16();
        os2Table.StrikeoutPosition = mTtfReader.ReadInt16();
        os2Table.FamilyClass = mTtfReader.ReadInt16();
        os2Table.Panose = mTtfReader.ReadBytes(10);
        os2Table.UnicodeRange1 = mTtfReader.ReadUInt32();
        os2Table.UnicodeRange2 = mTtfReader.ReadUInt32();
        os2Table.UnicodeRange3 = mTtfReader.ReadUInt32();
        os2Table.UnicodeRange4 = mTtfReader.ReadUInt32();
        os2Table.VendorId = mTtfReader.ReadBytes(4);
        os2Table.FsSelection = mTtfReader.ReadUInt16();
        os2Table.FirstCharIndex = mTtfReader.ReadUInt16();
        os2Table.LastCharIndex = mTtfReader.ReadUInt16();
        os2Table.TypoAscender = mTtfReader.ReadInt16();
        os2Table.TypoDescender = mTtfReader.ReadInt16();
        os2Table.TypoLineGap = mTtfReader.ReadInt16();
        os2Table.WinAscent = mTtfReader.ReadUInt16();
        os2Table.WinDescent = mTtfReader.ReadUInt16();
        os2Table.CodePageRange1 = mTtfReader.ReadUInt32();
        os2Table.CodePageRange2 = mTtfReader.ReadUInt32();

        if (os2Table.Version > 1)
        {
            os2Table.XHeight = mTtfReader.ReadInt16();
            os2Table.CapHeight = mTtfReader.ReadInt16();
            os2Table.DefaultChar = mTtfReader.ReadUInt16();
            os2Table.BreakChar = mTtfReader.ReadUInt16();
            os2Table.MaxContext = mTtfReader.ReadUInt16();
        }

        return os2Table;
    }

    /// <summary>
    /// Reads the fixed header. Glyph names follow only when the cmap readers set mIsSymbolic, which
    /// is why ReadFontTables reads cmap first.
    /// </summary>
    private GlyphTable ReadPostTable()
    {
        int glyphCount = ReadGlyphCount();
        TableRecord3 table = GetTable(PdfNamedAction.b("", 5));
        mTtfReader.Seek(table.Offset);
        GlyphTable postTable = default(GlyphTable);
        postTable.FormatType = mTtfReader.ReadFixed();
        postTable.ItalicAngle = mTtfReader.ReadFixed();
        postTable.UnderlinePosition = mTtfReader.ReadInt16();
        postTable.UnderlineThickness = mTtfReader.ReadInt16();
        postTable.IsFixedPitch = mTtfReader.ReadUInt32();
        postTable.MinMemType42 = mTtfReader.ReadUInt32();
        postTable.MaxMemType42 = mTtfReader.ReadUInt32();
        postTable.MinMemType1 = mTtfReader.ReadUInt32();
        postTable.MaxMemType1 = mTtfReader.ReadUInt32();

        if (mIsSymbolic)
        {
            ReadGlyphNames(ref postTable, glyphCount);
            postTable.SetNamesLoaded(true);
        }

        return postTable;
    }

    /// <summary>
    /// Fills the glyph table's two name maps. In format 2.0, each glyph has one name index: indices
    /// below 258 pick a standard name, and higher ones pick from the length-prefixed custom names
    /// that follow. Format 4.0 formats each glyph's 16-bit value into a name. Other formats leave
    /// both maps empty.
    /// </summary>
    private void ReadGlyphNames(ref GlyphTable postTable, int glyphCount)
    {
        if (postTable.FormatType == 2d)
        {
            ushort nameIndexCount = mTtfReader.ReadUInt16();
            ushort[] nameIndices = new ushort[nameIndexCount];
            ushort maxIndex = 0;

            for (int i = 0; i < nameIndexCount; i++)
            {
                ushort index = mTtfReader.ReadUInt16();
                // Indices of 32768 and above are treated as 0, the first standard name.
                if (index >= 32768)
                {
                    index = 0;
                }
                nameIndices[i] = index;
                if (index > maxIndex)
                {
                    maxIndex = index;
                }
            }

            // The number of custom names is maxIndex - 257. A largest index of 260 means 3
            // strings, each read as a length byte followed by that many bytes.
            int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
            string[] customNames = new string[customCount];
            for (int i = 0; i < customCount; i++)
            {
                byte length = mTtfReader.ReadByte();
                customNames[i] = mTtfReader.ReadString(length);
            }

            for (int i = 0; i < nameIndexCount; i++)
            {
                int index = nameIndices[i];
                if (index >= 258 + customCount)
                {
                    continue;
                }

                if (index > 257)
                {
                    // Index 258 is the first custom name, so index 259 reads customNames[1].
                    postTable.GetIndexToName()[i] = customNames[index - 257 - 1];
                }
                else
                {
                    postTable.GetIndexToName()[i] = StandardGlyphNames.Names[index];
                }

                // A name repeated across glyphs keeps the last glyph index.
                postTable.GetNameToIndex()[postTable.GetIndexToName()[i]] = i;
            }
        }
        else if (postTable.FormatType == 4f)
        {
            for (int i = 0; i < glyphCount; i++)
            {
                postTable.GetIndexToName()[i] = string.Format(PdfNamedAction.b("", 5), mTtfReader.ReadUInt16());
                postTable.GetNameToIndex()[postTable.GetIndexToName()[i]] = i;
            }
        }
    }

    /// <summary>
    /// Reads metricCount advance and bearing pairs and scales each advance to 1000 units with
    /// integer division: 1229 * 1000 / 2048 = 600. Glyphs beyond metricCount get no entry and take
    /// the last width through GetWidth.
    /// </summary>
    private int[] ReadWidths(int metricCount, int unitsPerEm)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 11));
        mTtfReader.Seek(table.Offset);
        int[] widths = new int[metricCount];

        for (int i = 0; i < metricCount; i++)
        {
            HmtxRecord record = default(HmtxRecord);
            record.AdvanceWidth = mTtfReader.ReadUInt16();
            record.LeftSideBearing = mTtfReader.ReadInt16();
            int width = record.AdvanceWidth * 1000 / unitsPerEm;
            widths[i] = width;
        }

        return widths;
    }

    /// <summary>
    /// Reads the cmap index and each 8-byte encoding record, parsing each subtable at once. The
    /// position after each record is saved because ReadCmapSubtable moves the reader.
    /// </summary>
    private CmapSubtable[] ReadCmapTable()
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 0));
        mTtfReader.Seek(table.Offset);
        CmapIndex cmapIndex = default(CmapIndex);
        cmapIndex.Version = mTtfReader.ReadUInt16();
        cmapIndex.TableCount = mTtfReader.ReadUInt16();
        long position = mTtfReader.GetBaseStream().Position;
        CmapSubtable[] subtables = new CmapSubtable[cmapIndex.TableCount];

        for (int i = 0; i < cmapIndex.TableCount; i++)
        {
            mTtfReader.Seek(position);
            CmapSubtable subtable = default(CmapSubtable);
            subtable.PlatformId = mTtfReader.ReadUInt16();
            subtable.EncodingId = mTtfReader.ReadUInt16();
            subtable.Offset = mTtfReader.ReadUInt32();
            position = mTtfReader.GetBaseStream().Position;
            ReadCmapSubtable(subtable);
            subtables[i] = subtable;
        }

        return subtables;
    }

    /// <summary>
    /// Dispatches a subtable by its format field. A subtable whose encoding is not symbol, Unicode
    /// or Macintosh is skipped before parsing, which keeps AddGlyph from ever seeing an unknown
    /// encoding. Formats other than the three handled are ignored.
    /// </summary>
    private void ReadCmapSubtable(CmapSubtable subtable)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 18));
        mTtfReader.Seek(table.Offset + subtable.Offset);
        TtfCmapFormat format = (TtfCmapFormat)mTtfReader.ReadUInt16();
        TtfCmapEncoding encoding = GetCmapEncoding(subtable.PlatformId, subtable.EncodingId);

        if (encoding == TtfCmapEncoding.Unknown)
        {
            return;
        }

        if (format == TtfCmapFormat.Apple)
        {
            ReadCmapFormat0(subtable, encoding);
            return;
        }

        switch (format)
        {
            case TtfCmapFormat.Microsoft:
                ReadCmapFormat4(subtable, encoding);
                break;
            case TtfCmapFormat.Trimmed:
                ReadCmapFormat6(subtable, encoding);
                break;
        }
    }

    /// <summary>
    /// Format 0 holds 256 one-byte glyph indices, one per code from 0 to 255. They are stored in
    /// the code map whatever the encoding, and they raise mMaxCharCode to at least 255.
    /// </summary>
    private void ReadCmapFormat0(CmapSubtable subtable, TtfCmapEncoding encoding)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 5));
        mTtfReader.Seek(table.Offset + subtable.Offset);
        CmapFormat0Table header = default(CmapFormat0Table);
        header.Format = mTtfReader.ReadUInt16();
        header.Length = mTtfReader.ReadUInt16();
        header.Version = mTtfReader.ReadUInt16();

        for (int code = 0, count = 256; code < count; code++)
        {
            CmapGlyph glyph = default(CmapGlyph);
            glyph.Index = mTtfReader.ReadByte();
            glyph.Width = GetWidth(glyph.Index);
            glyph.CharCode = code;
            GetCmapByCode()[code] = glyph;
            AddGlyph(glyph, encoding);
            mMaxCharCode = Math.Max(code, mMaxCharCode);
        }
    }

    /// <summary>
    /// Walks each segment's code range and computes glyph indices. Results go to the Unicode code
    /// map for the Unicode encoding and to the other code map otherwise, and AddGlyph also records
    /// each glyph by index. Along the way it counts Thai codes and notes any code outside the
    /// common ranges, to decide mIsSymbolic.
    /// </summary>
    private void ReadCmapFormat4(CmapSubtable subtable, TtfCmapEncoding encoding)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 17));
        mTtfReader.Seek(table.Offset + subtable.Offset);
        Dictionary<int, CmapGlyph> glyphs = encoding == TtfCmapEncoding.Unicode ? GetCmapByIndex() : GetCmapByCode();

        CmapEncodingTable header = default(CmapEncodingTable);
        header.Format = mTtfReader.ReadUInt16();
        header.Length = mTtfReader.ReadUInt16();
        header.Version = mTtfReader.ReadUInt16();
        header.SegCountX2 = mTtfReader.ReadUInt16();
        header.SearchRange = mTtfReader.ReadUInt16();
        header.EntrySelector = mTtfReader.ReadUInt16();
        header.RangeShift = mTtfReader.ReadUInt16();
        int segCount = header.SegCountX2 / 2;
        header.EndCount = ReadUInt16Array(segCount);
        header.ReservedPad = mTtfReader.ReadUInt16();
        header.StartCount = ReadUInt16Array(segCount);
        header.IdDelta = ReadUInt16Array(segCount);
        header.IdRangeOffset = ReadUInt16Array(segCount);
        // The fixed part is 16 bytes (7 header words plus the pad), followed by four arrays of
        // segCount words; the rest is the glyph id array. Length 64 with segCount 3 gives 32 - 8 -
        // 12 = 12 entries.
        int glyphIdCount = Math.Max(0, header.Length / 2 - 8 - segCount * 4);
        header.GlyphIdArray = ReadUInt16Array(glyphIdCount);

        int glyphIndex = 0;
        int arrayIndex = 0;
        bool hasOtherChars = false;
        int thaiCount = 0;

        for (int segment = 0; segment < segCount; segment++)
        {
            int start = header.StartCount[segment];
            int end = header.EndCount[segment];

            // Code 65535 is never mapped, which ends the final segment's walk.
            for (int code = start; code <= end && code != 65535; code++)
            {
                if (header.IdRangeOffset[segment] != 0)
                {
                    // IdRangeOffset is a byte distance from its own slot. Halving it and
                    // subtracting the segCount slots between that array and the glyph id array
                    // gives an index into GlyphIdArray. With segCount 3, segment 1, offset 8 and a
                    // code two past start, the index is 1 + 4 - 3 + 2 = 4. Out-of-range results
                    // skip the code.
                    arrayIndex = segment + header.IdRangeOffset[segment] / 2 - segCount + code - header.StartCount[segment];
                    if (arrayIndex < 0 || arrayIndex >= header.GlyphIdArray.Length)
                    {
                        continue;
                    }
                    // Deltas wrap modulo 65536: code 65 with delta 65507 gives (65 + 65507) &
                    // 65535 = 36.
                    glyphIndex = (header.GlyphIdArray[arrayIndex] + header.IdDelta[segment]) & 65535;
                }
                else
                {
                    glyphIndex = (code + header.IdDelta[segment]) & 65535;
                }

                CmapGlyph glyph = default(CmapGlyph);
                glyph.Index = glyphIndex;
                glyph.Width = GetWidth(glyph.Index);

                int charCode;
                // Symbol subtables place codes at 0xF000 to 0xF0FF. These are stored under their
                // low byte, so 0xF041 is stored as 0x41.
                if (encoding == TtfCmapEncoding.Symbol && (code & 65280) == 61440)
                {
                    charCode = code & 255;
                }
                else
                {
                    charCode = code;
                }

                glyph.CharCode = charCode;
                glyphs[charCode] = glyph;
                AddGlyph(glyph, encoding);

                if (charCode >= 3584 && charCode <= 3711)
                {
                    thaiCount++;
                }

                // In hex, the ranges are U+0000-U+024F, U+02B0-U+02FF, U+0E00-U+0E7F,
                // U+2000-U+206F, U+20A0-U+20CF, U+2100-U+214F, U+2200-U+22FF and U+25A0-U+25FF.
                bool commonRange = (charCode >= 0 && charCode <= 591)
                    || (charCode >= 688 && charCode <= 767)
                    || (charCode >= 3584 && charCode <= 3711)
                    || (charCode >= 8192 && charCode <= 8303)
                    || (charCode >= 8352 && charCode <= 8399)
                    || (charCode >= 8448 && charCode <= 8527)
                    || (charCode >= 8704 && charCode <= 8959)
                    || (charCode >= 9632 && charCode <= 9727);
                if (!commonRange)
                {
                    hasOtherChars = true;
                }
            }
        }

        // This only ever sets the flag. The counts are per subtable, so one qualifying subtable is
        // enough.
        if (thaiCount == ThaiGlyphCount && !hasOtherChars)
        {
            mIsSymbolic = true;
        }
    }

    /// <summary>
    /// Reads EntryCount 16-bit glyph indices starting at FirstCode. Each entry is keyed in the code
    /// map by its position i, while CharCode holds i + FirstCode. With FirstCode 32, the first
    /// entry is stored under 0 with CharCode 32, and mMaxCharCode follows i.
    /// </summary>
    private void ReadCmapFormat6(CmapSubtable subtable, TtfCmapEncoding encoding)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 7));
        mTtfReader.Seek(table.Offset + subtable.Offset);
        CmapFormat4Table header = default(CmapFormat4Table);
        header.Format = mTtfReader.ReadUInt16();
        header.Length = mTtfReader.ReadUInt16();
        header.Version = mTtfReader.ReadUInt16();
        header.FirstCode = mTtfReader.ReadUInt16();
        header.EntryCount = mTtfReader.ReadUInt16();

        for (int i = 0, count = header.EntryCount; i < count; i++)
        {
            CmapGlyph glyph = default(CmapGlyph);
            glyph.Index = mTtfReader.ReadUInt16();
            glyph.Width = GetWidth(glyph.Index);
            glyph.CharCode = i + header.FirstCode;
            GetCmapByCode()[i] = glyph;
            AddGlyph(glyph, encoding);
            mMaxCharCode = Math.Max(i, mMaxCharCode);
        }
    }

    /// <summary>
    /// Reads loca offsets, limiting the length to what the stream still holds. The short format
    /// stores offsets halved, so a stored 150 becomes 300; the long format stores them directly.
    /// Glyph i spans Offsets[i] to Offsets[i + 1].
    /// </summary>
    private LocaTable ReadLocaTable(bool isShort)
    {
        TableRecord3 table = GetTable(PdfNamedAction.b("", 4));
        mTtfReader.Seek(table.Offset);
        LocaTable locaTable = default(LocaTable);
        uint[] offsets = null;
        long available = mTtfReader.GetBaseStream().Length - table.Offset;
        int tableLength = (int)Math.Max(0L, Math.Min((long)table.Length, available));

        if (isShort)
        {
            int count = tableLength / 2;
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = mTtfReader.ReadUInt16() * 2u;
            }
        }
        else
        {
            int count = tableLength / 4;
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = mTtfReader.ReadUInt32();
            }
        }

        locaTable.Offsets = offsets;
        return locaTable;
    }

    private ushort[] ReadUInt16Array(int count)
    {
        ushort[] values = new ushort[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = mTtfReader.ReadUInt16();
        }

        return values;
    }

    /// <summary>
    /// Records a glyph under its glyph index in the map that matches the encoding; a later glyph
    /// with the same index replaces an earlier one. ReadCmapSubtable filters out unknown encodings,
    /// so glyphs is never null here.
    /// </summary>
    private void AddGlyph(CmapGlyph glyph, TtfCmapEncoding encoding)
    {
        Dictionary<int, CmapGlyph> glyphs = null;

        switch (encoding)
        {
            case TtfCmapEncoding.Symbol:
            case TtfCmapEncoding.Macintosh:
                glyphs = GetCmapFormat4Map();
                break;
            case TtfCmapEncoding.Unicode:
                glyphs = GetCmapFormat6Map();
                break;
        }

        glyphs[glyph.Index] = glyph;
    }

    /// <summary>
    /// Builds the 256-entry width table for single-byte codes. Symbol fonts look each code up
    /// directly. Other fonts decode the byte as Windows-1252, so byte 128 looks up U+20AC, and a
    /// code with an empty glyph takes the width of space, or 0 when space is empty too.
    /// </summary>
    private int[] GetWidthTable()
    {
        int count = 256;
        int[] widths = new int[count];

        if (mMetrics.IsSymbol)
        {
            for (int i = 0; i < count; i++)
            {
                CmapGlyph glyph = GetGlyph((char)i);
                widths[i] = glyph.IsEmpty() ? 0 : glyph.Width;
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
                string text = AsciiEncoding.GetString(bytes, 0, bytes.Length);
                char ch = text.Length > 0 ? text[0] : defaultChar;
                CmapGlyph glyph = GetGlyph(ch);

                if (glyph.IsEmpty())
                {
                    glyph = GetGlyph(space);
                    widths[i] = glyph.IsEmpty() ? 0 : glyph.Width;
                }
                else
                {
                    widths[i] = glyph.Width;
                }
            }
        }

        return widths;
    }

    /// <summary>
    /// Reads the first 32 bits; any value other than the two version constants ends parsing with a
    /// PdfException.
    /// </summary>
    private void CheckFontVersion()
    {
        int version = mTtfReader.ReadInt32();
        if (version != TrueTypeVersion && version != OpenTypeVersion)
        {
            throw new PdfException(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Maps (platform, encoding) pairs: (3,0) is symbol, (3,1) is Unicode and (1,0) is Macintosh.
    /// Any other pair, including every platform 0 pair, is unknown and is skipped by
    /// ReadCmapSubtable.
    /// </summary>
    private TtfCmapEncoding GetCmapEncoding(int platformId, int encodingId)
    {
        if (platformId == 3 && encodingId == 0)
        {
            return TtfCmapEncoding.Symbol;
        }

        if (platformId == 3 && encodingId == 1)
        {
            return TtfCmapEncoding.Unicode;
        }

        if (platformId == 1 && encodingId == 0)
        {
            return TtfCmapEncoding.Macintosh;
        }

        return TtfCmapEncoding.Unknown;
    }

    /// <summary>
    /// An absent tag yields default(TableRecord3) instead of an exception; the subset writers skip
    /// records for which IsEmpty is true.
    /// </summary>
    private TableRecord3 GetTable(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        TableRecord3 table = default(TableRecord3);
        if (GetTableDirectory().ContainsKey(name))
        {
            table = GetTableDirectory()[name];
        }

        return table;
    }

    /// <summary>
    /// Adds glyph 0, which TrueType reserves for missing characters, and the components of every
    /// composite glyph already in glyphs. It iterates a copy because ProcessCompositeGlyph adds
    /// keys; components added during this call are not scanned themselves. Added glyphs map to
    /// character 0.
    /// </summary>
    private void AddCompositeGlyphs(Dictionary<int, int> glyphs, LocaTable locaTable)
    {
        if (glyphs == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        if (!glyphs.ContainsKey(0))
        {
            glyphs.Add(0, 0);
        }

        Dictionary<int, int> copy = new Dictionary<int, int>(glyphs.Count);
        foreach (KeyValuePair<int, int> pair in glyphs)
        {
            copy.Add(pair.Key, pair.Value);
        }

        foreach (KeyValuePair<int, int> pair in copy)
        {
            ProcessCompositeGlyph(glyphs, pair.Key, locaTable);
        }
    }

    /// <summary>
    /// Reads the glyph header; a non-negative contour count means a simple glyph with nothing to
    /// add. Glyphs past the loca range or with zero length are skipped.
    /// </summary>
    private void ProcessCompositeGlyph(Dictionary<int, int> glyphs, int glyphIndex, LocaTable locaTable)
    {
        if (glyphs == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        if (glyphIndex >= locaTable.Offsets.Length - 1)
        {
            return;
        }

        uint offset = locaTable.Offsets[glyphIndex];
        if (offset == locaTable.Offsets[glyphIndex + 1])
        {
            return;
        }

        TableRecord3 table = GetTable(PdfNamedAction.b("", 19));
        mTtfReader.Seek(table.Offset + offset);
        CmapFormat6Table glyphHeader = default(CmapFormat6Table);
        glyphHeader.NumberOfContours = mTtfReader.ReadInt16();
        glyphHeader.XMin = mTtfReader.ReadInt16();
        glyphHeader.YMin = mTtfReader.ReadInt16();
        glyphHeader.XMax = mTtfReader.ReadInt16();
        glyphHeader.YMax = mTtfReader.ReadInt16();

        if (glyphHeader.NumberOfContours >= 0)
        {
            return;
        }

        // Walks the component records. Each has flags and a glyph index, then arguments and an
        // optional transform whose sizes the flags give, and bit 0x20 means another component
        // follows. Flags 0x29 (0x20 | 0x08 | 0x01) skip 4 argument bytes plus 2 scale bytes, 6 in
        // all, before the next record.
        int skipBytes = 0;
        while (true)
        {
            ushort flags = mTtfReader.ReadUInt16();
            int componentIndex = mTtfReader.ReadUInt16();
            if (!glyphs.ContainsKey(componentIndex))
            {
                glyphs.Add(componentIndex, 0);
            }

            if ((flags & 32) == 0)
            {
                return;
            }

            skipBytes = (flags & 1) != 0 ? 4 : 2;

            if ((flags & 8) != 0)
            {
                skipBytes += 2;
            }
            else if ((flags & 64) != 0)
            {
                skipBytes += 4;
            }
            else if ((flags & 128) != 0)
            {
                skipBytes += 8;
            }

            mTtfReader.Skip(skipBytes);
        }
    }

    /// <summary>
    /// Copies the selected glyphs into a new buffer padded to 4 bytes and builds loca offsets for
    /// every glyph slot, giving unselected glyphs zero length. With offsets [0,10,10,30,50] and
    /// glyphs {0,2}, it copies 10 + 20 = 30 bytes into a 32-byte buffer and gives new offsets
    /// [0,10,10,30,30]. Returns the unpadded size, which becomes the directory length.
    /// </summary>
    private uint CreateGlyphTable(Dictionary<int, int> glyphs, LocaTable locaTable, out int[] newLocaOffsets, out byte[] newGlyphData)
    {
        if (glyphs == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        newLocaOffsets = new int[locaTable.Offsets.Length];
        // Sorted order lets the second loop match selected indices against slots with a single
        // forward pointer.
        List<int> keys = new List<int>(glyphs.Keys);
        int[] indices = keys.ToArray();
        Array.Sort<int>(indices);
        uint glyphDataSize = 0u;
        TableRecord3 glyphTable = GetTable(PdfNamedAction.b("", 3));
        // Bytes available from the glyph table's start to the end of the stream; HasGlyphData
        // rejects ranges that end beyond this.
        long dataLimit = mTtfReader.GetBaseStream().Length - glyphTable.Offset;

        for (int i = 0, count = indices.Length; i < count; i++)
        {
            int index = indices[i];
            if (HasGlyphData(locaTable, index, dataLimit))
            {
                glyphDataSize += locaTable.Offsets[index + 1] - locaTable.Offsets[index];
            }
        }

        uint alignedSize = Align(glyphDataSize);
        newGlyphData = new byte[alignedSize];
        int position = 0;
        int nextIndex = 0;

        // Runs over every loca slot, including the last, so the final offset equals the total
        // bytes copied.
        for (int i = 0, count = newLocaOffsets.Length; i < count; i++)
        {
            newLocaOffsets[i] = position;

            if (nextIndex < indices.Length && indices[nextIndex] == i)
            {
                nextIndex++;
                if (!HasGlyphData(locaTable, i, dataLimit))
                {
                    continue;
                }

                int offset = (int)locaTable.Offsets[i];
                int length = (int)locaTable.Offsets[i + 1] - offset;

                if (length > 0)
                {
                    mTtfReader.Seek(glyphTable.Offset + offset);
                    mTtfReader.Read(newGlyphData, position, length);
                    position += length;
                }
            }
        }

        return glyphDataSize;
    }

    /// <summary>
    /// True when glyphIndex has a following offset and its range is ordered, ends within the stream
    /// data and fits in an int.
    /// </summary>
    private bool HasGlyphData(LocaTable locaTable, int glyphIndex, long dataLimit)
    {
        if (glyphIndex < 0 || glyphIndex >= locaTable.Offsets.Length - 1)
        {
            return false;
        }

        uint start = locaTable.Offsets[glyphIndex];
        uint end = locaTable.Offsets[glyphIndex + 1];
        return start <= end && end <= dataLimit && end <= int.MaxValue;
    }

    /// <summary>
    /// Serializes loca offsets into a buffer padded to 4 bytes. The short format writes each offset
    /// halved as 16 bits, so 300 becomes 150. Returns the unpadded size, which is used as the
    /// directory length.
    /// </summary>
    private int CreateLocaTable(int[] offsets, bool isShort, out byte[] data)
    {
        if (offsets == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        int size = isShort ? offsets.Length * 2 : offsets.Length * 4;
        int alignedSize = (int)Align((uint)size);
        ByteWriter writer = new ByteWriter(alignedSize);
        data = writer.GetBuffer();

        for (int i = 0; i < offsets.Length; i++)
        {
            int offset = offsets[i];
            if (isShort)
            {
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

    /// <summary>
    /// Writes the font header, directory and table data into a buffer sized by GetFontSize. The
    /// header's search fields come from EntrySelectors: with 11 tables, entrySelector 3 gives a
    /// search range of 128 and a range shift of (11 - 8) * 16 = 48.
    /// </summary>
    private byte[] CreateFont(byte[] locaData, byte[] glyphData, uint glyphLength, uint locaLength)
    {
        if (locaData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        if (glyphData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        short tableCount = 0;
        int fontSize = GetFontSize(locaData, glyphData, out tableCount);
        ByteWriter writer = new ByteWriter(fontSize);
        writer.Write(TrueTypeVersion);
        writer.Write(tableCount);
        short entrySelector = EntrySelectors[tableCount];
        writer.Write((short)((1 << entrySelector) * TableRecordSize));
        writer.Write(entrySelector);
        writer.Write((short)((tableCount - (1 << entrySelector)) * TableRecordSize));
        WriteTableDirectory(writer, tableCount, locaData, glyphData, glyphLength, locaLength);
        WriteTables(writer, locaData, glyphData);
        return writer.GetBuffer();
    }

    /// <summary>
    /// Sizes the subset as the directory, plus the padded length of each present table that passes
    /// the name test, plus the lengths of locaData and glyphData. The count starts at 2 and adds
    /// one for each such table.
    /// </summary>
    private int GetFontSize(byte[] locaData, byte[] glyphData, out short tableCount)
    {
        if (locaData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        if (glyphData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        tableCount = 2;
        string[] names = TableNames;
        int fontSize = 0;

        for (int i = 0, count = names.Length; i < count; i++)
        {
            string name = names[i];
            if (name != PdfNamedAction.b("", 3) && name != PdfNamedAction.b("", 3))
            {
                TableRecord3 table = GetTable(name);
                if (!table.IsEmpty())
                {
                    tableCount = (short)(tableCount + 1);
                    fontSize += (int)Align((uint)table.Length);
                }
            }
        }

        fontSize += locaData.Length;
        fontSize += glyphData.Length;
        int directorySize = tableCount * TableRecordSize + 12;
        fontSize += directorySize;
        return fontSize;
    }

    /// <summary>
    /// Sums bytes into four lanes by position within each 4-byte word, then recombines the lanes,
    /// which equals adding the data as big-endian 32-bit words with wraparound. Bytes 00 01 00 02
    /// 00 00 00 03 give 0x00010002 + 0x00000003 = 0x00010005. When the length is a multiple of 4,
    /// (Length + 1) / 4 covers every word.
    /// </summary>
    private int CalculateChecksum(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }

        int index = 0;
        int sum0 = 0;
        int sum1 = 0;
        int sum2 = 0;
        int sum3 = 0;
        int count = (data.Length + 1) / 4;

        for (int i = 0; i < count; i++)
        {
            sum3 += data[index++] & 255;
            sum2 += data[index++] & 255;
            sum1 += data[index++] & 255;
            sum0 += data[index++] & 255;
        }

        int checksum = sum0;
        checksum += sum1 << 8;
        checksum += sum2 << 16;
        checksum += sum3 << 24;
        return checksum;
    }

    /// <summary>
    /// Writes one 16-byte record for each present table in TableNames order. Offsets start after
    /// the directory and advance by each padded length, matching the padded blocks WriteTables
    /// emits in the same order. The table that matches the first name test gets glyphData's
    /// checksum and glyphLength, the second gets locaData's checksum and locaLength, and every
    /// other table keeps its source checksum and length.
    /// </summary>
    private void WriteTableDirectory(ByteWriter writer, short tableCount, byte[] locaData, byte[] glyphData, uint glyphLength, uint locaLength)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        if (locaData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        if (glyphData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        string[] names = TableNames;
        uint offset = (uint)(tableCount * TableRecordSize + 12);
        uint length = 0u;

        for (int i = 0, count = names.Length; i < count; i++)
        {
            string name = names[i];
            TableRecord3 table = GetTable(name);
            if (table.IsEmpty())
            {
                continue;
            }

            writer.Write(name);

            if (name == PdfNamedAction.b("", 8))
            {
                int checksum = CalculateChecksum(glyphData);
                writer.Write(checksum);
                length = glyphLength;
            }
            else if (name == PdfNamedAction.b("", 8))
            {
                int checksum = CalculateChecksum(locaData);
                writer.Write(checksum);
                length = locaLength;
            }
            else
            {
                writer.Write(table.Checksum);
                length = (uint)table.Length;
            }

            writer.Write(offset);
            writer.Write(length);
            offset += Align(length);
        }
    }

    /// <summary>
    /// Emits table data in TableNames order. glyphData and locaData are written as built; each
    /// other present table is read from its corrected source offset into a zero-filled buffer of
    /// its aligned length.
    /// </summary>
    private void WriteTables(ByteWriter writer, byte[] locaData, byte[] glyphData)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        if (locaData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        if (glyphData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        string[] names = TableNames;

        for (int i = 0, count = names.Length; i < count; i++)
        {
            string name = names[i];
            TableRecord3 table = GetTable(name);
            if (table.IsEmpty())
            {
                continue;
            }

            if (name == PdfNamedAction.b("", 17))
            {
                writer.WriteBytes(glyphData);
            }
            else if (name == PdfNamedAction.b("", 17))
            {
                writer.WriteBytes(locaData);
            }
            else
            {
                int size = (int)Align((uint)table.Length);
                byte[] data = new byte[size];
                mTtfReader.Seek(table.Offset);
                mTtfReader.Read(data, 0, table.Length);
                writer.WriteBytes(data);
            }
        }
    }

    /// <summary>
    /// Takes the family, full and PostScript names (name IDs 1, 4 and 6) from platform 3 records
    /// only, and stops once all three are set. Until then, a later record with the same ID replaces
    /// an earlier one.
    /// </summary>
    private void ReadNames(HeadTable nameTable)
    {
        for (int i = 0; i < nameTable.RecordCount; i++)
        {
            GlyphDescriptor record = nameTable.Records[i];

            if (record.NameId == 1 && record.PlatformId == 3)
            {
                mMetrics.FamilyName = record.Name;
            }
            else if (record.NameId == 6 && record.PlatformId == 3)
            {
                mMetrics.PostScriptName = record.Name;
            }
            else if (record.NameId == 4 && record.PlatformId == 3)
            {
                mMetrics.FullName = record.Name;
            }

            if (mMetrics.FamilyName != null && mMetrics.PostScriptName != null && mMetrics.FullName != null)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Rounds up to a multiple of 4: 30 becomes 32, and 32 stays 32.
    /// </summary>
    private uint Align(uint value)
    {
        return (value + 3u) & ~3u;
    }

    /// <summary>
    /// Returns the glyph for space; GetGlyph never returns null for space, so this call does not
    /// recurse further.
    /// </summary>
    private CmapGlyph GetDefaultGlyph()
    {
        CmapGlyph glyph = GetGlyph(' ');
        return glyph;
    }

    /// <summary>
    /// Asks GDI for one table of the given Font. It selects the font into a new device context,
    /// calls GetFontData once with no buffer to learn the size, then calls it again to fill the
    /// buffer. A size of uint.MaxValue is GDI's error value and raises a PdfException.
    /// </summary>
    private byte[] GetFontData(Font font, uint tableTag)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        byte[] data = null;
        IntPtr hdc = GdiNative.CreateDC(PdfNamedAction.b("", 5), null, null, IntPtr.Zero);
        IntPtr hfont = font.ToHfont();
        IntPtr oldFont = GdiNative.SelectObject(hdc, hfont);
        uint size = GdiNative.GetFontData(hdc, tableTag, 0u, null, 0u);

        if (size == uint.MaxValue)
        {
            Win32Native.GetLastError();
            throw new PdfException(PdfNamedAction.b("", 5));
        }

        data = new byte[size];
        GdiNative.GetFontData(hdc, tableTag, 0u, data, size);
        IntPtr selectedFont = GdiNative.SelectObject(hdc, oldFont);
        GdiNative.DeleteObject(selectedFont);
        GdiNative.DeleteObject(oldFont);
        GdiNative.DeleteDC(hfont);
        GdiNative.DeleteDC(hdc);
        return data;
    }

    /// <summary>
    /// Finds how far a table's real position differs from its recorded offset. It fetches that
    /// table's bytes from GDI, then compares entry.Length stream bytes at the recorded offset and
    /// at each 4-byte step below it. A recorded offset of 1000 with a match at 992 gives a shift of
    /// -8. No source font or no match gives 0, and the stream position is restored either way.
    /// </summary>
    private int ComputeTableShift(TableRecord3 entry, string tag, FontStreamReader reader)
    {
        if (tag == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        if (reader == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }

        int shift = 0;
        if (GetSourceFont() == null)
        {
            return shift;
        }

        uint tableTag = TagToUInt32(tag);
        byte[] fontData = GetFontData(GetSourceFont(), tableTag);
        if (fontData == null)
        {
            return shift;
        }

        int position = (int)reader.GetBaseStream().Position;
        int offset = entry.Offset;

        while (offset >= 0)
        {
            reader.GetBaseStream().Position = offset;
            byte[] tableData = reader.ReadBytes(entry.Length);
            if (BytesEqual(fontData, tableData))
            {
                shift = offset - entry.Offset;
                break;
            }
            offset -= 4;
        }

        reader.GetBaseStream().Position = position;
        return shift;
    }

    /// <summary>
    /// Compares element by element. Arrays of different lengths never match, so a short read near
    /// the end of the stream fails the comparison.
    /// </summary>
    private bool BytesEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }

        int index = 0;
        while (index < second.Length && second[index] == first[index])
        {
            index++;
        }

        return index == second.Length;
    }

    /// <summary>
    /// Packs the first four bytes of the tag with the first one in the lowest byte, so "abcd" gives
    /// 0x64636261. A tag shorter than four bytes makes the indexing throw.
    /// </summary>
    private uint TagToUInt32(string tag)
    {
        if (tag == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        byte[] bytes = Encoding.UTF8.GetBytes(tag);
        uint value = (uint)bytes[3] << 24 | (uint)bytes[2] << 16 | (uint)bytes[1] << 8 | bytes[0];
        return value;
    }
    #endregion
}
