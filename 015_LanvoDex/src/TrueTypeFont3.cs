/*
 * Parses a TrueType or OpenType font from a binary reader and can write a smaller copy that keeps
 * only the glyphs a caller needs. The constructors read only the table directory, the name records
 * and the head table; Initialize then reads the glyph count, metrics, widths, cmap subtables and
 * post table, and fills the record returned by GetFontDescriptor. The cmap readers fill
 * dictionaries that map character codes and glyph indices to glyph records, and GetGlyphForChar,
 * MapTextToGlyphs and GetCharWidth query those. BuildSubsetFont turns a character set into glyph
 * indices, adds composite components, rebuilds the location and glyph data, and copies the other
 * listed tables into a new font image. Every step seeks the one shared reader to absolute offsets
 * from the table directory, so Initialize must run before lookups or subsetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;

/// <summary>
/// Most dictionary fields are created lazily by their getters, so a null field means no cmap
/// subtable has written to it yet, and lookups treat that as a miss.
/// </summary>
internal class TrueTypeFont3
{
	/// <summary>
	/// Glyph-space units per em that metrics and widths are rescaled to; for a font with 2048 units
	/// per em the factor is 1000 / 2048.
	/// </summary>
	internal const int FontUnitScale = 1000;

	/// <summary>
	/// Value of the first four bytes accepted as a plain TrueType file, 0x00010000.
	/// </summary>
	private const int TrueTypeVersion = 65536;

	/// <summary>
	/// Second first-four-byte value that CheckVersion accepts.
	/// </summary>
	private const int OpenTypeTag = 1330926671;

	/// <summary>
	/// Bytes per table-directory record: tag, checksum, offset and length, four bytes each.
	/// </summary>
	private const int TableRecordSize = 16;

	/// <summary>
	/// Exact number of codes in 3584..3711 a Unicode cmap subtable must map for ReadFormat4 to set
	/// hasUnicodeSubtable.
	/// </summary>
	private const int ThaiCharCount = 87;

	/// <summary>
	/// Single-byte encoding that BuildWidthTable uses to turn byte values 0..255 into characters
	/// for non-symbolic fonts.
	/// </summary>
	internal static readonly System.Text.Encoding TextEncoding;

	/// <summary>
	/// Tables that the subset output may contain, in the order the directory and the table bodies
	/// are written; two of them are rebuilt, the rest copied.
	/// </summary>
	private static readonly string[] tableNames;

	/// <summary>
	/// entrySelectors[n] is the exponent of the largest power of two not above n, for n from 0 to
	/// 20, so at most 20 tables can be written.
	/// </summary>
	private static readonly short[] entrySelectors;

	private BigEndianReader2 reader;

	private System.Collections.Generic.Dictionary<string, ReadCursor2> tableDirectory;

	private FontRecord fontRecord;

	private FontTables postTable;

	/// <summary>
	/// Advance widths in 1000-unit space indexed by glyph, filled by ReadWidths and required before
	/// any cmap subtable is read.
	/// </summary>
	private int[] glyphWidths;

	/// <summary>
	/// Glyph records keyed by character code from format 0, 6 and non-Unicode format 4 subtables;
	/// used for symbolic fonts.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, OrderedIndex> glyphsByCharCode;

	/// <summary>
	/// Glyph records keyed by character code from Unicode format 4 subtables; used for non-symbolic
	/// fonts.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, OrderedIndex> glyphsByUnicodeCode;

	/// <summary>
	/// Character-to-code overrides from ParseCharCodePairs, tried by GetGlyphForChar when the
	/// Unicode map misses.
	/// </summary>
	private System.Collections.Generic.Dictionary<char, int> charIndexMap;

	/// <summary>
	/// Character substitutions applied by RemapGlyphs and cleared after each call.
	/// </summary>
	private System.Collections.Generic.Dictionary<char, int> charCodeMap;

	/// <summary>
	/// Glyph records keyed by glyph index, filled by RegisterGlyph from Symbol and Macintosh
	/// subtables.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, OrderedIndex> glyphsBySymbolCode;

	/// <summary>
	/// Glyph records keyed by glyph index, filled by RegisterGlyph from Unicode subtables.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, OrderedIndex> glyphsByMacCode;

	/// <summary>
	/// True when the head table's IndexToLocFormat is 0, meaning location offsets are stored as
	/// 16-bit halves.
	/// </summary>
	private bool isShortLocaFormat;

	/// <summary>
	/// Stream position just past the table directory, used as the expected start of the first table
	/// by AdjustTableOffsets.
	/// </summary>
	private long directoryEnd;

	/// <summary>
	/// Highest run position seen in format 0 and 6 subtables; GetGlyphForChar folds symbolic codes
	/// modulo maxCharCode + 1.
	/// </summary>
	private int maxCharCode;

	private int numGlyphs;

	/// <summary>
	/// Set by ReadFormat4 only for a Unicode subtable whose codes are the exact Thai count with
	/// nothing outside the accepted ranges; it turns on post-table glyph-name handling.
	/// </summary>
	private bool hasUnicodeSubtable;

	/// <summary>
	/// Resolvers applied in list order to symbolic codes above 255; filled by InitializeFontRecord.
	/// </summary>
	private System.Collections.Generic.List<MappedKeyResolver> keyResolvers;

	private System.Drawing.Font sourceFont;

	public int GetNumGlyphs()
	{
		return numGlyphs;
	}

	public bool GetHasUnicodeSubtable()
	{
		return hasUnicodeSubtable;
	}

	private System.Collections.Generic.List<MappedKeyResolver> GetKeyResolvers()
	{
		if (keyResolvers == null)
		{
			keyResolvers = new System.Collections.Generic.List<MappedKeyResolver>();
		}
		return keyResolvers;
	}

	public System.IO.BinaryReader GetStreamReader()
	{
		return reader.Reader;
	}

	public void SetStreamReader(System.IO.BinaryReader value)
	{
		reader.Reader = value;
	}

	public BigEndianReader2 GetFontReader()
	{
		return reader;
	}

	public FontRecord GetFontDescriptor()
	{
		return fontRecord;
	}

	public FontTables GetPostTable()
	{
		return postTable;
	}

	private System.Collections.Generic.Dictionary<string, ReadCursor2> GetTableDirectory()
	{
		if (tableDirectory == null)
		{
			tableDirectory = new System.Collections.Generic.Dictionary<string, ReadCursor2>();
		}
		return tableDirectory;
	}

	internal System.Collections.Generic.Dictionary<int, OrderedIndex> GetGlyphsByCharCode()
	{
		if (glyphsByCharCode == null)
		{
			glyphsByCharCode = new System.Collections.Generic.Dictionary<int, OrderedIndex>();
		}
		return glyphsByCharCode;
	}

	internal System.Collections.Generic.Dictionary<int, OrderedIndex> GetGlyphsByUnicodeCode()
	{
		if (glyphsByUnicodeCode == null)
		{
			glyphsByUnicodeCode = new System.Collections.Generic.Dictionary<int, OrderedIndex>();
		}
		return glyphsByUnicodeCode;
	}

	internal System.Collections.Generic.Dictionary<int, OrderedIndex> GetGlyphsBySymbolCode()
	{
		if (glyphsBySymbolCode == null)
		{
			glyphsBySymbolCode = new System.Collections.Generic.Dictionary<int, OrderedIndex>();
		}
		return glyphsBySymbolCode;
	}

	internal System.Collections.Generic.Dictionary<int, OrderedIndex> GetGlyphsByMacCode()
	{
		if (glyphsByMacCode == null)
		{
			glyphsByMacCode = new System.Collections.Generic.Dictionary<int, OrderedIndex>();
		}
		return glyphsByMacCode;
	}

	internal System.Drawing.Font GetSourceFont()
	{
		return sourceFont;
	}

	/// <summary>
	/// Builds the text encoding and the subset table list once per process; the table-name strings
	/// come from helper calls and are compared by value later.
	/// </summary>
	static TrueTypeFont3()
	{
		TextEncoding = System.Text.Encoding.GetEncoding(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.B, 2));
		tableNames = new string[9];
		tableNames[0] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.E, 2);
		tableNames[1] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.H, 2);
		tableNames[2] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.K, 2);
		tableNames[3] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.N, 2);
		tableNames[4] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.Q, 2);
		tableNames[5] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.T, 2);
		tableNames[6] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.W, 2);
		tableNames[7] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.Z, 2);
		tableNames[8] = LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.C, 2);
		entrySelectors = new short[21]
		{
			0,
			0,
			1,
			1,
			2,
			2,
			2,
			2,
			3,
			3,
			3,
			3,
			3,
			3,
			3,
			3,
			4,
			4,
			4,
			4,
			4
		};
	}

	/// <summary>
	/// Reads the directory, names and head table at once; an invalid version throws PdfException
	/// from CheckVersion.
	/// </summary>
	public TrueTypeFont3(System.IO.BinaryReader binaryReader)
	{
		if (binaryReader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.T192, 17));
		}
		reader = new BigEndianReader2(binaryReader);
		LoadFont();
	}

	/// <summary>
	/// The Font is kept so that table offsets can be checked against GDI's copy of the same tables
	/// in ReadTableDirectory.
	/// </summary>
	public TrueTypeFont3(System.IO.BinaryReader binaryReader, System.Drawing.Font font)
	{
		if (binaryReader == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.T195, 19));
		}
		reader = new BigEndianReader2(binaryReader);
		sourceFont = font;
		LoadFont();
	}

	/// <summary>
	/// Closes and drops the reader, so any later parse or subset call on this instance fails with a
	/// null reader; dictionaries are emptied before release.
	/// </summary>
	public void ReleaseResources()
	{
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
		if (glyphsByCharCode != null)
		{
			glyphsByCharCode.Clear();
			glyphsByCharCode = null;
		}
		if (glyphsByUnicodeCode != null)
		{
			glyphsByUnicodeCode.Clear();
			glyphsByUnicodeCode = null;
		}
		if (glyphsBySymbolCode != null)
		{
			glyphsBySymbolCode.Clear();
			glyphsBySymbolCode = null;
		}
		if (glyphsByMacCode != null)
		{
			glyphsByMacCode.Clear();
			glyphsByMacCode = null;
		}
		if (keyResolvers != null)
		{
			keyResolvers.Clear();
			keyResolvers = null;
		}
		glyphWidths = null;
	}

	/// <summary>
	/// Returns false before the directory has been read, since tableDirectory stays null until
	/// then.
	/// </summary>
	internal bool HasTable(string name)
	{
		if (tableDirectory != null)
		{
			return tableDirectory.ContainsKey(name);
		}
		return false;
	}

	internal void SetCharIndex(char c, int index)
	{
		if (charIndexMap == null)
		{
			charIndexMap = new System.Collections.Generic.Dictionary<char, int>();
		}
		charIndexMap[c] = index;
	}

	/// <summary>
	/// codes holds one ';'-separated entry per character and only the part before the first ',' is
	/// parsed; "12,x;34" with "ab" maps a to 12 and b to 34. A count mismatch changes nothing and
	/// an unparsable entry maps to 0.
	/// </summary>
	internal void ParseCharCodePairs(string chars, string codes)
	{
		string[] pairs = codes.Split(new char[1] { ';' });
		if (pairs.Length != chars.Length)
		{
			return;
		}
		for (int i = 0; i < chars.Length; i++)
		{
			int code = 0;
			int.TryParse(pairs[i].Split(new char[1] { ',' })[0], out code);
			SetCharIndex(chars[i], code);
		}
	}

	/// <summary>
	/// Pairs chars and codes by position, so each code is a single UTF-16 unit; if the lengths
	/// differ nothing is stored.
	/// </summary>
	internal void BuildCharCodeMap(string chars, string codes)
	{
		char[] codeChars = codes.ToCharArray();
		if (codeChars.Length != chars.Length)
		{
			return;
		}
		for (int i = 0; i < chars.Length; i++)
		{
			int code = codeChars[i];
			if (charCodeMap == null)
			{
				charCodeMap = new System.Collections.Generic.Dictionary<char, int>();
			}
			charCodeMap[chars[i]] = code;
		}
	}

	/// <summary>
	/// Symbolic fonts look up by code in glyphsByCharCode, others in glyphsByUnicodeCode and then
	/// through charIndexMap. A miss falls back to the space glyph; the recursion ends because a
	/// missing space yields a default record.
	/// </summary>
	public OrderedIndex GetGlyphForChar(char charCode)
	{
		OrderedIndex? glyph = null;
		int code = charCode;
		if (fontRecord.IsSymbolic)
		{
			if (glyphsByCharCode != null)
			{
				// Only codes above 255 go through the resolvers; the list starts with the code,
				// and a resolver that appends values makes the last appended value the code to
				// use.
				if (charCode > 255 && GetKeyResolvers().Count > 0)
				{
					System.Collections.ArrayList codes = new System.Collections.ArrayList();
					codes.Add((int)charCode);
					foreach (KeyResolver resolver in GetKeyResolvers())
					{
						resolver.Resolve(codes);
					}
					if (codes.Count > 1)
					{
						code = (int)codes[codes.Count - 1];
					}
				}
				// Folds the code into the range the byte-oriented subtables cover: with
				// maxCharCode 255, code 321 becomes 321 % 256 = 65.
				code %= maxCharCode + 1;
				if (glyphsByCharCode.ContainsKey(code))
				{
					glyph = glyphsByCharCode[code];
				}
				// Under PDF/A-1B a symbolic miss returns a default record here instead of falling
				// through to the space glyph.
				if (glyph == null && LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B)
				{
					glyph = default(OrderedIndex);
				}
			}
		}
		else if (glyphsByUnicodeCode != null)
		{
			if (glyphsByUnicodeCode.ContainsKey(code))
			{
				glyph = glyphsByUnicodeCode[code];
			}
			else if (charIndexMap != null && charIndexMap.ContainsKey(charCode))
			{
				glyph = GetGlyphByCode(charIndexMap[charCode]);
			}
		}
		if (charCode == ' ' && glyph == null)
		{
			glyph = default(OrderedIndex);
		}
		if (glyph != null)
		{
			return glyph.Value;
		}
		return GetSpaceGlyph();
	}

	/// <summary>
	/// The dictionaries read here are keyed by glyph index through RegisterGlyph, so code is a
	/// glyph index; a miss returns the space glyph.
	/// </summary>
	public OrderedIndex GetGlyphByCode(int code)
	{
		OrderedIndex? glyph = null;
		if (fontRecord.IsSymbolic)
		{
			if (glyphsBySymbolCode != null && glyphsBySymbolCode.ContainsKey(code))
			{
				glyph = glyphsBySymbolCode[code];
			}
		}
		else if (glyphsByMacCode != null && glyphsByMacCode.ContainsKey(code))
		{
			glyph = glyphsByMacCode[code];
		}
		if (glyph != null)
		{
			return glyph.Value;
		}
		return GetSpaceGlyph();
	}

	/// <summary>
	/// Maps a glyph index back to the character code recorded for it; when several codes share one
	/// glyph, the last one registered wins. Symbolic fonts always get the space glyph's code.
	/// </summary>
	internal int GetMappedCharCode(int code)
	{
		OrderedIndex? glyph = null;
		if (!fontRecord.IsSymbolic && glyphsByMacCode != null && glyphsByMacCode.ContainsKey(code))
		{
			glyph = glyphsByMacCode[code];
		}
		OrderedIndex result = glyph != null ? glyph.Value : GetSpaceGlyph();
		return result.Limit;
	}

	/// <summary>
	/// Must run before glyph lookups, widths or subsetting, because it fills the metrics, widths,
	/// cmap dictionaries and font record.
	/// </summary>
	public void Initialize()
	{
		ReadTables();
	}

	/// <summary>
	/// The order matters: glyphs are chosen first, composite components are added with the source
	/// location table, then glyph bytes are copied, the location table is rebuilt and the font is
	/// assembled.
	/// </summary>
	public byte[] BuildSubsetFont(System.Collections.Generic.Dictionary<char, char> chars)
	{
		System.Collections.Generic.Dictionary<int, int> glyphs = RemapGlyphs(chars);
		LocaTable2 loca = ReadLocaTable(isShortLocaFormat);
		AddCompositeGlyphs(glyphs, loca);
		int[] newLoca = null;
		byte[] glyphData = null;
		byte[] locaData = null;
		uint glyphSize = ReadGlyphData(glyphs, loca, out newLoca, out glyphData);
		int locaSize = BuildLocaTable(newLoca, isShortLocaFormat, out locaData);
		return AssembleFont(locaData, glyphData, glyphSize, (uint)locaSize);
	}

	/// <summary>
	/// Returns a string whose characters are glyph indices, one per input character whose glyph is
	/// not degenerate, so the result can be shorter than text.
	/// </summary>
	public string MapTextToGlyphs(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.tN, 1));
		}
		char[] glyphs = new char[text.Length];
		int count = 0;
		char previous = '\0';
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			OrderedIndex glyph = GetGlyphForChar(c);
			int glyphIndex = glyph.Primary;
			// The mark test compares with the previous input character, including characters whose
			// glyph is dropped below.
			if (hasUnicodeSubtable)
			{
				bool isMark = IsThaiCombiningMark(c, previous);
				previous = c;
				if (isMark)
				{
					// The current glyph's post-table name is looked up; when the result has a
					// name, its Code replaces the glyph index.
					string name = postTable.GetActionName(glyphIndex);
					KerningPair pair = postTable.GetKerningPair(name);
					if (pair.HasName)
					{
						glyphIndex = pair.Code;
					}
				}
			}
			if (!glyph.IsDegenerate)
			{
				glyphs[count++] = (char)glyphIndex;
			}
		}
		return new string(glyphs, 0, count);
	}

	/// <summary>
	/// Falls back to the space glyph's width, and to 0 when that glyph is also degenerate; widths
	/// are in 1000-unit space.
	/// </summary>
	public int GetCharWidth(char c)
	{
		OrderedIndex glyph = GetGlyphForChar(c);
		if (glyph.IsDegenerate)
		{
			glyph = GetSpaceGlyph();
		}
		if (glyph.IsDegenerate)
		{
			return 0;
		}
		return glyph.Width;
	}

	/// <summary>
	/// True only when the resolved glyph, or the space glyph substituted for a degenerate one,
	/// records exactly c as its character code.
	/// </summary>
	internal bool MatchesCharCode(char c)
	{
		OrderedIndex glyph = GetGlyphForChar(c);
		if (glyph.IsDegenerate)
		{
			glyph = GetSpaceGlyph();
		}
		if (glyph.Limit != c)
		{
			return false;
		}
		return !glyph.IsDegenerate;
	}

	/// <summary>
	/// Builds the glyph-index to character-code map that drives subsetting; later characters
	/// mapping to the same glyph overwrite earlier ones.
	/// </summary>
	internal System.Collections.Generic.Dictionary<int, int> RemapGlyphs(System.Collections.Generic.Dictionary<char, char> chars)
	{
		if (chars == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.kA, 4));
		}
		System.Collections.Generic.Dictionary<int, int> glyphs = new System.Collections.Generic.Dictionary<int, int>();
		foreach (System.Collections.Generic.KeyValuePair<char, char> item in chars)
		{
			char c = item.Key;
			// Substitutions from BuildCharCodeMap replace the character before lookup, and the
			// stored code is the substituted one.
			if (charCodeMap != null && charCodeMap.ContainsKey(c))
			{
				c = (char)charCodeMap[c];
			}
			OrderedIndex glyph = GetGlyphForChar(c);
			int glyphIndex = glyph.Primary;
			// For fonts flagged by hasUnicodeSubtable the glyph found through the post-table name
			// is also kept, so the alternate form of a mark survives subsetting.
			if (hasUnicodeSubtable)
			{
				string name = postTable.GetActionName(glyphIndex);
				KerningPair pair = postTable.GetKerningPair(name);
				if (pair.HasName)
				{
					glyphs[pair.Code] = (int)c;
				}
			}
			if (!glyph.IsDegenerate)
			{
				glyphs[glyphIndex] = (int)c;
			}
		}
		// Clearing makes one BuildCharCodeMap call apply to a single remapping only.
		if (charCodeMap != null)
		{
			charCodeMap.Clear();
		}
		return glyphs;
	}

	/// <summary>
	/// True only for c in 3655..3662 after 3633 or after 3636..3639; for example c = 3656 after
	/// 3636 returns true, while the same c after 3640 returns false.
	/// </summary>
	internal bool IsThaiCombiningMark(char c, char previous)
	{
		if (c >= 3655 && c <= 3662)
		{
			if (previous == 3633)
			{
				return true;
			}
			if (previous >= 3636 && previous <= 3639)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Only the name strings and style flags are filled here; ReadTables later resets the font
	/// record and fills it again.
	/// </summary>
	private void LoadFont()
	{
		ReadTableDirectory();
		NameTable4 names = ReadNameTable();
		FontMetrics5 head = ReadHeadTable();
		ApplyNames(names);
		fontRecord.StyleFlags = head.MacStyle;
	}

	/// <summary>
	/// Reads the version, table count and the 12-byte records; the six skipped bytes are the three
	/// binary-search fields after the count.
	/// </summary>
	private void ReadTableDirectory()
	{
		reader.Seek(0L);
		CheckVersion();
		int tableCount = reader.ReadInt16();
		int adjustment = 0;
		bool adjusted = false;
		reader.Skip(6L);
		for (int i = 0; i < tableCount; i++)
		{
			ReadCursor2 entry = default(ReadCursor2);
			string tag = reader.ReadString(4);
			entry.Checksum = reader.ReadInt32();
			entry.StartOffset = reader.ReadInt32();
			entry.EndOffset = reader.ReadInt32();
			// Without the font cache every table gets its own offset correction by comparing bytes
			// with GDI's copy.
			if (!LanvoDex.PdfDocument.EnableFontCache)
			{
				adjustment = ComputeOffsetAdjustment(entry, tag, reader);
				adjusted = true;
			}
			else if (!adjusted)
			{
				// With the cache, only the first entry is compared and its correction is reused
				// for every later entry and stored per Font, so later instances for the same Font
				// skip the comparison.
				if (GetSourceFont() != null)
				{
					if (LanvoDex.PdfNewDocument.Cache.GetFontOffsets().ContainsKey(GetSourceFont()))
					{
						adjustment = LanvoDex.PdfNewDocument.Cache.GetFontOffsets()[GetSourceFont()];
					}
					else
					{
						adjustment = ComputeOffsetAdjustment(entry, tag, reader);
						LanvoDex.PdfNewDocument.Cache.GetFontOffsets().Add(GetSourceFont(), adjustment);
					}
				}
				adjusted = true;
			}
			// Only StartOffset moves; the length in EndOffset stays as read.
			if (adjustment != 0)
			{
				entry.StartOffset += adjustment;
			}
			GetTableDirectory()[tag] = entry;
		}
		// Without an adjustment pass, offsets are normalised so the lowest one starts right after
		// the directory.
		if (!adjusted)
		{
			directoryEnd = reader.Stream.Position;
			AdjustTableOffsets();
		}
	}

	/// <summary>
	/// Shifts every table offset by the same amount so the lowest offset equals directoryEnd: with
	/// directoryEnd 140 and lowest offset 160, every StartOffset drops by 20.
	/// </summary>
	private void AdjustTableOffsets()
	{
		int minOffset = int.MaxValue;
		foreach (System.Collections.Generic.KeyValuePair<string, ReadCursor2> item in GetTableDirectory())
		{
			int offset = item.Value.StartOffset;
			if (minOffset > offset)
			{
				minOffset = offset;
				// Stops scanning once an offset at or below the directory end is found, since that
				// value is already the minimum that matters.
				if (minOffset <= directoryEnd)
				{
					break;
				}
			}
		}
		// A negative shift moves offsets forward; zero leaves the dictionary untouched.
		int shift = minOffset - (int)directoryEnd;
		if (shift == 0)
		{
			return;
		}
		// A new dictionary is built instead of changing entries in place, because the entries are
		// values and the directory is being enumerated.
		System.Collections.Generic.Dictionary<string, ReadCursor2> adjustedTables = new System.Collections.Generic.Dictionary<string, ReadCursor2>();
		foreach (System.Collections.Generic.KeyValuePair<string, ReadCursor2> item in GetTableDirectory())
		{
			ReadCursor2 entry = GetTableDirectory()[item.Key];
			entry.StartOffset -= shift;
			adjustedTables[item.Key] = entry;
		}
		tableDirectory = adjustedTables;
	}

	/// <summary>
	/// The reading order matters: widths must exist before the cmap readers call GetAdvanceWidth,
	/// the cmap must be read before the post table because hasUnicodeSubtable decides whether glyph
	/// names are read, and InitializeFontRecord comes last because BuildWidthTable looks glyphs up.
	/// </summary>
	private void ReadTables()
	{
		fontRecord = default(FontRecord);
		numGlyphs = ReadNumGlyphs();
		NameTable4 names = ReadNameTable();
		FontMetrics5 head = ReadHeadTable();
		isShortLocaFormat = head.IndexToLocFormat == 0;
		HheaTable hhea = ReadHheaTable();
		FontHeader2 os2 = ReadOs2Table();
		glyphWidths = ReadWidths((int)hhea.NumberOfHMetrics, (int)head.UnitsPerEm);
		PackedRange[] cmaps = ReadCmapRecords();
		postTable = ReadPostTable();
		InitializeFontRecord(names, head, hhea, os2, postTable, cmaps);
	}

	/// <summary>
	/// Reads the 16-bit value four bytes into the fetched table; a missing table yields a default
	/// entry and so reads from near the file start.
	/// </summary>
	internal int ReadNumGlyphs()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.ML, 6));
		reader.Seek((long)(entry.StartOffset + 4));
		return reader.ReadUInt16();
	}

	/// <summary>
	/// Everything is rescaled to 1000 units per em with scale = 1000 / UnitsPerEm; for 2048 units
	/// per em an hhea ascender of 1854 gives 1854 × 0.488 ≈ 905.3.
	/// </summary>
	private void InitializeFontRecord(NameTable4 names, FontMetrics5 head, HheaTable hhea, FontHeader2 os2, FontTables post, PackedRange[] cmaps)
	{
		if (cmaps == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.ML, 8));
		}
		ApplyNames(names);
		bool symbolic = false;
		// One Symbol cmap record is enough to treat the whole font as symbolic.
		for (int i = 0; i < cmaps.Length; i++)
		{
			PackedRange cmap = cmaps[i];
			TtfCmapEncoding encoding = GetCmapEncoding((int)cmap.Start, (int)cmap.EncodingId);
			if (encoding == TtfCmapEncoding.Symbol)
			{
				symbolic = true;
				break;
			}
		}
		fontRecord.IsSymbolic = symbolic;
		fontRecord.StyleFlags = head.MacStyle;
		fontRecord.IsEmbedded = post.FixedPitch != 0u;
		fontRecord.PostItalicAngle = post.ItalicAngle;
		float scale = (float)FontUnitScale / head.UnitsPerEm;
		fontRecord.ItalicAngle = os2.OffsetX * scale;
		// An hhea ascender of zero falls back to the OS/2 WinAscent, and a zero descender below to
		// the negated WinDescent.
		if (hhea.Ascender == 0)
		{
			fontRecord.LineAscent = os2.WinAscent * scale;
		}
		else
		{
			fontRecord.LineAscent = hhea.Ascender * scale;
		}
		float ascent;
		// CapHeight stays zero for OS/2 versions 1 and below, so the fallback applies; 0.7 ×
		// UnitsPerEm × scale always works out to 700.
		if (os2.CapHeight != 0)
		{
			ascent = os2.CapHeight;
		}
		else
		{
			ascent = 0.7f * head.UnitsPerEm * scale;
		}
		fontRecord.Ascent = ascent;
		fontRecord.TypoDescent = os2.OffsetY * scale;
		if (hhea.Descender == 0)
		{
			fontRecord.LineDescent = -os2.WinDescent * scale;
		}
		else
		{
			fontRecord.LineDescent = hhea.Descender * scale;
		}
		// BaseHandler is always first and SymbolCodeMap is added only for symbolic fonts;
		// GetGlyphForChar runs them in this order.
		GetKeyResolvers().Add(new BaseHandler());
		if (symbolic)
		{
			GetKeyResolvers().Add(new SymbolCodeMap());
		}
		// Example with scale 0.5 and OffsetX 800, OffsetY -200, OffsetZ 100: (800 + 200 + 100) ×
		// 0.5 = 550.
		fontRecord.Descent = (os2.OffsetX - os2.OffsetY + os2.OffsetZ) * scale;
		fontRecord.Version = (int)Math.Ceiling((double)(hhea.LineGap * scale));
		int left = (int)(head.XMin * scale);
		// The top edge adds the rounded-up line gap (stored in Version) to the line ascent and
		// rounds up again.
		int top = (int)Math.Ceiling((double)(fontRecord.LineAscent + fontRecord.Version));
		int right = (int)(head.XMax * scale);
		int bottom = (int)fontRecord.LineDescent;
		fontRecord.Header = new IntRectangle(left, top, right, bottom);
		fontRecord.StemWidth = 80f;
		// Needs the cmap dictionaries and IsSymbolic set above, since it resolves each of the 256
		// codes through GetGlyphForChar.
		fontRecord.Widths = BuildWidthTable();
		fontRecord.IsFixedPitch = GetTableDirectory().ContainsKey(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.ML, 8));
		// Both divisors are checked so the two ratios are computed only when neither would divide
		// by zero; otherwise MinX and MinY keep their defaults.
		if (os2.SubscriptHeight != 0 && os2.Italic != 0)
		{
			fontRecord.MinX = (float)head.UnitsPerEm / (float)os2.SubscriptHeight;
			fontRecord.MinY = (float)head.UnitsPerEm / (float)os2.Italic;
		}
		fontRecord.UnitsPerEm = os2.MaxWidth;
		fontRecord.WeightClass = os2.Ascender;
	}

	/// <summary>
	/// Each 12-byte name record is read from its slot in the record list, then the reader jumps to
	/// the string storage; position tracks the next record because that jump moves the stream.
	/// </summary>
	private NameTable4 ReadNameTable()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.ML, 6));
		reader.Seek((long)entry.StartOffset);
		NameTable4 result = default(NameTable4);
		result.Format = reader.ReadUInt16();
		result.Count = reader.ReadUInt16();
		result.StringOffset = reader.ReadUInt16();
		result.Records = new FontDescriptorInfo[(int)result.Count];
		long position = reader.Stream.Position;
		int recordSize = 12;
		for (int i = 0; i < result.Count; i++)
		{
			reader.Seek(position);
			FontDescriptorInfo record = default(FontDescriptorInfo);
			// Fields follow the standard record order: platform, encoding, language, name id,
			// length and string offset, so Flags holds the platform, CapHeight the name id,
			// ItalicAngle the byte length and Weight the offset.
			record.Flags = reader.ReadUInt16();
			record.Ascent = reader.ReadUInt16();
			record.Descent = reader.ReadUInt16();
			record.CapHeight = reader.ReadUInt16();
			record.ItalicAngle = reader.ReadUInt16();
			record.Weight = reader.ReadUInt16();
			// The string sits at table start plus the storage offset from the header plus the
			// record's own offset.
			long nameOffset = entry.StartOffset + result.StringOffset + record.Weight;
			reader.Seek(nameOffset);
			// Platforms 0 and 3 store strings as 16-bit units; any other platform is read as
			// single bytes.
			bool unicode = record.Flags == 0 || record.Flags == 3;
			record.FontName = reader.ReadString((int)record.ItalicAngle, unicode);
			result.Records[i] = record;
			position += recordSize;
		}
		return result;
	}

	/// <summary>
	/// Reads the fields in the head table's standard order; IndexToLocFormat later chooses the
	/// location table width.
	/// </summary>
	private FontMetrics5 ReadHeadTable()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.lE, 8));
		reader.Seek((long)entry.StartOffset);
		return new FontMetrics5
		{
			Version = reader.ReadFixed(),
			FontRevision = reader.ReadFixed(),
			ChecksumAdjustment = reader.ReadUInt32(),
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
			LowestRecPpem = reader.ReadUInt16(),
			FontDirectionHint = reader.ReadInt16(),
			IndexToLocFormat = reader.ReadInt16(),
			GlyphDataFormat = reader.ReadInt16()
		};
	}

	/// <summary>
	/// After the caret fields, eight reserved bytes are skipped so MetricDataFormat and
	/// NumberOfHMetrics are read from their standard positions.
	/// </summary>
	private HheaTable ReadHheaTable()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.gD, 1));
		reader.Seek((long)entry.StartOffset);
		HheaTable result = default(HheaTable);
		result.Version = reader.ReadFixed();
		result.Ascender = reader.ReadInt16();
		result.Descender = reader.ReadInt16();
		result.LineGap = reader.ReadInt16();
		result.AdvanceWidthMax = reader.ReadUInt16();
		result.MinLeftSideBearing = reader.ReadInt16();
		result.MinRightSideBearing = reader.ReadInt16();
		result.XMaxExtent = reader.ReadInt16();
		result.CaretSlopeRise = reader.ReadInt16();
		result.CaretSlopeRun = reader.ReadInt16();
		result.CaretOffset = reader.ReadInt16();
		reader.Skip(8L);
		result.MetricDataFormat = reader.ReadInt16();
		result.NumberOfHMetrics = reader.ReadUInt16();
		return result;
	}

	/// <summary>
	/// Fields are read in the standard OS/2 order whatever their names here: OffsetX, OffsetY and
	/// OffsetZ hold the typographic ascender, descender and line gap, and Names the ten-byte
	/// classification block.
	/// </summary>
	private FontHeader2 ReadOs2Table()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.I76, 11));
		reader.Seek((long)entry.StartOffset);
		FontHeader2 result = default(FontHeader2);
		result.Version = reader.ReadUInt16();
		result.AverageCharWidth = reader.ReadInt16();
		result.Flags = reader.ReadUInt16();
		result.Style = reader.ReadUInt16();
		result.Ascender = reader.ReadInt16();
		result.Descender = reader.ReadInt16();
		result.SubscriptHeight = reader.ReadInt16();
		result.Weight = reader.ReadInt16();
		result.Width = reader.ReadInt16();
		result.Slope = reader.ReadInt16();
		result.Italic = reader.ReadInt16();
		result.Kerning = reader.ReadInt16();
		result.Left = reader.ReadInt16();
		result.Right = reader.ReadInt16();
		result.Top = reader.ReadInt16();
		result.Bottom = reader.ReadInt16();
		result.Names = reader.ReadBytes(10);
		result.Checksum = reader.ReadUInt32();
		result.Created = reader.ReadUInt32();
		result.Modified = reader.ReadUInt32();
		result.Length = reader.ReadUInt32();
		result.Data = reader.ReadBytes(4);
		result.MaxWidth = reader.ReadUInt16();
		result.MaxHeight = reader.ReadUInt16();
		result.Count = reader.ReadUInt16();
		result.OffsetX = reader.ReadInt16();
		result.OffsetY = reader.ReadInt16();
		result.OffsetZ = reader.ReadInt16();
		result.WinAscent = reader.ReadUInt16();
		result.WinDescent = reader.ReadUInt16();
		result.CodePageRange1 = reader.ReadUInt32();
		result.CodePageRange2 = reader.ReadUInt32();
		// The five trailing fields exist only from version 2 on; for older tables they stay zero,
		// which InitializeFontRecord treats as missing.
		if (result.Version > 1)
		{
			result.XHeight = reader.ReadInt16();
			result.CapHeight = reader.ReadInt16();
			result.DefaultChar = reader.ReadUInt16();
			result.BreakChar = reader.ReadUInt16();
			result.MaxContext = reader.ReadUInt16();
		}
		return result;
	}

	/// <summary>
	/// Glyph names are read only when hasUnicodeSubtable is set, so the post table must be read
	/// after the cmap; IsLoaded marks that they were read.
	/// </summary>
	private FontTables ReadPostTable()
	{
		int glyphCount = ReadNumGlyphs();
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hW, 6));
		reader.Seek((long)entry.StartOffset);
		FontTables post = default(FontTables);
		post.FormatType = reader.ReadFixed();
		post.ItalicAngle = reader.ReadFixed();
		post.UnderlinePosition = reader.ReadInt16();
		post.UnderlineThickness = reader.ReadInt16();
		post.FixedPitch = reader.ReadUInt32();
		post.MinMemType42 = reader.ReadUInt32();
		post.MaxMemType42 = reader.ReadUInt32();
		post.MinMemType1 = reader.ReadUInt32();
		post.MaxMemType1 = reader.ReadUInt32();
		if (hasUnicodeSubtable)
		{
			ReadPostGlyphNames(ref post, glyphCount);
			post.IsLoaded = true;
		}
		return post;
	}

	/// <summary>
	/// Only formats 2 and 4 add names; formats 1, 2.5 and 3 return with the maps untouched.
	/// </summary>
	private void ReadPostGlyphNames(ref FontTables post, int glyphCount)
	{
		if (post.FormatType == 1.0)
		{
			return;
		}
		if (post.FormatType == 2.0)
		{
			// The count is followed by one 16-bit name index per glyph, then the Pascal strings
			// for custom names.
			ushort count = reader.ReadUInt16();
			ushort[] nameIndices = new ushort[count];
			ushort maxIndex = 0;
			for (int i = 0; i < count; i++)
			{
				ushort index = reader.ReadUInt16();
				// Indices of 32768 or more are treated as index 0.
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
			// Indices up to 257 refer to the standard name list, so only indices above 257 need
			// custom strings: a highest index of 260 means three strings are read, and index 258
			// uses customNames[0].
			int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
			string[] customNames = new string[customCount];
			for (int i = 0; i < customCount; i++)
			{
				byte length = reader.ReadByte();
				customNames[i] = reader.ReadString((int)length);
			}
			for (int i = 0; i < count; i++)
			{
				int index = nameIndices[i];
				if (index >= 257 + customCount)
				{
					continue;
				}
				if (index > 257)
				{
					post.CodeToNameMap[i] = customNames[index - 257 - 1];
				}
				else
				{
					post.CodeToNameMap[i] = PostScriptTable.StandardGlyphNames[index];
				}
				// The reverse map lets the name-based lookups in MapTextToGlyphs and RemapGlyphs
				// find a glyph index from its name.
				post.NameToCodeMap[post.CodeToNameMap[i]] = i;
			}
			return;
		}
		if (post.FormatType == 2.5)
		{
			return;
		}
		if (post.FormatType == 3f)
		{
			return;
		}
		// Format 4 reads one 16-bit value per glyph, for glyphCount glyphs, and builds each name
		// from it with a format string.
		if (post.FormatType == 4f)
		{
			for (int i = 0; i < glyphCount; i++)
			{
				post.CodeToNameMap[i] = string.Format(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.Ny, 15), reader.ReadUInt16());
				post.NameToCodeMap[post.CodeToNameMap[i]] = i;
			}
		}
	}

	/// <summary>
	/// Only the first metricCount records are read, and the side bearing is read and dropped;
	/// GetAdvanceWidth reuses the last width for higher glyph indices.
	/// </summary>
	private int[] ReadWidths(int metricCount, int unitsPerEm)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.GA, 17));
		reader.Seek((long)entry.StartOffset);
		int[] array = new int[metricCount];
		for (int i = 0; i < metricCount; i++)
		{
			UshortShortPair metric = default(UshortShortPair);
			metric.AdvanceWidth = reader.ReadUInt16();
			metric.LeftSideBearing = reader.ReadInt16();
			// Integer division truncates: an advance of 1229 with 2048 units per em gives 1229000
			// / 2048 = 600.
			int width = metric.AdvanceWidth * FontUnitScale / unitsPerEm;
			array[i] = width;
		}
		return array;
	}

	/// <summary>
	/// Records are eight bytes each; position is saved after every record because ReadCmapSubtable
	/// seeks to the subtable, and subtables are read in record order so later ones overwrite
	/// earlier dictionary entries.
	/// </summary>
	private PackedRange[] ReadCmapRecords()
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.bD, 3));
		reader.Seek((long)entry.StartOffset);
		CmapHeader2 header = default(CmapHeader2);
		header.Version = reader.ReadUInt16();
		header.TableCount = reader.ReadUInt16();
		long position = reader.Stream.Position;
		PackedRange[] array = new PackedRange[(int)header.TableCount];
		for (int i = 0; i < header.TableCount; i++)
		{
			reader.Seek(position);
			PackedRange record = default(PackedRange);
			record.Start = reader.ReadUInt16();
			record.EncodingId = reader.ReadUInt16();
			record.Offset = reader.ReadUInt32();
			position = reader.Stream.Position;
			ReadCmapSubtable(record);
			array[i] = record;
		}
		return array;
	}

	/// <summary>
	/// Subtables with an unrecognised platform and encoding pair are skipped, as are formats
	/// without a case here.
	/// </summary>
	private void ReadCmapSubtable(PackedRange cmap)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hd, 17));
		reader.Seek(entry.StartOffset + cmap.Offset);
		TtfCmapFormat format = (TtfCmapFormat)reader.ReadUInt16();
		TtfCmapEncoding encoding = GetCmapEncoding((int)cmap.Start, (int)cmap.EncodingId);
		if (encoding == TtfCmapEncoding.Unknown)
		{
			return;
		}
		switch (format)
		{
		case TtfCmapFormat.Apple:
			ReadFormat0(cmap, encoding);
			break;
		case TtfCmapFormat.Microsoft:
			ReadFormat4(cmap, encoding);
			break;
		case TtfCmapFormat.Trimmed:
			ReadFormat6(cmap, encoding);
			break;
		}
	}

	/// <summary>
	/// The 256 bytes after the six-byte header are glyph indices for codes 0..255, so maxCharCode
	/// reaches at least 255.
	/// </summary>
	private void ReadFormat0(PackedRange cmap, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hd, 17));
		reader.Seek(entry.StartOffset + cmap.Offset);
		UshortTriple header = default(UshortTriple);
		header.Format = reader.ReadUInt16();
		header.Length = reader.ReadUInt16();
		header.Language = reader.ReadUInt16();
		for (int i = 0; i < 256; i++)
		{
			OrderedIndex glyph = default(OrderedIndex);
			glyph.Primary = reader.ReadByte();
			glyph.Width = GetAdvanceWidth(glyph.Primary);
			glyph.Limit = i;
			GetGlyphsByCharCode()[i] = glyph;
			RegisterGlyph(glyph, encoding);
			maxCharCode = Math.Max(i, maxCharCode);
		}
	}

	/// <summary>
	/// Unicode subtables fill glyphsByUnicodeCode and all others glyphsByCharCode; either way each
	/// glyph is also registered by glyph index.
	/// </summary>
	private void ReadFormat4(PackedRange cmap, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hd, 9));
		reader.Seek(entry.StartOffset + cmap.Offset);
		System.Collections.Generic.Dictionary<int, OrderedIndex> glyphs;
		if (encoding == LanvoDex.Graphics.TtfCmapEncoding.Unicode)
		{
			glyphs = GetGlyphsByUnicodeCode();
		}
		else
		{
			glyphs = GetGlyphsByCharCode();
		}
		FontTableHeader table = default(FontTableHeader);
		table.Format = reader.ReadUInt16();
		table.Length = reader.ReadUInt16();
		table.Language = reader.ReadUInt16();
		table.SegCountX2 = reader.ReadUInt16();
		table.SearchRange = reader.ReadUInt16();
		table.EntrySelector = reader.ReadUInt16();
		table.RangeShift = reader.ReadUInt16();
		// SegCountX2 holds twice the segment count, so 4 gives two segments; the value read after
		// the end codes is the reserved pad.
		int segmentCount = table.SegCountX2 / 2;
		table.EndCodes = ReadUInt16Array(segmentCount);
		table.Count2 = reader.ReadUInt16();
		table.StartCodes = ReadUInt16Array(segmentCount);
		table.IdDeltas = ReadUInt16Array(segmentCount);
		table.Table4 = ReadUInt16Array(segmentCount);
		// The glyph index array fills the rest of the subtable: Length in 16-bit units minus the 8
		// header and pad words and the four per-segment arrays; a negative result becomes 0.
		int glyphIdCount = Math.Max(0, table.Length / 2 - 8 - segmentCount * 4);
		table.Table5 = ReadUInt16Array(glyphIdCount);
		bool hasOtherChars = false;
		int thaiCount = 0;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			int start = table.StartCodes[segment];
			int end = table.EndCodes[segment];
			for (int code = start; code <= end; code++)
			{
				// Code 65535 ends the last segment, so the loop stops there without mapping it.
				if (code == 65535)
				{
					break;
				}
				int glyphIndex;
				if (table.Table4[segment] != 0)
				{
					// A nonzero range offset is a byte distance from this segment's slot in
					// Table4; halving it and subtracting the slots left in Table4 gives the Table5
					// index. With two segments, segment 0, offset 4 and code equal to start, the
					// index is 0 + 2 - 2 + 0 = 0.
					int index = segment + table.Table4[segment] / 2 - segmentCount + code - table.StartCodes[segment];
					if (index < 0 || index >= table.Table5.Length)
					{
						continue;
					}
					// The delta is added modulo 65536, since + binds before &: glyph 5 with delta
					// 65535 gives 4.
					glyphIndex = table.Table5[index] + table.IdDeltas[segment] & 0xFFFF;
				}
				else
				{
					glyphIndex = code + table.IdDeltas[segment] & 0xFFFF;
				}
				OrderedIndex glyph = default(OrderedIndex);
				glyph.Primary = glyphIndex;
				glyph.Width = GetAdvanceWidth(glyph.Primary);
				int charCode = code;
				// Symbol subtables often place codes at 0xF000..0xF0FF; keeping the low byte
				// stores 0xF041 under 0x41, so byte codes find them.
				if (encoding == LanvoDex.Graphics.TtfCmapEncoding.Symbol && (code & 0xFF00) == 0xF000)
				{
					charCode = code & 0xFF;
				}
				glyph.Limit = charCode;
				glyphs[charCode] = glyph;
				RegisterGlyph(glyph, encoding);
				// Counts codes in the Thai block 3584..3711.
				if (charCode >= 3584 && charCode <= 3711)
				{
					thaiCount++;
				}
				// Any code outside this fixed set of ranges marks the subtable as containing other
				// characters.
				if (!((charCode >= 0 && charCode <= 591) || (charCode >= 688 && charCode <= 767) || (charCode >= 3584 && charCode <= 3711) || (charCode >= 8192 && charCode <= 8303) || (charCode >= 8352 && charCode <= 8399) || (charCode >= 8448 && charCode <= 8527) || (charCode >= 8704 && charCode <= 8959) || (charCode >= 9632 && charCode <= 9727)))
				{
					hasOtherChars = true;
				}
			}
		}
		// Both conditions must hold, so one extra code outside the ranges or one missing Thai code
		// leaves the flag unset.
		if (thaiCount == ThaiCharCount && !hasOtherChars)
		{
			hasUnicodeSubtable = true;
		}
	}

	/// <summary>
	/// Reads a run of EntryCount glyph indices starting at FirstCode; each entry is stored under
	/// its run position i, while Limit records FirstCode + i.
	/// </summary>
	private void ReadFormat6(PackedRange cmap, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hd, 8));
		reader.Seek(entry.StartOffset + cmap.Offset);
		CmapFormat2Header header = default(CmapFormat2Header);
		header.Format = reader.ReadUInt16();
		header.Length = reader.ReadUInt16();
		header.Language = reader.ReadUInt16();
		header.FirstCode = reader.ReadUInt16();
		header.EntryCount = reader.ReadUInt16();
		int entryCount = header.EntryCount;
		for (int i = 0; i < entryCount; i++)
		{
			OrderedIndex glyph = default(OrderedIndex);
			glyph.Primary = reader.ReadUInt16();
			glyph.Width = GetAdvanceWidth(glyph.Primary);
			glyph.Limit = i + header.FirstCode;
			GetGlyphsByCharCode()[i] = glyph;
			RegisterGlyph(glyph, encoding);
			maxCharCode = Math.Max(i, maxCharCode);
		}
	}

	/// <summary>
	/// The entry count comes from the table length: short format gives one entry per two bytes and
	/// each stored value is doubled, so a stored 10 means byte offset 20.
	/// </summary>
	private LocaTable2 ReadLocaTable(bool shortFormat)
	{
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.bE, 11));
		reader.Seek((long)entry.StartOffset);
		LocaTable2 result = default(LocaTable2);
		uint[] array;
		if (shortFormat)
		{
			int count = entry.EndOffset / 2;
			array = new uint[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = (uint)reader.ReadUInt16() * 2u;
			}
		}
		else
		{
			int count = entry.EndOffset / 4;
			array = new uint[count];
			for (int j = 0; j < count; j++)
			{
				array[j] = reader.ReadUInt32();
			}
		}
		result.Offsets = array;
		return result;
	}

	private ushort[] ReadUInt16Array(int count)
	{
		ushort[] array = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = reader.ReadUInt16();
		}
		return array;
	}

	/// <summary>
	/// Keys by glyph index, not by code, so GetGlyphByCode and GetMappedCharCode look up by glyph;
	/// ReadCmapSubtable skips Unknown encodings before any call reaches here.
	/// </summary>
	private void RegisterGlyph(OrderedIndex glyph, LanvoDex.Graphics.TtfCmapEncoding encoding)
	{
		System.Collections.Generic.Dictionary<int, OrderedIndex> glyphs = null;
		switch (encoding)
		{
		case LanvoDex.Graphics.TtfCmapEncoding.Symbol:
		case LanvoDex.Graphics.TtfCmapEncoding.Macintosh:
			glyphs = GetGlyphsBySymbolCode();
			break;
		case LanvoDex.Graphics.TtfCmapEncoding.Unicode:
			glyphs = GetGlyphsByMacCode();
			break;
		}
		glyphs[glyph.Primary] = glyph;
	}

	/// <summary>
	/// Indices past the end reuse the last width, so with 100 widths glyph 250 gets widths[99]; an
	/// empty widths array cannot be indexed.
	/// </summary>
	internal int GetAdvanceWidth(int glyphIndex)
	{
		if (glyphIndex >= glyphWidths.Length)
		{
			glyphIndex = glyphWidths.Length - 1;
		}
		return glyphWidths[glyphIndex];
	}

	/// <summary>
	/// Symbolic fonts take codes 0..255 directly; others decode each byte with TextEncoding, use
	/// '?' when decoding yields nothing, and fall back to the space glyph's width for degenerate
	/// glyphs.
	/// </summary>
	private int[] BuildWidthTable()
	{
		int[] widths = new int[256];
		if (fontRecord.IsSymbolic)
		{
			for (int i = 0; i < 256; i++)
			{
				OrderedIndex glyph = GetGlyphForChar((char)i);
				widths[i] = glyph.IsDegenerate ? 0 : glyph.Width;
			}
			return widths;
		}
		byte[] bytes = new byte[1];
		char fallback = '?';
		char space = ' ';
		for (int j = 0; j < 256; j++)
		{
			bytes[0] = (byte)j;
			string text = TextEncoding.GetString(bytes, 0, bytes.Length);
			char c = text.Length > 0 ? text[0] : fallback;
			OrderedIndex glyph = GetGlyphForChar(c);
			if (glyph.IsDegenerate)
			{
				glyph = GetGlyphForChar(space);
				widths[j] = glyph.IsDegenerate ? 0 : glyph.Width;
			}
			else
			{
				widths[j] = glyph.Width;
			}
		}
		return widths;
	}

	/// <summary>
	/// Any first four bytes other than the two accepted values throw PdfException, which stops
	/// construction.
	/// </summary>
	private void CheckVersion()
	{
		int version = reader.ReadInt32();
		if (version == TrueTypeVersion)
		{
			return;
		}
		if (version == OpenTypeTag)
		{
			return;
		}
		throw new PdfException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S106, 6));
	}

	/// <summary>
	/// Maps the platform and encoding pair: (3,0) is Symbol, (3,1) Unicode, (1,0) Macintosh and any
	/// other pair Unknown.
	/// </summary>
	private LanvoDex.Graphics.TtfCmapEncoding GetCmapEncoding(int platformId, int encodingId)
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
	/// A missing table returns a default entry instead of throwing, so callers then seek near
	/// offset 0 with a zero length.
	/// </summary>
	private ReadCursor2 GetTable(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.T192, 8));
		}
		ReadCursor2 entry = default(ReadCursor2);
		if (GetTableDirectory().ContainsKey(name))
		{
			entry = GetTableDirectory()[name];
		}
		return entry;
	}

	/// <summary>
	/// Glyph 0 is always kept. The walk runs over a snapshot of the keys because AddComponentGlyphs
	/// adds to glyphs; components added here are not walked themselves.
	/// </summary>
	private void AddCompositeGlyphs(System.Collections.Generic.Dictionary<int, int> glyphs, LocaTable2 loca)
	{
		if (glyphs == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.A116, 5));
		}
		if (!glyphs.ContainsKey(0))
		{
			glyphs.Add(0, 0);
		}
		System.Collections.Generic.Dictionary<int, int> copy = new System.Collections.Generic.Dictionary<int, int>(glyphs.Count);
		foreach (System.Collections.Generic.KeyValuePair<int, int> item in glyphs)
		{
			copy.Add(item.Key, item.Value);
		}
		foreach (int glyphIndex in copy.Keys)
		{
			AddComponentGlyphs(glyphs, glyphIndex, loca);
		}
	}

	/// <summary>
	/// An index without a following location entry, or whose two entries are equal (an empty
	/// glyph), has nothing to inspect.
	/// </summary>
	private void AddComponentGlyphs(System.Collections.Generic.Dictionary<int, int> glyphs, int glyphIndex, LocaTable2 loca)
	{
		if (glyphs == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.A116, 8));
		}
		if (glyphIndex >= loca.Offsets.Length - 1)
		{
			return;
		}
		uint offset = loca.Offsets[glyphIndex];
		if (offset == loca.Offsets[glyphIndex + 1])
		{
			return;
		}
		ReadCursor2 entry = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.NP, 8));
		reader.Seek(entry.StartOffset + offset);
		ShortFields5 header = default(ShortFields5);
		header.Value1 = reader.ReadInt16();
		header.Value2 = reader.ReadInt16();
		header.Value3 = reader.ReadInt16();
		header.Value4 = reader.ReadInt16();
		header.Value5 = reader.ReadInt16();
		// The first of the five header values is the contour count; only a negative count marks a
		// composite glyph.
		if (header.Value1 >= 0)
		{
			return;
		}
		int skip = 0;
		while (true)
		{
			ushort flags = reader.ReadUInt16();
			int componentIndex = reader.ReadUInt16();
			if (!glyphs.ContainsKey(componentIndex))
			{
				glyphs.Add(componentIndex, 0);
			}
			// Each component is added before this check, so the last one, which has no "more
			// components" bit 32, is still kept.
			if ((flags & 32) == 0)
			{
				return;
			}
			// Arguments take 4 bytes when bit 1 is set, else 2; one scale adds 2 bytes (bit 8),
			// separate x and y scales add 4 (bit 64), and a 2×2 matrix adds 8 (bit 128).
			skip = (flags & 1) != 0 ? 4 : 2;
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

	/// <summary>
	/// Copies each kept glyph's bytes back to back and records in newLoca where each glyph begins;
	/// glyphs not kept take zero bytes, so the location table keeps its original length and glyph
	/// indices stay valid.
	/// </summary>
	private uint ReadGlyphData(System.Collections.Generic.Dictionary<int, int> glyphs, LocaTable2 loca, out int[] newLoca, out byte[] glyphData)
	{
		if (glyphs == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hF, 16));
		}
		newLoca = new int[loca.Offsets.Length];
		System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(glyphs.Keys);
		int[] sortedGlyphs = keys.ToArray();
		// Sorting lets one ascending pass over all location slots match kept glyphs with a single
		// cursor; keys beyond the table are never matched.
		Array.Sort(sortedGlyphs);
		ReadCursor2 glyf = GetTable(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hF, 16));
		uint glyfLength = glyf.EndOffset > 0 ? (uint)glyf.EndOffset : 0u;
		uint size = 0u;
		for (int i = 0; i < sortedGlyphs.Length; i++)
		{
			int glyphIndex = sortedGlyphs[i];
			size += GetGlyphLength(loca, glyphIndex, glyfLength);
		}
		uint alignedSize = Align(size);
		glyphData = new byte[alignedSize];
		int position = 0;
		int next = 0;
		// Keeping glyphs 0 and 2 with lengths 10 and 20 gives newLoca 0, 10, 10, 30, 30, … because
		// each slot gets the position before its glyph is copied.
		for (int i = 0; i < newLoca.Length; i++)
		{
			newLoca[i] = position;
			if (next < sortedGlyphs.Length && sortedGlyphs[next] == i)
			{
				next++;
				int offset = (int)loca.Offsets[i];
				int length = (int)GetGlyphLength(loca, i, glyfLength);
				if (length > 0)
				{
					reader.Seek((long)(glyf.StartOffset + offset));
					reader.ReadInto(glyphData, position, length);
					position += length;
				}
			}
		}
		// The returned size is unpadded, while the glyphData buffer is rounded up to a multiple of
		// four.
		return size;
	}

	/// <summary>
	/// A glyph's length is the gap between its location entry and the next; it is 0 when out of
	/// range, when the next entry is not larger, or when it would pass the table's length.
	/// </summary>
	private static uint GetGlyphLength(LocaTable2 loca, int glyphIndex, uint glyfLength)
	{
		if (glyphIndex < 0 || glyphIndex >= loca.Offsets.Length - 1)
		{
			return 0u;
		}
		uint start = loca.Offsets[glyphIndex];
		uint end = loca.Offsets[glyphIndex + 1];
		if (end <= start || end > glyfLength)
		{
			return 0u;
		}
		return end - start;
	}

	/// <summary>
	/// Short format writes each offset halved as 16 bits, so offsets must be even; the buffer is
	/// padded to four bytes while the unpadded size is returned.
	/// </summary>
	private int BuildLocaTable(int[] offsets, bool shortFormat, out byte[] data)
	{
		if (offsets == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S116, 18));
		}
		int size = shortFormat ? offsets.Length * 2 : offsets.Length * 4;
		BigEndianWriter writer = new BigEndianWriter((int)Align((uint)size));
		data = writer.Buffer;
		for (int i = 0; i < offsets.Length; i++)
		{
			int offset = offsets[i];
			if (shortFormat)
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
	/// The 12-byte header carries the table count and three search fields from entrySelectors: for
	/// 9 tables the exponent is 3, giving 8 × 16 = 128 and (9 - 8) × 16 = 16.
	/// </summary>
	private byte[] AssembleFont(byte[] locaData, byte[] glyphData, uint glyphSize, uint locaSize)
	{
		if (locaData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S116, 19));
		}
		if (glyphData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.A116, 19));
		}
		short tableCount = 0;
		int size = ComputeFontSize(locaData, glyphData, out tableCount);
		BigEndianWriter writer = new BigEndianWriter(size);
		writer.Write(TrueTypeVersion);
		writer.Write(tableCount);
		short selector = entrySelectors[tableCount];
		writer.Write((short)((1 << selector) * TableRecordSize));
		writer.Write(selector);
		writer.Write((short)((tableCount - (1 << selector)) * TableRecordSize));
		WriteTableDirectory(writer, tableCount, locaData, glyphData, glyphSize, locaSize);
		WriteTables(writer, locaData, glyphData);
		return writer.Buffer;
	}

	/// <summary>
	/// Starts at 2 for the two rebuilt tables and skips their names in the loop, then adds each
	/// other listed table whose entry is not complete, with its length padded to four bytes.
	/// </summary>
	private int ComputeFontSize(byte[] locaData, byte[] glyphData, out short tableCount)
	{
		if (locaData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S116, 8));
		}
		if (glyphData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.A116, 8));
		}
		tableCount = 2;
		int size = 0;
		string[] names = tableNames;
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			if (name != LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LU, 8) && name != LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LV, 8))
			{
				ReadCursor2 entry = GetTable(name);
				if (!entry.IsComplete)
				{
					tableCount++;
					size += (int)Align((uint)entry.EndOffset);
				}
			}
		}
		size += locaData.Length;
		size += glyphData.Length;
		// The header takes 12 bytes and each directory record 16; eight tables need 12 + 128 = 140
		// bytes before the first table.
		size += tableCount * TableRecordSize + 12;
		return size;
	}

	/// <summary>
	/// Adds bytes column by column, then shifts them as in a big-endian word sum, so the result
	/// equals the 32-bit wrapping sum of big-endian words; bytes 00 00 01 02 give 258.
	/// </summary>
	private int ComputeChecksum(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S116, 18));
		}
		int index = 0;
		int byte3 = 0;
		int byte2 = 0;
		int byte1 = 0;
		int byte0 = 0;
		// Whole words are read, so the buffers passed here have lengths that are multiples of
		// four.
		int wordCount = (data.Length + 1) / 4;
		for (int i = 0; i < wordCount; i++)
		{
			byte0 += data[index++] & 0xFF;
			byte1 += data[index++] & 0xFF;
			byte2 += data[index++] & 0xFF;
			byte3 += data[index++] & 0xFF;
		}
		int checksum = byte3;
		checksum += byte2 << 8;
		checksum += byte1 << 16;
		checksum += byte0 << 24;
		return checksum;
	}

	/// <summary>
	/// Uses the same names and skip rule as ComputeFontSize and WriteTables, so the directory count
	/// and the order of the table bodies agree.
	/// </summary>
	private void WriteTableDirectory(BigEndianWriter writer, short tableCount, byte[] locaData, byte[] glyphData, uint glyphSize, uint locaSize)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.q102, 14));
		}
		if (locaData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.q102, 14));
		}
		if (glyphData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.q102, 14));
		}
		string[] names = tableNames;
		// The first table starts right after the header and directory.
		uint offset = (uint)(tableCount * TableRecordSize + 12);
		uint length = 0u;
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			ReadCursor2 entry = GetTable(name);
			if (entry.IsComplete)
			{
				continue;
			}
			writer.Write(name);
			// The rebuilt tables get checksums of the new bytes and their unpadded lengths; other
			// tables keep their source checksum and length.
			if (name == LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LU, 14))
			{
				writer.Write(ComputeChecksum(glyphData));
				length = glyphSize;
			}
			else if (name == LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LV, 14))
			{
				writer.Write(ComputeChecksum(locaData));
				length = locaSize;
			}
			else
			{
				writer.Write(entry.Checksum);
				length = (uint)entry.EndOffset;
			}
			writer.Write(offset);
			writer.Write(length);
			// Each following offset advances by the padded length, matching the padded bodies
			// WriteTables writes.
			offset += Align(length);
		}
	}

	/// <summary>
	/// Writes the table bodies in directory order; each body is padded to a multiple of four so the
	/// offsets from WriteTableDirectory line up.
	/// </summary>
	private void WriteTables(BigEndianWriter writer, byte[] locaData, byte[] glyphData)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.JK, 10));
		}
		if (locaData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.JK, 10));
		}
		if (glyphData == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.JK, 10));
		}
		string[] names = tableNames;
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			ReadCursor2 entry = GetTable(name);
			if (entry.IsComplete)
			{
				continue;
			}
			if (name == LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LU, 10))
			{
				writer.WriteBytes(glyphData);
			}
			else if (name == LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.LV, 10))
			{
				writer.WriteBytes(locaData);
			}
			else
			{
				// Copied tables are read at their source offset into a zeroed buffer rounded up to
				// four bytes, which supplies the padding.
				int size = (int)Align((uint)entry.EndOffset);
				byte[] data = new byte[size];
				reader.Seek((long)entry.StartOffset);
				reader.ReadInto(data, 0, entry.EndOffset);
				writer.WriteBytes(data);
			}
		}
	}

	/// <summary>
	/// Only platform 3 records are used; a later matching record overwrites an earlier one, and the
	/// loop stops once all three names are set.
	/// </summary>
	private void ApplyNames(NameTable4 names)
	{
		for (int i = 0; i < names.Count; i++)
		{
			FontDescriptorInfo record = names.Records[i];
			if (record.CapHeight == 1 && record.Flags == 3)
			{
				fontRecord.StyleName = record.FontName;
			}
			else if (record.CapHeight == 6 && record.Flags == 3)
			{
				fontRecord.FamilyName = record.FontName;
			}
			else if (record.CapHeight == 4 && record.Flags == 3)
			{
				fontRecord.FullName = record.FontName;
			}
			if (fontRecord.StyleName != null && fontRecord.FamilyName != null && fontRecord.FullName != null)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Rounds up to a multiple of four: 13 becomes 16 and 16 stays 16.
	/// </summary>
	private uint Align(uint value)
	{
		return (value + 3u) & 0xFFFFFFFCu;
	}

	/// <summary>
	/// Calls back into GetGlyphForChar with a space, which returns a default record when the font
	/// has no space, so this never recurses further.
	/// </summary>
	private OrderedIndex GetSpaceGlyph()
	{
		return GetGlyphForChar(' ');
	}

	/// <summary>
	/// Uses the Win32 GDI route: a device context with the font selected, then GetFontData for one
	/// table.
	/// </summary>
	private byte[] ReadFontData(System.Drawing.Font font, uint tag)
	{
		if (font == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hXV, 11));
		}
		byte[] array = null;
		IntPtr dc = NativeGdi.CreateDC(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.hXV, 11), null, null, IntPtr.Zero);
		IntPtr fontHandle = font.ToHfont();
		IntPtr previous = NativeGdi.SelectObject(dc, fontHandle);
		// The first call passes no buffer to learn the table size; uint.MaxValue is the GDI error
		// value and throws PdfException.
		uint size = NativeGdi.GetFontData(dc, tag, 0u, null, 0u);
		if (size == uint.MaxValue)
		{
			NativeKernel.GetLastError();
			throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.S108, 11));
		}
		array = new byte[size];
		NativeGdi.GetFontData(dc, tag, 0u, array, size);
		IntPtr selected = NativeGdi.SelectObject(dc, previous);
		NativeGdi.DeleteObject(selected);
		NativeGdi.DeleteObject(previous);
		NativeGdi.DeleteDC(fontHandle);
		NativeGdi.DeleteDC(dc);
		return array;
	}

	/// <summary>
	/// Looks for the table's bytes as GDI reports them by scanning the stream backwards from the
	/// recorded offset in four-byte steps; the adjustment is found offset minus recorded offset, so
	/// 992 against 1000 gives -8, and no match gives 0.
	/// </summary>
	private int ComputeOffsetAdjustment(ReadCursor2 entry, string tag, BigEndianReader2 source)
	{
		if (tag == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.T116, 3));
		}
		if (source == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.tA, 3));
		}
		int adjustment = 0;
		if (GetSourceFont() == null)
		{
			return adjustment;
		}
		byte[] fontData = ReadFontData(GetSourceFont(), ToTableTag(tag));
		if (fontData == null)
		{
			return adjustment;
		}
		int position = (int)source.Stream.Position;
		int offset = entry.StartOffset;
		while (offset >= 0)
		{
			source.Stream.Position = (long)offset;
			byte[] data = source.ReadBytes(entry.EndOffset);
			if (BytesEqual(fontData, data))
			{
				adjustment = offset - entry.StartOffset;
				break;
			}
			offset -= 4;
		}
		// Restores the position so ReadTableDirectory continues with the next directory record.
		source.Stream.Position = (long)position;
		return adjustment;
	}

	/// <summary>
	/// Equal only when both arrays have the same length and every byte matches.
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
	/// Packs the first four UTF-8 bytes with the first character in the low byte, the order
	/// GetFontData expects for table tags; "abcd" gives 0x64636261, and the tag needs at least four
	/// bytes.
	/// </summary>
	private uint ToTableTag(string tag)
	{
		if (tag == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(Spire.License.LicenseList.tA, 3));
		}
		byte[] bytes = Encoding.UTF8.GetBytes(tag);
		BitConverter.ToUInt32(bytes, 0);
		return (uint)(bytes[3] << 24 | bytes[2] << 16 | bytes[1] << 8 | bytes[0]);
	}
}
