/*
 * Reads a TrueType or OpenType font through a big-endian reader and serves glyph lookups, metrics
 * and font subsets. The constructors read the table directory and the naming and header records.
 * Load then reads the remaining tables into widths, several glyph dictionaries, a post-table
 * record and a FontDescriptor2. GetGlyph, EncodeString, GetGlyphWidth and MapCodes answer
 * per-character queries from those dictionaries, so they need Load first. BuildSubset writes a new
 * font file holding only the used glyphs and their composite components, with rebuilt glyph and
 * offset tables, and copies the other listed tables unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary> Reads TrueType font files and builds font subsets. </summary>
internal class TrueTypeFontReader
{
	/// <summary> Scale of the glyph space used for widths </summary>
	internal const int DefaultScale = 1000;
	/// <summary> Value of TrueType version 1.0 </summary>
	private const int TrueTypeVersion = 65536;
	/// <summary> OpenType tag </summary>
	private const int OpenTypeTag = 1330926671;
	/// <summary> Size of one table record in the table directory </summary>
	private const int TableRecordSize = 16;
	/// <summary> Number of Thai characters that marks a subset font </summary>
	private const int ThaiGlyphCount = 87;
	/// <summary> Encoding ANSI </summary>
	internal static readonly Encoding AnsiEncoding;
	/// <summary> Names of the tables written into a subset </summary>
	private static readonly string[] tableNames;
	/// <summary> Maximal power of two </summary>
	private static readonly short[] entrySelectors;
	/// <summary>
	/// Big-endian wrapper around the caller's BinaryReader; every table read seeks through it, and
	/// ReleaseResources closes and clears it.
	/// </summary>
	private BigEndianReader2 reader;
	/// <summary> Table directory of the TrueType File </summary>
	private Dictionary<string, TableDirectory3> tables;
	/// <summary>
	/// Filled by InitializeDescriptor during Load; Initialize sets only its names and MacStyle, and
	/// ReadFontData resets it to default before refilling.
	/// </summary>
	private FontDescriptor2 descriptor;
	/// <summary> Data of "post" table </summary>
	private NamedActionTable postTable;
	/// <summary> Widths of the glyphs </summary>
	private int[] widths;
	/// <summary>
	/// Glyphs keyed by character code, filled from format 0 and format 6 subtables and from format
	/// 4 subtables whose encoding is not Unicode; GetGlyph reads it when the descriptor's IsItalic
	/// flag is set.
	/// </summary>
	private Dictionary<int, Revision> macintoshGlyphs;
	/// <summary>
	/// Glyphs keyed by Unicode character code, filled only from format 4 subtables with the Unicode
	/// encoding.
	/// </summary>
	private Dictionary<int, Revision> unicodeGlyphs;
	/// <summary> Dictionary of glyph codes for characters </summary>
	private Dictionary<char, int> charIndexes;
	/// <summary> Dictionary of character substitutions </summary>
	private Dictionary<char, int> symbolMap;
	/// <summary>
	/// Glyphs keyed by glyph index (not character code), filled by AddGlyph for Symbol and
	/// Macintosh encodings; GetGlyphByCode reads it when IsItalic is set.
	/// </summary>
	private Dictionary<int, Revision> symbolGlyphs;
	/// <summary>
	/// Glyphs keyed by glyph index for the Unicode encoding, used by GetGlyphByCode and
	/// GetGlyphCode to go from a glyph index back to its glyph record.
	/// </summary>
	private Dictionary<int, Revision> unicodeBmpGlyphs;
	/// <summary> The loca table uses short offsets </summary>
	private bool isShortLoca;
	/// <summary> The position after the table directory </summary>
	private long directoryEnd;
	/// <summary> The maximal character code </summary>
	private int maxCharCode;
	/// <summary>
	/// Holds the 16-bit value ReadFontOffset reads during Load; ReadPostTable uses the same value
	/// as its glyph count.
	/// </summary>
	private int tableOffset;
	/// <summary>
	/// Set by ReadFormat4 when the Unicode map holds exactly ThaiGlyphCount Thai-block codes and no
	/// code outside the listed ranges; it turns on post-table glyph names and the Thai mark
	/// handling.
	/// </summary>
	private bool isSubsetFont;
	/// <summary>
	/// Substitution passes applied in order by GetGlyph to codes above 255; InitializeDescriptor
	/// appends to it, so each Load call adds its entries again.
	/// </summary>
	private List<KeyedSerializer> substitutions;
	/// <summary> Font to get the TrueType tables </summary>
	private Font sourceFont;
	/// <summary>
	/// Stays zero until Load has run ReadFontOffset.
	/// </summary>
	public int TableOffset()
	{
		return tableOffset;
	}
	public bool IsSubsetFont()
	{
		return isSubsetFont;
	}
	/// <summary>
	/// Created lazily so GetGlyph can count it before any Load has added passes.
	/// </summary>
	private List<KeyedSerializer> Substitutions()
	{
		if (substitutions == null)
		{
			substitutions = new List<KeyedSerializer>();
		}
		return substitutions;
	}
	/// <summary>
	/// Passes through to the wrapped BinaryReader; SetReader swaps the stream the table offsets are
	/// applied to, so the new stream must hold the same font layout.
	/// </summary>
	public BinaryReader Reader()
	{
		return reader.GetReader();
	}
	public void SetReader(BinaryReader value)
	{
		reader.SetReader(value);
	}
	public BigEndianReader2 TableReader()
	{
		return reader;
	}
	public FontDescriptor2 Metrics()
	{
		return descriptor;
	}
	public NamedActionTable PostTable()
	{
		return postTable;
	}
	/// <summary> Gets dictionary of table information </summary>
	private Dictionary<string, TableDirectory3> Tables()
	{
		if (tables == null)
		{
			tables = new Dictionary<string, TableDirectory3>();
		}
		return tables;
	}
	internal Dictionary<int, Revision> MacintoshGlyphs()
	{
		if (macintoshGlyphs == null)
		{
			macintoshGlyphs = new Dictionary<int, Revision>();
		}
		return macintoshGlyphs;
	}
	internal Dictionary<int, Revision> UnicodeGlyphs()
	{
		if (unicodeGlyphs == null)
		{
			unicodeGlyphs = new Dictionary<int, Revision>();
		}
		return unicodeGlyphs;
	}
	internal Dictionary<int, Revision> SymbolGlyphs()
	{
		if (symbolGlyphs == null)
		{
			symbolGlyphs = new Dictionary<int, Revision>();
		}
		return symbolGlyphs;
	}
	internal Dictionary<int, Revision> UnicodeBmpGlyphs()
	{
		if (unicodeBmpGlyphs == null)
		{
			unicodeBmpGlyphs = new Dictionary<int, Revision>();
		}
		return unicodeBmpGlyphs;
	}
	internal Font SourceFont()
	{
		return sourceFont;
	}
	/// <summary>
	/// Prepares the ANSI encoding used by GetWidths and the fixed, ordered list of tables written
	/// into subsets.
	/// </summary>
	static TrueTypeFontReader()
	{
		AnsiEncoding = System.Text.Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b("", 0));
		// GetFontSize, WriteTableDirectory and WriteTables all walk this array in this order, so
		// the directory offsets only match the written data while all three keep the same order
		// and the same skip rule.
		tableNames = new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0) };
		// Entry n is the floor of log2(n) for n from 1 to 20, used to build the directory search
		// fields; for example entry 9 is 3, because 8 is the largest power of two not above 9.
		entrySelectors = new short[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
	}
	/// <summary> Reads a font file. </summary>
	/// <param name="fontReader"> Reader of the font file </param>
	public TrueTypeFontReader(BinaryReader fontReader)
	{
		// A null reader is rejected here, before the big-endian wrapper is built.
		if (fontReader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		reader = new BigEndianReader2(fontReader);
		// Reading the directory here means the table offsets are known before Load or HasTable is
		// called.
		Initialize();
	}
	/// <summary>
	/// Besides the stream, keeps a Font so that GetTableShift can compare table data from the
	/// system font with the bytes in the stream and find how far the tables have moved.
	/// </summary>
	public TrueTypeFontReader(BinaryReader fontReader, Font font)
	{
		if (fontReader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		reader = new BigEndianReader2(fontReader);
		sourceFont = font;
		Initialize();
	}
	/// <summary>
	/// Closes the reader and drops the directory, glyph maps, substitutions and widths; the
	/// descriptor, post record, char and symbol maps are kept. Any method that reads the stream or
	/// the glyph maps must not be called afterwards.
	/// </summary>
	public void ReleaseResources()
	{
		if (reader != null)
		{
			reader.Close();
			reader = null;
		}
		if (tables != null)
		{
			tables.Clear();
			tables = null;
		}
		if (macintoshGlyphs != null)
		{
			macintoshGlyphs.Clear();
			macintoshGlyphs = null;
		}
		if (unicodeGlyphs != null)
		{
			unicodeGlyphs.Clear();
			unicodeGlyphs = null;
		}
		if (symbolGlyphs != null)
		{
			symbolGlyphs.Clear();
			symbolGlyphs = null;
		}
		if (unicodeBmpGlyphs != null)
		{
			unicodeBmpGlyphs.Clear();
			unicodeBmpGlyphs = null;
		}
		if (substitutions != null)
		{
			substitutions.Clear();
			substitutions = null;
		}
		widths = null;
	}
	/// <summary> Determines whether the font contains the table </summary>
	internal bool HasTable(string name)
	{
		// Returns false instead of throwing when the directory dictionary was never created.
		if (tables != null)
		{
			return tables.ContainsKey(name);
		}
		return false;
	}
	/// <summary> Adds character with specified glyph code </summary>
	internal void AddCharIndex(char c, int code)
	{
		if (charIndexes == null)
		{
			charIndexes = new Dictionary<char, int>();
		}
		// A later call for the same character replaces the earlier code.
		charIndexes[c] = code;
	}
	/// <summary> Initializes table of separated numbers to be converted into characters </summary>
	internal void LoadCharMap(string chars, string codes)
	{
		// Pairs the i-th character with the i-th ';'-separated code; when the counts differ, the
		// whole call is ignored.
		string[] parts = codes.Split(new char[] { ';' });
		if (parts.Length != chars.Length)
		{
			return;
		}
		for (int i = 0; i < chars.Length; i++)
		{
			int code = 0;
			// Only the text before the first ',' is parsed, and a failed parse leaves 0; for chars
			// "AB" and codes "65,x;66" the result is A to 65 and B to 66.
			int.TryParse(parts[i].Split(new char[] { ',' })[0], out code);
			AddCharIndex(chars[i], code);
		}
	}
	/// <summary> Initializes table of special characters to be converted into other characters </summary>
	internal void LoadSymbolMap(string chars, string symbols)
	{
		// Maps chars[i] to symbols[i] by position, and ignores the whole call if the two strings
		// differ in length; MapCodes clears the map after one use.
		char[] values = symbols.ToCharArray();
		if (values.Length != chars.Length)
		{
			return;
		}
		for (int i = 0; i < chars.Length; i++)
		{
			char value = values[i];
			if (symbolMap == null)
			{
				symbolMap = new Dictionary<char, int>();
			}
			symbolMap[chars[i]] = value;
		}
	}
	/// <summary>
	/// Resolves a character to a glyph record through one of three routes chosen by the descriptor
	/// and the maps Load built. When nothing is found, a space gets a default record and any other
	/// character gets the space glyph.
	/// </summary>
	public Revision GetGlyph(char c)
	{
		object glyph = null;
		int code = c;
		// With IsItalic set, or with no Unicode map at all, only the character-code map is tried;
		// when IsItalic is off and the Unicode map is missing, glyph stays null and the space
		// fallback is used.
		if (descriptor.IsItalic || unicodeGlyphs == null)
		{
			if (descriptor.IsItalic && macintoshGlyphs != null)
			{
				// Each substitution pass may rewrite the list, and the last entry is taken only if
				// the list has grown beyond the original code.
				if (c > 255 && Substitutions().Count > 0)
				{
					ArrayList codes = new ArrayList();
					codes.Add((int)c);
					foreach (SerializerBase substitution in Substitutions())
					{
						substitution.Substitute(codes);
					}
					if (codes.Count > 1)
					{
						code = (int)codes[codes.Count - 1];
					}
				}
				// Folds the code into the range of the character-code map; with maxCharCode 255,
				// code 61505 (0xF041) becomes 61505 % 256 = 65.
				code %= maxCharCode + 1;
				if (macintoshGlyphs.ContainsKey(code))
				{
					glyph = macintoshGlyphs[code];
				}
				// Under PDF/A-1b a missing glyph becomes a boxed default record, which is
				// non-null, so the space fallback below is skipped.
				if (glyph == null && LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
				{
					glyph = default(Revision);
				}
			}
		}
		else if (unicodeGlyphs.ContainsKey(code))
		{
			glyph = unicodeGlyphs[code];
		}
		else if (charIndexes != null && charIndexes.ContainsKey(c))
		{
			glyph = GetGlyphByCode(charIndexes[c]);
		}
		// This boxed default stops the recursion, because DefaultGlyph calls GetGlyph(' ') and
		// would otherwise loop forever when no space glyph exists.
		if (c == ' ' && glyph == null)
		{
			glyph = default(Revision);
		}
		if (glyph != null)
		{
			return (Revision)glyph;
		}
		return DefaultGlyph();
	}
	/// <summary>
	/// Looks up by glyph index in the index-keyed maps filled by AddGlyph, choosing the symbol map
	/// or the Unicode map by IsItalic, and falls back to the space glyph.
	/// </summary>
	public Revision GetGlyphByCode(int code)
	{
		object glyph = null;
		if (descriptor.IsItalic)
		{
			if (symbolGlyphs != null && symbolGlyphs.ContainsKey(code))
			{
				glyph = symbolGlyphs[code];
			}
		}
		else if (unicodeBmpGlyphs != null && unicodeBmpGlyphs.ContainsKey(code))
		{
			glyph = unicodeBmpGlyphs[code];
		}
		if (glyph != null)
		{
			return (Revision)glyph;
		}
		return DefaultGlyph();
	}
	internal int GetGlyphCode(int code)
	{
		object glyph = null;
		if (!descriptor.IsItalic && unicodeBmpGlyphs != null && unicodeBmpGlyphs.ContainsKey(code))
		{
			glyph = unicodeBmpGlyphs[code];
		}
		// Returns the Patch field, which the cmap readers set to the character code, so this maps
		// a glyph index back to a character code.
		Revision result = (glyph != null) ? (Revision)glyph : DefaultGlyph();
		return result.Patch;
	}
	/// <summary>
	/// Must run before any glyph, width or subset call, since those depend on the widths, glyph
	/// maps and descriptor filled here.
	/// </summary>
	public void Load()
	{
		ReadFontData();
	}
	/// <summary>
	/// The steps depend on each other: MapCodes gives the used glyph indexes, the original offsets
	/// are needed to find composite components, and the copied glyph positions then drive the new
	/// offset table.
	/// </summary>
	public byte[] BuildSubset(Dictionary<char, char> usedChars)
	{
		Dictionary<int, int> glyphs = MapCodes(usedChars);
		GlyphOffsets loca = ReadLocaTable(isShortLoca);
		// Adds glyph 0 and the components of used composite glyphs, so the subset can draw them.
		AddCompositeGlyphs(glyphs, loca);
		int[] newLocaOffsets = null;
		byte[] glyphData = null;
		byte[] locaData = null;
		uint glyphSize = ReadGlyphs(glyphs, loca, out newLocaOffsets, out glyphData);
		int locaSize = UpdateLocaTable(newLocaOffsets, isShortLoca, out locaData);
		byte[] fontProgram = GetFontProgram(locaData, glyphData, glyphSize, (uint)locaSize);
		return fontProgram;
	}
	/// <summary>
	/// Builds a string whose chars are glyph indexes, not Unicode values, one per input character
	/// except those whose glyph has IsBaseRelease set.
	/// </summary>
	public string EncodeString(string text)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		char[] chars = new char[text.Length];
		int count = 0;
		char previous = '\0';
		for (int i = 0, length = text.Length; i < length; ++i)
		{
			char c = text[i];
			Revision glyph = GetGlyph(c);
			int index = glyph.Index;
			if (isSubsetFont)
			{
				// Only in subset fonts: a Thai mark following one of the listed vowels is swapped
				// for the glyph the post-table name lookup points to, when that entry has a name.
				bool combining = IsThaiCombiningMark(c, previous);
				previous = c;
				if (combining)
				{
					string name = postTable.GetName(index);
					NameEntry entry = postTable.GetEntry(name);
					if (entry.HasName())
					{
						index = entry.ObjectNumber;
					}
				}
			}
			// Such glyphs are dropped from the output, so the result can be shorter than the
			// input.
			if (glyph.IsBaseRelease())
			{
				continue;
			}
			chars[count++] = (char)index;
		}
		return new string(chars, 0, count);
	}
	/// <summary>
	/// Falls back to the space glyph, and returns 0 if even that has IsBaseRelease set; widths are
	/// already scaled to DefaultScale units by ReadWidths.
	/// </summary>
	public int GetGlyphWidth(char c)
	{
		Revision glyph = GetGlyph(c);
		if (glyph.IsBaseRelease())
		{
			glyph = DefaultGlyph();
		}
		int width;
		if (!glyph.IsBaseRelease())
		{
			width = glyph.Width;
		}
		else
		{
			width = 0;
		}
		return width;
	}
	/// <summary> Determines whether the font has a glyph for the character </summary>
	internal bool HasGlyph(char c)
	{
		Revision glyph = GetGlyph(c);
		if (glyph.IsBaseRelease())
		{
			glyph = DefaultGlyph();
		}
		// A missing character resolves to the space glyph, whose Patch is the space code, so this
		// comparison rejects it unless c itself matched.
		if (glyph.Patch != c)
		{
			return false;
		}
		return !glyph.IsBaseRelease();
	}
	/// <summary> Gets dictionary of glyph indexes for the used characters </summary>
	internal Dictionary<int, int> MapCodes(Dictionary<char, char> usedChars)
	{
		if (usedChars == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		Dictionary<int, int> map = new Dictionary<int, int>();
		foreach (KeyValuePair<char, char> pair in usedChars)
		{
			char c = pair.Key;
			// A symbol substitution from LoadSymbolMap takes effect before the glyph lookup, and
			// the stored value is the substituted character.
			if (symbolMap != null && symbolMap.ContainsKey(c))
			{
				c = (char)symbolMap[c];
			}
			Revision glyph = GetGlyph(c);
			int index = glyph.Index;
			// Subset fonts also keep the alternate glyph that EncodeString may emit for Thai
			// marks, so the subset contains it.
			if (isSubsetFont)
			{
				string name = postTable.GetName(index);
				NameEntry entry = postTable.GetEntry(name);
				if (entry.HasName())
				{
					map[entry.ObjectNumber] = c;
				}
			}
			if (!glyph.IsBaseRelease())
			{
				map[index] = c;
			}
		}
		// The symbol map is single-use: it is cleared after every call, so it must be loaded again
		// before the next MapCodes.
		if (symbolMap != null)
		{
			symbolMap.Clear();
		}
		return map;
	}
	/// <summary> Checks if the character is a Thai mark combined with the previous vowel </summary>
	internal bool IsThaiCombiningMark(char c, char previous)
	{
		// Marks are U+0E47 to U+0E4E; they count as combining only after U+0E31 or U+0E34 to
		// U+0E37.
		if (c < 3655 || c > 3662)
		{
			return false;
		}
		return previous == 3633 || (previous >= 3636 && previous <= 3639);
	}
	/// <summary>
	/// Reads only what the constructors need: the directory, the font names and the MacStyle flags;
	/// metrics wait for Load.
	/// </summary>
	private void Initialize()
	{
		ReadTableDirectory();
		TableHeader2 nameTable = ReadNameTable();
		FileStat head = ReadHeadTable();
		SetFontNames(nameTable);
		descriptor.MacStyle = head.MacStyle;
	}
	/// <summary> Reads the table directory from the current stream. </summary>
	private void ReadTableDirectory()
	{
		reader.Seek(0L);
		CheckHeader();
		// After the 4-byte version comes the 16-bit table count, then 6 bytes of search fields
		// that are not needed for reading and are skipped.
		int tableCount = reader.ReadInt16();
		int shift = 0;
		bool found = false;
		reader.Skip(6L);
		for (int i = 0; i < tableCount; i++)
		{
			TableDirectory3 entry = default(TableDirectory3);
			string tag = reader.ReadString(4);
			entry.Checksum = reader.ReadInt32();
			entry.Offset = reader.ReadInt32();
			entry.Length = reader.ReadInt32();
			// With the font cache off, the shift is found again for every record; with it on, the
			// shift of the first record is computed or taken from the cache per Font and then
			// reused for every table.
			if (!LanvoDex.PdfDocument.EnableFontCache)
			{
				shift = GetTableShift(entry, tag, reader);
				found = true;
			}
			else if (!found)
			{
				// Without a source font the shift stays 0, but found is still set, so later
				// records are not probed.
				if (SourceFont() != null && LanvoDex.PdfNewDocument.Cache.FontOffsets().ContainsKey(SourceFont()))
				{
					shift = LanvoDex.PdfNewDocument.Cache.FontOffsets()[SourceFont()];
				}
				else if (SourceFont() != null)
				{
					shift = GetTableShift(entry, tag, reader);
					LanvoDex.PdfNewDocument.Cache.FontOffsets().Add(SourceFont(), shift);
				}
				found = true;
			}
			// The shift, zero or negative from GetTableShift, moves the directory offset to where
			// the table data really sits in this stream.
			if (shift != 0)
			{
				entry.Offset = entry.Offset + shift;
			}
			Tables()[tag] = entry;
		}
		// directoryEnd is the stream position right after the last 16-byte record.
		if (!found)
		{
			directoryEnd = reader.BaseStream().Position;
			ShiftTableOffsets();
		}
	}
	/// <summary> Moves the table offsets so that the first table follows the directory. </summary>
	private void ShiftTableOffsets()
	{
		int minOffset = int.MaxValue;
		foreach (KeyValuePair<string, TableDirectory3> pair in Tables())
		{
			int offset = pair.Value.Offset;
			if (minOffset > offset)
			{
				minOffset = offset;
				if (minOffset <= directoryEnd)
				{
					break;
				}
			}
		}
		// Moves every table by the same amount so the lowest one starts at directoryEnd; for
		// directoryEnd 204 and a lowest offset of 1000, every offset drops by 796.
		int shift = minOffset - (int)directoryEnd;
		if (shift == 0)
		{
			return;
		}
		Dictionary<string, TableDirectory3> shifted = new Dictionary<string, TableDirectory3>();
		foreach (KeyValuePair<string, TableDirectory3> pair in Tables())
		{
			TableDirectory3 entry = Tables()[pair.Key];
			entry.Offset = entry.Offset - shift;
			shifted[pair.Key] = entry;
		}
		tables = shifted;
	}
	/// <summary> Reads the font tables to determine the font metrics </summary>
	private void ReadFontData()
	{
		// Resetting the descriptor drops the names from Initialize; InitializeDescriptor sets them
		// again.
		descriptor = default(FontDescriptor2);
		tableOffset = ReadFontOffset();
		TableHeader2 nameTable = ReadNameTable();
		FileStat head = ReadHeadTable();
		isShortLoca = head.IndexToLocFormat == 0;
		TextMetrics horizontalHeader = ReadHorizontalHeader();
		MaximumProfile os2 = ReadOs2Table();
		// Widths must be read before the cmap subtables, because each glyph record reads its width
		// through GetGlyphOffset.
		widths = ReadWidths((int)horizontalHeader.Stride, (int)head.UnitsPerEm);
		// The cmap must be read before the post table, since ReadFormat4 sets isSubsetFont, which
		// decides whether glyph names are read.
		CmapSubtable2[] subtables = ReadCmapTables();
		// InitializeDescriptor comes last because GetWidths calls GetGlyph, which needs both the
		// glyph maps and the IsItalic flag it sets first.
		postTable = ReadPostTable();
		InitializeDescriptor(nameTable, head, horizontalHeader, os2, postTable, subtables);
	}
	/// <summary>
	/// Reads the 16-bit value 4 bytes into the looked-up table; a missing table gives offset 0, so
	/// the read lands at byte 4 of the file.
	/// </summary>
	internal int ReadFontOffset()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 0));
		reader.Seek((long)(table.Offset + 4));
		return reader.ReadUInt16();
	}
	/// <summary> Fills the font descriptor from the font tables </summary>
	private void InitializeDescriptor(TableHeader2 nameTable, FileStat head, TextMetrics horizontalHeader, MaximumProfile os2, NamedActionTable post, CmapSubtable2[] subtables)
	{
		if (subtables == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		SetFontNames(nameTable);
		// IsItalic is set when any cmap subtable has the Symbol encoding, and that flag then
		// steers GetGlyph and GetWidths.
		bool isSymbol = false;
		for (int i = 0; i < subtables.Length; i++)
		{
			CmapSubtable2 subtable = subtables[i];
			LanvoDex.Graphics.TtfCmapEncoding encoding = GetEncoding((int)subtable.PlatformId, (int)subtable.EncodingId);
			if (encoding != LanvoDex.Graphics.TtfCmapEncoding.Symbol)
			{
				continue;
			}
			isSymbol = true;
			break;
		}
		descriptor.IsItalic = isSymbol;
		descriptor.MacStyle = head.MacStyle;
		descriptor.IsEmbedded = !(post.Left == 0u);
		descriptor.Ascent = post.Height;
		// Converts font units to a 1000-unit space; for UnitsPerEm 2048 the scale is 0.48828125,
		// so a value of 1854 becomes about 905.3.
		float scale = 1000f / head.UnitsPerEm;
		descriptor.AverageWidth = os2.TypoAscender * scale;
		if (horizontalHeader.OffsetX != 0)
		{
			descriptor.ItalicAngle = horizontalHeader.OffsetX * scale;
		}
		else
		{
			descriptor.ItalicAngle = os2.WinAscent * scale;
		}
		float capHeight;
		// A zero CapHeight also results when ReadOs2Table skipped the version-2 fields; the
		// fallback 0.7 * UnitsPerEm * scale is always 700.
		if (os2.CapHeight != 0)
		{
			capHeight = os2.CapHeight;
		}
		else
		{
			capHeight = 0.7f * head.UnitsPerEm * scale;
		}
		descriptor.Descent = capHeight;
		descriptor.TypoDescent = os2.TypoDescender * scale;
		if (horizontalHeader.OffsetY != 0)
		{
			descriptor.StemVertical = horizontalHeader.OffsetY * scale;
		}
		else
		{
			descriptor.StemVertical = -os2.WinDescent * scale;
		}
		// These passes are applied by GetGlyph to codes above 255; the second pass is added only
		// for Symbol fonts.
		Substitutions().Add(new CompositeGlyph2());
		if (isSymbol)
		{
			Substitutions().Add(new SimpleGlyph());
		}
		// Sums ascender, the negated descender and line gap; for 1854, -434 and 67 at scale
		// 0.48828125 this is about 1149.4.
		descriptor.CapHeight = (os2.TypoAscender - os2.TypoDescender + os2.TypoLineGap) * scale;
		descriptor.Leading = (int)System.Math.Ceiling((double)(horizontalHeader.Left * scale));
		int left = (int)(head.XMin * scale);
		int top = (int)System.Math.Ceiling((double)(descriptor.ItalicAngle + descriptor.Leading));
		int right = (int)(head.XMax * scale);
		int bottom = (int)descriptor.StemVertical;
		descriptor.BoundingBox = new RectangleConverter(left, top, right, bottom);
		descriptor.StemHorizontal = 80f;
		descriptor.Widths = GetWidths();
		descriptor.IsBold = Tables().ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14));
		// Both sizes must be non-zero so that neither division divides by zero; otherwise the
		// scales keep their defaults.
		if (os2.SubscriptYSize != 0 && os2.SuperscriptYSize != 0)
		{
			descriptor.SubscriptScale = (float)head.UnitsPerEm / (float)os2.SubscriptYSize;
			descriptor.SuperscriptScale = (float)head.UnitsPerEm / (float)os2.SuperscriptYSize;
		}
		descriptor.SelectionFlags = os2.SelectionFlags;
		descriptor.EmbeddingFlags = os2.EmbeddingType;
	}
	/// <summary> Reads the "name" table </summary>
	private TableHeader2 ReadNameTable()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 19));
		reader.Seek((long)table.Offset);
		TableHeader2 header = default(TableHeader2);
		header.Version = reader.ReadUInt16();
		header.RecordCount = reader.ReadUInt16();
		header.StringOffset = reader.ReadUInt16();
		header.Records = new GlyphEntry[(int)header.RecordCount];
		// Each record is 12 bytes, and reading its string moves the stream, so the loop seeks back
		// to the saved record position every time.
		long position = reader.BaseStream().Position;
		int recordSize = 12;
		for (int i = 0, count = header.RecordCount; i < count; position += recordSize, i++)
		{
			reader.Seek(position);
			GlyphEntry record = default(GlyphEntry);
			record.PlatformId = reader.ReadUInt16();
			record.EncodingId = reader.ReadUInt16();
			record.LanguageId = reader.ReadUInt16();
			record.NameId = reader.ReadUInt16();
			record.Length = reader.ReadUInt16();
			record.Offset = reader.ReadUInt16();
			// String data lies at table offset plus the table's string offset plus the record's
			// own offset.
			long stringPosition = table.Offset + header.StringOffset + record.Offset;
			reader.Seek(stringPosition);
			bool unicode = record.PlatformId == 0 || record.PlatformId == 3;
			record.Name = reader.ReadString((int)record.Length, unicode);
			header.Records[i] = record;
		}
		return header;
	}
	/// <summary> Reads the "head" table </summary>
	private FileStat ReadHeadTable()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 7));
		reader.Seek((long)table.Offset);
		FileStat head = default(FileStat);
		head.Version = reader.ReadFixed();
		head.FontRevision = reader.ReadFixed();
		head.ChecksumAdjustment = reader.ReadUInt32();
		head.MagicNumber = reader.ReadUInt32();
		head.Flags = reader.ReadUInt16();
		head.UnitsPerEm = reader.ReadUInt16();
		head.Created = reader.ReadInt64();
		head.Modified = reader.ReadInt64();
		head.XMin = reader.ReadInt16();
		head.YMin = reader.ReadInt16();
		head.XMax = reader.ReadInt16();
		head.YMax = reader.ReadInt16();
		head.MacStyle = reader.ReadUInt16();
		head.LowestRecPpem = reader.ReadUInt16();
		head.FontDirectionHint = reader.ReadInt16();
		// IndexToLocFormat 0 selects 16-bit glyph offsets, which ReadFontData records as
		// isShortLoca.
		head.IndexToLocFormat = reader.ReadInt16();
		head.GlyphDataFormat = reader.ReadInt16();
		return head;
	}
	/// <summary> Reads the "hhea" table </summary>
	private TextMetrics ReadHorizontalHeader()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 7));
		reader.Seek((long)table.Offset);
		TextMetrics metrics = default(TextMetrics);
		metrics.Width = reader.ReadFixed();
		metrics.OffsetX = reader.ReadInt16();
		metrics.OffsetY = reader.ReadInt16();
		metrics.Left = reader.ReadInt16();
		metrics.AdvanceWidthMax = reader.ReadUInt16();
		metrics.Top = reader.ReadInt16();
		metrics.Right = reader.ReadInt16();
		metrics.Bottom = reader.ReadInt16();
		metrics.Padding = reader.ReadInt16();
		metrics.Spacing = reader.ReadInt16();
		metrics.Baseline = reader.ReadInt16();
		// Skips 8 bytes between the Baseline field and the Advance field.
		reader.Skip(8L);
		metrics.Advance = reader.ReadInt16();
		metrics.Stride = reader.ReadUInt16();
		return metrics;
	}
	/// <summary> Reads the "OS/2" table </summary>
	private MaximumProfile ReadOs2Table()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 17));
		reader.Seek((long)table.Offset);
		MaximumProfile os2 = default(MaximumProfile);
		os2.Version = reader.ReadUInt16();
		os2.AverageCharWidth = reader.ReadInt16();
		os2.WeightClass = reader.ReadUInt16();
		os2.WidthClass = reader.ReadUInt16();
		os2.EmbeddingType = reader.ReadInt16();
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
		os2.SelectionFlags = reader.ReadUInt16();
		os2.FirstCharIndex = reader.ReadUInt16();
		os2.LastCharIndex = reader.ReadUInt16();
		os2.TypoAscender = reader.ReadInt16();
		os2.TypoDescender = reader.ReadInt16();
		os2.TypoLineGap = reader.ReadInt16();
		os2.WinAscent = reader.ReadUInt16();
		os2.WinDescent = reader.ReadUInt16();
		os2.CodePageRange1 = reader.ReadUInt32();
		os2.CodePageRange2 = reader.ReadUInt32();
		// The fields below exist only for version 2 and later; for older tables they stay zero.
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
	/// <summary> Reads the "post" table </summary>
	private NamedActionTable ReadPostTable()
	{
		// Glyph names are read only for fonts that ReadFormat4 marked as subset fonts.
		int glyphCount = ReadFontOffset();
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 6));
		reader.Seek((long)table.Offset);
		NamedActionTable post = default(NamedActionTable);
		post.FormatType = reader.ReadFixed();
		post.Height = reader.ReadFixed();
		post.Rotation = reader.ReadInt16();
		post.Padding = reader.ReadInt16();
		post.Left = reader.ReadUInt32();
		post.Top = reader.ReadUInt32();
		post.Right = reader.ReadUInt32();
		post.Bottom = reader.ReadUInt32();
		post.Flags = reader.ReadUInt32();
		if (isSubsetFont)
		{
			ReadGlyphNames(ref post, glyphCount);
			post.SetInitialized(true);
		}
		return post;
	}
	/// <summary> Reads the glyph names of the "post" table </summary>
	private void ReadGlyphNames(ref NamedActionTable post, int glyphCount)
	{
		if (post.FormatType == 1d)
		{
			return;
		}
		if (post.FormatType == 2d)
		{
			// Format 2 lists one name index per glyph; indexes of 32768 or more are reset to 0.
			ushort count = reader.ReadUInt16();
			ushort[] indexes = new ushort[(int)count];
			ushort maxIndex = 0;
			for (int i = 0; i < count; i++)
			{
				ushort index = reader.ReadUInt16();
				// Index 0 then resolves to the first standard name.
				if (index >= 32768)
				{
					index = 0;
				}
				indexes[i] = index;
				if (index > maxIndex)
				{
					maxIndex = index;
				}
			}
			// Names exist only for indexes above 257, one Pascal-style string (length byte then
			// bytes) each; for a largest index of 260 this is 3 names.
			int nameCount = (maxIndex > 257) ? maxIndex - 257 : 0;
			string[] names = new string[nameCount];
			for (int i = 0; i < nameCount; i++)
			{
				byte length = reader.ReadByte();
				names[i] = reader.ReadString((int)length);
			}
			for (int i = 0; i < count; i++)
			{
				int index = indexes[i];
				if (index >= 257 + nameCount)
				{
					continue;
				}
				// Index 258 maps to names[0], and indexes up to 257 map to the standard name list.
				if (index > 257)
				{
					post.KeyNames()[i] = names[index - 257 - 1];
				}
				else
				{
					post.KeyNames()[i] = CffTable.StandardNames[index];
				}
				post.KeyCodes()[post.KeyNames()[i]] = i;
			}
			return;
		}
		if (post.FormatType == 2.5 || post.FormatType == 3f)
		{
			return;
		}
		if (post.FormatType != 4f)
		{
			return;
		}
		// Format 4 stores one 16-bit value per glyph, turned into a name with a format string, so
		// glyphCount must be correct here.
		for (int i = 0; i < glyphCount; i++)
		{
			post.KeyNames()[i] = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), reader.ReadUInt16());
			post.KeyCodes()[post.KeyNames()[i]] = i;
		}
	}
	/// <summary> Reads the glyph widths of the "hmtx" table </summary>
	private int[] ReadWidths(int count, int unitsPerEm)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 15));
		reader.Seek((long)table.Offset);
		int[] result = new int[count];
		for (int i = 0; i < count; i++)
		{
			CellIndex metric = default(CellIndex);
			metric.RowIndex = reader.ReadUInt16();
			metric.ColumnIndex = reader.ReadInt16();
			// Scales each advance to DefaultScale units with integer division; advance 1024 at
			// 2048 units per em gives 500.
			int width = metric.RowIndex * DefaultScale / unitsPerEm;
			result[i] = width;
		}
		return result;
	}
	/// <summary> Gets subtables of the "cmap" table </summary>
	private CmapSubtable2[] ReadCmapTables()
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 10));
		reader.Seek((long)table.Offset);
		CmapHeader header = default(CmapHeader);
		header.Version = reader.ReadUInt16();
		header.TableCount = reader.ReadUInt16();
		// Each subtable record is 8 bytes; the position after it is saved because ReadCmapSubtable
		// seeks elsewhere.
		long position = reader.BaseStream().Position;
		CmapSubtable2[] subtables = new CmapSubtable2[(int)header.TableCount];
		for (int i = 0; i < header.TableCount; i++)
		{
			reader.Seek(position);
			CmapSubtable2 subtable = default(CmapSubtable2);
			subtable.PlatformId = reader.ReadUInt16();
			subtable.EncodingId = reader.ReadUInt16();
			subtable.Offset = reader.ReadUInt32();
			position = reader.BaseStream().Position;
			ReadCmapSubtable(subtable);
			subtables[i] = subtable;
		}
		return subtables;
	}
	/// <summary> Reads the mapping table of the subtable </summary>
	private void ReadCmapSubtable(CmapSubtable2 subtable)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 17));
		reader.Seek(table.Offset + subtable.Offset);
		LanvoDex.Graphics.TtfCmapFormat format = (LanvoDex.Graphics.TtfCmapFormat)reader.ReadUInt16();
		LanvoDex.Graphics.TtfCmapEncoding encoding = GetEncoding((int)subtable.PlatformId, (int)subtable.EncodingId);
		// Subtables with platform and encoding pairs outside the three known ones are skipped
		// before the format is looked at.
		if (encoding == LanvoDex.Graphics.TtfCmapEncoding.Unknown)
		{
			return;
		}
		// Formats other than the three handled here add no glyphs.
		switch (format)
		{
		case LanvoDex.Graphics.TtfCmapFormat.Apple:
			ReadFormat0(subtable, encoding);
			return;
		case LanvoDex.Graphics.TtfCmapFormat.Microsoft:
			ReadFormat4(subtable, encoding);
			return;
		case LanvoDex.Graphics.TtfCmapFormat.Trimmed:
			ReadFormat6(subtable, encoding);
			return;
		}
	}
	/// <summary> Reads format 0 table </summary>
	private void ReadFormat0(CmapSubtable2 subtable, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 18));
		reader.Seek(table.Offset + subtable.Offset);
		CmapFormat0 format = default(CmapFormat0);
		format.Format = reader.ReadUInt16();
		format.Length = reader.ReadUInt16();
		format.Version = reader.ReadUInt16();
		// Format 0 holds exactly 256 one-byte glyph indexes, one per character code.
		for (int i = 0, count = 256; i < count; i++)
		{
			Revision glyph = default(Revision);
			glyph.Index = reader.ReadByte();
			glyph.Width = GetGlyphOffset(glyph.Index);
			glyph.Patch = i;
			MacintoshGlyphs()[i] = glyph;
			AddGlyph(glyph, encoding);
			maxCharCode = System.Math.Max(i, maxCharCode);
		}
	}
	/// <summary> Reads format 4 table </summary>
	private void ReadFormat4(CmapSubtable2 subtable, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 6));
		reader.Seek(table.Offset + subtable.Offset);
		Dictionary<int, Revision> glyphs;
		// Only a Unicode-encoded format 4 fills the Unicode map; Symbol and Macintosh format 4
		// subtables go into the character-code map.
		if (encoding == LanvoDex.Graphics.TtfCmapEncoding.Unicode)
		{
			glyphs = UnicodeGlyphs();
		}
		else
		{
			glyphs = MacintoshGlyphs();
		}
		CmapFormat4 format = default(CmapFormat4);
		format.Format = reader.ReadUInt16();
		format.Length = reader.ReadUInt16();
		format.Version = reader.ReadUInt16();
		format.SegmentCountX2 = reader.ReadUInt16();
		format.SearchRange = reader.ReadUInt16();
		format.EntrySelector = reader.ReadUInt16();
		format.RangeShift = reader.ReadUInt16();
		// The stored value is twice the segment count, so it is halved.
		int segmentCount = format.SegmentCountX2 / 2;
		format.EndCounts = ReadUInt16Array(segmentCount);
		format.ReservedPad = reader.ReadUInt16();
		format.StartCounts = ReadUInt16Array(segmentCount);
		format.IdDeltas = ReadUInt16Array(segmentCount);
		format.IdRangeOffsets = ReadUInt16Array(segmentCount);
		// The header and the reserved pad take 8 words and the four segment arrays take 4 words
		// per segment, and the rest of the length is glyph ids; a 64-byte table with 4 segments
		// has 32 - 8 - 16 = 8 ids.
		int glyphIdCount = System.Math.Max(0, format.Length / 2 - 8 - segmentCount * 4);
		format.GlyphIds = ReadUInt16Array(glyphIdCount);
		bool hasOtherChars = false;
		int thaiCount = 0;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			int start = format.StartCounts[segment];
			int end = format.EndCounts[segment];
			// Stops at code 65535, which closes the last segment.
			for (int code = start; code <= end && code != 65535; code++)
			{
				int glyphIndex;
				// With no range offset the glyph is (code + delta) mod 65536; code 65 with delta
				// 65507 gives 36.
				if (format.IdRangeOffsets[segment] == 0)
				{
					glyphIndex = code + format.IdDeltas[segment] & 65535;
				}
				else
				{
					// Turns the range offset into an index in the glyph id array; segment 1 of 4
					// with offset 8 at start+2 gives 1 + 4 - 4 + 2 = 3. Indexes outside the array
					// are skipped.
					int position = segment + format.IdRangeOffsets[segment] / 2 - segmentCount + code - format.StartCounts[segment];
					if (position < 0 || position >= format.GlyphIds.Length)
					{
						continue;
					}
					glyphIndex = format.GlyphIds[position] + format.IdDeltas[segment] & 65535;
				}
				Revision glyph = default(Revision);
				glyph.Index = glyphIndex;
				glyph.Width = GetGlyphOffset(glyph.Index);
				// Symbol fonts place characters at 0xF0xx, so those codes keep only the low byte;
				// 0xF041 is stored as 0x41.
				int charCode = (encoding == LanvoDex.Graphics.TtfCmapEncoding.Symbol && (code & 65280) == 61440) ? code & 255 : code;
				glyph.Patch = charCode;
				glyphs[charCode] = glyph;
				AddGlyph(glyph, encoding);
				// Counts codes in the Thai block U+0E00 to U+0E7F.
				if (charCode >= 3584 && charCode <= 3711)
				{
					thaiCount++;
				}
				// These ranges are U+0000 to U+024F, U+02B0 to U+02FF, the Thai block, U+2000 to
				// U+206F, U+20A0 to U+20CF, U+2100 to U+214F, U+2200 to U+22FF and U+25A0 to
				// U+25FF; any other code clears the subset-font test.
				bool supported = (charCode >= 0 && charCode <= 591)
					|| (charCode >= 688 && charCode <= 767)
					|| (charCode >= 3584 && charCode <= 3711)
					|| (charCode >= 8192 && charCode <= 8303)
					|| (charCode >= 8352 && charCode <= 8399)
					|| (charCode >= 8448 && charCode <= 8527)
					|| (charCode >= 8704 && charCode <= 8959)
					|| (charCode >= 9632 && charCode <= 9727);
				if (!supported)
				{
					hasOtherChars = true;
				}
			}
		}
		// Exactly ThaiGlyphCount Thai codes and nothing outside the ranges marks the font as a
		// subset font.
		if (thaiCount == ThaiGlyphCount && !hasOtherChars)
		{
			isSubsetFont = true;
		}
	}
	/// <summary> Reads format 6 table </summary>
	private void ReadFormat6(CmapSubtable2 subtable, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 8));
		reader.Seek(table.Offset + subtable.Offset);
		CmapFormat2 format = default(CmapFormat2);
		format.Format = reader.ReadUInt16();
		format.Length = reader.ReadUInt16();
		format.Version = reader.ReadUInt16();
		format.FirstCode = reader.ReadUInt16();
		format.EntryCount = reader.ReadUInt16();
		for (int i = 0, count = format.EntryCount; i < count; i++)
		{
			Revision glyph = default(Revision);
			glyph.Index = reader.ReadUInt16();
			glyph.Width = GetGlyphOffset(glyph.Index);
			// Codes start at FirstCode, so Patch is the real character code, while the map key and
			// maxCharCode use the position in the entry list.
			glyph.Patch = i + format.FirstCode;
			MacintoshGlyphs()[i] = glyph;
			AddGlyph(glyph, encoding);
			maxCharCode = System.Math.Max(i, maxCharCode);
		}
	}
	/// <summary> Reads the glyph offsets of the "loca" table </summary>
	private GlyphOffsets ReadLocaTable(bool isShort)
	{
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 13));
		reader.Seek((long)table.Offset);
		GlyphOffsets loca = default(GlyphOffsets);
		uint[] offsets = null;
		// The short form stores offsets divided by 2, so each is doubled; the entry count comes
		// from the table length, 2 or 4 bytes per entry.
		if (isShort)
		{
			int count = table.Length / 2;
			offsets = new uint[count];
			for (int i = 0; i < count; i++)
			{
				offsets[i] = reader.ReadUInt16() * 2u;
			}
		}
		else
		{
			int count = table.Length / 4;
			offsets = new uint[count];
			for (int i = 0; i < count; i++)
			{
				offsets[i] = reader.ReadUInt32();
			}
		}
		loca.Offsets = offsets;
		return loca;
	}
	/// <summary> Reads ushort array </summary>
	private ushort[] ReadUInt16Array(int count)
	{
		ushort[] result = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = reader.ReadUInt16();
		}
		return result;
	}
	private void AddGlyph(Revision glyph, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		Dictionary<int, Revision> glyphs = null;
		switch (encoding)
		{
		case LanvoDex.Graphics.TtfCmapEncoding.Symbol:
		case LanvoDex.Graphics.TtfCmapEncoding.Macintosh:
			glyphs = SymbolGlyphs();
			break;
		case LanvoDex.Graphics.TtfCmapEncoding.Unicode:
			glyphs = UnicodeBmpGlyphs();
			break;
		}
		// Keyed by glyph index, so two codes mapping to one glyph leave only the last record; an
		// encoding outside the three cases leaves glyphs null.
		glyphs[glyph.Index] = glyph;
	}
	internal int GetGlyphOffset(int index)
	{
		// Glyph indexes past the width list reuse its last width.
		int value = (index >= widths.Length) ? (widths.Length - 1) : index;
		return widths[value];
	}
	/// <summary> Gets the widths of the first 256 characters </summary>
	private int[] GetWidths()
	{
		int count = 256;
		int[] result = new int[count];
		// With IsItalic set, codes 0 to 255 are looked up directly; otherwise each byte is first
		// decoded through the ANSI encoding.
		if (descriptor.IsItalic)
		{
			for (int i = 0; i < count; i++)
			{
				Revision glyph = GetGlyph((char)i);
				result[i] = glyph.IsBaseRelease() ? 0 : glyph.Width;
			}
			return result;
		}
		// A byte that decodes to no character uses '?', and a character without a usable glyph
		// takes the space glyph's width.
		byte[] bytes = new byte[1];
		char missing = '?';
		char space = ' ';
		for (int i = 0; i < count; ++i)
		{
			bytes[0] = (byte)i;
			string text = AnsiEncoding.GetString(bytes, 0, bytes.Length);
			char c = (text.Length > 0) ? text[0] : missing;
			Revision glyph = GetGlyph(c);
			if (glyph.IsBaseRelease())
			{
				glyph = GetGlyph(space);
			}
			result[i] = glyph.IsBaseRelease() ? 0 : glyph.Width;
		}
		return result;
	}
	/// <summary> Checks the font header </summary>
	private void CheckHeader()
	{
		// Only the two known version values are accepted; any other value throws a PdfException.
		int version = reader.ReadInt32();
		switch (version)
		{
		case TrueTypeVersion:
		case OpenTypeTag:
			break;
		default:
			throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
	}
	/// <summary> Determines the encoding by Platform Id and Encoding Id </summary>
	private LanvoDex.Graphics.TtfCmapEncoding GetEncoding(int platformId, int encodingId)
	{
		// Platform 3 with encoding 0 or 1 and platform 1 with encoding 0 are recognised; every
		// other pair is Unknown.
		LanvoDex.Graphics.TtfCmapEncoding encoding = LanvoDex.Graphics.TtfCmapEncoding.Unknown;
		if (platformId == 3 && encodingId == 0)
		{
			encoding = LanvoDex.Graphics.TtfCmapEncoding.Symbol;
		}
		else if (platformId == 3 && encodingId == 1)
		{
			encoding = LanvoDex.Graphics.TtfCmapEncoding.Unicode;
		}
		else if (platformId == 1 && encodingId == 0)
		{
			encoding = LanvoDex.Graphics.TtfCmapEncoding.Macintosh;
		}
		return encoding;
	}
	/// <summary> Gets the table directory entry by name </summary>
	private TableDirectory3 GetTable(string name)
	{
		if (name == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		object entry = null;
		TableDirectory3 result = default(TableDirectory3);
		// A name that is not in the directory gives a default entry with offset 0, so callers then
		// read from the start of the file.
		if (Tables().ContainsKey(name))
		{
			entry = Tables()[name];
		}
		if (entry != null)
		{
			result = (TableDirectory3)entry;
		}
		return result;
	}
	/// <summary> Adds the components of composite glyphs </summary>
	private void AddCompositeGlyphs(Dictionary<int, int> glyphs, GlyphOffsets loca)
	{
		if (glyphs == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		// Glyph 0 is always kept, as the missing-glyph entry of TrueType fonts.
		if (!glyphs.ContainsKey(0))
		{
			glyphs.Add(0, 0);
		}
		// Iterates over a copy because AddCompositeGlyph adds keys, and changing a Dictionary
		// while enumerating it throws; components added here are not scanned in turn.
		Dictionary<int, int> copy = new Dictionary<int, int>(glyphs.Count);
		foreach (KeyValuePair<int, int> pair in glyphs)
		{
			copy.Add(pair.Key, pair.Value);
		}
		foreach (KeyValuePair<int, int> pair in copy)
		{
			AddCompositeGlyph(glyphs, pair.Key, loca);
		}
	}
	/// <summary> Adds the components of the composite glyph </summary>
	private void AddCompositeGlyph(Dictionary<int, int> glyphs, int glyphIndex, GlyphOffsets loca)
	{
		if (glyphs == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		// The last offset entry only marks the end of the final glyph, so the index must have a
		// following entry.
		if (glyphIndex >= loca.Offsets.Length - 1)
		{
			return;
		}
		uint offset = loca.Offsets[glyphIndex];
		// Equal neighbouring offsets mean the glyph has no outline data, so it has no components.
		if (offset == loca.Offsets[glyphIndex + 1])
		{
			return;
		}
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 6));
		reader.Seek(table.Offset + offset);
		Coords header = default(Coords);
		header.ContourCount = reader.ReadInt16();
		header.XMin = reader.ReadInt16();
		header.YMin = reader.ReadInt16();
		header.XMax = reader.ReadInt16();
		header.YMax = reader.ReadInt16();
		// A non-negative contour count is a simple glyph; only a negative count starts a component
		// list.
		if (header.ContourCount >= 0)
		{
			return;
		}
		while (true)
		{
			ushort flags = reader.ReadUInt16();
			int component = reader.ReadUInt16();
			if (!glyphs.ContainsKey(component))
			{
				glyphs.Add(component, 0);
			}
			// Flag 0x20 means another component follows; without it the list ends after this one.
			if ((flags & 32) == 0)
			{
				return;
			}
			// Skips the component arguments (4 bytes with flag 0x01, else 2) and the transform: 2
			// bytes for 0x08, 4 for 0x40, 8 for 0x80; flags 0x21 with 0x08 skip 6.
			int skip = ((flags & 1) != 0) ? 4 : 2;
			if ((flags & 8) != 0)
			{
				skip += 2;
			}
			else if ((flags & 64) != 0)
			{
				skip += 4;
			}
			else if ((flags & 128) != 0)
			{
				skip += 8;
			}
			reader.Skip((long)skip);
		}
	}
	/// <summary> Reads the data of the used glyphs and calculates their new offsets </summary>
	private uint ReadGlyphs(Dictionary<int, int> glyphs, GlyphOffsets loca, out int[] newLocaOffsets, out byte[] glyphData)
	{
		if (glyphs == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		// One new offset per original entry, so glyph numbering stays the same and unused glyphs
		// become empty.
		newLocaOffsets = new int[loca.Offsets.Length];
		List<int> keys = new List<int>(glyphs.Keys);
		int[] indexes = keys.ToArray();
		// Sorting is needed because the copy loop walks the glyph indexes in step with the offset
		// entries through next.
		System.Array.Sort(indexes);
		uint size = 0u;
		// The first pass sums the byte lengths of the used glyphs to size the buffer.
		for (int i = 0, count = indexes.Length; i < count; i++)
		{
			int index = indexes[i];
			if (index < 0 || index >= loca.Offsets.Length - 1)
			{
				continue;
			}
			uint start = loca.Offsets[index];
			uint end = loca.Offsets[index + 1];
			if (end > start)
			{
				size += end - start;
			}
		}
		// The buffer is padded to a multiple of four, while the unpadded size is returned for the
		// directory length.
		uint alignedSize = Align(size);
		glyphData = new byte[(long)alignedSize];
		int position = 0;
		int next = 0;
		TableDirectory3 table = GetTable(LanvoDex.Actions.PdfNamedAction.b("", 6));
		for (int i = 0, count = newLocaOffsets.Length; i < count; i++)
		{
			// Every entry gets the current position, so a skipped glyph has the same offset as the
			// next one; with glyph 0 of 10 bytes and glyph 3 of 20 bytes used, the offsets are 0,
			// 10, 10, 10, 30.
			newLocaOffsets[i] = position;
			if (next >= indexes.Length)
			{
				continue;
			}
			// Only the used indexes, reached in sorted order, have their bytes copied.
			if (indexes[next] != i)
			{
				continue;
			}
			next++;
			if (i + 1 >= loca.Offsets.Length)
			{
				continue;
			}
			uint startOffset = loca.Offsets[i];
			uint endOffset = loca.Offsets[i + 1];
			if (endOffset <= startOffset)
			{
				continue;
			}
			long glyphLength = (long)endOffset - startOffset;
			if (startOffset > int.MaxValue || (long)position + glyphLength > glyphData.Length)
			{
				continue;
			}
			int offset = (int)startOffset;
			int length = (int)glyphLength;
			reader.Seek((long)(table.Offset + offset));
			reader.Read(glyphData, position, length);
			position += length;
		}
		// Returns the total of the glyph lengths counted in the first pass.
		return size;
	}
	/// <summary> Writes the new "loca" table </summary>
	private int UpdateLocaTable(int[] offsets, bool isShort, out byte[] locaData)
	{
		if (offsets == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		// Two or four bytes per entry; the buffer is padded to four, and the unpadded size is
		// returned as the table length.
		int size = isShort ? offsets.Length * 2 : offsets.Length * 4;
		int alignedSize = (int)Align((uint)size);
		FontWriter writer = new FontWriter(alignedSize);
		locaData = writer.GetBuffer();
		for (int i = 0; i < offsets.Length; i++)
		{
			int offset = offsets[i];
			if (isShort)
			{
				// Halving keeps the short format, which works because every glyph length is a
				// difference of even offsets, so every new offset stays even.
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
	/// <summary> Creates font file </summary>
	private byte[] GetFontProgram(byte[] locaData, byte[] glyphData, uint glyphLength, uint locaLength)
	{
		if (locaData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		if (glyphData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		short tableCount = 0;
		int size = GetFontSize(locaData, glyphData, out tableCount);
		FontWriter writer = new FontWriter(size);
		// Writes the 12-byte header: version, table count, search range, entry selector and range
		// shift.
		writer.Write(TrueTypeVersion);
		writer.Write(tableCount);
		short entrySelector = entrySelectors[tableCount];
		// For 9 tables the selector is 3, the search range (2^3)*16 = 128 and the range shift (9 -
		// 8)*16 = 16.
		writer.Write((short)((1 << entrySelector) * 16));
		writer.Write(entrySelector);
		writer.Write((short)((tableCount - (1 << entrySelector)) * 16));
		// The directory and the table data must use the same order and the same skip rule, or the
		// offsets point at the wrong bytes.
		WriteTableDirectory(writer, tableCount, locaData, glyphData, glyphLength, locaLength);
		WriteTables(writer, locaData, glyphData);
		return writer.GetBuffer();
	}
	/// <summary> Calculates the size of the font file and the number of its tables </summary>
	private int GetFontSize(byte[] locaData, byte[] glyphData, out short tableCount)
	{
		if (locaData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		if (glyphData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		// Starts at 2 for the two tables sized from locaData and glyphData, whose names are
		// skipped in the loop.
		tableCount = 2;
		string[] names = tableNames;
		int size = 0;
		for (int i = 0, count = names.Length; i < count; i++)
		{
			string name = names[i];
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 18))
			{
				continue;
			}
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 18))
			{
				continue;
			}
			TableDirectory3 table = GetTable(name);
			if (table.IsEmpty())
			{
				continue;
			}
			tableCount++;
			size += (int)Align((uint)table.Length);
		}
		size += locaData.Length;
		size += glyphData.Length;
		// The 12-byte header plus 16 bytes per directory record; for 9 tables this adds 156 bytes.
		int directorySize = tableCount * TableRecordSize + 12;
		size += directorySize;
		return size;
	}
	/// <summary> Calculates the check sum of the data </summary>
	private int CalculateChecksum(byte[] data)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		int position = 0;
		int byte4 = 0;
		int byte3 = 0;
		int byte2 = 0;
		int byte1 = 0;
		// Sums the data as big-endian 32-bit words by adding each byte column separately and
		// shifting the four totals into place; int overflow wraps, so the result is the word sum
		// mod 2^32.
		int count = (data.Length + 1) / 4;
		for (int i = 0; i < count; i++)
		{
			byte1 += data[position++] & 255;
			byte2 += data[position++] & 255;
			byte3 += data[position++] & 255;
			byte4 += data[position++] & 255;
		}
		// For bytes 00 01 02 03 the result is 0x00010203.
		int sum = byte4;
		sum += byte3 << 8;
		sum += byte2 << 16;
		sum += byte1 << 24;
		return sum;
	}
	/// <summary> Writes the table directory </summary>
	private void WriteTableDirectory(FontWriter writer, short tableCount, byte[] locaData, byte[] glyphData, uint glyphLength, uint locaLength)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		if (locaData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		if (glyphData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		string[] names = tableNames;
		// The first table starts right after the header and the records.
		uint offset = (uint)(tableCount * TableRecordSize + 12);
		uint length = 0u;
		for (int i = 0, count = names.Length; i < count; i++)
		{
			string name = names[i];
			TableDirectory3 table = GetTable(name);
			if (table.IsEmpty())
			{
				continue;
			}
			writer.Write(name);
			// Rebuilt tables get a checksum of their new bytes and the length passed in; other
			// tables keep their original checksum and length.
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				int checksum = CalculateChecksum(glyphData);
				writer.Write(checksum);
				length = glyphLength;
			}
			else if (name == LanvoDex.Actions.PdfNamedAction.b("", 1))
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
			// Offsets advance by the padded length, matching the padded data WriteTables writes in
			// the same order.
			offset += Align(length);
		}
	}
	/// <summary> Writes the data of the tables </summary>
	private void WriteTables(FontWriter writer, byte[] locaData, byte[] glyphData)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		if (locaData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		if (glyphData == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		string[] names = tableNames;
		// Copied tables are read from the stream into a buffer padded to four bytes, so each one
		// ends on a 4-byte boundary.
		for (int i = 0, count = names.Length; i < count; i++)
		{
			string name = names[i];
			TableDirectory3 table = GetTable(name);
			if (table.IsEmpty())
			{
				continue;
			}
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				writer.Write(glyphData);
				continue;
			}
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				writer.Write(locaData);
				continue;
			}
			int size = (int)Align((uint)table.Length);
			byte[] data = new byte[size];
			reader.Seek((long)table.Offset);
			reader.Read(data, 0, table.Length);
			writer.Write(data);
		}
	}
	/// <summary> Sets the font names from the "name" table </summary>
	private void SetFontNames(TableHeader2 nameTable)
	{
		// Only platform 3 records are used; name IDs 1, 6 and 4 give the family, PostScript and
		// full names, and a later record replaces an earlier one.
		for (int i = 0; i < nameTable.RecordCount; i++)
		{
			GlyphEntry record = nameTable.Records[i];
			if (record.PlatformId == 3)
			{
				if (record.NameId == 1)
				{
					descriptor.FamilyName = record.Name;
				}
				else if (record.NameId == 6)
				{
					descriptor.PostScriptName = record.Name;
				}
				else if (record.NameId == 4)
				{
					descriptor.FullName = record.Name;
				}
			}
			// Stops as soon as all three names are set.
			if (descriptor.FamilyName != null && descriptor.PostScriptName != null && descriptor.FullName != null)
			{
				return;
			}
		}
	}
	/// <summary> Rounds the value up to a multiple of four </summary>
	private uint Align(uint value)
	{
		// For example 13 becomes 16, and 16 stays 16.
		return (value + 3u) & ~3u;
	}
	/// <summary> Gets the glyph of the space character </summary>
	private Revision DefaultGlyph()
	{
		// Ends even without a space glyph, because GetGlyph returns a default record for a space
		// it cannot find.
		Revision glyph = GetGlyph(' ');
		return glyph;
	}
	/// <summary> Gets the table data of the specified font from the system </summary>
	private byte[] GetFontData(Font font, uint tag)
	{
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		byte[] data = null;
		IntPtr dc = GdiNative.CreateDC(LanvoDex.Actions.PdfNamedAction.b("", 7), null, null, System.IntPtr.Zero);
		IntPtr fontHandle = font.ToHfont();
		IntPtr oldFont = GdiNative.SelectObject(dc, fontHandle);
		// GDI GetFontData returns the data size when given a null buffer, and GDI_ERROR,
		// uint.MaxValue, on failure.
		uint size = GdiNative.GetFontData(dc, tag, 0u, null, 0u);
		if (size == uint.MaxValue)
		{
			NativeMethods.GetLastError();
			throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		// The second call fills a buffer of exactly the reported size.
		data = new byte[(long)size];
		GdiNative.GetFontData(dc, tag, 0u, data, size);
		IntPtr selected = GdiNative.SelectObject(dc, oldFont);
		GdiNative.DeleteObject(selected);
		GdiNative.DeleteObject(oldFont);
		GdiNative.DeleteDC(fontHandle);
		GdiNative.DeleteDC(dc);
		return data;
	}
	/// <summary> Finds how far the table data is shifted from the offset given in the directory </summary>
	private int GetTableShift(TableDirectory3 entry, string tag, BigEndianReader2 fontReader)
	{
		if (tag == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (fontReader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		int shift = 0;
		if (SourceFont() == null)
		{
			return shift;
		}
		// GDI expects the tag with its first character in the lowest byte, which GetTag builds.
		uint tableTag = GetTag(tag);
		byte[] expected = GetFontData(SourceFont(), tableTag);
		if (expected == null)
		{
			return shift;
		}
		// The stream position is saved and restored so the directory loop resumes at the next
		// record.
		int position = (int)fontReader.BaseStream().Position;
		int offset = entry.Offset;
		// Searches backwards in 4-byte steps from the offset in the directory until the stream
		// bytes equal the system's table data; a match at 1188 for a listed 1200 gives -12, and no
		// match gives 0.
		while (offset >= 0)
		{
			fontReader.BaseStream().Position = (long)offset;
			byte[] actual = fontReader.ReadBytes(entry.Length);
			if (CompareBytes(expected, actual))
			{
				shift = offset - entry.Offset;
				break;
			}
			offset -= 4;
		}
		fontReader.BaseStream().Position = (long)position;
		return shift;
	}
	/// <summary> Determines whether the arrays are equal </summary>
	private bool CompareBytes(byte[] first, byte[] second)
	{
		// The system data and the stream read must have the same length, so entry.Length must
		// match the size GDI reports.
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < second.Length; i++)
		{
			if (second[i] != first[i])
			{
				return false;
			}
		}
		return true;
	}
	/// <summary> Converts four-byte tag to unsigned integer </summary>
	private uint GetTag(string tag)
	{
		if (tag == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(tag);
		// Packs the first four UTF-8 bytes with the first in the lowest byte; a tag shorter than
		// four bytes throws.
		return unchecked((uint)bytes[3] << 24 | (uint)bytes[2] << 16 | (uint)bytes[1] << 8 | bytes[0]);
	}
}
