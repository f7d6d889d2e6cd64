/*
 * Parses a TrueType or OpenType font from a big-endian stream and can write out a reduced font
 * program. The constructor reads the table directory, then the name and head tables. Offsets may
 * be corrected against GDI table data when a source Font is supplied. Initialize must run before
 * any glyph lookup: it fills m_metrics, the width array, the glyph dictionaries from the cmap
 * subtables, and the post data. FindGlyph and its callers map characters to GlyphInfo through
 * those dictionaries, falling back to the space glyph. BuildFontProgram keeps only the requested
 * glyphs and their components, rebuilds glyf and loca, and copies the other tables behind a new
 * directory.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

internal class TrueTypeFontReader
{
	#region Fileds

	internal const int DefaultCapacity = 1000;
	private const int TrueTypeVersion = 65536;
	private const int OpenTypeVersion = 1330926671;//OTTO
	/// <summary>
	/// Bytes per table-directory entry: tag, checksum, offset and length at four bytes each,
	/// matching what WriteTableDirectory writes.
	/// </summary>
	private const int TableRecordSize = 16;
	/// <summary>
	/// Exact number of code points in 3584–3711 that a format-4 subtable must map, with nothing
	/// outside the accepted ranges, for ReadCmapFormat4 to set m_isLoaded.
	/// </summary>
	private const int ThaiCharCount = 87;

	private const string NameTableTag = "";
	private const string HeadTableTag = "";
	private const string HheaTableTag = "";
	private const string Os2TableTag = "";
	private const string PostTableTag = "";
	private const string HmtxTableTag = "";
	private const string CmapTableTag = "";
	private const string MaxpTableTag = "";
	private const string LocaTableTag = "";
	private const string GlyfTableTag = "";

	internal static readonly Encoding TextEncoding;

	private static readonly string[] c_tableTags;
	/// <summary>
	/// Indexed by table count, each entry is floor(log2 n) for n from 1 to 20 (0 for n = 0), used
	/// to derive entrySelector, searchRange and rangeShift in the output header.
	/// </summary>
	private static readonly short[] c_entrySelectors;

	private BigEndianReader m_reader;
	/// <summary>
	/// Directory entries by tag, with offsets already adjusted by any shift found in
	/// ReadTableDirectory; FindTable returns a default entry for a missing tag.
	/// </summary>
	private Dictionary<string, TableDirectoryEntry> m_tables;
	private FontMetrics m_metrics;
	private EncodingMap m_codeMap;
	/// <summary>
	/// Advance widths scaled to a 1000-unit em, indexed by glyph index, covering only the first
	/// NumberOfHMetrics glyphs.
	/// </summary>
	private int[] m_widths;
	/// <summary>
	/// Filled from format-0 and format-6 subtables and from non-Unicode format-4 subtables, keyed
	/// by character code; format 6 keys by position in its array instead. FindGlyph reads it only
	/// for symbol fonts.
	/// </summary>
	private Dictionary<int, GlyphInfo> m_glyphsByCode;
	/// <summary>
	/// Filled from format-4 subtables whose encoding is Unicode (platform 3, encoding 1), keyed by
	/// code point; FindGlyph reads it only for non-symbol fonts.
	/// </summary>
	private Dictionary<int, GlyphInfo> m_glyphsBySymbol;
	/// <summary>
	/// Character to glyph index, consulted by FindGlyph for non-symbol fonts when m_glyphsBySymbol
	/// has no entry for the character.
	/// </summary>
	private Dictionary<char, int> m_charMappings;
	/// <summary>
	/// Keyed by glyph index and fed by RegisterGlyph from symbol and Macintosh subtables;
	/// m_glyphsByWinCode is its counterpart for Unicode subtables.
	/// </summary>
	private Dictionary<int, GlyphInfo> m_glyphsByMacCode;
	private Dictionary<int, GlyphInfo> m_glyphsByWinCode;
	/// <summary>
	/// True when head's IndexFormat is 0; loca then stores 16-bit offsets halved, both when read
	/// and when rebuilt.
	/// </summary>
	private bool m_isShortLoca;
	/// <summary>
	/// Stream position just after the directory, used only as the target start by
	/// NormalizeTableOffsets.
	/// </summary>
	private long m_tableDataStart;
	/// <summary>
	/// Highest code seen in format-0 and format-6 subtables; FindGlyph reduces symbol-font codes
	/// modulo this value plus one.
	/// </summary>
	private int m_maxCharCode;
	private int m_numGlyphs;
	/// <summary>
	/// Set only by ReadCmapFormat4. It gates reading post glyph names and the name-based
	/// substitutions in DecodeName and BuildGlyphRemap. LoadFont reads cmap before post, so the
	/// flag is settled before the names are read.
	/// </summary>
	private bool m_isLoaded;
	/// <summary>
	/// Visitors created in ApplyMetrics; FindGlyph runs each of them over symbol-font characters
	/// above 255.
	/// </summary>
	private List<TableRecord> m_tableRecords;
	/// <summary>
	/// Optional source font. When it is present, GetFontData supplies its table bytes so that
	/// FindTableShift can locate the real table offsets.
	/// </summary>
	private Font m_font;

	#endregion

	#region Properties

	public int NumGlyphs
	{
		get { return m_numGlyphs; }
	}

	public bool IsLoaded
	{
		get { return m_isLoaded; }
	}

	private List<TableRecord> TableRecords
	{
		get { return m_tableRecords ?? (m_tableRecords = new List<TableRecord>()); }
	}

	public BinaryReader Reader
	{
		// Returns the BinaryReader wrapped by m_reader.
		get { return m_reader.GetReader(); }
	}

	public BigEndianReader StreamReader
	{
		get { return m_reader; }
	}

	public FontMetrics Metrics
	{
		get { return m_metrics; }
	}

	public EncodingMap CodeMap
	{
		get { return m_codeMap; }
	}

	private Dictionary<string, TableDirectoryEntry> Tables
	{
		get { return m_tables ?? (m_tables = new Dictionary<string, TableDirectoryEntry>()); }
	}

	internal Dictionary<int, GlyphInfo> GlyphsByCode
	{
		get { return m_glyphsByCode ?? (m_glyphsByCode = new Dictionary<int, GlyphInfo>()); }
	}

	internal Dictionary<int, GlyphInfo> GlyphsBySymbol
	{
		get { return m_glyphsBySymbol ?? (m_glyphsBySymbol = new Dictionary<int, GlyphInfo>()); }
	}

	internal Dictionary<int, GlyphInfo> GlyphsByMacCode
	{
		get { return m_glyphsByMacCode ?? (m_glyphsByMacCode = new Dictionary<int, GlyphInfo>()); }
	}

	internal Dictionary<int, GlyphInfo> GlyphsByWinCode
	{
		get { return m_glyphsByWinCode ?? (m_glyphsByWinCode = new Dictionary<int, GlyphInfo>()); }
	}

	internal Font SourceFont
	{
		get { return m_font; }
	}

	#endregion

	static TrueTypeFontReader()
	{
		TextEncoding = Encoding.GetEncoding("");
		c_tableTags = new string[] { "", "", "", "", "", "", "", "", "" };
		c_entrySelectors = new short[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
	}

	/// <summary>
	/// Reads the directory, names and head right away, so an unsupported version throws here.
	/// Initialize is still required before glyph lookups or BuildFontProgram.
	/// </summary>
	public TrueTypeFontReader(BinaryReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		m_reader = new BigEndianReader(reader);

		LoadHeader();
	}

	public TrueTypeFontReader(BinaryReader reader, Font font)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		m_reader = new BigEndianReader(reader);
		// Assigned before LoadHeader because ReadTableDirectory reads SourceFont to compute offset
		// shifts.
		m_font = font;

		LoadHeader();
	}

	/// <summary>
	/// Table offsets and glyph maps are kept, so the new reader has to expose the same font bytes
	/// at the same positions.
	/// </summary>
	public void ResetReader(BinaryReader reader)
	{
		m_reader.SetReader(reader);
	}

	/// <summary>
	/// Closes the stream and drops the directory, glyph maps, visitors and widths; m_metrics,
	/// m_codeMap and m_charMappings stay. Any later call that reads the font fails because m_reader
	/// is null.
	/// </summary>
	public void ReleaseResources()
	{
		if (m_reader != null)
		{
			m_reader.Close();
			m_reader = null;
		}

		if (m_tables != null)
		{
			m_tables.Clear();
			m_tables = null;
		}

		if (m_glyphsByCode != null)
		{
			m_glyphsByCode.Clear();
			m_glyphsByCode = null;
		}

		if (m_glyphsBySymbol != null)
		{
			m_glyphsBySymbol.Clear();
			m_glyphsBySymbol = null;
		}

		if (m_glyphsByMacCode != null)
		{
			m_glyphsByMacCode.Clear();
			m_glyphsByMacCode = null;
		}

		if (m_glyphsByWinCode != null)
		{
			m_glyphsByWinCode.Clear();
			m_glyphsByWinCode = null;
		}

		if (m_tableRecords != null)
		{
			m_tableRecords.Clear();
			m_tableRecords = null;
		}

		m_widths = null;
	}

	internal bool HasTable(string tag)
	{
		if (m_tables != null)
			return m_tables.ContainsKey(tag);

		return false;
	}

	internal void AddCharMapping(char ch, int code)
	{
		if (m_charMappings == null)
			m_charMappings = new Dictionary<char, int>();

		m_charMappings[ch] = code;
	}

	/// <summary>
	/// Each ';'-separated entry in codes pairs with the character at the same position, and only
	/// its first ','-separated number counts. For example, chars "ab" with codes "12,x;34" maps 'a'
	/// to 12 and 'b' to 34. If the entry count differs from the character count, nothing is added.
	/// </summary>
	internal void LoadCharMappings(string chars, string codes)
	{
		var values = codes.Split(';');
		if (values.Length != chars.Length)
			return;

		for (var index = 0; index < chars.Length; index++)
		{
			int code = 0;
			// A failed parse leaves code at 0, so that character maps to glyph index 0.
			int.TryParse(values[index].Split(',')[0], out code);

			AddCharMapping(chars[index], code);
		}
	}

	/// <summary>
	/// Non-symbol fonts look the character up in the Unicode table, then in the custom mappings.
	/// Symbol fonts look it up in m_glyphsByCode after an optional visitor remap and a modulo. A
	/// missing result falls back to the space glyph.
	/// </summary>
	public GlyphInfo FindGlyph(char ch)
	{
		GlyphInfo? glyph = null;
		int code = ch;

		if (!m_metrics.IsSymbol && m_glyphsBySymbol != null)
		{
			if (m_glyphsBySymbol.ContainsKey(code))
				glyph = m_glyphsBySymbol[code];
			else if (m_charMappings != null && m_charMappings.ContainsKey(ch))
				glyph = FindGlyphByIndex(m_charMappings[ch]);
		}
		else if (m_metrics.IsSymbol && m_glyphsByCode != null)
		{
			// The visitors may append replacement codes to the list. When the list grows, the last
			// appended code replaces the character's own code.
			if (ch > 255 && TableRecords.Count > 0)
			{
				var codes = new ArrayList();
				codes.Add((int)ch);

				foreach (ITableVisitor visitor in TableRecords)
					visitor.Visit(codes);

				if (codes.Count > 1)
					code = (int)codes[codes.Count - 1];
			}

			// For example, with m_maxCharCode 255, code 300 becomes 44.
			code %= m_maxCharCode + 1;

			if (m_glyphsByCode.ContainsKey(code))
				glyph = m_glyphsByCode[code];
			else if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
				glyph = default(GlyphInfo);
		}

		// Giving a missing space an empty glyph ends the lookup here, so GetSpaceGlyph calling
		// FindGlyph(' ') cannot recurse again.
		if (ch == ' ' && glyph == null)
			glyph = default(GlyphInfo);

		return glyph ?? GetSpaceGlyph();
	}

	/// <summary>
	/// Here the argument is a glyph index, not a character code. The lookup uses the Mac-side map
	/// for symbol fonts and the Unicode-side map otherwise, and falls back to the space glyph.
	/// </summary>
	public GlyphInfo FindGlyphByIndex(int index)
	{
		var glyphs = m_metrics.IsSymbol ? m_glyphsByMacCode : m_glyphsByWinCode;

		if (glyphs != null && glyphs.ContainsKey(index))
			return glyphs[index];

		return GetSpaceGlyph();
	}

	/// <summary>
	/// Gives the character code registered for a glyph index, and only for non-symbol fonts; in
	/// every other case it returns the space glyph's code.
	/// </summary>
	internal int GetCharCodeOf(int index)
	{
		if (!m_metrics.IsSymbol && m_glyphsByWinCode != null && m_glyphsByWinCode.ContainsKey(index))
			return m_glyphsByWinCode[index].CharCode;

		return GetSpaceGlyph().CharCode;
	}

	/// <summary>
	/// Runs LoadFont. Glyph lookups, metrics and BuildFontProgram all depend on state it fills.
	/// </summary>
	public void Initialize()
	{
		LoadFont();
	}

	/// <summary>
	/// The order matters. The remap gives the glyph indices to keep, composite components are added
	/// from the original loca, and the kept glyphs are copied into a compact glyf. The new offsets
	/// become loca, and everything is packed into a font file.
	/// </summary>
	public byte[] BuildFontProgram(Dictionary<char, char> codes)
	{
		Dictionary<int, int> glyphs = BuildGlyphRemap(codes);
		ValueBuffer loca = ReadLocaTable(m_isShortLoca);
		AddCompositeGlyphs(glyphs, loca);
		int[] newLoca = null;
		byte[] glyphData = null;
		byte[] locaData = null;
		var glyphsSize = ReadGlyphs(glyphs, loca, out newLoca, out glyphData);
		var locaSize = BuildLocaTable(newLoca, m_isShortLoca, out locaData);
		var bytes = BuildFontFile(locaData, glyphData, glyphsSize, (uint)locaSize);
		return bytes;
	}

	/// <summary>
	/// Replaces each character with its glyph index, read from the found GlyphInfo's Index and cast
	/// to char. Characters whose glyph is empty are dropped, so the result can be shorter than the
	/// input.
	/// </summary>
	public string DecodeName(string chars)
	{
		if (chars == null)
			throw new ArgumentNullException("chars");

		var sr = new char[chars.Length];
		var srIndex = 0;
		var previous = '\0';
		for (int count = 0, charsLen = chars.Length; count < charsLen; count++)
		{
			var c = chars[count];
			var cmap = FindGlyph(c);
			var unicode = cmap.Index;

			// Previous only advances in this branch, so mark detection applies only when
			// m_isLoaded is set. A mark swaps its glyph index for the code of the post entry found
			// under that glyph's name.
			if (m_isLoaded)
			{
				var isMark = IsThaiCombiningMark(c, previous);
				previous = c;

				if (isMark)
				{
					var name = m_codeMap.GetGlyphName(unicode);
					var entry = m_codeMap.FindEntry(name);
					if (entry.HasName())
						unicode = entry.Code;
				}
			}

			if (!cmap.IsEmpty)
				sr[srIndex++] = (char)unicode;
		}

		return new string(sr, 0, srIndex);
	}

	/// <summary>
	/// Returns the found glyph's scaled Width, or 0 when neither it nor the space glyph exists.
	/// </summary>
	public int GetGlyphIndex(char n)
	{
		var cmap = FindGlyph(n);
		if (cmap.IsEmpty)
			cmap = GetSpaceGlyph();

		return cmap.IsEmpty ? 0 : cmap.Width;
	}

	/// <summary>
	/// True only when the found glyph's CharCode equals n, so a space-glyph fallback counts as
	/// present only for ' ' itself.
	/// </summary>
	internal bool HasGlyph(char n)
	{
		var cmap = FindGlyph(n);
		if (cmap.IsEmpty)
			cmap = GetSpaceGlyph();

		if (cmap.CharCode != n)
			return false;

		return !cmap.IsEmpty;
	}

	/// <summary>
	/// Builds a map from glyph index to the requesting character; a later character overwrites an
	/// earlier one that resolved to the same glyph. When m_isLoaded is set, the code of the post
	/// entry found by the glyph's name is also mapped to the character.
	/// </summary>
	internal Dictionary<int, int> BuildGlyphRemap(Dictionary<char, char> codes)
	{
		if (codes == null)
			throw new ArgumentNullException("codes");

		var res = new Dictionary<int, int>();

		foreach (var item in codes)
		{
			char key = item.Key;
			var location = FindGlyph(key);
			int num = location.Index;

			if (m_isLoaded)
			{
				var name = m_codeMap.GetGlyphName(num);
				var entry = m_codeMap.FindEntry(name);
				if (entry.HasName())
					res[entry.Code] = key;
			}

			if (!location.IsEmpty)
				res[num] = key;
		}
		return res;
	}

	/// <summary>
	/// True when ch lies in 3655–3662 and the previous character is 3633 or lies in 3636–3639.
	/// </summary>
	internal bool IsThaiCombiningMark(char ch, char previous)
	{
		if (ch < 3655 || ch > 3662)
			return false;

		return previous == 3633 || (previous >= 3636 && previous <= 3639);
	}

	/// <summary>
	/// Names are applied here so that family and PostScript names exist before Initialize. LoadFont
	/// later resets m_metrics and applies them again.
	/// </summary>
	private void LoadHeader()
	{
		ReadTableDirectory();
		GlyphTableHeader names = ReadNameTable();
		FileTime head = ReadHeadTable();
		ApplyNames(names);
		m_metrics.MacStyle = head.Second;
	}

	private void ReadTableDirectory()
	{
		m_reader.Seek(0L);
		CheckVersion();
		int numTables = m_reader.ReadInt16();
		int offsetShift = 0;
		bool shiftKnown = false;
		// Skips the three 16-bit fields that follow numTables in the directory header.
		m_reader.Skip(6L);

		for (int i = 0; i < numTables; i++)
		{
			var entry = default(TableDirectoryEntry);
			string tag = m_reader.ReadString(4);
			entry.Checksum = m_reader.ReadInt32();
			entry.Offset = m_reader.ReadInt32();
			entry.Length = m_reader.ReadInt32();

			// Without the font cache, the shift is recomputed for every entry, so each table gets
			// its own correction.
			if (!PdfDocument.EnableFontCache)
			{
				offsetShift = FindTableShift(entry, tag, m_reader);
			}
			else if (!shiftKnown)
			{
				Font font = SourceFont;
				if (font != null)
				{
					var cache = PdfNewDocument.Cache.GetFontOffsets();
					if (cache.ContainsKey(font))
					{
						offsetShift = cache[font];
					}
					else
					{
						offsetShift = FindTableShift(entry, tag, m_reader);
						cache.Add(font, offsetShift);
					}
				}
			}
			shiftKnown = true;

			if (offsetShift != 0)
				entry.Offset = entry.Offset + offsetShift;

			Tables[tag] = entry;
		}

		if (!shiftKnown)
		{
			m_tableDataStart = m_reader.GetStream().Position;
			NormalizeTableOffsets();
		}
	}

	/// <summary>
	/// Finds the smallest table offset, stopping early once one is at or below the data start, and
	/// moves every entry back by the difference. For example, a data start of 76 and a minimum
	/// offset of 176 subtract 100 from each offset.
	/// </summary>
	private void NormalizeTableOffsets()
	{
		int minOffset = int.MaxValue;
		foreach (var item in Tables)
		{
			int offset = item.Value.Offset;
			if (minOffset > offset)
			{
				minOffset = offset;
				if (minOffset <= m_tableDataStart)
					break;
			}
		}

		int shift = minOffset - (int)m_tableDataStart;
		if (shift == 0)
			return;

		var shifted = new Dictionary<string, TableDirectoryEntry>();
		foreach (var item in Tables)
		{
			var entry = Tables[item.Key];
			entry.Offset = entry.Offset - shift;
			shifted[item.Key] = entry;
		}
		m_tables = shifted;
	}

	/// <summary>
	/// Widths are read before cmap because MapGlyphIndex reads m_widths while the subtables are
	/// parsed. Post is read after cmap because ReadPostTable checks m_isLoaded.
	/// </summary>
	private void LoadFont()
	{
		m_metrics = default(FontMetrics);
		m_numGlyphs = ReadNumGlyphs();
		GlyphTableHeader names = ReadNameTable();
		FileTime head = ReadHeadTable();
		m_isShortLoca = head.IndexFormat == 0;
		MaxProfileTable hhea = ReadHheaTable();
		HorizontalMetricsTable os2 = ReadOs2Table();
		m_widths = ReadWidths((int)hhea.NumberOfHMetrics, (int)head.Day);
		TableRecord2[] cmap = ReadCmapTable();
		m_codeMap = ReadPostTable();
		ApplyMetrics(names, head, hhea, os2, m_codeMap, cmap);
	}

	/// <summary>
	/// Skips the 4-byte version and returns the 16-bit glyph count that follows it.
	/// </summary>
	internal int ReadNumGlyphs()
	{
		var table = FindTable(MaxpTableTag);
		m_reader.Seek((long)(table.Offset + 4));
		return m_reader.ReadUInt16();
	}

	/// <summary>
	/// Merges the parsed tables into m_metrics, with font units scaled to 1000 per em using
	/// head.Day as the divisor. Any subtable with platform 3 and encoding 0 marks the font as
	/// symbol. It also registers the visitors used by FindGlyph and builds the 256-entry width
	/// table.
	/// </summary>
	private void ApplyMetrics(GlyphTableHeader names, FileTime head, MaxProfileTable hhea, HorizontalMetricsTable os2, EncodingMap post, TableRecord2[] c)
	{
		if (c == null)
			throw new ArgumentNullException("c");

		ApplyNames(names);

		var f = false;
		for (var e = 0; e < c.Length; e++)
		{
			var item = c[e];
			var s = GetCmapEncoding((int)item.Major, (int)item.Minor);
			if (s == TtfCmapEncoding.Symbol)
			{
				f = true;
				break;
			}
		}

		m_metrics.IsSymbol = f;
		m_metrics.MacStyle = head.Second;
		m_metrics.IsFixedPitch = post.IsFixedPitch != 0u;
		m_metrics.ItalicAngle = post.ItalicAngle;
		// With Day 2048 the scale is about 0.488, so an hhea Ascender of 1854 gives an Ascent of
		// about 905.3.
		float scale = 1000f / head.Day;

		m_metrics.TypoAscent = os2.TypoAscender * scale;

		if (hhea.Ascender == 0)
			m_metrics.Ascent = os2.WinAscent * scale;
		else
			m_metrics.Ascent = hhea.Ascender * scale;

		// A zero OS/2 cap height, which is always the case for OS/2 versions below 2, falls back
		// to 0.7 × Day × scale, which is 700.
		m_metrics.CapHeight = os2.CapHeight != 0 ? os2.CapHeight : 0.7f * head.Day * scale;
		m_metrics.TypoDescent = os2.TypoDescender * scale;

		if (hhea.Descender == 0)
			m_metrics.Descent = -os2.WinDescent * scale;
		else
			m_metrics.Descent = hhea.Descender * scale;

		// CmapRecord is always added; FallbackCodec is added only for symbol fonts.
		TableRecords.Add(new CmapRecord());
		if (f)
			TableRecords.Add(new FallbackCodec());

		m_metrics.LineGap = (os2.TypoAscender - os2.TypoDescender + os2.TypoLineGap) * scale;
		m_metrics.Leading = (int)Math.Ceiling((double)(hhea.LineGap * scale));
		// The left and third box values come from head.Year and head.Minute, scaled and truncated.
		// The top is the ceiling of Ascent plus Leading, and the bottom is the truncated Descent.
		var num1 = (int)(head.Year * scale);
		var num2 = (int)Math.Ceiling((double)(m_metrics.Ascent + m_metrics.Leading));
		var num3 = (int)(head.Minute * scale);
		var num4 = (int)m_metrics.Descent;

		m_metrics.FontBox = new RectangleConverter(num1, num2, num3, num4);
		m_metrics.StemV = 80f;
		// BuildWidths calls FindGlyph, so IsSymbol and the glyph maps must already be set.
		m_metrics.WidthTable = BuildWidths();
		m_metrics.HasCustomTable = Tables.ContainsKey("Windows");

		// Both sizes must be nonzero; otherwise the factors keep their default values.
		if (os2.SubscriptYSize != 0 && os2.SuperscriptYSize != 0)
		{
			m_metrics.SubscriptSizeFactor = (float)head.Day / (float)os2.SubscriptYSize;
			m_metrics.SuperscriptSizeFactor = (float)head.Day / (float)os2.SuperscriptYSize;
		}

		m_metrics.Selection = os2.Selection;
		m_metrics.EmbeddingFlags = os2.Type;
	}

	/// <summary>
	/// Reads the name header and then each 12-byte record. The position is restored before each
	/// record because reading the string moves the stream.
	/// </summary>
	private GlyphTableHeader ReadNameTable()
	{
		var a = FindTable(NameTableTag);
		m_reader.Seek((long)a.Offset);
		var names = default(GlyphTableHeader);
		names.Format = m_reader.ReadUInt16();
		names.Count = m_reader.ReadUInt16();
		names.StringOffset = m_reader.ReadUInt16();
		names.Records = new FontNameInfo[(int)names.Count];

		long position = m_reader.GetStream().Position;
		int num = 12;
		int count = names.Count;
		for (int num2 = 0; num2 < count; num2++)
		{
			m_reader.Seek(position);
			var item = default(FontNameInfo);
			item.PlatformId = m_reader.ReadUInt16();
			item.EncodingId = m_reader.ReadUInt16();
			item.LanguageId = m_reader.ReadUInt16();
			item.NameId = m_reader.ReadUInt16();
			item.Length = m_reader.ReadUInt16();
			item.Offset = m_reader.ReadUInt16();
			// String data lives at table start plus the header's string offset plus the record's
			// own offset.
			long position2 = a.Offset + names.StringOffset + item.Offset;
			m_reader.Seek(position2);
			bool isUnicode = item.PlatformId == 0 || item.PlatformId == 3;
			item.Name = m_reader.ReadText((int)item.Length, isUnicode);
			names.Records[num2] = item;
			position += num;
		}
		return names;
	}

	/// <summary>
	/// Reads the head fields in file order. IndexFormat chooses the loca format, and Day is later
	/// used as units per em.
	/// </summary>
	private FileTime ReadHeadTable()
	{
		var table = FindTable(HeadTableTag);
		m_reader.Seek((long)table.Offset);
		return new FileTime {
			Offset = m_reader.ReadFixed(),
			Revision = m_reader.ReadFixed(),
			Size = m_reader.ReadUInt32(),
			Attributes = m_reader.ReadUInt32(),
			Millisecond = m_reader.ReadUInt16(),
			Day = m_reader.ReadUInt16(),
			Modified = m_reader.ReadInt64(),
			Created = m_reader.ReadInt64(),
			Year = m_reader.ReadInt16(),
			Month = m_reader.ReadInt16(),
			Minute = m_reader.ReadInt16(),
			Hour = m_reader.ReadInt16(),
			Second = m_reader.ReadUInt16(),
			Ticks = m_reader.ReadUInt16(),
			Kind = m_reader.ReadInt16(),
			IndexFormat = m_reader.ReadInt16(),
			DataFormat = m_reader.ReadInt16() };
	}

	private MaxProfileTable ReadHheaTable()
	{
		var table = FindTable(HheaTableTag);
		m_reader.Seek((long)table.Offset);
		var start = default(MaxProfileTable);
		start.Version = m_reader.ReadFixed();
		start.Ascender = m_reader.ReadInt16();
		start.Descender = m_reader.ReadInt16();
		start.LineGap = m_reader.ReadInt16();
		start.AdvanceWidthMax = m_reader.ReadUInt16();
		start.MinLeftSideBearing = m_reader.ReadInt16();
		start.MinRightSideBearing = m_reader.ReadInt16();
		start.XMaxExtent = m_reader.ReadInt16();
		start.CaretSlopeRise = m_reader.ReadInt16();
		start.CaretSlopeRun = m_reader.ReadInt16();
		start.CaretOffset = m_reader.ReadInt16();
		// Skips 8 bytes between CaretOffset and MetricDataFormat.
		m_reader.Skip(8L);
		start.MetricDataFormat = m_reader.ReadInt16();
		start.NumberOfHMetrics = m_reader.ReadUInt16();
		return start;
	}

	private HorizontalMetricsTable ReadOs2Table()
	{
		var point = FindTable(Os2TableTag);
		m_reader.Seek((long)point.Offset);
		var os2 = default(HorizontalMetricsTable);
		os2.Version = m_reader.ReadUInt16();
		os2.AverageWidth = m_reader.ReadInt16();
		os2.WeightClass = m_reader.ReadUInt16();
		os2.WidthClass = m_reader.ReadUInt16();
		os2.Type = m_reader.ReadInt16();
		os2.SubscriptXSize = m_reader.ReadInt16();
		os2.SubscriptYSize = m_reader.ReadInt16();
		os2.SubscriptXOffset = m_reader.ReadInt16();
		os2.SubscriptYOffset = m_reader.ReadInt16();
		os2.SuperscriptXSize = m_reader.ReadInt16();
		os2.SuperscriptYSize = m_reader.ReadInt16();
		os2.SuperscriptXOffset = m_reader.ReadInt16();
		os2.SuperscriptYOffset = m_reader.ReadInt16();
		os2.StrikeoutSize = m_reader.ReadInt16();
		os2.StrikeoutPosition = m_reader.ReadInt16();
		os2.FamilyClass = m_reader.ReadInt16();
		os2.Panose = m_reader.ReadBytes(10);
		os2.UnicodeRange1 = m_reader.ReadUInt32();
		os2.UnicodeRange2 = m_reader.ReadUInt32();
		os2.UnicodeRange3 = m_reader.ReadUInt32();
		os2.UnicodeRange4 = m_reader.ReadUInt32();
		os2.VendorId = m_reader.ReadBytes(4);
		os2.Selection = m_reader.ReadUInt16();
		os2.FirstCharIndex = m_reader.ReadUInt16();
		os2.LastCharIndex = m_reader.ReadUInt16();
		os2.TypoAscender = m_reader.ReadInt16();
		os2.TypoDescender = m_reader.ReadInt16();
		os2.TypoLineGap = m_reader.ReadInt16();
		os2.WinAscent = m_reader.ReadUInt16();
		os2.WinDescent = m_reader.ReadUInt16();
		os2.CodePageRange1 = m_reader.ReadUInt32();
		os2.CodePageRange2 = m_reader.ReadUInt32();

		// The fields after the code-page ranges are read only for versions above 1; otherwise they
		// stay zero.
		if (os2.Version > 1)
		{
			os2.XHeight = m_reader.ReadInt16();
			os2.CapHeight = m_reader.ReadInt16();
			os2.DefaultChar = m_reader.ReadUInt16();
			os2.BreakChar = m_reader.ReadUInt16();
			os2.MaxContext = m_reader.ReadUInt16();
		}
		return os2;
	}

	private EncodingMap ReadPostTable()
	{
		// Must run before the Seek below, because ReadNumGlyphs moves the stream to another table.
		var a = ReadNumGlyphs();
		var table = FindTable(PostTableTag);
		m_reader.Seek((long)table.Offset);
		var cmap = default(EncodingMap);

		cmap.FormatType = m_reader.ReadFixed();
		cmap.ItalicAngle = m_reader.ReadFixed();
		cmap.UnderlinePosition = m_reader.ReadInt16();
		cmap.UnderlineThickness = m_reader.ReadInt16();
		cmap.IsFixedPitch = m_reader.ReadUInt32();
		cmap.MinMemType42 = m_reader.ReadUInt32();
		cmap.MaxMemType42 = m_reader.ReadUInt32();
		cmap.MinMemType1 = m_reader.ReadUInt32();
		cmap.MaxMemType1 = m_reader.ReadUInt32();

		if (m_isLoaded)
		{
			ReadGlyphNames(ref cmap, a);
			cmap.SetNamesLoaded(true);
		}
		return cmap;
	}

	/// <summary>
	/// Only formats 2 and 4 fill names. Format 2 reads them right after the fixed post header,
	/// where ReadPostTable left the stream.
	/// </summary>
	private void ReadGlyphNames(ref EncodingMap a, int b)
	{
		if (a.FormatType == 1.0)
			return;

		if (a.FormatType == 2.0)
		{
			ushort length = m_reader.ReadUInt16();
			ushort[] nameIndices = new ushort[(int)length];
			ushort maxIndex = 0;

			for (int i = 0; i < length; i++)
			{
				ushort index = m_reader.ReadUInt16();
				// Indices of 32768 or more are treated as 0.
				if (index >= 32768)
					index = 0;

				nameIndices[i] = index;
				if (index > maxIndex)
					maxIndex = index;
			}

			// Custom Pascal strings follow the index array, one per index above 257. For example,
			// a maximum index of 260 reads three strings, and index 258 maps to set[0].
			int count = maxIndex > 257 ? maxIndex - 257 : 0;
			string[] set = new string[count];
			for (int h = 0; h < count; h++)
			{
				byte size = m_reader.ReadByte();
				set[h] = m_reader.ReadString((int)size);
			}

			for (int l = 0; l < length; l++)
			{
				int m = nameIndices[l];
				if (m > 257 + count)
					continue;

				if (m > 257)
					a.GlyphNames()[l] = set[m - 257 - 1];
				else
					a.GlyphNames()[l] = NameTable3.StandardNames[m];

				// Records each name's glyph position so FindEntry-style lookups can go from name
				// back to glyph.
				a.NameIndices()[a.GlyphNames()[l]] = l;
			}
			return;
		}

		if (a.FormatType == 2.5)
			return;

		if (a.FormatType == 3f)
			return;

		// Reads one 16-bit value per glyph, b being the glyph count from maxp.
		if (a.FormatType == 4f)
		{
			for (int n = 0; n < b; n++)
			{
				a.GlyphNames()[n] = string.Format("", m_reader.ReadUInt16());
				a.NameIndices()[a.GlyphNames()[n]] = n;
			}
		}
	}

	/// <summary>
	/// Integer division truncates. For example, an advance of 1229 with 2048 units per em gives
	/// 1229000 / 2048 = 600.
	/// </summary>
	private int[] ReadWidths(int count, int unitsPerEm)
	{
		var table = FindTable(HmtxTableTag);
		m_reader.Seek((long)table.Offset);
		int[] widths = new int[count];
		for (int i = 0; i < count; i++)
		{
			var record = default(HmtxRecord);
			record.AdvanceWidth = m_reader.ReadUInt16();
			record.LeftSideBearing = m_reader.ReadInt16();
			widths[i] = record.AdvanceWidth * 1000 / unitsPerEm;
		}
		return widths;
	}

	private TableRecord2[] ReadCmapTable()
	{
		var a = FindTable(CmapTableTag);
		m_reader.Seek((long)a.Offset);
		var cmapTable = default(UShortPair);
		cmapTable.First = m_reader.ReadUInt16();
		cmapTable.Second = m_reader.ReadUInt16();
		// Records are 8 bytes each. The position is saved because ReadCmapSubtable seeks into the
		// subtable. The record's offset field is kept in Length and is relative to the cmap start.
		var position = m_reader.GetStream().Position;
		var subtables = new TableRecord2[(int)cmapTable.Second];
		for (var i = 0; i < cmapTable.Second; i++)
		{
			m_reader.Seek(position);
			var subTable = default(TableRecord2);
			subTable.Major = m_reader.ReadUInt16();
			subTable.Minor = m_reader.ReadUInt16();
			subTable.Length = m_reader.ReadUInt32();

			position = m_reader.GetStream().Position;

			ReadCmapSubtable(subTable);

			subtables[i] = subTable;
		}
		return subtables;
	}

	private void ReadCmapSubtable(TableRecord2 subTable)
	{
		var c = FindTable(CmapTableTag);
		m_reader.Seek(c.Offset + subTable.Length);
		var format = (TtfCmapFormat)m_reader.ReadUInt16();
		var encoding = GetCmapEncoding((int)subTable.Major, (int)subTable.Minor);

		// Subtables with an unrecognized platform and encoding are skipped before the format is
		// read, so RegisterGlyph never sees Unknown.
		if (encoding == TtfCmapEncoding.Unknown)
			return;

		switch (format)
		{
			case TtfCmapFormat.Apple:
				ReadCmapFormat0(subTable, encoding);
				break;
			case TtfCmapFormat.Microsoft:
				ReadCmapFormat4(subTable, encoding);
				break;
			case TtfCmapFormat.Trimmed:
				ReadCmapFormat6(subTable, encoding);
				break;
		}
	}

	/// <summary>
	/// Reads 256 one-byte glyph indices for codes 0–255, which raises m_maxCharCode to at least
	/// 255.
	/// </summary>
	private void ReadCmapFormat0(TableRecord2 subTable, TtfCmapEncoding enc)
	{
		var location = FindTable(CmapTableTag);
		m_reader.Seek(location.Offset + subTable.Length);

		var cmapTable = default(CmapFormat4Header);
		cmapTable.Format = m_reader.ReadUInt16();
		cmapTable.Length = m_reader.ReadUInt16();
		cmapTable.Language = m_reader.ReadUInt16();

		for (int i = 0, count = 256; i < count; i++)
		{
			var charMap = default(GlyphInfo);
			charMap.Index = m_reader.ReadByte();
			charMap.Width = MapGlyphIndex(charMap.Index);
			charMap.CharCode = i;
			GlyphsByCode[i] = charMap;
			RegisterGlyph(charMap, enc);
			m_maxCharCode = Math.Max(i, m_maxCharCode);
		}
	}

	private void ReadCmapFormat4(TableRecord2 subTable, TtfCmapEncoding enc)
	{
		var location = FindTable(CmapTableTag);
		m_reader.Seek(location.Offset + subTable.Length);

		// Unicode subtables fill GlyphsBySymbol; symbol and Macintosh subtables fill GlyphsByCode.
		var dictionary = enc == TtfCmapEncoding.Unicode ? GlyphsBySymbol : GlyphsByCode;

		var cmapFormat = default(CmapFormat4Data);
		cmapFormat.Format = m_reader.ReadUInt16();
		cmapFormat.Length = m_reader.ReadUInt16();
		cmapFormat.Language = m_reader.ReadUInt16();
		cmapFormat.SegCountX2 = m_reader.ReadUInt16();
		cmapFormat.SearchRange = m_reader.ReadUInt16();
		cmapFormat.EntrySelector = m_reader.ReadUInt16();
		cmapFormat.RangeShift = m_reader.ReadUInt16();

		var d = cmapFormat.SegCountX2 / 2;

		cmapFormat.EndCounts = ReadUInt16Array(d);
		cmapFormat.ReservedPad = m_reader.ReadUInt16();
		cmapFormat.StartCounts = ReadUInt16Array(d);
		cmapFormat.IdDeltas = ReadUInt16Array(d);
		cmapFormat.IdRangeOffsets = ReadUInt16Array(d);

		// The glyph-id array is what remains after the 8 header and pad words and the four segment
		// arrays. For example, Length 64 with 4 segments gives 32 − 8 − 16 = 8 ids. A negative
		// count is clamped to 0.
		var num = cmapFormat.Length / 2 - 8 - d * 4;
		if (num < 0)
			num = 0;
		cmapFormat.GlyphIds = ReadUInt16Array(num);

		bool hasOtherChars = false;
		int thaiCount = 0;
		for (int xIndex = 0; xIndex < d; xIndex++)
		{
			int start = cmapFormat.StartCounts[xIndex];
			int end = cmapFormat.EndCounts[xIndex];
			for (int x = start; x <= end; x++)
			{
				// Code 65535 ends the segment.
				if (x == 65535)
					break;

				int codePoint;
				if (cmapFormat.IdRangeOffsets[xIndex] == 0)
				{
					// The mask wraps the sum to 16 bits, so a delta acting as −1 turns code 65
					// into glyph 64.
					codePoint = x + cmapFormat.IdDeltas[xIndex] & 65535;
				}
				else
				{
					// This is the index into GlyphIds relative to the start of the arrays. For
					// example, segment 1 of 4 with range offset 8 and x − start = 2 gives 1 + 4 −
					// 4 + 2 = 3. Out-of-range indices skip the code.
					int num2 = xIndex + cmapFormat.IdRangeOffsets[xIndex] / 2 - d + x - cmapFormat.StartCounts[xIndex];
					if (num2 < 0 || num2 >= cmapFormat.GlyphIds.Length)
						continue;

					codePoint = cmapFormat.GlyphIds[num2] + cmapFormat.IdDeltas[xIndex] & 65535;
				}

				var charMap = default(GlyphInfo);
				charMap.Index = codePoint;
				charMap.Width = MapGlyphIndex(charMap.Index);

				int charCode;
				// Symbol codes in the 0xF000–0xF0FF block are stored by their low byte, so 0xF041
				// becomes 65.
				if (enc == TtfCmapEncoding.Symbol && (x & 65280) == 61440)
					charCode = x & 255;
				else
					charCode = x;

				charMap.CharCode = charCode;
				dictionary[charCode] = charMap;
				RegisterGlyph(charMap, enc);

				if (charCode >= 3584 && charCode <= 3711)
					thaiCount++;

				if (!((charCode >= 0 && charCode <= 591)
					|| (charCode >= 688 && charCode <= 767)
					|| (charCode >= 3584 && charCode <= 3711)
					|| (charCode >= 8192 && charCode <= 8303)
					|| (charCode >= 8352 && charCode <= 8399)
					|| (charCode >= 8448 && charCode <= 8527)
					|| (charCode >= 8704 && charCode <= 8959)
					|| (charCode >= 9632 && charCode <= 9727)))
					hasOtherChars = true;
			}
		}

		// m_isLoaded is only ever set here, never cleared.
		if (thaiCount == ThaiCharCount && !hasOtherChars)
			m_isLoaded = true;
	}

	/// <summary>
	/// Reads five header words: Fourth is the first code and Fifth is the entry count, followed by
	/// that many glyph indices.
	/// </summary>
	private void ReadCmapFormat6(TableRecord2 subTable, TtfCmapEncoding enc)
	{
		var location = FindTable(CmapTableTag);
		m_reader.Seek(location.Offset + subTable.Length);
		var cmapFormat = default(ShortSpan);
		cmapFormat.First = m_reader.ReadUInt16();
		cmapFormat.Second = m_reader.ReadUInt16();
		cmapFormat.Third = m_reader.ReadUInt16();
		cmapFormat.Fourth = m_reader.ReadUInt16();
		cmapFormat.Fifth = m_reader.ReadUInt16();

		int cmapLenght = cmapFormat.Fifth;
		for (int codePoint = 0; codePoint < cmapLenght; codePoint++)
		{
			var charMap = default(GlyphInfo);
			charMap.Index = m_reader.ReadUInt16();
			charMap.Width = MapGlyphIndex(charMap.Index);
			charMap.CharCode = codePoint + cmapFormat.Fourth;
			// The dictionary key is the position in the array, while CharCode adds the first code.
			GlyphsByCode[codePoint] = charMap;
			RegisterGlyph(charMap, enc);
			m_maxCharCode = Math.Max(codePoint, m_maxCharCode);
		}
	}

	/// <summary>
	/// Short entries store offsets halved and are doubled here, so both formats yield byte offsets
	/// into glyf. The entry count comes from the table length.
	/// </summary>
	private ValueBuffer ReadLocaTable(bool shortFormat)
	{
		var cmapTable = FindTable(LocaTableTag);
		m_reader.Seek((long)cmapTable.Offset);
		int len;
		uint[] arr = null;
		var start = default(ValueBuffer);

		if (shortFormat)
		{
			len = cmapTable.Length / 2;
			arr = new uint[len];
			for (int i = 0; i < len; i++)
				arr[i] = m_reader.ReadUInt16() * 2u;
		}
		else
		{
			len = cmapTable.Length / 4;
			arr = new uint[len];
			for (int i = 0; i < len; i++)
				arr[i] = m_reader.ReadUInt32();
		}
		start.Data = arr;
		return start;
	}

	private ushort[] ReadUInt16Array(int c_count)
	{
		int i;
		ushort[] result;
		for (result = new ushort[c_count], i = 0; i < c_count; i++)
			result[i] = m_reader.ReadUInt16();
		return result;
	}

	/// <summary>
	/// Keys by glyph index. Symbol and Macintosh go to the Mac-side map and Unicode to the Win-side
	/// map.
	/// </summary>
	private void RegisterGlyph(GlyphInfo glyph, TtfCmapEncoding encoding)
	{
		Dictionary<int, GlyphInfo> glyphs = null;
		switch (encoding)
		{
			case TtfCmapEncoding.Symbol:
			case TtfCmapEncoding.Macintosh:
				glyphs = GlyphsByMacCode;
				break;
			case TtfCmapEncoding.Unicode:
				glyphs = GlyphsByWinCode;
				break;
		}
		glyphs[glyph.Index] = glyph;
	}

	/// <summary>
	/// Indices beyond the width array reuse the last width, as hmtx does for glyphs past
	/// NumberOfHMetrics. A negative index or an empty array gives 0.
	/// </summary>
	internal int MapGlyphIndex(int index)
	{
		if (m_widths.Length == 0 || index < 0)
			return 0;

		if (index >= m_widths.Length)
			index = m_widths.Length - 1;

		return m_widths[index];
	}

	/// <summary>
	/// Builds widths for byte codes 0–255. Symbol fonts look up each code directly. Otherwise each
	/// byte is decoded with TextEncoding ('?' if it decodes to nothing), and missing glyphs take
	/// the space width or 0.
	/// </summary>
	private int[] BuildWidths()
	{
		var c_count = 256;
		var cmapByIndex = new int[c_count];

		if (m_metrics.IsSymbol)
		{
			for (var c = 0; c < c_count; c++)
			{
				var cmapInfo = FindGlyph((char)c);
				cmapByIndex[c] = cmapInfo.IsEmpty ? 0 : cmapInfo.Width;
			}
			return cmapByIndex;
		}

		var bytes = new byte[1];
		var flag = '?';
		var space = ' ';
		for (var num = 0; num < c_count; num++)
		{
			bytes[0] = (byte)num;
			var str = TextEncoding.GetString(bytes, 0, bytes.Length);
			var section1 = str.Length > 0 ? str[0] : flag;
			var position = FindGlyph(section1);

			if (position.IsEmpty)
			{
				position = FindGlyph(space);
				cmapByIndex[num] = position.IsEmpty ? 0 : position.Width;
			}
			else
			{
				cmapByIndex[num] = position.Width;
			}
		}
		return cmapByIndex;
	}

	/// <summary>
	/// Accepts only the two known version tags in the first four bytes and throws PdfException for
	/// anything else.
	/// </summary>
	private void CheckVersion()
	{
		var tag = m_reader.ReadInt32();
		if (tag == TrueTypeVersion || tag == OpenTypeVersion)
			return;

		throw new PdfException("Ttf version not supported");
	}

	/// <summary>
	/// Platform 3 with encoding 0 is Symbol, platform 3 with encoding 1 is Unicode, platform 1 with
	/// encoding 0 is Macintosh, and anything else is Unknown.
	/// </summary>
	private TtfCmapEncoding GetCmapEncoding(int platformId, int encodingId)
	{
		var result = TtfCmapEncoding.Unknown;
		if (platformId == 3 && encodingId == 0)
			result = TtfCmapEncoding.Symbol;
		else if (platformId == 3 && encodingId == 1)
			result = TtfCmapEncoding.Unicode;
		else if (platformId == 1 && encodingId == 0)
			result = TtfCmapEncoding.Macintosh;
		return result;
	}

	/// <summary>
	/// A missing tag returns a default entry instead of throwing, so readers then seek to its zero
	/// offset. The writers skip entries that report IsEmpty.
	/// </summary>
	private TableDirectoryEntry FindTable(string tag)
	{
		if (tag == null)
			throw new ArgumentNullException("tag");

		var outSpiretable = default(TableDirectoryEntry);
		if (Tables.ContainsKey(tag))
			outSpiretable = Tables[tag];

		return outSpiretable;
	}

	private void AddCompositeGlyphs(Dictionary<int, int> glyphs, ValueBuffer loca)
	{
		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		// Glyph 0 is always kept.
		if (!glyphs.ContainsKey(0))
			glyphs.Add(0, 0);

		// The loop runs over a copy because AddComponentGlyphs inserts into glyphs, and changing a
		// Dictionary while enumerating it throws.
		var c = new Dictionary<int, int>(glyphs.Count);
		foreach (var item in glyphs)
			c.Add(item.Key, item.Value);

		foreach (var item in c)
			AddComponentGlyphs(glyphs, item.Key, loca);
	}

	/// <summary>
	/// Adds the component indices of one composite glyph, each with value 0. Indices outside loca
	/// and zero-length glyphs are ignored.
	/// </summary>
	private void AddComponentGlyphs(Dictionary<int, int> glyphs, int glyphIndex, ValueBuffer loca)
	{
		if (glyphs == null)
			throw new ArgumentNullException("offset2003");

		if (glyphIndex >= loca.Data.Length - 1)
			return;

		uint offset = loca.Data[glyphIndex];
		if (offset == loca.Data[glyphIndex + 1])
			return;

		var table = FindTable(GlyfTableTag);
		m_reader.Seek(table.Offset + offset);
		var header = default(ShortRect);
		header.Left = m_reader.ReadInt16();
		header.Top = m_reader.ReadInt16();
		header.Right = m_reader.ReadInt16();
		header.Bottom = m_reader.ReadInt16();
		header.Depth = m_reader.ReadInt16();

		// A non-negative contour count means a simple glyph with no components.
		if (header.Left >= 0)
			return;

		while (true)
		{
			ushort flags = m_reader.ReadUInt16();
			int component = m_reader.ReadUInt16();
			if (!glyphs.ContainsKey(component))
				glyphs.Add(component, 0);

			// Flag bit 32 signals that more components follow.
			if ((flags & 32) == 0)
				return;

			// Arguments take 4 bytes when bit 1 is set and 2 otherwise, plus 2, 4 or 8 bytes of
			// scale data for bits 8, 64 or 128.
			int skip = (flags & 1) != 0 ? 4 : 2;
			if ((flags & 8) != 0)
				skip += 2;
			else if ((flags & 64) != 0)
				skip += 4;
			else if ((flags & 128) != 0)
				skip += 8;

			m_reader.Skip((long)skip);
		}
	}

	/// <summary>
	/// Copies the kept glyphs in ascending index order into one buffer padded to 4 bytes and
	/// returns the unpadded total. Every original index gets a new loca entry, and dropped glyphs
	/// become zero-length.
	/// </summary>
	private uint ReadGlyphs(Dictionary<int, int> glyphs, ValueBuffer loca, out int[] newLoca, out byte[] glyphData)
	{
		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		newLoca = new int[loca.Data.Length];
		var c = new List<int>();
		foreach (var key in glyphs.Keys)
		{
			if (key >= 0 && key < loca.Data.Length - 1)
				c.Add(key);
		}
		var intervals = c.ToArray();
		Array.Sort(intervals);

		var c2 = 0u;
		for (var i = 0; i < intervals.Length; i++)
		{
			var e = intervals[i];
			if (loca.Data[e + 1] > loca.Data[e])
				c2 += loca.Data[e + 1] - loca.Data[e];
		}

		var size = Align(c2);
		glyphData = new byte[(long)size];
		var c3 = 0;
		var next = 0;
		var table = FindTable(GlyfTableTag);
		// For example, loca [0,100,100,250] keeping {0,2} copies 100 and then 150 bytes and
		// produces new offsets [0,100,100,250].
		for (var i = 0; i < newLoca.Length; i++)
		{
			newLoca[i] = c3;
			if (next >= intervals.Length || intervals[next] != i)
				continue;

			next++;
			newLoca[i] = c3;
			var offset = (int)loca.Data[i];
			var length = (int)loca.Data[i + 1] - offset;
			if (length > 0)
			{
				m_reader.Seek((long)(table.Offset + offset));
				m_reader.ReadInto(glyphData, c3, length);
				c3 += length;
			}
		}
		return c2;
	}

	/// <summary>
	/// Returns the unpadded byte size, while the buffer is padded to 4 bytes. Short format writes
	/// each offset halved as 16 bits.
	/// </summary>
	private int BuildLocaTable(int[] offsets, bool isShort, out byte[] data)
	{
		if (offsets == null)
			throw new ArgumentNullException("offsets");

		int size = isShort ? offsets.Length * 2 : offsets.Length * 4;
		int alignedSize = (int)Align((uint)size);
		var writer = new BigEndianWriter(alignedSize);
		data = writer.Buffer;

		for (int i = 0; i < offsets.Length; i++)
		{
			int offset = offsets[i];
			if (!isShort)
			{
				writer.Write(offset);
			}
			else
			{
				offset /= 2;
				writer.Write((short)offset);
			}
		}
		return size;
	}

	private byte[] BuildFontFile(byte[] loca, byte[] glyphs, uint glyphsSize, uint locaSize)
	{
		if (loca == null)
			throw new ArgumentNullException("loca");

		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		short numTables = 0;
		int fontSize = GetFontSize(loca, glyphs, out numTables);
		var writer = new BigEndianWriter(fontSize);
		writer.Write(TrueTypeVersion);
		writer.Write(numTables);
		// For example, 9 tables give entrySelector 3, searchRange 8 × 16 = 128 and rangeShift (9 −
		// 8) × 16 = 16.
		short entrySelector = c_entrySelectors[(int)numTables];
		writer.Write((short)((1 << entrySelector) * TableRecordSize));
		writer.Write(entrySelector);
		writer.Write((short)((numTables - (1 << entrySelector)) * TableRecordSize));
		WriteTableDirectory(writer, numTables, loca, glyphs, glyphsSize, locaSize);
		WriteTables(writer, loca, glyphs);
		return writer.Buffer;
	}

	/// <summary>
	/// Counts glyf and loca as two tables up front and adds every other table present, at its
	/// padded length. The total also includes the two new buffers, a 12-byte header and 16 bytes
	/// per directory entry.
	/// </summary>
	private int GetFontSize(byte[] loca, byte[] glyphs, out short numTables)
	{
		if (loca == null)
			throw new ArgumentNullException("loca");

		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		numTables = 2;
		string[] tags = c_tableTags;
		int size = 0;
		for (int i = 0; i < tags.Length; i++)
		{
			string tag = tags[i];
			if (tag == GlyfTableTag || tag == LocaTableTag)
				continue;

			var table = FindTable(tag);
			if (table.IsEmpty())
				continue;

			numTables++;
			size += (int)Align((uint)table.Length);
		}

		size += loca.Length;
		size += glyphs.Length;
		int headerSize = numTables * TableRecordSize + 12;
		size += headerSize;
		return size;
	}

	/// <summary>
	/// Sums bytes into four lanes by position within each 4-byte word and then recombines them.
	/// This equals the wrapped sum of the big-endian 32-bit words, so lane carries propagate
	/// correctly.
	/// </summary>
	private int ComputeChecksum(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int position = 0;
		int b0 = 0, b1 = 0, b2 = 0, b3 = 0;
		for (int i = 0, count = (data.Length + 1) / 4; i < count; i++)
		{
			b3 += data[position++] & 255;
			b2 += data[position++] & 255;
			b1 += data[position++] & 255;
			b0 += data[position++] & 255;
		}

		int checksum = b0;
		checksum += b1 << 8;
		checksum += b2 << 16;
		checksum += b3 << 24;
		return checksum;
	}

	/// <summary>
	/// Offsets start right after the directory and advance by each table's padded length. They stay
	/// valid only while WriteTables visits the same tags in the same order with the same skip rule.
	/// </summary>
	private void WriteTableDirectory(BigEndianWriter writer, short numTables, byte[] loca, byte[] glyphs, uint glyphsSize, uint locaSize)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (loca == null)
			throw new ArgumentNullException("loca");

		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		string[] tags = c_tableTags;
		uint offset = (uint)(numTables * TableRecordSize + 12);
		uint length = 0u;
		for (int i = 0; i < tags.Length; i++)
		{
			string tag = tags[i];
			var table = FindTable(tag);
			if (table.IsEmpty())
				continue;

			writer.Write(tag);
			if (tag == GlyfTableTag)
			{
				int checksum = ComputeChecksum(glyphs);
				writer.Write(checksum);
				length = glyphsSize;
			}
			else if (tag == LocaTableTag)
			{
				int checksum = ComputeChecksum(loca);
				writer.Write(checksum);
				length = locaSize;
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
	/// Copied tables are read into zero-filled buffers of padded size, so each one ends on a 4-byte
	/// boundary as the directory offsets expect.
	/// </summary>
	private void WriteTables(BigEndianWriter writer, byte[] loca, byte[] glyphs)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (loca == null)
			throw new ArgumentNullException("loca");

		if (glyphs == null)
			throw new ArgumentNullException("glyphs");

		string[] tags = c_tableTags;
		for (int i = 0; i < tags.Length; i++)
		{
			string tag = tags[i];
			var table = FindTable(tag);
			if (table.IsEmpty())
				continue;

			if (tag == GlyfTableTag)
			{
				writer.WriteBuffer(glyphs);
			}
			else if (tag == LocaTableTag)
			{
				writer.WriteBuffer(loca);
			}
			else
			{
				int size = (int)Align((uint)table.Length);
				byte[] data = new byte[size];
				m_reader.Seek((long)table.Offset);
				m_reader.ReadInto(data, 0, table.Length);
				writer.WriteBuffer(data);
			}
		}
	}

	/// <summary>
	/// Takes only platform-3 records for family (1), full name (4) and PostScript name (6), and
	/// stops once all three are set.
	/// </summary>
	private void ApplyNames(GlyphTableHeader names)
	{
		for (int i = 0; i < names.Count; i++)
		{
			FontNameInfo record = names.Records[i];
			if (record.NameId == 1 && record.PlatformId == 3)
				m_metrics.FontFamily = record.Name;
			else if (record.NameId == 6 && record.PlatformId == 3)
				m_metrics.PostScriptName = record.Name;
			else if (record.NameId == 4 && record.PlatformId == 3)
				m_metrics.FullName = record.Name;

			if (m_metrics.FontFamily != null && m_metrics.PostScriptName != null && m_metrics.FullName != null)
				return;
		}
	}

	private uint Align(uint value)
	{
		// Rounds up to a multiple of 4, so 13 becomes 16 and 16 stays 16.
		return (value + 3u) & 0xFFFFFFFCu;
	}

	private GlyphInfo GetSpaceGlyph()
	{
		return FindGlyph(' ');
	}

	/// <summary>
	/// Queries the size first with a null buffer, then fetches the table bytes through GDI. A size
	/// of uint.MaxValue is treated as failure and throws.
	/// </summary>
	private byte[] GetFontData(Font font, uint table)
	{
		if (font == null)
			throw new ArgumentNullException("font");

		byte[] data = null;
		IntPtr dc = GdiNative.CreateDC("", null, null, IntPtr.Zero);
		IntPtr hFont = font.ToHfont();
		IntPtr oldFont = GdiNative.SelectObject(dc, hFont);
		uint size = GdiNative.GetFontData(dc, table, 0u, null, 0u);

		if (size == uint.MaxValue)
		{
			KernelNativeMethods.GetLastError();
			throw new PdfException("");
		}

		data = new byte[(long)size];
		GdiNative.GetFontData(dc, table, 0u, data, size);
		IntPtr selected = GdiNative.SelectObject(dc, oldFont);
		GdiNative.DeleteObject(selected);
		GdiNative.DeleteObject(oldFont);
		GdiNative.DeleteDC(hFont);
		GdiNative.DeleteDC(dc);
		return data;
	}

	/// <summary>
	/// Starting at the declared offset, compares table.Length bytes with the GDI copy while
	/// stepping back 4 bytes at a time. The shift is the match offset minus the declared one, so
	/// 992 against 1000 gives −8. The stream position is restored afterwards.
	/// </summary>
	private int FindTableShift(TableDirectoryEntry table, string tag, BigEndianReader reader)
	{
		if (tag == null)
			throw new ArgumentNullException("tag");

		if (reader == null)
			throw new ArgumentNullException("reader");

		int shift = 0;
		if (SourceFont == null)
			return shift;

		uint tableTag = TagToUInt(tag);
		byte[] fontData = GetFontData(SourceFont, tableTag);
		if (fontData == null)
			return shift;

		int position = (int)reader.GetStream().Position;
		int offset = table.Offset;
		while (offset >= 0)
		{
			reader.GetStream().Position = (long)offset;
			byte[] data = reader.ReadBytes(table.Length);
			if (BytesEqual(fontData, data))
			{
				shift = offset - table.Offset;
				break;
			}
			offset -= 4;
		}

		reader.GetStream().Position = (long)position;
		return shift;
	}

	/// <summary>
	/// False on differing lengths; otherwise it compares byte by byte until the first mismatch.
	/// </summary>
	private bool BytesEqual(byte[] first, byte[] second)
	{
		bool result = false;
		if (first.Length != second.Length)
			return result;

		int i = 0;
		while (i < second.Length && second[i] == first[i])
			i++;

		if (i == second.Length)
			result = true;

		return result;
	}

	private uint TagToUInt(string tag)
	{
		if (tag == null)
			throw new ArgumentNullException("tag");

		byte[] buffer = Encoding.UTF8.GetBytes(tag);
		// Packs the first character into the low byte, so "abcd" becomes 0x64636261. The tag must
		// encode to at least 4 bytes.
		uint num = (uint)buffer[3] << 24 | (uint)buffer[2] << 16 | (uint)buffer[1] << 8 | buffer[0];
		return num;
	}
}
