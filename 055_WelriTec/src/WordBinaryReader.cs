/*
 * Moves the tables of a Word binary document's table stream between a stream and memory, in both
 * directions. ReadDocument seeks to each offset and length pair recorded in the FileInfoBlock and
 * builds the matching table object, so the FileInfoBlock given to the constructor must already be
 * filled in. ReadStructures goes the other way. It first rebuilds the piece, clx and position
 * tables from the runs collected by AddCharacterRun, AddAnsiRun and AddUnicodeRun. It then writes
 * each table in turn from the current stream position and stores the new offset and length back
 * into the same FileInfoBlock. BuildEncodings caches one start offset and encoding per piece, and
 * GetEncodingAt and FcToCp search that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Core.DataStreamParser.Escher;

[CLSCompliant(false)]
internal class WordBinaryReader
{
	internal const string TableStreamName = "1Table";

	/// <summary>
	/// WriteDocumentParts reads this field directly rather than through EscherDocument, so it must
	/// be assigned before ReadStructures runs.
	/// </summary>
	internal DrawingDocument drawingDocument;
	/// <summary>
	/// Shared by every read and write step: reading takes offsets and lengths from it, and writing
	/// overwrites them with the new layout.
	/// </summary>
	private FileInfoBlock fileInfo;
	private ClxStructure clx;
	/// <summary>
	/// CharPositions holds PieceCount + 1 character positions, and Descriptors[i] carries the
	/// encoded file offset for the text between positions i and i + 1. ReadComplexData loads it
	/// when reading; BuildTables replaces it when writing.
	/// </summary>
	private PieceTableBuffer pieceTable;
	private StyleSheetData styleSheet;
	private ListFormatTable listTable;
	private ListOverrideTable listOverrides;
	/// <summary>
	/// When writing, BuildTables fills this from the AddUnicodeRun entries and fills cpPositions
	/// from the AddAnsiRun entries; each gets a closing position equal to TextEndOffset.
	/// </summary>
	private PlcPositions fileCharPositions;
	private PlcPositions cpPositions;
	private DrawingData drawing;
	private FontTableData fontTable;
	private StyleDefinition[] styles;
	private HeaderFooterTable documentParts;
	private AnnotationTable annotations;
	private EndnoteTable endnotes;
	private FootnoteTable footnotes;
	private RevisionTable revisions;
	private byte[] tableBlob;
	private byte[] pictureBlob;
	private byte[] listBlob;
	private ComplexPart complexPart;
	/// <summary>
	/// BuildTables copies these into a new font table only when fonts are included in the write.
	/// </summary>
	private int[] fontIds;
	/// <summary>
	/// ReadStyles looks these up from the string table's standard font indexes, and
	/// ReadStyleDefinitions turns them back into indexes through a StyleNameMap.
	/// </summary>
	private string primaryName;
	private string secondaryName;
	private string tertiaryName;
	private string quaternaryName;
	private PageSetupData pageSetup;
	private NameTable stringTable = new NameTable((ushort)18);
	/// <summary>
	/// BuildEncodings fills both lists. fileOffsets holds one decoded start offset per piece plus a
	/// closing offset, so it is one entry longer than encodings.
	/// </summary>
	private List<uint> fileOffsets = new List<uint>();
	private List<Encoding> encodings = new List<Encoding>();
	private DataBlockTable dataBlocks = new DataBlockTable();
	/// <summary>
	/// Parallel lists filled pairwise by AddCharacterRun; index i of one belongs with index i of
	/// the other.
	/// </summary>
	private List<int> characterRunStarts = new List<int>();
	private List<int> characterRunPages = new List<int>();
	/// <summary>
	/// Parallel position and value lists, filled pairwise by AddAnsiRun and AddUnicodeRun.
	/// </summary>
	private List<uint> ansiRunPositions = new List<uint>();
	private List<int> ansiRunValues = new List<int>();
	private List<uint> unicodeRunPositions = new List<uint>();
	private List<int> unicodeRunValues = new List<int>();

	internal WordBinaryReader(FileInfoBlock fileInfo)
	{
		this.fileInfo = fileInfo;
	}

	internal HeaderFooterTable DocumentParts
	{
		get
		{
			if (documentParts == null)
				documentParts = new HeaderFooterTable();
			return documentParts;
		}
	}

	internal AnnotationTable Annotations
	{
		get
		{
			if (annotations == null)
				annotations = new AnnotationTable();
			return annotations;
		}
	}

	internal EndnoteTable Endnotes
	{
		get
		{
			if (endnotes == null)
				endnotes = new EndnoteTable();
			return endnotes;
		}
	}

	internal FootnoteTable Footnotes
	{
		get
		{
			if (footnotes == null)
				footnotes = new FootnoteTable();
			return footnotes;
		}
	}

	/// <summary>
	/// Throws until ReadDocument or ReadStructures has created the clx.
	/// </summary>
	internal ClxStructure ClxTable
	{
		get
		{
			if (clx == null)
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 16));
			return clx;
		}
	}

	internal StyleSheetData StyleSheet
	{
		get
		{
			if (styleSheet == null)
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 12));
			return styleSheet;
		}
		set { styleSheet = value; }
	}

	internal NameTable StringTable
	{
		get { return stringTable; }
		set { stringTable = value; }
	}

	internal StyleDefinition[] Styles
	{
		get { return styles; }
		set { styles = value; }
	}

	internal FontTableData FontTable
	{
		get { return fontTable; }
	}

	internal PlcPositions FileCharPositions
	{
		get { return fileCharPositions; }
	}

	internal PlcPositions CpPositions
	{
		get { return cpPositions; }
	}

	internal int[] FontIds
	{
		get { return fontIds; }
		set { fontIds = value; }
	}

	/// <summary>
	/// Counts the closing position that BuildTables appends after the run starts; for example, 3
	/// added runs give 4.
	/// </summary>
	internal int PositionCount
	{
		get { return characterRunStarts.Count + 1; }
	}

	internal ListFormatTable ListTable
	{
		get
		{
			if (listTable == null)
				listTable = new ListFormatTable();
			return listTable;
		}
	}

	internal ListOverrideTable ListOverrides
	{
		get
		{
			if (listOverrides == null)
				listOverrides = new ListOverrideTable();
			return listOverrides;
		}
	}

	internal DataBlockTable DataBlocks
	{
		get { return dataBlocks; }
		set { dataBlocks = value; }
	}

	internal DrawingData Drawing
	{
		get
		{
			if (drawing == null)
				drawing = new DrawingData();
			return drawing;
		}
		set { drawing = value; }
	}

	internal List<uint> FileOffsets
	{
		get { return fileOffsets; }
	}

	/// <summary>
	/// Unlike DocumentParts, this never creates a table, so null here means no header and footer
	/// data was read or requested.
	/// </summary>
	internal HeaderFooterTable CachedParts
	{
		get { return documentParts; }
	}

	internal DrawingDocument EscherDocument
	{
		get
		{
			if (drawingDocument == null)
				drawingDocument = new DrawingDocument((WelriTec.Document)null);
			return drawingDocument;
		}
		set { drawingDocument = value; }
	}

	internal RevisionTable Revisions
	{
		get
		{
			if (revisions == null)
				revisions = new RevisionTable();
			return revisions;
		}
		set { revisions = value; }
	}

	internal byte[] TableBlob
	{
		get { return tableBlob; }
		set { tableBlob = value; }
	}

	internal FileInfoBlock FileInfo
	{
		get { return fileInfo; }
	}

	internal string PrimaryName
	{
		get { return primaryName; }
		set { primaryName = value; }
	}

	internal string SecondaryName
	{
		get { return secondaryName; }
		set { secondaryName = value; }
	}

	internal string TertiaryName
	{
		get { return tertiaryName; }
		set { tertiaryName = value; }
	}

	internal string QuaternaryName
	{
		get { return quaternaryName; }
		set { quaternaryName = value; }
	}

	internal PageSetupData PageSetup
	{
		get { return pageSetup; }
		set { pageSetup = value; }
	}

	internal byte[] PictureBlob
	{
		get { return pictureBlob; }
		set { pictureBlob = value; }
	}

	internal byte[] ListBlob
	{
		get { return listBlob; }
		set { listBlob = value; }
	}

	/// <summary>
	/// Order matters here. ReadStyles resolves font names through the style sheet from
	/// ReadStyleSheet. BuildEncodings needs the piece table from ReadComplexData. ReadPageSetup
	/// uses fontTable and DataBlocks, which are read earlier.
	/// </summary>
	internal void ReadDocument(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 3));
		FileInfoBlock info = fileInfo;
		stream.Position = info.ClxStructureOffset;
		clx = new ClxStructure(stream, info.ClxStructureLength);
		ReadStyleSheet(stream, info);
		ReadLists(info, stream);
		stream.Position = info.RevisionsOffset;
		ReadRevisions(info, stream);
		stream.Position = info.CharPositionsOffset;
		fileCharPositions = new PlcPositions(stream, info.CharPositionsLength);
		stream.Position = info.CpPositionsOffset;
		cpPositions = new PlcPositions(stream, info.CpPositionsLength);
		ReadStyles(stream);
		// A zero font table length leaves fontTable null, and ReadPageSetup then receives that
		// null.
		if (info.FontTableLength > 0)
		{
			stream.Position = info.FontTableOffset;
			fontTable = new FontTableData(stream, info.FontTableLength);
		}
		ReadDrawing(info, stream);
		ReadDataBlocks(info, stream);
		ReadComplexData(stream);
		BuildEncodings();
		ReadEndnotes(info, stream);
		ReadAnnotations(info, stream);
		ReadFootnotes(info, stream);
		ReadDocumentParts(info, stream);
		ReadTableBlob(info, stream);
		ReadPageSetup(info, stream);
		ReadPictureBlob(info, stream);
		ReadListBlob(info, stream);
	}

	/// <summary>
	/// Writes every table one after another from the current stream position and records each
	/// offset and length in the FileInfoBlock. writeAll adds the font table and the endnote,
	/// annotation and footnote tables. BuildTables must run first, because it replaces clx,
	/// pieceTable and both position tables, which the following writes use.
	/// </summary>
	internal void ReadStructures(Stream stream, bool writeAll)
	{
		FileInfoBlock info = fileInfo;
		BuildTables(writeAll);
		// The offset is taken before writing and the length is the difference afterwards; most
		// tables below follow the same pattern.
		info.StyleSheetOffset = (int)stream.Position;
		WriteStyleSheet(stream);
		info.StyleSheetLength = (int)(stream.Position - info.StyleSheetOffset);
		WriteStyles(stream);
		// WriteStyles sets StylesOffset itself, so this length spans the header size, the string
		// table and every style entry. The current and original length fields get the same value.
		int stylesLength = (int)(stream.Position - info.StylesOffset);
		info.StylesLength = stylesLength;
		info.OriginalStylesLength = stylesLength;
		info.ClxStructureOffset = (int)stream.Position;
		info.ClxStructureLength = clx.Write(stream);
		info.CharPositionsOffset = (int)stream.Position;
		fileCharPositions.Write(stream);
		info.CharPositionsLength = fileCharPositions.Size;
		// Moves to the offset plus the reported Size rather than trusting where Write left the
		// stream, so the next table starts exactly where the recorded length says this one ends.
		stream.Position = info.CharPositionsOffset + info.CharPositionsLength;
		info.CpPositionsOffset = (int)stream.Position;
		cpPositions.Write(stream);
		info.CpPositionsLength = cpPositions.Size;
		if (writeAll)
		{
			info.FontTableOffset = (int)stream.Position;
			// Starts at zero so the header records an empty font table when there are no font ids.
			info.FontTableLength = 0;
			if (fontTable != null && fontTable.FontIds != null)
				info.FontTableLength = fontTable.Write(stream);
		}
		info.ComplexDataOffset = (int)stream.Position;
		pieceTable.Write(stream);
		info.ComplexDataLength = pieceTable.Size;
		WriteDrawing(stream);
		WriteRevisions(stream, info);
		WriteLists(stream, info);
		WriteDataBlocks(stream, info);
		if (writeAll)
		{
			WriteEndnotes(info, stream);
			WriteAnnotations(info, stream);
			WriteFootnotes(info, stream);
		}
		WriteDocumentParts(stream, info);
		WriteTableBlob(info, stream);
		WritePageSetup(info, stream);
		WritePictureBlob(info, stream);
		WriteListBlob(info, stream);
	}

	/// <summary>
	/// Finds the piece whose half-open range [CharPositions[i], CharPositions[i + 1]) holds cp and
	/// adds the character distance to that piece's decoded offset, doubled for Unicode pieces. For
	/// example, a Unicode piece starting at character 10 with offset 0x800 maps cp 13 to 0x800 + 3
	/// * 2 = 0x806. As a side effect, fileInfo.TextEncoding takes the encoding of the piece used.
	/// </summary>
	internal uint CpToOffset(uint cp)
	{
		uint offset = uint.MaxValue;
		PieceTableBuffer pieces = pieceTable;
		int count = pieces.PieceCount;
		bool unicode;
		for (int i = 0; i < count; i++)
		{
			if (cp < pieces.CharPositions[i] || cp >= pieces.CharPositions[i + 1])
				continue;
			offset = DecodeFileOffset(pieces.Descriptors[i].FileOffset, out unicode);
			if (unicode)
			{
				offset += (cp - pieces.CharPositions[i]) * 2u;
				fileInfo.TextEncoding = Encoding.Unicode;
			}
			else
			{
				offset += cp - pieces.CharPositions[i];
				fileInfo.TextEncoding = Encoding.ASCII;
			}
			break;
		}
		// No piece matched, as happens for the final character position that BuildEncodings passes
		// in. The offset is extrapolated from the last piece: a one-byte piece starting at
		// character 0 with decoded offset 0x800 gives cp 100 the offset 0x864.
		if (offset == uint.MaxValue)
		{
			int last = pieces.PieceCount - 1;
			offset = DecodeFileOffset(pieces.Descriptors[last].FileOffset, out unicode);
			if (unicode)
			{
				offset += (cp - pieces.CharPositions[last]) * 2u;
				fileInfo.TextEncoding = Encoding.Unicode;
			}
			else
			{
				offset += cp - pieces.CharPositions[last];
				fileInfo.TextEncoding = Encoding.ASCII;
			}
		}
		return offset;
	}

	/// <summary>
	/// Returns null rather than an empty array when there are no lists. Each list i is paired with
	/// override data at the same index, and listOverrides is read without a null check, so it must
	/// exist whenever listTable has entries. ReadLists creates both tables together.
	/// </summary>
	internal ListLevelInfo[] BuildListLevels()
	{
		if (listTable == null || listTable.Count == 0)
			return null;
		int count = listTable.Count;
		ListLevelInfo[] levels = new ListLevelInfo[count];
		for (int i = 0; i < count; i++)
		{
			levels[i] = new ListLevelInfo(listTable.GetList(i), listOverrides.GetOverride(i), listOverrides.GetLevelOverrides(i), listOverrides.GetTemplate(i), listOverrides.GetStartAt(i), listOverrides.GetFormatting(i));
			levels[i].Index = i;
		}
		return levels;
	}

	/// <summary>
	/// BuildTables later turns the page into the descriptor's file offset by multiplying it by 512;
	/// page 3 gives 1536.
	/// </summary>
	internal void AddCharacterRun(int start, int page)
	{
		characterRunStarts.Add(start);
		characterRunPages.Add(page);
	}

	internal void AddAnsiRun(uint position, int value)
	{
		ansiRunPositions.Add(position);
		ansiRunValues.Add(value);
	}

	internal void AddUnicodeRun(uint position, int value)
	{
		unicodeRunPositions.Add(position);
		unicodeRunValues.Add(value);
	}

	/// <summary>
	/// Builds one definition slot per style in nameMap. Slots whose format is
	/// ParagraphFormat2.Empty stay null, and WriteStyles writes those as two zero bytes. The method
	/// ends by mapping the four font names to indexes and replacing the style sheet with font
	/// entries.
	/// </summary>
	internal void ReadStyleDefinitions(StyleNameMap nameMap)
	{
		int count = nameMap.StyleCount;
		StringTable.StyleCount = (ushort)count;
		StyleDefinition[] definitions = new StyleDefinition[count];
		ushort userStyleId = 4094;
		for (int i = 0; i < count; i++)
		{
			ParagraphFormat2 format = nameMap.GetStyle(i);
			StyleDefinition style = null;
			if (!ReferenceEquals(format, ParagraphFormat2.Empty))
			{
				// A negative identifier means none was set, and every such style gets the same id,
				// 4094.
				int identifier = format.Identifier > -1 ? format.Identifier : userStyleId;
				ushort id = (ushort)identifier;
				style = new StyleDefinition(format.Name, id, StringTable);
				// Ids 1 through 9 are always quick styles and are unhidden when used; other ids
				// are quick styles only when the format marks them so.
				if (id > 0 && id < 10)
				{
					style.IsQuickStyle = true;
					style.UnhideWhenUsed = true;
				}
				else if (format.IsQuickStyle)
				{
					style.IsQuickStyle = true;
				}
				style.BaseStyleIndex = (ushort)format.BaseStyleIndex;
				style.LinkStyleIndex = (ushort)format.LinkStyleIndex;
				style.IsHidden = format.IsHidden;
				style.IsSemiHidden = format.IsSemiHidden;
				style.IsLocked = format.IsLocked;
				style.IsPersonal = format.IsPersonal;
				// The next style index is copied only when it lies within the style count;
				// otherwise it keeps the value from StyleDefinition's constructor.
				if (format.NextStyleIndex >= 0 && format.NextStyleIndex < count)
					style.NextStyleIndex = (ushort)format.NextStyleIndex;
				if (format.IsCharacterStyle)
				{
					style.Type = WordStyleType.CharacterStyle;
					style.CharacterProperties = format.CharacterFormat.GetProperties();
					style.ParagraphProperties = null;
				}
				else if (style.Type == WordStyleType.TableStyle && format.TableStyleData != null)
				{
					style.UpxCount = 3;
					style.TableStyleData = new byte[format.TableStyleData.Length];
					Buffer.BlockCopy(format.TableStyleData, 0, style.TableStyleData, 0, format.TableStyleData.Length);
				}
				else
				{
					style.Type = WordStyleType.ParagraphStyle;
					style.ParagraphProperties = format.ParagraphFormat.GetProperties();
					style.CharacterProperties = format.CharacterFormat.GetProperties();
				}
			}
			definitions[i] = style;
		}
		Styles = definitions;
		// The three standard font slots stay 0 when their name is null; the fourth name goes to
		// BidiFontIndex instead of this array.
		ushort[] fontIndexes = new ushort[3];
		if (primaryName != null)
			fontIndexes[0] = (ushort)nameMap.GetFontIndex(primaryName);
		if (secondaryName != null)
			fontIndexes[1] = (ushort)nameMap.GetFontIndex(secondaryName);
		if (tertiaryName != null)
			fontIndexes[2] = (ushort)nameMap.GetFontIndex(tertiaryName);
		if (quaternaryName != null)
			StringTable.BidiFontIndex = (ushort)nameMap.GetFontIndex(quaternaryName);
		StringTable.StandardFontIndexes = fontIndexes;
		BuildFontEntries(nameMap);
	}

	/// <summary>
	/// The collections are set to null, not emptied, so AddCharacterRun, GetEncodingAt and the
	/// write path throw until new ones are assigned.
	/// </summary>
	internal void Reset()
	{
		fileInfo = null;
		clx = null;
		pieceTable = null;
		styleSheet = null;
		listTable = null;
		fileCharPositions = null;
		cpPositions = null;
		drawing = null;
		fontTable = null;
		stringTable = null;
		fileOffsets = null;
		encodings = null;
		dataBlocks = null;
		drawingDocument = null;
		documentParts = null;
		annotations = null;
		endnotes = null;
		footnotes = null;
		revisions = null;
		tableBlob = null;
		pictureBlob = null;
		complexPart = null;
		characterRunStarts = null;
		characterRunPages = null;
		ansiRunPositions = null;
		ansiRunValues = null;
		unicodeRunPositions = null;
		unicodeRunValues = null;
		pageSetup = null;
	}

	/// <summary>
	/// A linear search with inclusive bounds at both ends, so a position on a boundary matches the
	/// earlier piece. With offsets [0x800, 0x900, 0xA00], position 0x900 returns encodings[0]. When
	/// no piece matches, it falls back to fileInfo.TextEncoding, which CpToOffset last set.
	/// BuildEncodings must have run first.
	/// </summary>
	internal Encoding GetEncodingAt(long position)
	{
		for (int i = 0; i < pieceTable.PieceCount; i++)
		{
			if (fileOffsets[i] <= position && position <= fileOffsets[i + 1])
				return encodings[i];
		}
		return fileInfo.TextEncoding;
	}

	/// <summary>
	/// The inverse of CpToOffset, using the cached offsets. It finds the piece whose byte range
	/// holds fc and divides the byte distance by the character size. For example, a one-byte piece
	/// starting at byte 0x900 and character 64 maps fc 0x910 to 64 + 16 = 80. An fc exactly on a
	/// boundary uses the next piece, which gives a distance of 0, so the earlier piece's character
	/// size does not matter. The result is 0 when nothing matches.
	/// </summary>
	internal uint FcToCp(uint fc)
	{
		uint cp = 0u;
		int count = fileOffsets.Count - 1;
		for (int i = 0; i < count; i++)
		{
			if (fc < fileOffsets[i] || fc > fileOffsets[i + 1])
				continue;
			uint charSize = encodings[i] == Encoding.Unicode ? 2u : 1u;
			int piece = i;
			if (fc == fileOffsets[i + 1])
				piece++;
			cp = pieceTable.CharPositions[piece] + (fc - fileOffsets[piece]) / charSize;
			break;
		}
		return cp;
	}

	/// <summary>
	/// The offset is the character distance from the selected piece's first character, times its
	/// character size, plus the piece's start offset. The result is 0 when no entry matches.
	/// </summary>
	internal long CpToFc(uint cp)
	{
		uint fc = 0u;
		int count = fileOffsets.Count - 1;
		for (int i = 0; i < count; i++)
		{
			if (cp < fileOffsets[i] || cp > fileOffsets[i + 1])
				continue;
			uint charSize = encodings[i] == Encoding.Unicode ? 2u : 1u;
			int piece = i;
			if (cp == fileOffsets[i + 1])
				piece++;
			fc = (cp - pieceTable.CharPositions[piece]) * charSize + fileOffsets[piece];
			break;
		}
		return fc;
	}

	/// <summary>
	/// Header/footer and any kind not listed report true without checking a table; the other kinds
	/// require a non-null table with at least one entry.
	/// </summary>
	internal bool HasSubdocument(WordSubdocument subdocument)
	{
		switch (subdocument)
		{
			case WordSubdocument.Footnote:
				return endnotes != null && endnotes.Count > 0;
			case WordSubdocument.HeaderFooter:
				return true;
			case WordSubdocument.Endnote:
				return footnotes != null && footnotes.Count > 0;
			case WordSubdocument.Annotation:
				return annotations != null && annotations.Count > 0;
			case WordSubdocument.TextBox:
				return documentParts != null && documentParts.TextBoxes != null && documentParts.TextBoxes.Count > 0;
			case WordSubdocument.HeaderTextBox:
				return documentParts != null && documentParts.HeaderTextBoxes != null && documentParts.HeaderTextBoxes.Count > 0;
			default:
				return true;
		}
	}

	internal bool HasDrawing()
	{
		return drawing != null;
	}

	/// <summary>
	/// Replaces the style sheet with one entry per font name in nameMap. Every entry gets the same
	/// fixed pitch, family, weight and TrueType flag, and gets Panose data only when FontData has
	/// that name.
	/// </summary>
	private void BuildFontEntries(StyleNameMap nameMap)
	{
		StyleSheetData sheet = new StyleSheetData();
		sheet.Count = nameMap.FontNames.Count;
		int count = sheet.Entries.Length;
		for (int i = 0; i < count; i++)
		{
			StyleEntry entry = new StyleEntry();
			if (nameMap.FontData.ContainsKey(nameMap.FontNames[i]))
				entry.Panose = nameMap.FontData[nameMap.FontNames[i]];
			entry.Name = nameMap.FontNames[i];
			entry.Pitch = 2;
			entry.IsTrueType = true;
			entry.Family = 1;
			entry.Weight = 400;
			sheet.Entries[i] = entry;
		}
		StyleSheet = sheet;
	}

	private void ReadStyleSheet(Stream stream, FileInfoBlock info)
	{
		styleSheet = new StyleSheetData();
		stream.Position = info.StyleSheetOffset;
		styleSheet.Read(stream, info.StyleSheetLength);
	}

	private void WriteStyleSheet(Stream stream)
	{
		styleSheet.Write(stream);
	}

	/// <summary>
	/// Writes a 16-bit header size, then the string table, then for each style a 16-bit size
	/// followed by its bytes, or two zero bytes for an empty slot. StyleCount is updated to
	/// styles.Length first, so the count in the string table matches the entries that follow.
	/// </summary>
	private void WriteStyles(Stream stream)
	{
		int position = (int)stream.Position;
		fileInfo.StylesOffset = position;
		fileInfo.OriginalStylesOffset = position;
		ushort styleCount = (ushort)styles.Length;
		ushort headerSize = (ushort)stringTable.HeaderSize;
		WriteUInt16(stream, headerSize);
		stringTable.StyleCount = styleCount;
		stringTable.Write(stream);
		for (int i = 0; i < styles.Length; i++)
		{
			StyleDefinition style = styles[i];
			if (style == null || style.Name == null)
			{
				stream.Write(new byte[2], 0, 2);
				continue;
			}
			// Styles with identifier 0 or 65 always get base index 4095, overriding any value set
			// earlier.
			if (style.Identifier == 0 || style.Identifier == 65)
				style.BaseStyleIndex = 4095;
			WriteUInt16(stream, (ushort)style.Size);
			style.Write(stream);
		}
	}

	/// <summary>
	/// BitConverter uses the machine's byte order, which is little-endian on common platforms; the
	/// return value is always 2.
	/// </summary>
	private int WriteUInt16(Stream stream, ushort value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	/// <summary>
	/// A standard font name is taken only when its index lies within the style sheet entries. Any
	/// name still null or empty afterwards gets the same default string, so the four names are
	/// never null after reading.
	/// </summary>
	private void ReadStyles(Stream stream)
	{
		long end = ReadStringTable(stream);
		ReadStyleEntries(stream, end);
		if (StringTable.StandardFontIndexes[0] < styleSheet.Entries.Length)
			primaryName = styleSheet.Entries[StringTable.StandardFontIndexes[0]].Name;
		if (StringTable.StandardFontIndexes[1] < styleSheet.Entries.Length)
			secondaryName = styleSheet.Entries[StringTable.StandardFontIndexes[1]].Name;
		if (StringTable.StandardFontIndexes[2] < styleSheet.Entries.Length)
			tertiaryName = styleSheet.Entries[StringTable.StandardFontIndexes[2]].Name;
		if (StringTable.BidiFontIndex < styleSheet.Entries.Length)
			quaternaryName = styleSheet.Entries[StringTable.BidiFontIndex].Name;
		if (string.IsNullOrEmpty(primaryName))
			primaryName = WelriTec.BookmarkStart.b("", 0);
		if (string.IsNullOrEmpty(secondaryName))
			secondaryName = WelriTec.BookmarkStart.b("", 0);
		if (string.IsNullOrEmpty(tertiaryName))
			tertiaryName = WelriTec.BookmarkStart.b("", 0);
		if (string.IsNullOrEmpty(quaternaryName))
			quaternaryName = WelriTec.BookmarkStart.b("", 0);
	}

	/// <summary>
	/// Throws when the styles length is not positive. Returns the end of the styles block, and
	/// ReadStyleEntries continues from wherever the NameTable constructor leaves the stream.
	/// </summary>
	private long ReadStringTable(Stream stream)
	{
		int offset = fileInfo.StylesOffset;
		int length = fileInfo.StylesLength;
		if (length <= 0)
			throw new Exception(WelriTec.BookmarkStart.b("", 18));
		stream.Position = offset;
		ushort headerSize = BinaryHelper.ReadUInt16(stream);
		stringTable = new NameTable(stream, (int)headerSize);
		return offset + length;
	}

	/// <summary>
	/// Reads StyleCount entries from the string table, each prefixed with its 16-bit size.
	/// </summary>
	private void ReadStyleEntries(Stream stream, long end)
	{
		int count = stringTable.StyleCount;
		StyleDefinition[] definitions = new StyleDefinition[count];
		for (int i = 0; i < count; i++)
		{
			ushort size = BinaryHelper.ReadUInt16(stream);
			definitions[i] = new StyleDefinition(stream, (int)size, stringTable);
		}
		styles = definitions;
	}

	/// <summary>
	/// Rebuilds the write-side tables from the collected runs. The clx gets one descriptor per
	/// character run, with modifier -1, plus a closing position equal to the summed length of all
	/// seven text parts. Both position tables end with TextEndOffset. The piece table is a single
	/// piece covering characters 0 to that total.
	/// </summary>
	private void BuildTables(bool includeFonts)
	{
		clx = new ClxStructure();
		clx.Count = characterRunStarts.Count;
		for (int i = 0; i < characterRunStarts.Count; i++)
		{
			clx.Positions[i] = characterRunStarts[i];
			clx.Descriptors[i].Modifier = -1;
			clx.Descriptors[i].FileOffset = (uint)(512 * characterRunPages[i]);
		}
		int textLength = fileInfo.MainTextLength + fileInfo.FootnoteTextLength + fileInfo.HeaderTextLength + fileInfo.AnnotationTextLength + fileInfo.EndnoteTextLength + fileInfo.TextBoxTextLength + fileInfo.HeaderTextBoxTextLength;
		clx.Positions[characterRunStarts.Count] = textLength;
		fileCharPositions = new PlcPositions();
		fileCharPositions.Count = unicodeRunPositions.Count;
		for (int i = 0; i < unicodeRunPositions.Count; i++)
		{
			fileCharPositions.Positions[i] = unicodeRunPositions[i];
			SprmValue value = new SprmValue();
			value.Value = unicodeRunValues[i];
			fileCharPositions.Values[i] = value;
		}
		fileCharPositions.Positions[fileCharPositions.Count] = (uint)fileInfo.TextEndOffset;
		cpPositions = new PlcPositions();
		cpPositions.Count = ansiRunPositions.Count;
		for (int i = 0; i < ansiRunPositions.Count; i++)
		{
			cpPositions.Positions[i] = ansiRunPositions[i];
			SprmValue value = new SprmValue();
			value.Value = ansiRunValues[i];
			cpPositions.Values[i] = value;
		}
		cpPositions.Positions[cpPositions.Count] = (uint)fileInfo.TextEndOffset;
		pieceTable = new PieceTableBuffer();
		pieceTable.PieceCount = 1;
		pieceTable.CharPositions[0] = 0u;
		pieceTable.CharPositions[1] = (uint)textLength;
		PieceDescriptor descriptor = pieceTable.Descriptors[0];
		// The one-byte value decodes to the same byte as the Unicode one: DecodeFileOffset clears
		// 0x40000000 from 0x40001000, leaving 0x1000, and halves it to 0x800.
		descriptor.FileOffset = fileInfo.TextEncoding == Encoding.Unicode ? 0x800u : 0x40001000u;
		pieceTable.Descriptors[0].NoParagraphEnd = true;
		if (includeFonts)
		{
			fontTable = new FontTableData();
			fontTable.FontIds = fontIds;
		}
	}

	/// <summary>
	/// Bit 0x40000000 marks a piece of one-byte characters; the bit is cleared and the rest halved
	/// to get the byte offset. Without the bit the value is returned unchanged and the piece counts
	/// as Unicode.
	/// </summary>
	private uint DecodeFileOffset(uint fileOffset, out bool unicode)
	{
		unicode = true;
		if ((fileOffset & 0x40000000u) != 0u)
		{
			fileOffset &= 0xBFFFFFFFu;
			fileOffset /= 2u;
			unicode = false;
		}
		return fileOffset;
	}

	/// <summary>
	/// Walks tagged blocks until the end of the region. A sprm block has a 16-bit size; a piece
	/// table block has a 32-bit size that is checked against the bytes left. A later block of the
	/// same type replaces an earlier one. An unknown tag throws, and so does the -1 that ReadByte
	/// returns at the end of the stream, as does any short read.
	/// </summary>
	private void ReadComplexData(Stream stream)
	{
		int offset = fileInfo.ComplexDataOffset;
		int length = fileInfo.ComplexDataLength;
		long end = offset + length;
		stream.Position = offset;
		while (stream.Position < end)
		{
			WordComplexBlockType blockType = (WordComplexBlockType)stream.ReadByte();
			switch (blockType)
			{
				case WordComplexBlockType.Sprms:
				{
					int size = ReadUInt16(stream);
					byte[] data = new byte[size];
					if (stream.Read(data, 0, size) != size)
						throw new Exception(WelriTec.BookmarkStart.b("", 18));
					complexPart = new ComplexPart();
					complexPart.Load(data, 0, size);
					break;
				}
				case WordComplexBlockType.PieceTable:
				{
					byte[] sizeBytes = new byte[4];
					if (stream.Read(sizeBytes, 0, 4) != 4)
						throw new Exception(WelriTec.BookmarkStart.b("", 18));
					int size = BitConverter.ToInt32(sizeBytes, 0);
					if (size < 0 || size > end - stream.Position)
						throw new Exception(WelriTec.BookmarkStart.b("", 18));
					byte[] data = new byte[size];
					if (stream.Read(data, 0, size) != size)
						throw new Exception(WelriTec.BookmarkStart.b("", 18));
					pieceTable = new PieceTableBuffer(data);
					break;
				}
				default:
					throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 18));
			}
		}
	}

	/// <summary>
	/// A short read throws instead of returning a partial value; byte order follows BitConverter.
	/// </summary>
	private ushort ReadUInt16(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 4));
		byte[] bytes = new byte[2];
		if (stream.Read(bytes, 0, 2) != 2)
			throw new Exception(WelriTec.BookmarkStart.b("", 4));
		return BitConverter.ToUInt16(bytes, 0);
	}

	private void WriteDrawing(Stream stream)
	{
		// When no drawing was read or assigned, nothing is written and the header keeps its
		// earlier shape offsets.
		if (drawing == null)
			return;
		fileInfo.MainShapesOffset = (int)stream.Position;
		fileInfo.MainShapesLength = drawing.WriteMainShapes(stream);
		fileInfo.HeaderShapesOffset = (int)stream.Position;
		fileInfo.HeaderShapesLength = drawing.WriteHeaderShapes(stream);
		fileInfo.DrawingGroupOffset = (int)stream.Position;
		fileInfo.DrawingGroupLength += 2 + drawing.WriteDrawingGroup(stream);
	}

	private void ReadDrawing(FileInfoBlock info, Stream stream)
	{
		// Both lengths must be nonzero; otherwise drawing stays null and HasDrawing returns false.
		if (info.DrawingDataLength != 0 && info.ShapeDataLength != 0)
			drawing = new DrawingData(info, stream);
	}

	private void WriteDataBlocks(Stream stream, FileInfoBlock info)
	{
		info.DataBlocksOffset = (int)stream.Position;
		info.DataBlocksLength = dataBlocks.Write(stream);
	}

	private void ReadDataBlocks(FileInfoBlock info, Stream stream)
	{
		stream.Position = info.DataBlocksOffset;
		int length = info.DataBlocksLength;
		dataBlocks = new DataBlockTable(stream, info.DataBlocksOffset, length, info.DataBlocksFlags);
	}

	private void WriteRevisions(Stream stream, FileInfoBlock info)
	{
		if (revisions == null)
			return;
		int last = pieceTable.PieceCount;
		byte lastPosition = (byte)(pieceTable.CharPositions[last] + 1u);
		revisions.Write(stream, info, lastPosition);
	}

	private void ReadRevisions(FileInfoBlock info, Stream stream)
	{
		revisions = new RevisionTable(info, new BinaryReader(stream));
	}

	/// <summary>
	/// The overrides are written right after the list table, so listOverrides must exist whenever
	/// listTable has definitions.
	/// </summary>
	private void WriteLists(Stream stream, FileInfoBlock info)
	{
		if (listTable == null || listTable.DefinitionCount == 0)
			return;
		listTable.Write(stream, info);
		int last = pieceTable.PieceCount;
		int textEnd = (int)pieceTable.CharPositions[last] + 2;
		listOverrides.Write(stream, info, textEnd);
	}

	private void ReadLists(FileInfoBlock info, Stream stream)
	{
		stream.Position = info.ListTableOffset;
		int listLength = info.ListTableLength;
		int overridesOffset = info.ListOverridesOffset;
		int overridesLength = info.ListOverridesLength;
		int namesOffset = info.ListNamesOffset;
		int namesLength = info.ListNamesLength;
		// All three lengths must be positive; otherwise both tables stay null, and the lazy
		// getters create empty ones on demand.
		if (listLength > 0 && overridesLength > 0 && namesLength > 0)
		{
			listTable = new ListFormatTable(stream, listLength);
			listOverrides = new ListOverrideTable(stream, listTable.Count, overridesOffset, overridesLength, namesOffset, namesLength);
		}
	}

	/// <summary>
	/// Builds the per-piece cache used by GetEncodingAt and FcToCp, with Windows-1252 for one-byte
	/// pieces. Clearing first means a repeated call replaces the cache instead of appending to it.
	/// The closing offset comes from CpToOffset at the final character position, which falls
	/// through to the last piece and also sets fileInfo.TextEncoding.
	/// </summary>
	private void BuildEncodings()
	{
		fileOffsets.Clear();
		encodings.Clear();
		int count = pieceTable.PieceCount;
		for (int i = 0; i < count; i++)
		{
			bool unicode;
			uint offset = DecodeFileOffset(pieceTable.Descriptors[i].FileOffset, out unicode);
			fileOffsets.Add(offset);
			encodings.Add(unicode ? Encoding.Unicode : Encoding.GetEncoding(1252));
		}
		fileOffsets.Add(CpToOffset(pieceTable.CharPositions[pieceTable.PieceCount]));
	}

	private void ReadDocumentParts(FileInfoBlock info, Stream stream)
	{
		// Header and footer data is read when any of the six story, break or bookmark lengths
		// checked by HasHeaderFooterText is positive.
		if (HasHeaderFooterText(info))
			documentParts = new HeaderFooterTable(info, stream);
	}

	private void ReadAnnotations(FileInfoBlock info, Stream stream)
	{
		if (info.AnnotationReferencesLength > 0 || info.AnnotationTextPositionsLength > 0)
			annotations = new AnnotationTable(stream, info);
	}

	private void ReadEndnotes(FileInfoBlock info, Stream stream)
	{
		if (info.EndnoteReferencesLength > 0 || info.EndnoteTextPositionsLength > 0)
			endnotes = new EndnoteTable(stream, info);
	}

	private void ReadFootnotes(FileInfoBlock info, Stream stream)
	{
		if (info.FootnoteReferencesLength > 0 || info.FootnoteTextPositionsLength > 0)
			footnotes = new FootnoteTable(stream, info);
	}

	private void WriteDocumentParts(Stream stream, FileInfoBlock info)
	{
		SubdocumentRange mainRange = drawingDocument.GetRange(ShapeDocType.Main);
		SubdocumentRange headerRange = drawingDocument.GetRange(ShapeDocType.HeaderFooter);
		// Returns before writing anything when the drawing document has neither a main nor a
		// header range. Otherwise, shape text ids are assigned before the parts are written, and
		// the drawing document always follows.
		if (mainRange == null && headerRange == null)
			return;
		if (documentParts != null)
		{
			if (documentParts.MainStories != null)
				mainRange.Shapes.AssignTextIds();
			if (documentParts.HeaderStories != null)
				headerRange.Shapes.AssignTextIds();
			int last = pieceTable.PieceCount;
			int headerEnd = info.HeaderTextLength + 2;
			int textEnd = (int)pieceTable.CharPositions[last];
			documentParts.Write(stream, info, textEnd, headerEnd);
		}
		info.DrawingDocumentOffset = (int)stream.Position;
		info.DrawingDocumentLength = (int)drawingDocument.Write(stream);
	}

	private void WriteAnnotations(FileInfoBlock info, Stream stream)
	{
		if (annotations != null)
			annotations.Write(stream, info);
	}

	private void WriteEndnotes(FileInfoBlock info, Stream stream)
	{
		if (endnotes == null)
			return;
		// The blocks are taken from DataBlocks at write time, so the table writes the current
		// blocks rather than those it was read with.
		endnotes.Blocks = DataBlocks.EndnoteBlocks;
		endnotes.Write(stream, info);
	}

	private void WriteFootnotes(FileInfoBlock info, Stream stream)
	{
		if (footnotes == null)
			return;
		footnotes.Blocks = DataBlocks.FootnoteBlocks;
		footnotes.Write(stream, info);
	}

	private void ReadTableBlob(FileInfoBlock info, Stream stream)
	{
		// Reads unconditionally, so a zero length gives an empty array, and WriteTableBlob later
		// writes a zero-length blob at the current position.
		stream.Position = info.TableBlobOffset;
		tableBlob = new byte[info.TableBlobLength];
		stream.Read(tableBlob, 0, tableBlob.Length);
	}

	private void WriteTableBlob(FileInfoBlock info, Stream stream)
	{
		if (tableBlob == null)
			return;
		info.TableBlobOffset = (int)stream.Position;
		stream.Write(tableBlob, 0, tableBlob.Length);
		info.TableBlobLength = tableBlob.Length;
	}

	private void ReadPageSetup(FileInfoBlock info, Stream stream)
	{
		// Must run after ReadDataBlocks, because it copies section and document properties from
		// DataBlocks.
		pageSetup = new PageSetupData(info, stream, fontTable);
		pageSetup.SectionProperties = DataBlocks.SectionBlock.Properties;
		pageSetup.DocumentProperties = DataBlocks.DocumentProperties;
	}

	private void WritePageSetup(FileInfoBlock info, Stream stream)
	{
		if (pageSetup != null)
			pageSetup.Write(info, stream);
	}

	private bool HasHeaderFooterText(FileInfoBlock info)
	{
		bool hasText = false;
		if (info.HeaderStoriesLength > 0 || info.TextBoxStoriesLength > 0 || info.HeaderTextBoxStoriesLength > 0
			|| info.TextBoxBreaksLength > 0 || info.HeaderTextBoxBreaksLength > 0 || info.HeaderBookmarksLength > 0)
		{
			hasText = true;
		}
		return hasText;
	}

	private void ReadPictureBlob(FileInfoBlock info, Stream stream)
	{
		// Unlike the table blob, this is skipped for a non-positive length and stays null, so
		// WritePictureBlob writes nothing and the header keeps its earlier picture offset and
		// length.
		if (info.PictureBlobLength <= 0)
			return;
		stream.Position = info.PictureBlobOffset;
		pictureBlob = new byte[info.PictureBlobLength];
		stream.Read(pictureBlob, 0, pictureBlob.Length);
	}

	private void WritePictureBlob(FileInfoBlock info, Stream stream)
	{
		if (pictureBlob == null)
			return;
		info.PictureBlobOffset = (int)stream.Position;
		stream.Write(pictureBlob, 0, pictureBlob.Length);
		info.PictureBlobLength = pictureBlob.Length;
	}

	private void ReadListBlob(FileInfoBlock info, Stream stream)
	{
		// Same rule as the picture blob: a non-positive length leaves listBlob null, and
		// WriteListBlob then leaves the header fields untouched.
		if (info.ListBlobLength <= 0)
			return;
		stream.Position = info.ListBlobOffset;
		listBlob = new byte[info.ListBlobLength];
		stream.Read(listBlob, 0, listBlob.Length);
	}

	private void WriteListBlob(FileInfoBlock info, Stream stream)
	{
		if (listBlob == null)
			return;
		info.ListBlobOffset = (int)stream.Position;
		stream.Write(listBlob, 0, listBlob.Length);
		info.ListBlobLength = listBlob.Length;
	}
}
