/*
 * Reads TrueType and OpenType font data, including collections that hold several fonts, and writes
 * either the whole selected font or a subset of its glyphs back out as a new font package. Each
 * public entry point opens a fresh BigEndianReader over the source stream, calls SelectFont to
 * position it on one font's table directory, then runs the ReadX methods it needs in a fixed order
 * and stores each parsed table in an instance field. CreateFontFace turns those fields into a
 * FontFace for layout, while the Write overloads rebuild glyph, metric and location tables with
 * TableBuilder and hand them to WriteSubset. All state lives in instance fields that each call
 * overwrites, so one call must finish before the next starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal class PdfTrueTypeFont
{
	internal SubsetSettings SubsetOptions;
	/// <summary>
	/// Eight table tags that the outline-subsetting Write overload copies unchanged beside the
	/// subset outlines, but only those present in the source font.
	/// </summary>
	private static readonly string[] passThroughTables = new string[]
	{
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0),
		PdfNamedAction.GetString("", 0)
	};
	/// <summary>
	/// Maps each full font name found in a collection to the byte offset of that font's table
	/// directory. It is filled by IndexCollectionFonts and never cleared, so entries from earlier
	/// collections stay, and a later font with the same name overwrites the offset.
	/// </summary>
	private readonly IDictionary offsetsByName;
	private FontCharMap charMap;
	private FontHeaderTable header;
	private HorizontalHeaderTable horizontalHeader;
	private GlyphLoader glyphLoader;
	private bool isCollection;
	private OptionalTables optionalTables;
	private MaxProfileTable maxProfile;
	private OS2MetricsTable os2Table;
	private NameRecordSet names;
	/// <summary>
	/// These three streams are produced by TableBuilder in the subsetting Write overloads and read
	/// back only by WriteSubset.
	/// </summary>
	private MemoryStream glyphLocations;
	private MemoryStream horizontalMetrics;
	private MemoryStream glyphData;
	private int fontCount;
	private uint[] fontOffsets;
	private PostScriptTable postTable;
	private string requestedStyle;
	private BigEndianReader reader;
	internal Dictionary<char, int> GlyphIndexByChar;
	internal BinaryValueReader CharEncoding;
	private SortedList sortedTables;

	public PdfTrueTypeFont()
	{
		offsetsByName = HashtableFactory.Create();
	}

	public FontFace Load(ContentSource2 source, string fontName)
	{
		// The source is attached to the result so that the Write overloads can reopen the same
		// bytes later through face.GetSource().
		Stream stream = source.OpenStream();
		try
		{
			FontFace result = Load(stream, fontName);
			result.SetSource(source);
			return result;
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	public FontFace Load(string path, string fontName)
	{
		return Load(new FileContent(path), fontName);
	}

	public FontFace Load(byte[] data, string fontName)
	{
		return Load(new ByteContent(data), fontName);
	}

	public FontFace Load(byte[] data, string styleName, string fontName)
	{
		// This is the only place requestedStyle is set. GetFontStyle consults it only when the
		// font's own tables and subfamily name give plain Regular.
		requestedStyle = styleName;
		return Load(new ByteContent(data), fontName);
	}

	private FontFace Load(Stream stream, string fontName)
	{
		// The order matters: SelectFont leaves the reader on the chosen font's directory, and
		// ReadGlyphLoader needs the counts from the horizontal header and max profile, which is
		// why those two are read before it. CreateFontFace then reads every field set here.
		reader = new BigEndianReader(stream);
		SelectFont(fontName);
		ReadHeader();
		ReadNameTable();
		ReadOS2Table();
		ReadHorizontalHeader();
		ReadMaxProfile();
		ReadGlyphLoader();
		ReadCharMap();
		ReadOptionalTables();
		return CreateFontFace();
	}

	/// <summary>
	/// Lists the fonts in a source without building full faces. Any exception, such as a truncated
	/// file, is swallowed and gives an empty array, as does a source with no data or a stream that
	/// is neither a collection nor a readable single font.
	/// </summary>
	internal LoadedFont[] ReadFonts(ContentSource2 source)
	{
		LoadedFont[] result;
		try
		{
			if (source.HasData())
			{
				Stream stream = source.OpenStream();
				try
				{
					reader = new BigEndianReader(stream);
					// ReadCollectionHeader sets fontCount and fontOffsets as a side effect, and
					// ReadCollectionFonts relies on them.
					if (ReadCollectionHeader())
					{
						result = ReadCollectionFonts(source);
					}
					else if (IsValidFontAt(0))
					{
						LoadedFont item = CreateLoadedFont(source, false);
						result = new LoadedFont[1] { item };
					}
					else
					{
						result = new LoadedFont[0];
					}
				}
				finally
				{
					if (stream != null)
					{
						((IDisposable)stream).Dispose();
					}
				}
			}
			else
			{
				result = new LoadedFont[0];
			}
		}
		catch (Exception)
		{
			result = new LoadedFont[0];
		}
		return result;
	}

	/// <summary>
	/// Relies on the reader already being on one font's table directory. It reads only the header,
	/// name and OS/2 tables, which is enough to describe the font without loading glyphs.
	/// </summary>
	private LoadedFont CreateLoadedFont(ContentSource2 source, bool fromCollection)
	{
		int stringIndex = 8;
		ReadHeader();
		ReadNameTable();
		ReadOS2Table();
		// Whether the font can be embedded is decided only by whether the directory contains the
		// tag at this string index.
		bool embed = reader.Tables().ContainsKey(PdfNamedAction.GetString("", stringIndex));
		FontStyle baseStyle = GetFontStyle();
		string fontFamily = names.GetName(NameString.FullFontName);
		string subFamily = names.GetName(NameString.FamilyName);
		// Each name is used as both key and value, so repeated names across languages collapse
		// into one entry.
		EntryDictionary fullNames = new EntryDictionary(false);
		string[] fullNameArray = names.GetNames(NameString.FullFontName);
		for (int index = 0; index < fullNameArray.Length; index++)
		{
			string key = fullNameArray[index];
			fullNames[key] = key;
		}
		EntryDictionary familyNames = new EntryDictionary(false);
		string[] familyNameArray = names.GetNames(NameString.FamilyName);
		for (int index = 0; index < familyNameArray.Length; index++)
		{
			string key = familyNameArray[index];
			familyNames[key] = key;
		}
		return new LoadedFont(source, fontFamily, subFamily, fullNames, familyNames, baseStyle, fromCollection, embed);
	}

	private LoadedFont[] ReadCollectionFonts(ContentSource2 source)
	{
		if (fontCount <= 0)
		{
			return new LoadedFont[0];
		}
		ArrayList arrayList = new ArrayList();
		for (int index = 0; index < fontCount; index++)
		{
			// The offsets come from the collection header. Each font's directory is reread before
			// CreateLoadedFont so that the table lookups resolve inside that font.
			reader.GetStream().Position = fontOffsets[index];
			reader.ReadTableDirectory();
			arrayList.Add(CreateLoadedFont(source, true));
		}
		return (LoadedFont[])arrayList.ToArray(typeof(LoadedFont));
	}

	/// <summary>
	/// Builds offsetsByName for SelectFont by parsing the name records of every font in the
	/// collection. An empty collection throws, because no name could then be matched.
	/// </summary>
	private void IndexCollectionFonts()
	{
		int stringIndex = 1;
		if (fontCount <= 0)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
		}
		for (int index = 0; index < fontCount; index++)
		{
			reader.GetStream().Position = fontOffsets[index];
			reader.ReadTableDirectory();
			reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
			ParseNameRecords();
			string[] array = names.GetNames(NameString.FullFontName);
			for (int nameIndex = 0; nameIndex < array.Length; nameIndex++)
			{
				string key = array[nameIndex];
				offsetsByName[key] = fontOffsets[index];
			}
		}
	}

	/// <summary>
	/// Copies every table of the selected font, unchanged, into a new package that keeps the
	/// source's offset-table version.
	/// </summary>
	internal void Write(FontFace face, Stream output)
	{
		int stringIndex = 17;
		if (face == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		Stream stream = face.GetSource().OpenStream();
		try
		{
			reader = new BigEndianReader(stream);
			SelectFont(face.GetFullName());
			PackageWriter writer = new PackageWriter(reader.GetOffsetTable().Version);
			foreach (string key in reader.Tables().Keys)
			{
				writer.AddEntry(key, reader.ReadTableBytes(key));
			}
			writer.WriteTo(output);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Subsets a glyph-outline font to the given glyphs and characters. After the builder runs, the
	/// max profile and horizontal header counts are both set to the new glyph count, so every kept
	/// glyph gets its own metric entry. The char map and post table are then trimmed to match, and
	/// WriteSubset assembles the result.
	/// </summary>
	internal void Write(FontFace face, SortedIntObjectList characters, SortedIntObjectList glyphs, Stream output)
	{
		int stringIndex = 15;
		if (face == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		Stream stream = face.GetSource().OpenStream();
		try
		{
			reader = new BigEndianReader(stream);
			SelectFont(face.GetFullName());
			ReadHeader();
			ReadHorizontalHeader();
			ReadMaxProfile();
			ReadGlyphLoader();
			ReadCharMap();
			ReadPostTable();
			TableBuilder builder = new TableBuilder(reader.DataReader(), header.GetIndexToLocFormat());
			ushort glyphCount = (ushort)builder.Build(GetTable(PdfNamedAction.GetString("", stringIndex)), GetTable(PdfNamedAction.GetString("", stringIndex)), glyphLoader, glyphs);
			// The builder must return exactly one glyph per requested entry. A different count
			// means the rebuilt tables would not line up with the caller's glyph list, so the
			// write stops.
			if (glyphCount != glyphs.Count)
			{
				throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
			}
			glyphData = builder.GetGlyphData();
			glyphLocations = builder.GetGlyphLocations();
			horizontalMetrics = builder.GetHorizontalMetrics();
			maxProfile.NumGlyphs = glyphCount;
			horizontalHeader.NumberOfHMetrics = glyphCount;
			charMap.Update(characters);
			postTable.Read(glyphs);
			WriteSubset(output);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Same glyph subsetting as the overload above, without the count check and without trimming
	/// the char map or post table. Those are written back as they were read.
	/// </summary>
	internal void Write(FontFace face, SortedIntObjectList glyphs, Stream output)
	{
		int stringIndex = 2;
		if (face == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		Stream stream = face.GetSource().OpenStream();
		try
		{
			reader = new BigEndianReader(stream);
			SelectFont(face.GetFullName());
			ReadHeader();
			ReadHorizontalHeader();
			ReadMaxProfile();
			ReadGlyphLoader();
			ReadCharMap();
			ReadPostTable();
			TableBuilder builder = new TableBuilder(reader.DataReader(), header.GetIndexToLocFormat());
			ushort glyphCount = (ushort)builder.Build(GetTable(PdfNamedAction.GetString("", stringIndex)), GetTable(PdfNamedAction.GetString("", stringIndex)), glyphLoader, glyphs);
			glyphData = builder.GetGlyphData();
			glyphLocations = builder.GetGlyphLocations();
			horizontalMetrics = builder.GetHorizontalMetrics();
			maxProfile.NumGlyphs = glyphCount;
			horizontalHeader.NumberOfHMetrics = glyphCount;
			WriteSubset(output);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Subsets the outline table whose presence marks a face as CFF in CreateFontFace. With
	/// rawOutlines set, only the subset outline bytes are written. Otherwise they are packaged
	/// together with whichever passThroughTables exist.
	/// </summary>
	internal void Write(FontFace face, SortedIntObjectList glyphs, Stream output, bool rawOutlines)
	{
		int stringIndex = 14;
		if (face == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		Stream stream = face.GetSource().OpenStream();
		try
		{
			reader = new BigEndianReader(stream);
			SelectFont(face.GetFullName());
			reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
			DictionaryWriter outlines = DictionaryWriter.Read(reader.DataReader());
			outlines.Subset(glyphs);
			if (rawOutlines)
			{
				outlines.WriteTo(output);
				return;
			}
			PackageWriter writer = new PackageWriter(reader.GetOffsetTable().Version);
			writer.AddEntry(PdfNamedAction.GetString("", stringIndex), outlines.ToBytes());
			string[] tables = passThroughTables;
			for (int index = 0; index < tables.Length; index++)
			{
				string tag = tables[index];
				if (reader.Tables().ContainsKey(tag))
				{
					writer.AddEntry(tag, reader.ReadTableBytes(tag));
				}
			}
			writer.WriteTo(output);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Only the header is needed here because the builder uses just its index-to-location format to
	/// walk glyph offsets. The limit is passed straight to CollectGlyphs.
	/// </summary>
	internal Hashtable GetTables(FontFace face, SortedIntObjectList glyphs, int limit)
	{
		int stringIndex = 19;
		if (face == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", stringIndex));
		}
		Stream stream = face.GetSource().OpenStream();
		try
		{
			reader = new BigEndianReader(stream);
			SelectFont(face.GetFullName());
			ReadHeader();
			TableBuilder builder = new TableBuilder(reader.DataReader(), header.GetIndexToLocFormat());
			return builder.CollectGlyphs(GetTable(PdfNamedAction.GetString("", stringIndex)), GetTable(PdfNamedAction.GetString("", stringIndex)), glyphs, limit);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	private void ReadPostTable()
	{
		int stringIndex = 0;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		postTable = new PostScriptTable(reader.DataReader());
	}

	/// <summary>
	/// For a collection, every font is indexed by name and the offset recorded for fontName is
	/// checked. For a single font, the directory must parse at offset zero. In both cases the
	/// reader is left on the chosen font's directory, and all later SeekTable calls depend on that.
	/// </summary>
	private void SelectFont(string fontName)
	{
		int stringIndex = 17;
		isCollection = false;
		if (ReadCollectionHeader())
		{
			isCollection = true;
			IndexCollectionFonts();
			uint offset = (uint)offsetsByName[fontName];
			if (!IsValidFontAt((int)offset))
			{
				throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
			}
		}
		else if (!IsValidFontAt(0))
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
		}
	}

	private bool IsValidFontAt(int offset)
	{
		// Moving the stream and reading the directory also makes that directory the reader's
		// current table set.
		reader.GetStream().Position = offset;
		return reader.TryReadTableDirectory();
	}

	private void ReadHeader()
	{
		int stringIndex = 15;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		header = FontHeaderTable.Read(reader.DataReader());
	}

	private void ReadHorizontalHeader()
	{
		int stringIndex = 9;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		horizontalHeader = new HorizontalHeaderTable(reader.DataReader());
	}

	private void ReadMaxProfile()
	{
		int stringIndex = 6;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		maxProfile = new MaxProfileTable(reader.DataReader());
	}

	private void ReadNameTable()
	{
		int stringIndex = 4;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		ParseNameRecords();
	}

	private void ReadOS2Table()
	{
		int stringIndex = 17;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		os2Table = new OS2MetricsTable(reader.DataReader());
	}

	/// <summary>
	/// Needs the horizontal-metrics count and the glyph count, so ReadHorizontalHeader and
	/// ReadMaxProfile must run first. Calling this early throws.
	/// </summary>
	private void ReadGlyphLoader()
	{
		int stringIndex = 9;
		if (horizontalHeader == null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
		}
		if (maxProfile == null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
		}
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		glyphLoader = new GlyphLoader(reader.DataReader(), horizontalHeader.NumberOfHMetrics, maxProfile.NumGlyphs);
	}

	private void ReadCharMap()
	{
		int stringIndex = 2;
		reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
		charMap = FontCharMap.Read(reader.DataReader());
	}

	/// <summary>
	/// The table is optional. When it is missing, an empty OptionalTables stands in, so
	/// CreateFontFace can always call GetData.
	/// </summary>
	private void ReadOptionalTables()
	{
		int stringIndex = 5;
		if (reader.Tables().ContainsKey(PdfNamedAction.GetString("", stringIndex)))
		{
			reader.SeekTable(PdfNamedAction.GetString("", stringIndex));
			optionalTables = OptionalTables.Read(reader.DataReader());
			return;
		}
		optionalTables = new OptionalTables();
	}

	private FontFace CreateFontFace()
	{
		int stringIndex = 14;
		FontFace face = new FontFace();
		face.SetFromCollection(isCollection);
		if (reader.Tables().ContainsKey(PdfNamedAction.GetString("", stringIndex)))
		{
			face.SetIsCff(true);
		}
		face.SetUnitsPerEm((int)header.UnitsPerEm);
		face.SetXMin((int)header.XMin);
		face.SetYMin((int)header.YMin);
		face.SetXMax((int)header.XMax);
		face.SetYMax((int)header.YMax);
		face.SetOS2Table(os2Table);
		face.SetNames(names);
		// The metric source is chosen in this order: Windows metrics if the face asks for them,
		// then typographic metrics if the OS/2 table asks for them, then Windows ascent and
		// descent with a line gap taken from the horizontal header.
		if (face.UseWinMetrics())
		{
			face.SetAscent((int)os2Table.WinAscent);
			face.SetDescent((int)os2Table.WinDescent);
			face.SetLineHeight(os2Table.WinAscent + os2Table.WinDescent);
		}
		else if (os2Table.UseTypoMetrics())
		{
			face.SetAscent((int)os2Table.TypoAscender);
			// The typographic descender is stored as a negative number, so it is negated. For
			// example, ascender 800, descender -200 and gap 90 give descent 200 and line height
			// 800 + 200 + 90 = 1090.
			face.SetDescent(-os2Table.TypoDescender);
			face.SetLineHeight(os2Table.TypoAscender - os2Table.TypoDescender + os2Table.TypoLineGap);
		}
		else
		{
			face.SetAscent((int)os2Table.WinAscent);
			face.SetDescent((int)os2Table.WinDescent);
			// Only the part of the horizontal header's line gap not already covered by the larger
			// Windows extent is kept. For example, Windows 900 + 300 = 1200 against header 800 -
			// (-200) = 1000 leaves 200 of extra extent, so a line gap of 250 adds 50 and a gap of
			// 100 adds 0.
			int lineGap = Math.Max(0, horizontalHeader.LineGap - (os2Table.WinAscent + os2Table.WinDescent - (horizontalHeader.Ascender - horizontalHeader.Descender)));
			face.SetLineHeight(os2Table.WinAscent + os2Table.WinDescent + lineGap);
		}
		if (os2Table.NeedsLeadingAdjustment())
		{
			// The amount by which ascent plus descent exceeds the em is split between the two, and
			// the extra line gap is whatever of 30 percent of the original extent is not already
			// covered, floored at zero. For example, with ascent 900, descent 300 and em 1000, the
			// gap is 200, giving ascent 1000, descent 400, extra 360 - 200 = 160, and line height
			// 1560.
			int gap = face.GetAscent() + face.GetDescent() - header.UnitsPerEm;
			int halfGap = gap / 2;
			int remainingGap = gap - halfGap;
			int extraGap = (int)(0.3 * (face.GetAscent() + face.GetDescent()));
			extraGap -= gap;
			gap = (extraGap > 0) ? extraGap : 0;
			face.SetAscent(face.GetAscent() + halfGap);
			face.SetDescent(face.GetDescent() + remainingGap);
			face.SetLineHeight(face.GetAscent() + face.GetDescent() + gap);
		}
		// Converts the caret slope to degrees. For example, rise 1 and run 0 give 0 degrees, and
		// run 1 with rise 5 gives about -11.3 degrees.
		face.SetItalicAngle((float)(-Math.Atan2(horizontalHeader.CaretSlopeRun, horizontalHeader.CaretSlopeRise) * 180.0 / Math.PI));
		face.SetAverageWidth((int)os2Table.AverageCharWidth);
		face.SetWeight((int)os2Table.WeightClass);
		face.SetCapHeight((int)os2Table.CapHeight);
		face.SetXHeight((int)os2Table.XHeight);
		face.SetStrikeoutSize((int)os2Table.StrikeoutSize);
		face.SetStrikeoutPosition((int)os2Table.StrikeoutPosition);
		face.SetStyle(GetFontStyle());
		face.SetWidthClass((int)os2Table.WidthClass);
		face.SetFlags(charMap.GetFlags() | os2Table.GetFlags());
		face.SetWidths(charMap.BuildWidths(glyphLoader, face.GetUnitsPerEm(), GlyphIndexByChar));
		face.SetCharMap(charMap);
		// Under the embedding-permission bits, 4 marks preview-and-print and 8 marks editable. A
		// value of 4 gives true, while 12 or 0 give false.
		bool previewAndPrintOnly = (os2Table.EmbeddingFlags & 4) != 0 && (os2Table.EmbeddingFlags & 8) == 0;
		face.SetPreviewAndPrintOnly(previewAndPrintOnly);
		face.SetOptionalData(optionalTables.GetData());
		return face;
	}

	/// <summary>
	/// The base style comes from the font header when the OS/2 table is version 0 and from the OS/2
	/// table otherwise. Bold and italic are then added when the default subfamily name contains the
	/// matching word, compared with the flag set to true.
	/// </summary>
	private FontStyle GetFontStyle()
	{
		int stringIndex = 11;
		FontStyle fontStyle;
		if (os2Table.Version == 0)
		{
			fontStyle = header.GetStyle();
		}
		else
		{
			fontStyle = os2Table.GetStyle();
		}
		string subFamily = names.GetDefaultName(NameString.SubFamilyName);
		if (NameComparer.ContainsWord(subFamily, PdfNamedAction.GetString("", stringIndex), true))
		{
			fontStyle |= FontStyle.Bold;
		}
		if (NameComparer.ContainsWord(subFamily, PdfNamedAction.GetString("", stringIndex), true))
		{
			fontStyle |= FontStyle.Italic;
		}
		// The requested style name is used only as a fallback, so it can add bold or italic but
		// never remove what the font itself declares.
		if (fontStyle == FontStyle.Regular)
		{
			if (NameComparer.ContainsWord(requestedStyle, PdfNamedAction.GetString("", stringIndex), true))
			{
				fontStyle |= FontStyle.Bold;
			}
			if (NameComparer.ContainsWord(requestedStyle, PdfNamedAction.GetString("", stringIndex), true))
			{
				fontStyle |= FontStyle.Italic;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// Unlike CopyTable, a missing table is an error here, and the message is formatted with the
	/// missing tag.
	/// </summary>
	private TableEntry GetTable(string tag)
	{
		int stringIndex = 15;
		TableEntry result = (TableEntry)reader.Tables()[tag];
		if (result == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.GetString("", stringIndex), tag));
		}
		return result;
	}

	private bool ReadCollectionHeader()
	{
		int stringIndex = 13;
		// Always reads from the start of the stream, whatever the current position, because the
		// collection header must sit at offset zero.
		reader.DataReader().BaseStream().Position = 0L;
		string text = new string(reader.DataReader().ReadChars(4));
		if (text != PdfNamedAction.GetString("", stringIndex))
		{
			return false;
		}
		int version = reader.DataReader().ReadSignedInt();
		// 65536 and 131072 are the 16.16 fixed-point versions 1.0 and 2.0. Any other value means
		// the stream is not treated as a collection.
		if (version != 65536 && version != 131072)
		{
			return false;
		}
		fontCount = reader.DataReader().ReadSignedInt();
		long remaining = reader.DataReader().BaseStream().Length - reader.DataReader().BaseStream().Position;
		// Each offset takes 4 bytes, so a count larger than the remaining bytes divided by 4
		// cannot be real. For example, 40 bytes left allow at most 10 fonts. Rejected counts reset
		// fontCount to 0.
		if (fontCount < 0 || fontCount > remaining / 4)
		{
			fontCount = 0;
			return false;
		}
		fontOffsets = new uint[fontCount];
		for (int index = 0; index < fontCount; index++)
		{
			fontOffsets[index] = reader.DataReader().ReadUnsignedInt();
		}
		if (version == 131072)
		{
			// Version 2.0 adds three 32-bit header fields after the offsets. They are read only to
			// skip past them.
			reader.DataReader().ReadUnsignedInt();
			reader.DataReader().ReadUnsignedInt();
			reader.DataReader().ReadUnsignedInt();
		}
		return true;
	}

	/// <summary>
	/// Expects the stream at the start of a name table and accepts format 0 only. Each record is
	/// six 16-bit values, and its string lives at table start plus storage offset plus record
	/// offset. Records whose platform and encoding have no decoder here are skipped.
	/// </summary>
	private void ParseNameRecords()
	{
		int stringIndex = 9;
		long tableStart = reader.DataReader().BaseStream().Position;
		ushort format = reader.DataReader().ReadUnsignedShort();
		if (format != 0)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", stringIndex));
		}
		ushort count = reader.DataReader().ReadUnsignedShort();
		ushort storageOffset = reader.DataReader().ReadUnsignedShort();
		names = new NameRecordSet();
		for (int index = 0; index < count; index++)
		{
			int platformId = reader.DataReader().ReadUnsignedShort();
			int encodingId = reader.DataReader().ReadUnsignedShort();
			int languageId = reader.DataReader().ReadUnsignedShort();
			int nameId = reader.DataReader().ReadUnsignedShort();
			int length = reader.DataReader().ReadUnsignedShort();
			int offset = reader.DataReader().ReadUnsignedShort();
			Encoding encoding = null;
			switch (platformId)
			{
			// Platform 0 (Unicode) and the listed platform 3 (Windows) encodings are stored as
			// big-endian UTF-16. The listed platform 1 (Macintosh) encodings are decoded with code
			// page 1252.
			case 0:
				encoding = Encoding.BigEndianUnicode;
				break;
			case 1:
				if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
				{
					encoding = Encoding.GetEncoding(1252);
				}
				break;
			case 2:
			{
				string encodingName = PdfNamedAction.GetString("", stringIndex);
				if (encodingId == 0)
				{
					encodingName = PdfNamedAction.GetString("", stringIndex);
				}
				else if (encodingId == 1)
				{
					encodingName = PdfNamedAction.GetString("", stringIndex);
				}
				else if (encodingId == 2)
				{
					encodingName = PdfNamedAction.GetString("", stringIndex);
				}
				encoding = Encoding.GetEncoding(encodingName);
				break;
			}
			case 3:
				if (encodingId == 1 || encodingId == 10 || encodingId == 0)
				{
					encoding = Encoding.BigEndianUnicode;
				}
				break;
			}
			if (encoding != null)
			{
				// The read position is saved and restored so that the next record header is read
				// from where the record table left off.
				int position = (int)reader.DataReader().BaseStream().Position;
				reader.DataReader().BaseStream().Position = tableStart + storageOffset + offset;
				byte[] data = reader.DataReader().ReadBytes(length);
				string value = encoding.GetString(data);
				names.Add((NameString)nameId, languageId, value);
				reader.DataReader().BaseStream().Position = position;
			}
		}
	}

	/// <summary>
	/// Tables rebuilt in memory (horizontal header, max profile, metrics, glyph data, locations,
	/// char map and post) come from the fields set by the Write overloads. The others are copied
	/// unchanged when the source has them. Entries are added in the order shown, under the source's
	/// offset-table version.
	/// </summary>
	private void WriteSubset(Stream output)
	{
		int stringIndex = 0;
		PackageWriter writer = new PackageWriter(reader.GetOffsetTable().Version);
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), horizontalHeader.ToBytes());
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), maxProfile.ToBytes());
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), horizontalMetrics.ToArray());
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), glyphData.ToArray());
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), glyphLocations.ToArray());
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), charMap.ToBytes());
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		CopyTable(writer, PdfNamedAction.GetString("", stringIndex));
		AddTable(writer, PdfNamedAction.GetString("", stringIndex), postTable.ToBytes());
		writer.WriteTo(output);
	}

	/// <summary>
	/// An absent table is silently left out of the output rather than treated as an error.
	/// </summary>
	private void CopyTable(PackageWriter writer, string tag)
	{
		if (!reader.Tables().ContainsKey(tag))
		{
			return;
		}
		writer.AddEntry(tag, reader.ReadTableBytes(tag));
	}

	private void AddTable(PackageWriter writer, string tag, byte[] data)
	{
		writer.AddEntry(tag, data);
	}
}
