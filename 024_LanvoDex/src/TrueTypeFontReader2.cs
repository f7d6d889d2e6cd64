/*
 * Reads TrueType fonts and font collections from a data source, either to list the faces they
 * contain, to build a TrueTypeFont3 with metrics and style, or to write the font back out in full,
 * subset, re-encoded or with a modified header table. Every public or internal entry point opens
 * the source stream, creates a BinaryFontReader over it, calls SelectFont to position on the right
 * table directory, and then runs a fixed sequence of Read* steps. Those steps fill instance fields
 * that later steps depend on, so their order matters. Because each call overwrites this shared
 * state, one instance should not serve overlapping calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;


internal partial class TrueTypeFontReader2
{
	internal StringTransform stringTransform;

	private static readonly string[] copiedTableNames;

	/// <summary>
	/// Maps each full font name found in a collection to that face's directory offset; it is never
	/// cleared, so names from earlier collections remain, and a name shared by several faces maps
	/// to the last one read.
	/// </summary>
	private readonly System.Collections.IDictionary faceOffsetsByName;

	private FontTableBase fontTable;

	private HorizontalHeaderData horizontalHeader;

	private CompactTable compactTable;

	private bool isCollection;

	private ReferenceMap referenceMap;

	private HeadTableData headTable;

	private Os2Table os2Table;

	private NameTable3 nameTable;

	/// <summary>
	/// Filled by the subsetter and serialized by WriteTables; these three streams are only set by
	/// WriteSubsetFont and WriteEncodedFont.
	/// </summary>
	private System.IO.MemoryStream glyphData;

	private System.IO.MemoryStream metricsData;

	private System.IO.MemoryStream locationData;

	private int faceCount;

	/// <summary>
	/// Directory offsets of each face in a collection, read by ReadCollectionHeader; faceCount
	/// holds their number.
	/// </summary>
	private uint[] faceOffsets;

	private CodedNameTable codedNameTable;

	private string styleName;

	private BinaryFontReader fontReader;

	internal System.Collections.Generic.Dictionary<char, int> CharToGlyph;

	internal BigEndianReader bigEndianReader;

	private System.Collections.SortedList sortedEntries;

	public TrueTypeFontReader2()
	{
		faceOffsetsByName = CollectionFactory.CreateCaseInsensitiveDictionary();
	}

	/// <summary>
	/// Closes the stream before returning even when parsing throws, and attaches the source to the
	/// result so the write methods can reopen it later.
	/// </summary>
	public TrueTypeFont3 LoadFont(DataSourceBase source, string fontName)
	{
		System.IO.Stream stream = source.OpenStream();
		try
		{
			TrueTypeFont3 result = LoadFromStream(stream, fontName);
			result.SetSource(source);
			return result;
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	public TrueTypeFont3 LoadFontFile(string path, string fontName)
	{
		return LoadFont(new NameRecord(path), fontName);
	}

	public TrueTypeFont3 LoadFontBytes(byte[] data, string fontName)
	{
		return LoadFont(new ByteFontSource(data), fontName);
	}

	/// <summary>
	/// The style string persists on this instance, so later loads through the same reader still use
	/// it as the GetFontStyle fallback.
	/// </summary>
	public TrueTypeFont3 LoadFontBytesNamed(byte[] data, string style, string fontName)
	{
		styleName = style;
		return LoadFont(new ByteFontSource(data), fontName);
	}

	/// <summary>
	/// SelectFont must run first so every later SeekToTable resolves against the chosen face's
	/// directory; ReadCompactTable needs the horizontal header and head data read just before it,
	/// and BuildFont consumes all of the fields.
	/// </summary>
	private TrueTypeFont3 LoadFromStream(System.IO.Stream stream, string fontName)
	{
		fontReader = new BinaryFontReader(stream);
		SelectFont(fontName);
		ReadFontHeader();
		ReadNames();
		ReadOs2Table();
		ReadHorizontalHeader();
		ReadHeadTable();
		ReadCompactTable();
		ReadFontTable();
		ReadReferenceMap();
		return BuildFont();
	}

	/// <summary>
	/// Returns an empty array for an incomplete source, for a file without a readable directory, or
	/// when any exception occurs, so callers never see parse errors here.
	/// </summary>
	internal FontFace[] OpenFaces(DataSourceBase source)
	{
		try
		{
			if (!source.IsComplete())
			{
				return new FontFace[0];
			}
			System.IO.Stream stream = source.OpenStream();
			try
			{
				fontReader = new BinaryFontReader(stream);
				if (ReadCollectionHeader())
				{
					return ReadCollectionFaces(source);
				}
				if (!TryReadDirectoryAt(0))
				{
					return new FontFace[0];
				}
				FontFace item = ReadFace(source, false);
				return new FontFace[1] { item };
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
		}
		catch (Exception)
		{
			return new FontFace[0];
		}
	}

	/// <summary>
	/// Reads only the header, names and OS/2 data a face listing needs. The name sets are keyed by
	/// the name itself, so duplicate names across languages collapse to one entry.
	/// </summary>
	private FontFace ReadFace(DataSourceBase source, bool inCollection)
	{
		ReadFontHeader();
		ReadNames();
		ReadOs2Table();
		bool hasMetadata = fontReader.GetTables().ContainsKey("Metadata");
		FontStyle style = GetFontStyle();
		string fullName = nameTable.GetPreferredName(NameString.FullFontName);
		string familyName = nameTable.GetPreferredName(NameString.FamilyName);
		EntryTable2 fullNames = new EntryTable2(false);
		string[] array = nameTable.GetAllNames(NameString.FullFontName);
		foreach (string text in array)
		{
			fullNames[text] = text;
		}
		EntryTable2 familyNames = new EntryTable2(false);
		string[] array2 = nameTable.GetAllNames(NameString.FamilyName);
		foreach (string text2 in array2)
		{
			familyNames[text2] = text2;
		}
		return new FontFace(source, fullName, familyName, fullNames, familyNames, style, inCollection, hasMetadata);
	}

	/// <summary>
	/// For each collection entry the stream is positioned at its offset and its directory re-read,
	/// so the following ReadFace resolves tables against that face. Zero faces gives an empty
	/// array.
	/// </summary>
	private FontFace[] ReadCollectionFaces(DataSourceBase source)
	{
		System.Collections.ArrayList arrayList = null;
		if (faceCount > 0)
		{
			arrayList = new System.Collections.ArrayList();
			for (int i = 0; i < faceCount; i++)
			{
				fontReader.GetStream().Position = faceOffsets[i];
				fontReader.ReadHeader();
				arrayList.Add(ReadFace(source, true));
			}
			return (FontFace[])arrayList.ToArray(typeof(FontFace));
		}
		return new FontFace[0];
	}

	/// <summary>
	/// Fills faceOffsetsByName by reading the naming table of every face in turn; a collection with
	/// no faces is rejected.
	/// </summary>
	private void ReadCollectionNames()
	{
		if (faceCount <= 0)
		{
			throw new InvalidOperationException("Invalid TrueType font name!");
		}
		for (int i = 0; i < faceCount; i++)
		{
			fontReader.GetStream().Position = faceOffsets[i];
			fontReader.ReadHeader();
			fontReader.SeekToTable("ttcf");
			ReadNameTable();
			string[] array = nameTable.GetAllNames(NameString.FullFontName);
			foreach (string text in array)
			{
				faceOffsetsByName[text] = faceOffsets[i];
			}
		}
	}

	/// <summary>
	/// Copies every table of the selected face verbatim into a new package that keeps the source's
	/// sfnt version.
	/// </summary>
	internal void WriteFontStream(TrueTypeFont3 font, System.IO.Stream output)
	{
		if (font == null)
		{
			throw new ArgumentNullException("input");
		}
		System.IO.Stream stream = font.GetSource().OpenStream();
		try
		{
			fontReader = new BinaryFontReader(stream);
			SelectFont(font.GetFontName());
			PackageWriter writer = new PackageWriter(fontReader.GetDirectory().SfntVersion);
			System.Collections.IEnumerator enumerator = fontReader.GetTables().Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string current = (string)enumerator.Current;
					writer.AddEntry(current, fontReader.GetTableData(current));
				}
			}
			finally
			{
				(enumerator as System.IDisposable)?.Dispose();
			}
			writer.WriteEntries(output);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Reads the tables the subsetter needs, rebuilds glyph data for the glyphs in fontMap, and
	/// writes the reduced font. The glyph count the subsetter returns must equal
	/// fontMap.GetGlyphCount(), otherwise the output would be inconsistent and an exception is
	/// raised instead.
	/// </summary>
	internal void WriteSubsetFont(TrueTypeFont3 font, ActionVisitor mutator, ActionVisitor fontMap, System.IO.Stream output)
	{
		if (font == null)
		{
			throw new ArgumentNullException("input");
		}
		if (fontMap == null)
		{
			throw new ArgumentNullException("fontMap");
		}
		if (output == null)
		{
			throw new ArgumentNullException("output");
		}
		System.IO.Stream stream = font.GetSource().OpenStream();
		try
		{
			fontReader = new BinaryFontReader(stream);
			SelectFont(font.GetFontName());
			ReadFontHeader();
			ReadHorizontalHeader();
			ReadHeadTable();
			ReadCompactTable();
			ReadFontTable();
			ReadCodedNameTable();
			FontSubsetter subsetter = new FontSubsetter(fontReader.GetReader(), fontHeader.GetLocaFormat());
			ushort num = (ushort)subsetter.Subset(GetTableEntry("loca"), GetTableEntry("glyf"), compactTable, fontMap);
			if (num != fontMap.GetGlyphCount())
			{
				throw new InvalidOperationException("Log corruption error!");
			}
			locationData = subsetter.GetLocationData();
			glyphData = subsetter.GetGlyphData();
			metricsData = subsetter.GetMetricsData();
			// Both stored glyph counts are replaced with the subset count so the written tables
			// agree with the rebuilt glyph data.
			headTable.GlyphCount = num;
			horizontalHeader.MetricCount = num;
			fontTable.Apply(mutator);
			codedNameTable.Load(fontMap);
			WriteTables(output);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Same pipeline as WriteSubsetFont but without the glyph-count check, without applying a
	/// mutator and without reloading the coded name table from fontMap.
	/// </summary>
	internal void WriteEncodedFont(TrueTypeFont3 font, ActionVisitor fontMap, System.IO.Stream output)
	{
		if (font == null)
		{
			throw new ArgumentNullException("input");
		}
		if (output == null)
		{
			throw new ArgumentNullException("output");
		}
		System.IO.Stream stream = font.GetSource().OpenStream();
		try
		{
			fontReader = new BinaryFontReader(stream);
			SelectFont(font.GetFontName());
			ReadFontHeader();
			ReadHorizontalHeader();
			ReadHeadTable();
			ReadCompactTable();
			ReadFontTable();
			ReadCodedNameTable();
			FontSubsetter subsetter = new FontSubsetter(fontReader.GetReader(), fontHeader.GetLocaFormat());
			ushort num = (ushort)subsetter.Subset(GetTableEntry("loca"), GetTableEntry("glyf"), compactTable, fontMap);
			locationData = subsetter.GetLocationData();
			glyphData = subsetter.GetGlyphData();
			metricsData = subsetter.GetMetricsData();
			headTable.GlyphCount = num;
			horizontalHeader.MetricCount = num;
			WriteTables(output);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Parses the table tagged head, lets the mutator rewrite its arguments, and then either writes
	/// only those header bytes or a package holding the modified head plus any of the
	/// copiedTableNames tables the source contains.
	/// </summary>
	internal void WriteFontTables(TrueTypeFont3 font, ActionVisitor mutator, System.IO.Stream output, bool headerOnly)
	{
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (mutator == null)
		{
			throw new ArgumentNullException("mutator");
		}
		if (output == null)
		{
			throw new ArgumentNullException("output");
		}
		System.IO.Stream stream = font.GetSource().OpenStream();
		try
		{
			fontReader = new BinaryFontReader(stream);
			SelectFont(font.GetFontName());
			fontReader.SeekToTable("head");
			ActionBase3 header = ActionBase3.Parse(fontReader.GetReader());
			header.ReadArguments(mutator);
			if (!headerOnly)
			{
				PackageWriter writer = new PackageWriter(fontReader.GetDirectory().SfntVersion);
				writer.AddEntry("head", header.ToBytes());
				string[] array = copiedTableNames;
				foreach (string text in array)
				{
					if (fontReader.GetTables().ContainsKey(text))
					{
						writer.AddEntry(text, fontReader.GetTableData(text));
					}
				}
				writer.WriteEntries(output);
				return;
			}
			header.WriteTo(output);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Needs only the font header for the location format and the loca and glyf directory entries;
	/// the subsetter then gathers glyphs for fontMap up to count.
	/// </summary>
	internal System.Collections.Hashtable CollectGlyphMap(TrueTypeFont3 font, ActionVisitor fontMap, int count)
	{
		if (font == null)
		{
			throw new ArgumentNullException("input");
		}
		if (fontMap == null)
		{
			throw new ArgumentNullException("fontMap");
		}
		System.IO.Stream stream = font.GetSource().OpenStream();
		try
		{
			fontReader = new BinaryFontReader(stream);
			SelectFont(font.GetFontName());
			ReadFontHeader();
			FontSubsetter subsetter = new FontSubsetter(fontReader.GetReader(), fontHeader.GetLocaFormat());
			return subsetter.CollectGlyphs(GetTableEntry("loca"), GetTableEntry("glyf"), fontMap, count);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	private void ReadCodedNameTable()
	{
		fontReader.SeekToTable("hhea");
		codedNameTable = new CodedNameTable(fontReader.GetReader());
	}

	/// <summary>
	/// Non-collection files use the directory at offset 0. For a collection every face's names are
	/// read first, and fontName then selects which face's directory is loaded.
	/// </summary>
	private void SelectFont(string fontName)
	{
		uint num;
		isCollection = false;
		if (!ReadCollectionHeader())
		{
			if (!TryReadDirectoryAt(0))
			{
				throw new InvalidOperationException("Unable to load table directory!");
			}
			return;
		}
		isCollection = true;
		ReadCollectionNames();
		num = (uint)faceOffsetsByName[fontName];
		if (!TryReadDirectoryAt((int)num))
		{
			throw new InvalidOperationException("Unable to find offset entry in Naming Block!");
		}
	}

	/// <summary>
	/// Returns false rather than throwing when no valid directory can be read at that offset.
	/// </summary>
	private bool TryReadDirectoryAt(int offset)
	{
		fontReader.GetStream().Position = offset;
		return fontReader.TryReadHeader();
	}

	private void ReadFontHeader()
	{
		fontReader.SeekToTable("loca");
		fontHeader = FontHeaderReader.Read(fontReader.GetReader());
	}

	private void ReadHorizontalHeader()
	{
		fontReader.SeekToTable("head");
		horizontalHeader = new HorizontalHeaderData(fontReader.GetReader());
	}

	private void ReadHeadTable()
	{
		fontReader.SeekToTable("hhea");
		headTable = new HeadTableData(fontReader.GetReader());
	}

	private void ReadNames()
	{
		fontReader.SeekToTable("name");
		ReadNameTable();
	}

	private void ReadOs2Table()
	{
		fontReader.SeekToTable("OS/2");
		os2Table = new Os2Table(fontReader.GetReader());
	}

	/// <summary>
	/// Must follow ReadHorizontalHeader and ReadHeadTable, because the metric count and glyph count
	/// they supply size the parsed table; a missing one raises InvalidOperationException.
	/// </summary>
	private void ReadCompactTable()
	{
		if (horizontalHeader == null)
		{
			throw new InvalidOperationException("Head table not found!");
		}
		if (headTable == null)
		{
			throw new InvalidOperationException("Hhea table not found!");
		}
		fontReader.SeekToTable("hmtx");
		compactTable = new CompactTable(fontReader.GetReader(), horizontalHeader.MetricCount, headTable.GlyphCount);
	}

	private void ReadFontTable()
	{
		fontReader.SeekToTable("maxp");
		fontTable = FontTableBase.Read(fontReader.GetReader());
	}

	/// <summary>
	/// A font without a post table gets an empty ReferenceMap, so BuildFont can always read its
	/// Map.
	/// </summary>
	private void ReadReferenceMap()
	{
		string text = "post";
		if (fontReader.GetTables().ContainsKey(text))
		{
			fontReader.SeekToTable(text);
			referenceMap = ReferenceMap.Parse(fontReader.GetReader());
		}
		else
		{
			referenceMap = new ReferenceMap();
		}
	}

	/// <summary>
	/// Vertical metrics are taken from one of three sources: Win metrics when the font asks for
	/// them, OS/2 typographic metrics when flagged, and otherwise Win metrics plus any part of the
	/// horizontal line gap they do not already cover.
	/// </summary>
	private TrueTypeFont3 BuildFont()
	{
		TrueTypeFont3 font = new TrueTypeFont3();
		font.SetIsCollection(isCollection);
		if (fontReader.GetTables().ContainsKey("post"))
		{
			font.SetHasPostTable(true);
		}
		font.SetUnitsPerEm((int)fontHeader.UnitsPerEm);
		font.SetXMin((int)fontHeader.XMin);
		font.SetYMin((int)fontHeader.YMin);
		font.SetXMax((int)fontHeader.XMax);
		font.SetYMax((int)fontHeader.YMax);
		font.SetOs2Table(os2Table);
		font.SetNameTable(nameTable);
		if (font.UsesWinMetrics())
		{
			font.SetAscent((int)os2Table.WinAscent);
			font.SetDescent((int)os2Table.WinDescent);
			font.SetLineHeight(os2Table.WinAscent + os2Table.WinDescent);
		}
		else if (os2Table.UsesTypoMetrics())
		{
			font.SetAscent((int)os2Table.TypoAscender);
			// The typographic descender is normally negative, so it is negated; for example
			// ascender 750, descender -250 and gap 200 give ascent 750, descent 250 and line
			// height 1200.
			font.SetDescent(-os2Table.TypoDescender);
			font.SetLineHeight(os2Table.TypoAscender - os2Table.TypoDescender + os2Table.TypoLineGap);
		}
		else
		{
			font.SetAscent((int)os2Table.WinAscent);
			font.SetDescent((int)os2Table.WinDescent);
			// Adds only the gap beyond what the Win metrics already exceed the horizontal
			// ascender-to-descender span. For example, Win 900+300 against 800-(-200) leaves 200
			// spare; with a line gap of 100 the extra is 0 and the height is 1200, and with 300 it
			// is 100, giving 1300.
			int extraGap = Math.Max(0, horizontalHeader.LineGap - (os2Table.WinAscent + os2Table.WinDescent - (horizontalHeader.Ascender - horizontalHeader.Descender)));
			font.SetLineHeight(os2Table.WinAscent + os2Table.WinDescent + extraGap);
		}
		// For fonts with a symbol range, the excess of ascent plus descent over units per em is
		// split between ascent and descent, and 30% of the total minus that excess is used as the
		// new gap. For example, ascent 1000, descent 300 and 1000 units give an excess of 300,
		// split 150/150, a gap of 390-300=90, and a height of 1150+450+90=1690.
		if (os2Table.HasSymbolRange())
		{
			int lineGap = font.GetAscent() + font.GetDescent() - fontHeader.UnitsPerEm;
			int ascentShift = lineGap / 2;
			int descentShift = lineGap - ascentShift;
			int extra = (int)(0.3 * (double)(font.GetAscent() + font.GetDescent()));
			font.SetLineGap(lineGap);
			extra -= lineGap;
			lineGap = (extra > 0) ? extra : 0;
			font.SetAscent(font.GetAscent() + ascentShift);
			font.SetDescent(font.GetDescent() + descentShift);
			font.SetLineHeight(font.GetAscent() + font.GetDescent() + lineGap);
		}
		// The caret slope becomes an angle in degrees, negated; a run of 1 over a rise of 5 gives
		// about -11.31.
		font.SetItalicAngle((float)(-Math.Atan2(horizontalHeader.CaretSlopeRun, horizontalHeader.CaretSlopeRise) * 180.0 / Math.PI));
		font.SetStrikeoutSize((int)os2Table.StrikeoutSize);
		font.SetStrikeoutPosition((int)os2Table.StrikeoutPosition);
		font.SetSubscriptSize((int)os2Table.SubscriptYSize);
		font.SetSubscriptOffset((int)os2Table.SubscriptYOffset);
		font.SetSuperscriptSize((int)os2Table.SuperscriptYSize);
		font.SetSuperscriptOffset((int)os2Table.SuperscriptYOffset);
		font.SetStyle(GetFontStyle());
		font.SetCapHeight((int)os2Table.CapHeight);
		font.SetHasSymbolRange(os2Table.HasSymbolRange());
		font.SetIsSymbolic(fontTable.IsSymbolic() | os2Table.HasSymbolCodePage());
		font.SetWidths(fontTable.GetWidths(compactTable, font.GetMissingWidth(), CharToGlyph));
		font.SetFontTable(fontTable);
		// Marked preview-only when bit 4 of the embedding flags is set and bit 8 is clear.
		bool previewOnly = (os2Table.EmbeddingType & 4) != 0 && (os2Table.EmbeddingType & 8) == 0;
		font.SetIsPreviewOnly(previewOnly);
		font.SetGlyphNames(referenceMap.Map);
		return font;
	}

	/// <summary>
	/// Starts from the OS/2 selection flags when they are nonzero, otherwise from the font header,
	/// then adds Bold and Italic found in the subfamily name. The caller-supplied styleName is
	/// consulted only when the result is still Regular.
	/// </summary>
	private FontStyle GetFontStyle()
	{
		FontStyle result = (os2Table.SelectionFlags != 0) ? os2Table.Style() : fontHeader.GetStyle();
		string subFamily = nameTable.GetName(NameString.SubFamilyName);
		if (Guard.Contains(subFamily, "Bold", true))
		{
			result |= FontStyle.Bold;
		}
		if (Guard.Contains(subFamily, "Italic", true))
		{
			result |= FontStyle.Italic;
		}
		if (result == FontStyle.Regular)
		{
			if (Guard.Contains(styleName, "Bold", true))
			{
				result |= FontStyle.Bold;
			}
			if (Guard.Contains(styleName, "Italic", true))
			{
				result |= FontStyle.Italic;
			}
		}
		return result;
	}

	/// <summary>
	/// A null lookup result raises InvalidOperationException naming the missing tag, so subsetting
	/// fails early instead of reading garbage.
	/// </summary>
	private TableEntry GetTableEntry(string tableName)
	{
		TableEntry entry = (TableEntry)fontReader.GetTables()[tableName];
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format("{0} table not found!", tableName));
		}
		return entry;
	}

	/// <summary>
	/// Rewinds to the start and checks for the ttcf tag and a version of 0x00010000 or 0x00020000;
	/// anything else is treated as a single font. The face count is bounded by the remaining bytes
	/// divided by 4, the size of each offset; for example, 100 bytes with 12 consumed allow at most
	/// 22 faces.
	/// </summary>
	private bool ReadCollectionHeader()
	{
		fontReader.GetReader().BaseStream.Position = 0L;
		string text = new string(fontReader.GetReader().ReadChars(4));
		if (text != "ttcf")
		{
			return false;
		}
		int version = fontReader.GetReader().ReadInt32();
		if (version != 65536 && version != 131072)
		{
			return false;
		}
		faceCount = fontReader.GetReader().ReadInt32();
		System.IO.Stream baseStream = fontReader.GetReader().BaseStream;
		if (faceCount < 0 || faceCount > (baseStream.Length - baseStream.Position) / 4)
		{
			throw new InvalidOperationException("Invalid TrueType collection header!");
		}
		faceOffsets = new uint[faceCount];
		for (int i = 0; i < faceCount; i++)
		{
			faceOffsets[i] = fontReader.GetReader().ReadUInt32();
		}
		// Version 2 headers carry three more 32-bit fields after the offsets; they are read and
		// discarded.
		if (version == 131072)
		{
			fontReader.GetReader().ReadUInt32();
			fontReader.GetReader().ReadUInt32();
			fontReader.GetReader().ReadUInt32();
		}
		return true;
	}

	/// <summary>
	/// The string storage offset is relative to the table start, so that position is saved before
	/// anything else is read. Records whose platform and encoding have no supported text encoding
	/// are skipped.
	/// </summary>
	private void ReadNameTable()
	{
		long position = fontReader.GetReader().BaseStream.Position;
		ushort format = fontReader.GetReader().ReadUInt16();
		if (format != 0)
		{
			throw new InvalidOperationException("Corrupt naming table! No naming records found!");
		}
		ushort count = fontReader.GetReader().ReadUInt16();
		ushort stringOffset = fontReader.GetReader().ReadUInt16();
		nameTable = new NameTable3();
		for (int i = 0; i < count; i++)
		{
			int platformId = fontReader.GetReader().ReadUInt16();
			int encodingId = fontReader.GetReader().ReadUInt16();
			int languageId = fontReader.GetReader().ReadUInt16();
			int nameId = fontReader.GetReader().ReadUInt16();
			int length = fontReader.GetReader().ReadUInt16();
			int offset = fontReader.GetReader().ReadUInt16();
			System.Text.Encoding encoding = null;
			switch (platformId)
			{
			case 0:
				encoding = System.Text.Encoding.BigEndianUnicode;
				break;
			case 1:
				if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
				{
					encoding = System.Text.Encoding.GetEncoding(1252);
				}
				break;
			// Platform 2 falls back to ISO-8859-1 for any encoding ID other than 0 or 1.
			case 2:
			{
				string encodingName = "iso-8859-1";
				if (encodingId == 0)
				{
					encodingName = "us-ascii";
				}
				else if (encodingId == 1)
				{
					encodingName = "utf-16BE";
				}
				else if (encodingId == 2)
				{
					encodingName = "iso-8859-1";
				}
				encoding = System.Text.Encoding.GetEncoding(encodingName);
				break;
			}
			case 3:
				if (encodingId == 1 || encodingId == 10 || encodingId == 0)
				{
					encoding = System.Text.Encoding.BigEndianUnicode;
				}
				break;
			}
			if (encoding == null)
			{
				continue;
			}
			// The stream is restored after reading each string so the next 12-byte record is read
			// from where this one ended.
			int current = (int)fontReader.GetReader().BaseStream.Position;
			fontReader.GetReader().BaseStream.Position = position + stringOffset + offset;
			byte[] bytes = fontReader.GetReader().ReadBytes(length);
			string @string = encoding.GetString(bytes);
			nameTable.AddName((NameString)nameId, languageId, @string);
			fontReader.GetReader().BaseStream.Position = current;
		}
	}

	/// <summary>
	/// Tables rebuilt in memory are always added from their serialized bytes, while the rest are
	/// copied only when the source has them, so absent optional tables are simply left out of the
	/// package.
	/// </summary>
	private void WriteTables(System.IO.Stream output)
	{
		PackageWriter writer = new PackageWriter(fontReader.GetDirectory().SfntVersion);
		CopyTable(writer, "loca");
		AddTable(writer, "hmtx", horizontalHeader.ToBytes());
		AddTable(writer, "hhea", headTable.ToBytes());
		AddTable(writer, "maxp", metricsData.ToArray());
		CopyTable(writer, "glyf");
		CopyTable(writer, "post");
		CopyTable(writer, "name");
		AddTable(writer, "prep", locationData.ToArray());
		AddTable(writer, "cvt ", glyphData.ToArray());
		AddTable(writer, "head", fontTable.ToBytes());
		CopyTable(writer, "OS/2");
		CopyTable(writer, "fpgm");
		AddTable(writer, "cmap", codedNameTable.ToBytes());
		writer.WriteEntries(output);
	}

	private void CopyTable(PackageWriter writer, string tableName)
	{
		if (fontReader.GetTables().ContainsKey(tableName))
		{
			writer.AddEntry(tableName, fontReader.GetTableData(tableName));
		}
	}

	private void AddTable(PackageWriter writer, string tableName, byte[] data)
	{
		writer.AddEntry(tableName, data);
	}

	/// <summary>
	/// Lists the tables that WriteFontTables copies unchanged next to the modified head table.
	/// </summary>
	static TrueTypeFontReader2()
	{
		copiedTableNames = new string[8] { "cvt ", "fpgm", "gasp", "hdmx", "LTSH", "OS/2", "prep", "VDMX" };
	}
}
