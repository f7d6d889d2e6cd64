/*
 * Reads and writes the table stream of a binary document. ReadTables seeks to offsets held in the
 * sprᶀ given to the constructor and loads each table in a fixed order, while WriteDocumentTables
 * first rebuilds the position tables from entries collected by AddCharacterRun, AddOffsetEntry and
 * AddDataEntry, then writes every table in sequence and stores each table's start and length back
 * into that same sprᶀ. After reading, the block table is turned into the parallel fileOffsets and
 * encodings lists, which the conversion methods use to map between character positions and byte
 * offsets. Several tables are created lazily by their accessors, and ResetState nulls most of the
 * held references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Core.DataStreamParser.Escher;

[System.CLSCompliant(false)]
internal class WordBinaryWriter
{
	/// <summary>
	/// Stream name that this constant exposes to callers for the table stream.
	/// </summary>
	internal const string TableStreamName = "1Table";
	private const string TableNotReadMessage = "You can not get \"table\" object without calling the Read() method!";
	/// <summary>
	/// Shape containers come from here when the bookmark table is written; DocumentContext()
	/// creates an empty one on first use.
	/// </summary>
	internal DocumentContext documentContext;
	/// <summary>
	/// Holds the stream offsets and lengths: ReadTables reads them, and the write methods overwrite
	/// them with the new positions.
	/// </summary>
	private sprᶀ fileInfo;
	private BteTable bteTable;
	/// <summary>
	/// Loaded from a PieceTable block in ReadComplexBlocks when reading, or built as a single block
	/// in BuildTables when writing; the position conversions all depend on it.
	/// </summary>
	private BlockTable blockTable;
	private FontTable fontTable;
	private PieceTable2 pieceTable;
	private BookmarkRangeWriter bookmarkRanges;
	private sprἿ plcfTable;
	private sprἿ plcfSecondary;
	private FieldTable fieldTable;
	private ComplexTable complexTable;
	private StyleDefinition[] styleDefinitions;
	private sprᾗ bookmarkTable;
	private sprᾩ annotationTable;
	private sprḳ endnoteTable;
	private FootnoteTable footnoteTable;
	private SubdocumentTableIndex revisions;
	/// <summary>
	/// Raw byte ranges that are read and later written back unchanged, each with its position and
	/// length recorded in fileInfo.
	/// </summary>
	private byte[] characterBytes;
	private byte[] extraBytes;
	private byte[] trailingBytes;
	private ByteReader sprmReader;
	private int[] offsetArray;
	private string asciiFontName;
	private string eastAsianFontName;
	private string highAnsiFontName;
	private string complexFontName;
	private ShapeContainerWriter shapeContainer;
	/// <summary>
	/// Replaced by the table read in ReadStyleSheetHeader, so this initial instance matters only
	/// when a style sheet is built rather than read.
	/// </summary>
	private sprᤩ stringTable = new sprᤩ((ushort)18);
	/// <summary>
	/// One decoded byte offset per block plus a final end offset, so it always holds one more item
	/// than encodings.
	/// </summary>
	private List<uint> fileOffsets = new List<uint>();
	/// <summary>
	/// Unicode, or code page 1252, for each block, at the same index as the block's start in
	/// fileOffsets.
	/// </summary>
	private List<Encoding> encodings = new List<Encoding>();
	private DocumentVariables variableTable = new DocumentVariables();
	/// <summary>
	/// Run starts and page numbers form matching pairs and become the BteTable entries in
	/// BuildTables.
	/// </summary>
	private List<int> characterRunStarts = new List<int>();
	private List<int> characterRunPages = new List<int>();
	/// <summary>
	/// Positions and values at matching indexes; BuildTables turns them into plcfSecondary.
	/// </summary>
	private List<uint> offsetEntryPositions = new List<uint>();
	private List<int> offsetEntryValues = new List<int>();
	/// <summary>
	/// Positions and values at matching indexes; BuildTables turns them into plcfTable.
	/// </summary>
	private List<uint> dataEntryPositions = new List<uint>();
	private List<int> dataEntryValues = new List<int>();

	internal WordBinaryWriter(sprᶀ info)
	{
		fileInfo = info;
	}

	/// <summary>
	/// The accessors for bookmark, annotation, endnote and footnote tables create an empty table on
	/// first call, so callers never get null from them.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sprᾗ BookmarkTable()
	{
		if (bookmarkTable == null)
		{
			bookmarkTable = new sprᾗ();
		}

		return bookmarkTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᾩ AnnotationTable()
	{
		if (annotationTable == null)
		{
			annotationTable = new sprᾩ();
		}

		return annotationTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprḳ EndnoteTable()
	{
		if (endnoteTable == null)
		{
			endnoteTable = new sprḳ();
		}

		return endnoteTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FootnoteTable FootnoteTable()
	{
		if (footnoteTable == null)
		{
			footnoteTable = new FootnoteTable();
		}

		return footnoteTable;
	}

	/// <summary>
	/// Unlike the lazy accessors, this one throws when no table exists, because the BteTable is
	/// only filled by ReadTables or BuildTables.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal BteTable BteTable()
	{
		if (bteTable == null)
		{
			throw new InvalidOperationException(BookmarkStart.b("", 8));
		}

		return bteTable;
	}

	/// <summary>
	/// Also throws until a font table is read, built by BuildStyleSheet, or assigned through the
	/// setter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal FontTable FontTable()
	{
		if (fontTable == null)
		{
			throw new InvalidOperationException(BookmarkStart.b("", 11));
		}

		return fontTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void FontTable(FontTable value)
	{
		fontTable = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᤩ StringTable()
	{
		return stringTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void StringTable(sprᤩ value)
	{
		stringTable = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal StyleDefinition[] StyleDefinitions()
	{
		return styleDefinitions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void StyleDefinitions(StyleDefinition[] value)
	{
		styleDefinitions = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ComplexTable ComplexTableEntries()
	{
		return complexTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprἿ PlcfTable()
	{
		return plcfTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprἿ PlcfSecondary()
	{
		return plcfSecondary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int[] OffsetArray()
	{
		return offsetArray;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void OffsetArray(int[] value)
	{
		offsetArray = value;
	}

	/// <summary>
	/// One-based index for the next character run: with three runs added it returns 4.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int NextIndex()
	{
		return characterRunStarts.Count + 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PieceTable2 PieceTable()
	{
		if (pieceTable == null)
		{
			pieceTable = new PieceTable2();
		}

		return pieceTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BookmarkRangeWriter FormattedPages()
	{
		if (bookmarkRanges == null)
		{
			bookmarkRanges = new BookmarkRangeWriter();
		}

		return bookmarkRanges;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DocumentVariables VariableTable()
	{
		return variableTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void VariableTable(DocumentVariables value)
	{
		variableTable = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FieldTable Fields()
	{
		if (fieldTable == null)
		{
			fieldTable = new FieldTable();
		}

		return fieldTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Fields(FieldTable value)
	{
		fieldTable = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal List<uint> FileOffsets()
	{
		return fileOffsets;
	}

	/// <summary>
	/// Returns the field as it stands, so unlike BookmarkTable() it can return null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sprᾗ Bookmarks()
	{
		return bookmarkTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DocumentContext DocumentContext()
	{
		if (documentContext == null)
		{
			documentContext = new DocumentContext((Document)null);
		}

		return documentContext;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void DocumentContext(DocumentContext value)
	{
		documentContext = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SubdocumentTableIndex Revisions()
	{
		if (revisions == null)
		{
			revisions = new SubdocumentTableIndex();
		}

		return revisions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Revisions(SubdocumentTableIndex value)
	{
		revisions = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] CharacterBytes()
	{
		return characterBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void CharacterBytes(byte[] value)
	{
		characterBytes = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᶀ FileInfo()
	{
		return fileInfo;
	}

	/// <summary>
	/// Returns the ASCII font name field, which the NameAscii setter assigns.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal string NameHighAnsi()
	{
		return asciiFontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void NameAscii(string value)
	{
		asciiFontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string NameEastAsian()
	{
		return eastAsianFontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void NameEastAsian(string value)
	{
		eastAsianFontName = value;
	}

	/// <summary>
	/// Getter for the high-ANSI font name, which the NameHighAnsi setter assigns.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal string NameHighAnsi2()
	{
		return highAnsiFontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void NameHighAnsi(string value)
	{
		highAnsiFontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string NameComplex()
	{
		return complexFontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void NameComplex(string value)
	{
		complexFontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeContainerWriter ShapeContainer()
	{
		return shapeContainer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ShapeContainer(ShapeContainerWriter value)
	{
		shapeContainer = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] ExtraBytes()
	{
		return extraBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ExtraBytes(byte[] value)
	{
		extraBytes = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] TrailingBytes()
	{
		return trailingBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void TrailingBytes(byte[] value)
	{
		trailingBytes = value;
	}

	/// <summary>
	/// Loads every table from the stream at the offsets in fileInfo. The order matters: the font
	/// table is read before the style sheet because ReadStyleSheet indexes into it for font names,
	/// ReadComplexBlocks must fill blockTable before BuildOffsetTables, and complexTable must be
	/// read before ReadShapeContainer receives it.
	/// </summary>
	internal void ReadTables(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 2));
		}

		sprᶀ info = fileInfo;
		// Each table constructor reads from the current stream position, so the position is set
		// before each read that needs a fixed start.
		stream.Position = info.វ();
		bteTable = new BteTable(stream, info.azy());
		ReadFontTable(stream, info);
		ReadBookmarkTables(info, stream);
		stream.Position = info.ស();
		ReadRevisions(info, stream);
		stream.Position = info.baf();
		plcfTable = new sprἿ(stream, info.ឞ());
		stream.Position = info.ឈ();
		plcfSecondary = new sprἿ(stream, info.ទ());
		ReadStyleSheet(stream);
		// The complex table is only read when its length is positive; otherwise complexTable stays
		// as it was.
		if (info.ᝥ() > 0)
		{
			stream.Position = info.ឩ();
			complexTable = new ComplexTable(stream, info.ᝥ());
		}

		ReadFieldTable(info, stream);
		ReadVariables(info, stream);
		ReadComplexBlocks(stream);
		BuildOffsetTables();
		ReadEndnoteTable(info, stream);
		ReadAnnotationTable(info, stream);
		ReadFootnoteTable(info, stream);
		ReadBookmarkTable(info, stream);
		ReadCharacterBytes(info, stream);
		ReadShapeContainer(info, stream);
		ReadExtraBytes(info, stream);
		ReadTrailingBytes(info, stream);
	}

	/// <summary>
	/// Writes all tables one after another at the current stream position. BuildTables runs first
	/// so the BteTable, both position tables and the block table reflect the collected entries, and
	/// each write is bracketed by the stream position so that its start and length can be stored in
	/// info. When complex is false, the complex table and the endnote, annotation and footnote
	/// tables are skipped.
	/// </summary>
	internal void WriteDocumentTables(Stream stream, bool complex)
	{
		sprᶀ info = fileInfo;
		BuildTables(complex);
		info.baj((int)stream.Position);
		WriteFontTable(stream);
		// The length is the current position minus the start read back from info.ហ().
		info.ᝉ((int)(stream.Position - info.ហ()));
		WriteStyleSheet(stream);
		// The same style sheet length goes to two separate setters.
		int styleSheetLength = (int)(stream.Position - info.ᝧ());
		info.ឦ(styleSheetLength);
		info.យ(styleSheetLength);
		info.ព((int)stream.Position);
		info.ᝑ(bteTable.ᜄ(stream));
		info.ជ((int)stream.Position);
		plcfTable.ᜄ(stream);
		info.ច(plcfTable.ᜇ());
		// Moves the stream to info.baf() plus info.ឞ() before writing the secondary table, rather
		// than continuing straight after plcfTable.
		stream.Position = (long)(info.baf() + info.ឞ());
		info.bag((int)stream.Position);
		plcfSecondary.ᜄ(stream);
		info.bah(plcfSecondary.ᜇ());
		if (complex)
		{
			info.ឣ((int)stream.Position);
			// Length starts at zero so that an absent or empty complex table is recorded as length
			// zero.
			info.ស(0);
			if (complexTable != null && complexTable.ᜀ() != null)
			{
				info.ស(complexTable.ᜄ(stream));
			}
		}

		info.bbc((int)stream.Position);
		blockTable.ᜄ(stream);
		info.bal(blockTable.GetSize());
		WriteFieldTable(stream);
		WriteRevisions(stream, info);
		WriteBookmarkTables(stream, info);
		WriteVariables(stream, info);
		if (complex)
		{
			WriteEndnoteTable(info, stream);
			WriteAnnotationTable(info, stream);
			WriteFootnoteTable(info, stream);
		}

		WriteBookmarkTable(stream, info);
		WriteCharacterBytes(info, stream);
		WriteShapeContainer(info, stream);
		WriteExtraBytes(info, stream);
		WriteTrailingBytes(info, stream);
	}

	/// <summary>
	/// Maps a character position to a byte offset. It looks for the block whose address range holds
	/// the position, start inclusive and end exclusive, decodes that block's stored offset and adds
	/// the distance into the block, two bytes per character for Unicode blocks and one otherwise.
	/// Example: a Unicode block starting at character 0 with offset 0x800 maps character 10 to
	/// 0x800 + 20 = 2068. The chosen encoding is also passed to fileInfo.ᜀ.
	/// </summary>
	internal uint MapCharacterPosition(uint position)
	{
		uint result = uint.MaxValue;
		BlockTable blocks = blockTable;
		int count = blocks.GetBlockCount();
		for (int i = 0; i < count; i++)
		{
			if (position < blocks.GetAddresses()[i] || position >= blocks.GetAddresses()[i + 1])
			{
				continue;
			}

			result = DecodeFileOffset(blocks.GetBlocks()[i].ᜁ(), out bool isUnicode);
			if (isUnicode)
			{
				result += (position - blocks.GetAddresses()[i]) * 2u;
				fileInfo.ᜀ(Encoding.Unicode);
			}
			else
			{
				result += position - blocks.GetAddresses()[i];
				fileInfo.ᜀ(Encoding.ASCII);
			}

			break;
		}

		// uint.MaxValue marks that no block contained the position.
		if (result != uint.MaxValue)
		{
			return result;
		}

		// A position at or past the end of the last block is extrapolated from that block's start,
		// so the end position of the text gets the offset just after its last character.
		int last = blocks.GetBlockCount() - 1;
		result = DecodeFileOffset(blocks.GetBlocks()[last].ᜁ(), out bool lastIsUnicode);
		if (lastIsUnicode)
		{
			result += (position - blocks.GetAddresses()[last]) * 2u;
			fileInfo.ᜀ(Encoding.Unicode);
		}
		else
		{
			result += position - blocks.GetAddresses()[last];
			fileInfo.ᜀ(Encoding.ASCII);
		}

		return result;
	}

	/// <summary>
	/// Builds one sprᵣ per piece-table entry, pairing the piece table's i-th value with five values
	/// at index i from bookmarkRanges and passing i to each item's ᜄ. Returns null when there is no
	/// piece table or it has no entries.
	/// </summary>
	internal sprᵣ[] BuildListLevels()
	{
		if (pieceTable == null)
		{
			return null;
		}

		if (pieceTable.ᜁ() == 0)
		{
			return null;
		}

		int num = pieceTable.ᜁ();
		sprᵣ[] array = new sprᵣ[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = new sprᵣ(pieceTable.ᜀ(i), bookmarkRanges.ᜂ(i), bookmarkRanges.ᜀ(i), bookmarkRanges.ᜃ(i), bookmarkRanges.ᜅ(i), bookmarkRanges.ᜄ(i));
			array[i].ᜄ(i);
		}

		return array;
	}

	/// <summary>
	/// The start and page are appended together so that both lists stay the same length.
	/// </summary>
	internal void AddCharacterRun(int start, int page)
	{
		characterRunStarts.Add(start);
		characterRunPages.Add(page);
	}

	internal void AddOffsetEntry(uint position, int value)
	{
		offsetEntryPositions.Add(position);
		offsetEntryValues.Add(value);
	}

	internal void AddDataEntry(uint position, int value)
	{
		dataEntryPositions.Add(position);
		dataEntryValues.Add(value);
	}

	/// <summary>
	/// Turns a source style collection into StyleDefinitions and string-table data, then builds the
	/// font table from the same source. Entries equal to StyleEntry.epw leave a null slot, which
	/// WriteStyleSheet writes as an empty style.
	/// </summary>
	internal void BuildStyleSheet(sprΐ source)
	{
		int num = source.ᜇ();
		StringTable().ᜀ((ushort)num);
		StyleDefinition[] array = new StyleDefinition[num];
		// Used for any entry whose own identifier is negative.
		ushort defaultStyleId = 4094;
		for (int i = 0; i < num; i++)
		{
			StyleEntry entry = source.ᜁ(i);
			StyleDefinition definition = null;
			if ((object)entry != (object)StyleEntry.epw)
			{
				ushort styleId = (ushort)(entry.ᜂ() > -1 ? entry.ᜂ() : defaultStyleId);
				definition = new StyleDefinition(entry.ᜌ(), styleId, StringTable());
				// Identifiers 1 to 9 get both flags set; other styles get only the first flag, and
				// only when entry.ᜊ() is true.
				if (styleId > 0 && styleId < 10)
				{
					definition.ᜇ(true);
					definition.ᜀ(true);
				}
				else if (entry.ᜊ())
				{
					definition.ᜇ(true);
				}

				definition.ᜁ((ushort)entry.ᜀ());
				definition.ᜅ((ushort)entry.ᜉ());
				definition.ᜄ(entry.ᜄ());
				definition.ᜂ(entry.ᜁ());
				definition.ᜀ(entry.ᜆ());
				definition.ᜀ(entry.ᜈ());
				// The index from entry.ᜍ() is only copied when it points to a slot in this same
				// array.
				if (entry.ᜍ() >= 0 && entry.ᜍ() < num)
				{
					definition.ᜂ((ushort)entry.ᜍ());
				}

				// Three cases: character styles keep one property set and clear the other; table
				// styles with extra bytes get a copy of those bytes; every other entry becomes a
				// paragraph style with both property sets.
				if (entry.ᜇ())
				{
					definition.ᜀ(WordStyleType.CharacterStyle);
					definition.ᜀ(entry.ᜅ().ᜐ());
					definition.ᜀ((sprḈ)null);
				}
				else if (definition.ᜉ() == WordStyleType.TableStyle && entry.ᜃ() != null)
				{
					definition.ᜃ((ushort)3);
					definition.ᜀ(new byte[entry.ᜃ().Length]);
					Buffer.BlockCopy(entry.ᜃ(), 0, definition.ᜍ(), 0, entry.ᜃ().Length);
				}
				else
				{
					definition.ᜀ(WordStyleType.ParagraphStyle);
					definition.ᜀ(entry.ᜋ().dgq());
					definition.ᜀ(entry.ᜅ().ᜐ());
				}
			}

			array[i] = definition;
		}

		StyleDefinitions(array);
		// Indexes for the ASCII, East Asian and high-ANSI fonts, in that order; a font with no
		// name keeps index 0.
		ushort[] fontIndexes = new ushort[3];
		if (asciiFontName != null)
		{
			fontIndexes[0] = (ushort)source.ᜀ(asciiFontName);
		}

		if (eastAsianFontName != null)
		{
			fontIndexes[1] = (ushort)source.ᜀ(eastAsianFontName);
		}

		if (highAnsiFontName != null)
		{
			fontIndexes[2] = (ushort)source.ᜀ(highAnsiFontName);
		}

		if (complexFontName != null)
		{
			StringTable().ᜃ((ushort)source.ᜀ(complexFontName));
		}

		StringTable().ᜀ(fontIndexes);
		BuildFontTable(source);
	}

	/// <summary>
	/// Nulls most fields so that the tables can be collected. Because the lists and stringTable are
	/// also nulled, calls to the add methods or to StringTable users after this throw
	/// NullReferenceException.
	/// </summary>
	internal void ResetState()
	{
		fileInfo = null;
		bteTable = null;
		blockTable = null;
		fontTable = null;
		pieceTable = null;
		plcfTable = null;
		plcfSecondary = null;
		fieldTable = null;
		complexTable = null;
		stringTable = null;
		fileOffsets = null;
		encodings = null;
		variableTable = null;
		documentContext = null;
		bookmarkTable = null;
		annotationTable = null;
		endnoteTable = null;
		footnoteTable = null;
		revisions = null;
		characterBytes = null;
		extraBytes = null;
		sprmReader = null;
		characterRunStarts = null;
		characterRunPages = null;
		offsetEntryPositions = null;
		offsetEntryValues = null;
		dataEntryPositions = null;
		dataEntryValues = null;
		shapeContainer = null;
	}

	private void ReadFontTable(Stream stream, sprᶀ info)
	{
		fontTable = new FontTable();
		stream.Position = info.ហ();
		fontTable.ᜀ(stream, info.bak());
	}

	/// <summary>
	/// Returns the encoding of the first block whose byte-offset range holds position, with both
	/// ends inclusive, so a shared boundary resolves to the earlier block. If no block matches, the
	/// value from fileInfo.ដ() is returned.
	/// </summary>
	internal Encoding GetEncodingAt(long position)
	{
		for (int i = 0; i < blockTable.GetBlockCount(); i++)
		{
			if (fileOffsets[i] > position || position > fileOffsets[i + 1])
			{
				continue;
			}

			return encodings[i];
		}

		return fileInfo.ដ();
	}

	/// <summary>
	/// Converts a byte offset into a character position by finding the block range that holds it,
	/// then dividing the distance into the block by the character size of that block. An offset
	/// that equals the next boundary moves on to the next block, so it maps to that block's first
	/// character. Example: offsets [0x800, 0x820] with a Unicode block at address 0 map 0x810 to
	/// (0x810 − 0x800) / 2 = 8. Offsets outside every range return 0.
	/// </summary>
	internal uint ConvertOffsetToChar(uint offset)
	{
		uint result = 0u;
		int index = 0;
		int count = fileOffsets.Count - 1;
		while (index < count)
		{
			if (offset < fileOffsets[index] || offset > fileOffsets[index + 1])
			{
				index++;
				continue;
			}

			uint charSize = (uint)((object)encodings[index] == (object)Encoding.Unicode ? 2 : 1);
			if (offset == fileOffsets[index + 1])
			{
				index++;
			}

			uint chars = (offset - fileOffsets[index]) / charSize;
			result = blockTable.GetAddresses()[index] + chars;
			break;
		}

		return result;
	}

	/// <summary>
	/// Works like ConvertOffsetToChar in the other direction: characters past the block's start
	/// address are multiplied by the block's character size and added to its byte offset. Returns 0
	/// when no range matches the position.
	/// </summary>
	internal long ConvertCharToOffset(uint position)
	{
		uint result = 0u;
		int index = 0;
		int count = fileOffsets.Count - 1;
		while (index < count)
		{
			if (position < fileOffsets[index] || position > fileOffsets[index + 1])
			{
				index++;
				continue;
			}

			uint charSize = (uint)((object)encodings[index] == (object)Encoding.Unicode ? 2 : 1);
			if (position == fileOffsets[index + 1])
			{
				index++;
			}

			uint chars = position - blockTable.GetAddresses()[index];
			result = chars * charSize + fileOffsets[index];
			break;
		}

		return result;
	}

	/// <summary>
	/// For the cases that check a table, the result is true only when that table was read or
	/// created and holds a positive count. HeaderFooter and any unlisted value always return true.
	/// </summary>
	internal bool HasSubdocument(WordSubdocument subdocument)
	{
		switch (subdocument)
		{
		case WordSubdocument.Footnote:
			if (endnoteTable == null)
			{
				return false;
			}

			return endnoteTable.ᜇ() > 0;
		case WordSubdocument.HeaderFooter:
			return true;
		case WordSubdocument.Endnote:
			if (footnoteTable == null)
			{
				return false;
			}

			return footnoteTable.ᜇ() > 0;
		case WordSubdocument.Annotation:
			if (annotationTable == null)
			{
				return false;
			}

			return annotationTable.ᜇ() > 0;
		case WordSubdocument.TextBox:
			if (bookmarkTable == null || bookmarkTable.ᜁ() == null)
			{
				return false;
			}

			return bookmarkTable.ᜁ().Count > 0;
		case WordSubdocument.HeaderTextBox:
			if (bookmarkTable == null || bookmarkTable.ᜃ() == null)
			{
				return false;
			}

			return bookmarkTable.ᜃ().Count > 0;
		default:
			return true;
		}
	}

	internal bool HasFieldTable()
	{
		if (fieldTable != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Creates one font descriptor per name in source.ᜅ(), in the same order, so the indexes
	/// computed in BuildStyleSheet line up with the table positions. The value from source.ᜆ() is
	/// applied only when that dictionary has the name, and every descriptor gets the same fixed
	/// settings.
	/// </summary>
	private void BuildFontTable(sprΐ source)
	{
		FontTable table = new FontTable();
		table.ᜀ(source.ᜅ().Count);
		int num = table.ᜁ().Length;
		for (int i = 0; i < num; i++)
		{
			FontDescriptor descriptor = new FontDescriptor();
			if (source.ᜆ().ContainsKey(source.ᜅ()[i]))
			{
				descriptor.ᜀ(source.ᜆ()[source.ᜅ()[i]]);
			}

			descriptor.ᜁ(source.ᜅ()[i]);
			descriptor.ᜀ((byte)2);
			descriptor.ᜀ(true);
			descriptor.ᜁ((byte)1);
			descriptor.ᜀ((short)400);
			table.ᜁ()[i] = descriptor;
		}

		FontTable(table);
	}

	private void WriteFontTable(Stream stream)
	{
		fontTable.ᜄ(stream);
	}

	/// <summary>
	/// Writes the header size and string table, then each style as a two-byte size followed by its
	/// body. BitConverter uses machine byte order, which is little-endian on the usual platforms.
	/// </summary>
	private void WriteStyleSheet(Stream stream)
	{
		int position = (int)stream.Position;
		fileInfo.ayv(position);
		fileInfo.ᜂ(position);
		ushort num = (ushort)styleDefinitions.Length;
		ushort headerSize = (ushort)stringTable.ᜇ();
		WriteUInt16(stream, headerSize);
		stringTable.ᜀ(num);
		stringTable.ᜄ(stream);
		for (int i = 0; i < styleDefinitions.Length; i++)
		{
			StyleDefinition definition = styleDefinitions[i];
			// A missing style, or one with no data, is written as a zero size so that the style
			// count in the header still matches the number of slots.
			if (definition == null || definition.fay() == null)
			{
				stream.Write(new byte[2], 0, 2);
				continue;
			}

			// Styles whose ᜋ() is 0 or 65 are given the value 4095 before they are written.
			if (definition.ᜋ() == 0 || definition.ᜋ() == 65)
			{
				definition.ᜁ((ushort)4095);
			}

			WriteUInt16(stream, (ushort)definition.ᜇ());
			definition.ᜄ(stream);
		}
	}

	private int WriteUInt16(Stream stream, ushort value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	/// <summary>
	/// After loading the style sheet, each font name is taken from the font table at the index
	/// stored in the string table, skipping any index outside the table. Any name still empty
	/// afterwards gets the same fixed fallback string, so later writes never see a null font name.
	/// </summary>
	private void ReadStyleSheet(Stream stream)
	{
		long end = ReadStyleSheetHeader(stream);
		ReadStyleDefinitions(stream, end);
		if (StringTable().ᜀ()[0] < fontTable.ᜁ().Length)
		{
			asciiFontName = fontTable.ᜁ()[StringTable().ᜀ()[0]].ᜃ();
		}

		if (StringTable().ᜀ()[1] < fontTable.ᜁ().Length)
		{
			eastAsianFontName = fontTable.ᜁ()[StringTable().ᜀ()[1]].ᜃ();
		}

		if (StringTable().ᜀ()[2] < fontTable.ᜁ().Length)
		{
			highAnsiFontName = fontTable.ᜁ()[StringTable().ᜀ()[2]].ᜃ();
		}

		if (StringTable().ᜉ() < fontTable.ᜁ().Length)
		{
			complexFontName = fontTable.ᜁ()[StringTable().ᜉ()].ᜃ();
		}

		if (string.IsNullOrEmpty(asciiFontName))
		{
			asciiFontName = BookmarkStart.b("", 6);
		}

		if (string.IsNullOrEmpty(eastAsianFontName))
		{
			eastAsianFontName = BookmarkStart.b("", 6);
		}

		if (string.IsNullOrEmpty(highAnsiFontName))
		{
			highAnsiFontName = BookmarkStart.b("", 6);
		}

		if (string.IsNullOrEmpty(complexFontName))
		{
			complexFontName = BookmarkStart.b("", 6);
		}
	}

	/// <summary>
	/// Throws when the recorded style sheet length is not positive. Otherwise it reads the two-byte
	/// header size at the start, builds the string table from that many bytes, and returns start
	/// plus length.
	/// </summary>
	private long ReadStyleSheetHeader(Stream stream)
	{
		int start = fileInfo.ᝧ();
		int length = fileInfo.ᜐ();
		if (length <= 0)
		{
			throw new Exception(BookmarkStart.b("", 17));
		}

		stream.Position = start;
		ushort headerSize = sprᴐ.ᜅ(stream);
		stringTable = new sprᤩ(stream, (int)headerSize);
		return start + length;
	}

	/// <summary>
	/// Reads as many styles as the string table reports, each prefixed by its own two-byte size,
	/// one straight after the other from the current stream position.
	/// </summary>
	private void ReadStyleDefinitions(Stream stream, long end)
	{
		int num = stringTable.ᜆ();
		StyleDefinition[] array = new StyleDefinition[num];
		for (int i = 0; i < num; i++)
		{
			ushort size = sprᴐ.ᜅ(stream);
			StyleDefinition definition = new StyleDefinition(stream, (int)size, stringTable);
			array[i] = definition;
		}

		styleDefinitions = array;
	}

	/// <summary>
	/// Turns the collected lists into tables ready to write. The BteTable gets one entry per
	/// character run plus a closing boundary at textEnd, and each run's page number is scaled by
	/// 512, so page 3 becomes 1536. Both position tables are closed with the value from
	/// fileInfo.ᜰ(). The block table has a single block that covers characters 0 to textEnd.
	/// </summary>
	private void BuildTables(bool complex)
	{
		bteTable = new BteTable();
		bteTable.ᜀ(characterRunStarts.Count);
		for (int i = 0; i < characterRunStarts.Count; i++)
		{
			bteTable.ᜀ()[i] = characterRunStarts[i];
			bteTable.ᜁ()[i].ᜀ(-1);
			bteTable.ᜁ()[i].ᜀ((uint)(512 * characterRunPages[i]));
		}

		// The end of the text is the sum of seven lengths from fileInfo.
		int textEnd = fileInfo.aze() + fileInfo.ព() + fileInfo.ណ() + fileInfo.azh() + fileInfo.ᝋ() + fileInfo.azi() + fileInfo.azk();
		bteTable.ᜀ()[characterRunStarts.Count] = textEnd;
		plcfTable = new sprἿ();
		plcfTable.ᜀ(dataEntryPositions.Count);
		for (int i = 0; i < dataEntryPositions.Count; i++)
		{
			plcfTable.ᜁ()[i] = dataEntryPositions[i];
			PositionEntry entry = new PositionEntry();
			entry.ᜀ(dataEntryValues[i]);
			plcfTable.ᜀ()[i] = entry;
		}

		plcfTable.ᜁ()[plcfTable.ᜃ()] = (uint)fileInfo.ᜰ();
		plcfSecondary = new sprἿ();
		plcfSecondary.ᜀ(offsetEntryPositions.Count);
		for (int i = 0; i < offsetEntryPositions.Count; i++)
		{
			plcfSecondary.ᜁ()[i] = offsetEntryPositions[i];
			PositionEntry entry = new PositionEntry();
			entry.ᜀ(offsetEntryValues[i]);
			plcfSecondary.ᜀ()[i] = entry;
		}

		plcfSecondary.ᜁ()[plcfSecondary.ᜃ()] = (uint)fileInfo.ᜰ();
		blockTable = new BlockTable();
		blockTable.Resize(1);
		blockTable.GetAddresses()[0] = 0u;
		blockTable.GetAddresses()[1] = (uint)textEnd;
		Block firstBlock = blockTable.GetBlocks()[0];
		// Both values decode to byte offset 0x800 in DecodeFileOffset: 0x800 has bit 30 clear and
		// is kept as a Unicode offset, while 0x40001000 has bit 30 set, so the bit is cleared and
		// 0x1000 is halved to 0x800 as a single-byte offset.
		firstBlock.ᜀ((object)fileInfo.ដ() == (object)Encoding.Unicode ? 0x800u : 0x40001000u);
		blockTable.GetBlocks()[0].ᜁ(true);
		if (complex)
		{
			complexTable = new ComplexTable();
			complexTable.ᜀ(offsetArray);
		}
	}

	/// <summary>
	/// Bit 30 (0x40000000) marks single-byte text. When it is set, the mask 3221225471 (0xBFFFFFFF)
	/// clears only that bit and the rest is halved; otherwise the value is returned unchanged as a
	/// Unicode offset.
	/// </summary>
	private uint DecodeFileOffset(uint value, out bool isUnicode)
	{
		isUnicode = true;
		if ((value & 0x40000000u) != 0u)
		{
			value &= 3221225471u;
			value /= 2u;
			isUnicode = false;
		}

		return value;
	}

	/// <summary>
	/// Reads tagged blocks until the recorded end is reached: one type byte, then either a
	/// two-byte-length sprm buffer or a four-byte-length buffer for the block table. If a tag
	/// appears more than once, the later block replaces the earlier one, and any other tag throws.
	/// </summary>
	private void ReadComplexBlocks(Stream stream)
	{
		int start = fileInfo.bbb();
		int length = fileInfo.ᜎ();
		long end = start + length;
		stream.Position = start;
		while (stream.Position < end)
		{
			WordComplexBlockType blockType = (WordComplexBlockType)stream.ReadByte();
			switch (blockType)
			{
			case WordComplexBlockType.Sprms:
			{
				int size = ReadUInt16(stream);
				byte[] buffer = new byte[size];
				if (stream.Read(buffer, 0, size) != size)
				{
					throw new Exception(BookmarkStart.b("", 2));
				}

				sprmReader = new ByteReader();
				sprmReader.ᜀ(buffer, 0, size);
				break;
			}
			case WordComplexBlockType.PieceTable:
			{
				byte[] buffer = new byte[4];
				if (stream.Read(buffer, 0, 4) != 4)
				{
					throw new Exception(BookmarkStart.b("", 2));
				}

				int size = BitConverter.ToInt32(buffer, 0);
				// Rejects negative sizes and sizes larger than the bytes left in the stream before
				// allocating the buffer.
				if (size < 0 || size > stream.Length - stream.Position)
				{
					throw new Exception(BookmarkStart.b("", 2));
				}

				buffer = new byte[size];
				if (stream.Read(buffer, 0, size) != size)
				{
					throw new Exception(BookmarkStart.b("", 2));
				}

				blockTable = new BlockTable(buffer);
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 2));
			}
		}
	}

	/// <summary>
	/// Reads exactly two bytes and throws when fewer are available, unlike a plain Read call, which
	/// can return less without failing.
	/// </summary>
	private ushort ReadUInt16(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 14));
		}

		byte[] array = new byte[2];
		int num = stream.Read(array, 0, 2);
		if (num != 2)
		{
			throw new Exception(BookmarkStart.b("", 14));
		}

		return BitConverter.ToUInt16(array, 0);
	}

	private uint ReadUInt32(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 8));
		}

		byte[] array = new byte[4];
		int num = stream.Read(array, 0, 4);
		if (num != 4)
		{
			throw new Exception(BookmarkStart.b("", 8));
		}

		return BitConverter.ToUInt32(array, 0);
	}

	/// <summary>
	/// Skipped entirely when no field table exists, so the positions in fileInfo keep their earlier
	/// values. Each of the three parts is written at the current position, and the position is
	/// recorded before each write.
	/// </summary>
	private void WriteFieldTable(Stream stream)
	{
		if (fieldTable == null)
		{
			return;
		}

		fileInfo.bbi((int)stream.Position);
		fileInfo.ឩ(fieldTable.ᜁ(stream));
		fileInfo.ឈ((int)stream.Position);
		fileInfo.azp(fieldTable.ᜀ(stream));
		fileInfo.ᜪ((int)stream.Position);
		sprᶀ info = fileInfo;
		// Adds 2 plus the byte count returned by the third write to the existing info.ឬ() value.
		info.bbf(info.ឬ() + (2 + fieldTable.ᜂ(stream)));
	}

	private void ReadFieldTable(sprᶀ info, Stream stream)
	{
		// The field table is read only when both info values are nonzero.
		if (info.bbs() != 0 && info.ឲ() != 0)
		{
			fieldTable = new FieldTable(info, stream);
		}
	}

	/// <summary>
	/// Always written, because variableTable starts as an empty DocumentVariables and is only
	/// replaced, never nulled, except by ResetState.
	/// </summary>
	private void WriteVariables(Stream stream, sprᶀ info)
	{
		info.ᜃ((int)stream.Position);
		info.ᜱ(variableTable.ᜀ(stream));
	}

	private void ReadVariables(sprᶀ info, Stream stream)
	{
		stream.Position = info.baz();
		int length = info.ᜌ();
		variableTable = new DocumentVariables(stream, info.baz(), length, info.ឃ());
	}

	private void WriteRevisions(Stream stream, sprᶀ info)
	{
		if (revisions == null)
		{
			return;
		}

		int count = blockTable.GetBlockCount();
		int end = (byte)(blockTable.GetAddresses()[count] + 1u);
		revisions.ᜀ(stream, info, end);
	}

	private void ReadRevisions(sprᶀ info, Stream stream)
	{
		revisions = new SubdocumentTableIndex(info, new BinaryReader(stream));
	}

	private void WriteBookmarkTables(Stream stream, sprᶀ info)
	{
		// Nothing is written unless a piece table exists and reports entries; the ranges writer
		// then receives the text end plus 2.
		if (pieceTable == null || pieceTable.ᜀ() == 0)
		{
			return;
		}

		pieceTable.ᜀ(stream, info);
		int num = blockTable.GetBlockCount();
		int end = (int)blockTable.GetAddresses()[num] + 2;
		bookmarkRanges.ᜂ(stream, info, end);
	}

	private void ReadBookmarkTables(sprᶀ info, Stream stream)
	{
		stream.Position = info.ខ();
		int count = info.ᜃ();
		int b = info.azw();
		int c = info.ធ();
		int d = info.bas();
		int e = info.bat();
		// Both tables are created only when the count and the two checked lengths are positive, so
		// pieceTable and bookmarkRanges are either both read or both left unset.
		if (count > 0 && c > 0 && e > 0)
		{
			pieceTable = new PieceTable2(stream, count);
			bookmarkRanges = new BookmarkRangeWriter(stream, pieceTable.ᜁ(), b, c, d, e);
		}
	}

	/// <summary>
	/// Rebuilds the lookup lists from the block table, adding one decoded offset and encoding per
	/// block, then a closing offset for the text end. That end position equals the last address, so
	/// MapCharacterPosition falls through to extrapolating from the last block.
	/// </summary>
	private void BuildOffsetTables()
	{
		fileOffsets.Clear();
		encodings.Clear();
		int count = blockTable.GetBlockCount();
		for (int i = 0; i < count; i++)
		{
			uint value = DecodeFileOffset(blockTable.GetBlocks()[i].ᜁ(), out bool isUnicode);
			fileOffsets.Add(value);
			encodings.Add(isUnicode ? Encoding.Unicode : Encoding.GetEncoding(1252));
		}

		fileOffsets.Add(MapCharacterPosition(blockTable.GetAddresses()[blockTable.GetBlockCount()]));
	}

	private void ReadBookmarkTable(sprᶀ info, Stream stream)
	{
		// Read only when at least one of six info lengths is positive.
		if (HasSubdocumentText(info))
		{
			bookmarkTable = new sprᾗ(info, stream);
		}
	}

	private void ReadAnnotationTable(sprᶀ info, Stream stream)
	{
		if (info.ᝀ() > 0 || info.ឳ() > 0)
		{
			annotationTable = new sprᾩ(stream, info);
		}
	}

	private void ReadEndnoteTable(sprᶀ info, Stream stream)
	{
		if (info.ayx() > 0 || info.ក() > 0)
		{
			endnoteTable = new sprḳ(stream, info);
		}
	}

	private void ReadFootnoteTable(sprᶀ info, Stream stream)
	{
		if (info.ឆ() > 0 || info.bah() > 0)
		{
			footnoteTable = new FootnoteTable(stream, info);
		}
	}

	/// <summary>
	/// Returns early when the document context has neither main nor header-footer shapes. Otherwise
	/// the bookmark table, if present, is written with the text end and info.ណ() plus 2, and the
	/// document context follows, with its position and length recorded in info.
	/// </summary>
	private void WriteBookmarkTable(Stream stream, sprᶀ info)
	{
		sprᰨ mainShapes = documentContext.ᜀ(ShapeDocType.Main);
		sprᰨ headerShapes = documentContext.ᜀ(ShapeDocType.HeaderFooter);
		if (mainShapes == null && headerShapes == null)
		{
			return;
		}

		if (bookmarkTable != null)
		{
			if (bookmarkTable.ᜈ() != null)
			{
				mainShapes.ᜁ().bdk();
			}

			if (bookmarkTable.ᜀ() != null)
			{
				headerShapes.ᜁ().bdk();
			}

			int count = blockTable.GetBlockCount();
			int length = info.ណ() + 2;
			int end = (int)blockTable.GetAddresses()[count];
			bookmarkTable.ᜀ(stream, info, end, length);
		}

		info.ayw((int)stream.Position);
		info.រ((int)documentContext.ᜄ(stream));
	}

	private void WriteAnnotationTable(sprᶀ info, Stream stream)
	{
		if (annotationTable == null)
		{
			return;
		}

		annotationTable.Write(stream, info);
	}

	private void WriteEndnoteTable(sprᶀ info, Stream stream)
	{
		if (endnoteTable == null)
		{
			return;
		}

		endnoteTable.ᜁ(VariableTable().ᜡ());
		endnoteTable.ᜁ(stream, info);
	}

	private void WriteFootnoteTable(sprᶀ info, Stream stream)
	{
		if (footnoteTable != null)
		{
			footnoteTable.ᜁ(VariableTable().gqf());
			footnoteTable.ᜁ(stream, info);
		}
	}

	/// <summary>
	/// Walks the records in order and, for each picture-frame shape, advances the enumerator one
	/// step and passes the shape's ᜅ().ᜀ() value to the current IShapeProperties. The n-th picture
	/// frame therefore gets the n-th dictionary value.
	/// </summary>
	private static void AssignPictureProperties(EscherRecordCollection records, IDictionaryEnumerator properties)
	{
		foreach (spr᪺ record in records)
		{
			ShapeRecord2 shape = record as ShapeRecord2;
			if (shape != null && shape.ᜅ().ᜊ() == EscherShapeType.msosptPictureFrame)
			{
				properties.MoveNext();
				(properties.Value as IShapeProperties).ᜄ(shape.ᜅ().ᜀ());
			}
		}
	}

	/// <summary>
	/// The read is limited by GetAvailableLength, so a recorded length that runs past the end of
	/// the stream gives a shorter array instead of a failed read.
	/// </summary>
	private void ReadCharacterBytes(sprᶀ info, Stream stream)
	{
		stream.Position = info.ᜯ();
		characterBytes = new byte[GetAvailableLength(stream, info.ឪ())];
		stream.Read(characterBytes, 0, characterBytes.Length);
	}

	/// <summary>
	/// Skipped when nothing was read or assigned; otherwise the bytes go at the current position,
	/// and that position and the length are recorded.
	/// </summary>
	private void WriteCharacterBytes(sprᶀ info, Stream stream)
	{
		if (characterBytes != null)
		{
			info.ឋ((int)stream.Position);
			stream.Write(characterBytes, 0, characterBytes.Length);
			info.ᜎ(characterBytes.Length);
		}
	}

	private void ReadShapeContainer(sprᶀ info, Stream stream)
	{
		shapeContainer = new ShapeContainerWriter(info, stream, complexTable);
	}

	private void WriteShapeContainer(sprᶀ info, Stream stream)
	{
		if (shapeContainer != null)
		{
			shapeContainer.ᜀ(info, stream);
		}
	}

	private bool HasSubdocumentText(sprᶀ info)
	{
		return info.ឨ() > 0 || info.ᝎ() > 0 || info.ᝉ() > 0 || info.ᝆ() > 0 || info.ᝬ() > 0 || info.ឣ() > 0;
	}

	/// <summary>
	/// Like ReadTrailingBytes, a length of zero or less leaves the field null, so the matching
	/// write method writes nothing.
	/// </summary>
	private void ReadExtraBytes(sprᶀ info, Stream stream)
	{
		if (info.យ() <= 0)
		{
			return;
		}

		stream.Position = info.ភ();
		extraBytes = new byte[GetAvailableLength(stream, info.យ())];
		stream.Read(extraBytes, 0, extraBytes.Length);
	}

	private void WriteExtraBytes(sprᶀ info, Stream stream)
	{
		if (extraBytes != null)
		{
			info.ឞ((int)stream.Position);
			stream.Write(extraBytes, 0, extraBytes.Length);
			info.ᜦ(extraBytes.Length);
		}
	}

	private void ReadTrailingBytes(sprᶀ info, Stream stream)
	{
		if (info.bar() <= 0)
		{
			return;
		}

		stream.Position = info.bba();
		trailingBytes = new byte[GetAvailableLength(stream, info.bar())];
		stream.Read(trailingBytes, 0, trailingBytes.Length);
	}

	/// <summary>
	/// Limits a requested length to the bytes left in the stream: length 100 with 40 bytes left
	/// returns 40. It returns 0 when the length is not positive or nothing is left, which gives an
	/// empty array.
	/// </summary>
	private static int GetAvailableLength(Stream stream, int length)
	{
		long available = stream.Length - stream.Position;
		if (length <= 0 || available <= 0)
		{
			return 0;
		}

		return (int)Math.Min((long)length, available);
	}

	private void WriteTrailingBytes(sprᶀ info, Stream stream)
	{
		if (trailingBytes != null)
		{
			info.ᜯ((int)stream.Position);
			stream.Write(trailingBytes, 0, trailingBytes.Length);
			info.ᝏ(trailingBytes.Length);
		}
	}
}
