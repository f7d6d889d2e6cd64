/*
 * Reads and writes the table stream of a Word binary document. Read2 seeks to positions and
 * lengths held by the CacheHeader given to the constructor and parses each part into a field.
 * Write rebuilds the character, position and piece tables from values collected through
 * AddParagraphBin, AddRun and AddParagraph, writes the parts back, and stores each new position
 * and length in the same header. The piece table drives conversion between character positions and
 * file positions. Init builds the per-piece file offsets and encodings that GetEncoding and
 * ConvertCpToFc rely on. Some getters create their part on demand, while GetCharacters and
 * GetStyles throw until Read2, Write or SetStyles supplies the value.
 */
using System;
using Spire.CompoundFile.Doc;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Core.DataStreamParser.Escher;

/// <summary>
/// 表示 Word 文档 Table对象
/// </summary>
[CLSCompliant(false)]
internal class TableStream
{
	/// <summary>
	/// 1Table串常量
	/// </summary>
	internal const string TableStreamName = "1Table";
	private const string ReadRequiredMessage = "You can not get \"table\" object without calling the Read() method!";
	/// <summary>
	/// WriteDrawings uses this field directly rather than through GetDrawings, so it must be set
	/// through GetDrawings or SetDrawings before Write.
	/// </summary>
	internal DocumentDrawings Drawings;
	/// <summary>
	/// Header shared by reading and writing: Read2 takes positions and lengths from it, and Write
	/// and its helpers overwrite them with where each part lands in the output stream.
	/// </summary>
	CacheHeader _fib;
	CharacterPropertyTable _chpx;
	/// <summary>
	/// Piece table, with one more boundary than pieces and one descriptor per piece; loaded by
	/// Read97Complex, or rebuilt by BuildTables as a single piece.
	/// </summary>
	PieceTable2 _pcd;
	StyleSheet3 _papx;
	ListTable2 _stshf;
	BookmarkRange _plfLfo;
	PlcTable _complexDataPositionInfo;
	PlcTable _bookmarkInfo;
	ListIdProvider _sttbBookmarkNames;
	Int32Buffer _fontTable;
	/// <summary>
	/// Style records, one per slot counted in the _bookmarkNames header; null entries are written
	/// as a zero size.
	/// </summary>
	WordStyleRecord[] _listFormatOverride;
	DocumentWriter2 _dggData;
	PageCache _officeArtContent;
	RecordSerializer _textBoxBreakDesc;
	ExtendedRecordSerializer _textBoxHeadFooterBreakDesc;
	ShapeDataTable _dataStreamHelper;
	byte[] _docVarData;
	byte[] _textBoxMainDataByteArray;
	byte[] _textBoxHeadFooterByteArray;
	SprmCollection _fibRgLw97;
	/// <summary>
	/// Set through SetSectionBreaks and copied into _fontTable by BuildTables only when writeAll is
	/// true.
	/// </summary>
	int[] _lengthOfFontsTable;
	string _title;
	string _author;
	string _subject;
	string _keywords;
	DocumentContent _sttbfBkmkFactoid;
	/// <summary>
	/// Header that precedes the style records; replaced by ReadFonts on read and given its count
	/// and name indexes by LoadStyleSheet.
	/// </summary>
	StyleSheetInfo _bookmarkNames = new StyleSheetInfo((ushort)18);
	/// <summary>
	/// File position of each piece start, plus one final entry for the end of the last piece;
	/// rebuilt by Init and kept parallel to _encodings.
	/// </summary>
	System.Collections.Generic.List<uint> _textFileCP = new System.Collections.Generic.List<uint>();
	System.Collections.Generic.List<Encoding> _encodings = new System.Collections.Generic.List<Encoding>();
	DocumentSettings _revisionInfo = new DocumentSettings();
	/// <summary>
	/// Filled by AddParagraphBin as pairs of boundary position and page number, then turned into
	/// _chpx by BuildTables.
	/// </summary>
	System.Collections.Generic.List<int> _chpxIndex = new System.Collections.Generic.List<int>();
	System.Collections.Generic.List<int> _chpxOffset = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Filled by AddRun; BuildTables turns these into _bookmarkInfo.
	/// </summary>
	System.Collections.Generic.List<uint> _complexDataCp = new System.Collections.Generic.List<uint>();
	System.Collections.Generic.List<int> _complexDataLcb = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Filled by AddParagraph; BuildTables turns these into _complexDataPositionInfo.
	/// </summary>
	System.Collections.Generic.List<uint> _complexBookmarkCp = new System.Collections.Generic.List<uint>();
	System.Collections.Generic.List<int> _complexBookmarkLcb = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Construct a new instance
	/// </summary>
	/// <param name="mFib">The instance of Fib</param>
	internal TableStream(CacheHeader mFib)
	{
		_fib = mFib;
	}
	internal DocumentWriter2 GetFootnotes()
	{
		// Created on first request so callers can fill it when no drawing group was read;
		// GetFootnotesRaw returns the field without creating it.
		if (_dggData == null)
			_dggData = new DocumentWriter2();
		return _dggData;
	}
	internal PageCache GetAnnotations()
	{
		if (_officeArtContent == null)
			_officeArtContent = new PageCache();
		return _officeArtContent;
	}
	internal RecordSerializer GetEndnotes()
	{
		if (_textBoxBreakDesc == null)
			_textBoxBreakDesc = new RecordSerializer();
		return _textBoxBreakDesc;
	}
	internal ExtendedRecordSerializer GetTextBoxes()
	{
		if (_textBoxHeadFooterBreakDesc == null)
			_textBoxHeadFooterBreakDesc = new ExtendedRecordSerializer();
		return _textBoxHeadFooterBreakDesc;
	}
	internal CharacterPropertyTable GetCharacters()
	{
		// Set only by Read2 or by BuildTables at the start of Write, so a call before either
		// throws.
		if (_chpx == null)
			throw new InvalidOperationException(WordDocument.Str0);
		return _chpx;
	}
	internal StyleSheet3 GetStyles()
	{
		// Set by Read2, SetStyles or LoadStyleSheet through BuildStyleNames; before that this
		// throws.
		if (_papx == null)
			throw new InvalidOperationException(WordDocument.Str0);
		return _papx;
	}
	internal void SetStyles(StyleSheet3 value)
	{
		_papx = value;
	}
	internal StyleSheetInfo GetFonts()
	{
		return _bookmarkNames;
	}
	internal void SetFonts(StyleSheetInfo value)
	{
		_bookmarkNames = value;
	}
	internal WordStyleRecord[] GetStyleDefinitions()
	{
		return _listFormatOverride;
	}
	internal void SetStyleDefinitions(WordStyleRecord[] value)
	{
		_listFormatOverride = value;
	}
	internal Int32Buffer GetSections()
	{
		return _fontTable;
	}
	internal PlcTable GetTextRunIndex()
	{
		return _complexDataPositionInfo;
	}
	internal PlcTable GetParagraphIndex()
	{
		return _bookmarkInfo;
	}
	internal int[] GetSectionBreaks()
	{
		return _lengthOfFontsTable;
	}
	internal void SetSectionBreaks(int[] value)
	{
		_lengthOfFontsTable = value;
	}
	internal int GetBinCount()
	{
		// One more than the number of collected bins, because BuildTables adds a final boundary
		// after the last entry, e.g. three AddParagraphBin calls give 4.
		return _chpxIndex.Count + 1;
	}
	internal ListTable2 GetLists()
	{
		if (_stshf == null)
			_stshf = new ListTable2();
		return _stshf;
	}
	internal BookmarkRange GetListLevels()
	{
		if (_plfLfo == null)
			_plfLfo = new BookmarkRange();
		return _plfLfo;
	}
	internal DocumentSettings GetFields()
	{
		return _revisionInfo;
	}
	internal void SetFields(DocumentSettings value)
	{
		_revisionInfo = value;
	}
	internal ListIdProvider GetDocumentProps()
	{
		// ReadDocumentProps leaves the field null when the header has no such data; once it is
		// created here, HasDocumentProps returns true and WriteDocumentProps writes it.
		if (_sttbBookmarkNames == null)
			_sttbBookmarkNames = new ListIdProvider();
		return _sttbBookmarkNames;
	}
	internal void SetDocumentProps(ListIdProvider value)
	{
		_sttbBookmarkNames = value;
	}
	internal List<uint> GetCharacterPositions()
	{
		return _textFileCP;
	}
	internal DocumentWriter2 GetFootnotesRaw()
	{
		return _dggData;
	}
	internal DocumentDrawings GetDrawings()
	{
		// Created with a null document when nothing was read or set.
		if (Drawings == null)
			Drawings = new DocumentDrawings((WelriTec.Document)null);
		return Drawings;
	}
	internal void SetDrawings(DocumentDrawings value)
	{
		Drawings = value;
	}
	internal ShapeDataTable GetShapeData()
	{
		if (_dataStreamHelper == null)
			_dataStreamHelper = new ShapeDataTable();
		return _dataStreamHelper;
	}
	internal void SetShapeData(ShapeDataTable value)
	{
		_dataStreamHelper = value;
	}
	internal byte[] GetShapeBytes()
	{
		return _docVarData;
	}
	internal void SetShapeBytes(byte[] value)
	{
		_docVarData = value;
	}
	internal CacheHeader GetFib()
	{
		return _fib;
	}
	internal string GetTitle()
	{
		return _title;
	}
	internal void SetTitle(string value)
	{
		_title = value;
	}
	internal string GetAuthor()
	{
		return _author;
	}
	internal void SetAuthor(string value)
	{
		_author = value;
	}
	internal string GetSubject()
	{
		return _subject;
	}
	internal void SetSubject(string value)
	{
		_subject = value;
	}
	internal string GetKeywords()
	{
		return _keywords;
	}
	internal void SetKeywords(string value)
	{
		_keywords = value;
	}
	internal DocumentContent GetExtendedProps()
	{
		return _sttbfBkmkFactoid;
	}
	internal void SetExtendedProps(DocumentContent value)
	{
		_sttbfBkmkFactoid = value;
	}
	internal byte[] GetExtendedBytes()
	{
		return _textBoxMainDataByteArray;
	}
	internal void SetExtendedBytes(byte[] value)
	{
		_textBoxMainDataByteArray = value;
	}
	internal byte[] GetTextBoxBytes()
	{
		return _textBoxHeadFooterByteArray;
	}
	internal void SetTextBoxBytes(byte[] value)
	{
		_textBoxHeadFooterByteArray = value;
	}
	/// <summary>
	/// Reads the table stream of the document
	/// </summary>
	/// <param name="iStream">The stream to read</param>
	internal void Read2(Stream iStream)
	{
		if (iStream == null)
			throw new ArgumentNullException(WordDocument.Str1);
		CacheHeader fib = _fib;
		// Each part is read from an absolute header position, so the call order below matters only
		// where one part needs another.
		iStream.Position = (long)fib.opy();
		_chpx = new CharacterPropertyTable(iStream, fib.omy());
		// Styles must come before ReadFontsAndSummary, which looks up title, author, subject and
		// keywords in the string table read here.
		ReadStyles(iStream, fib);
		ReadLists(fib, iStream);
		iStream.Position = (long)fib.orx();
		ReadShapeData(fib, iStream);
		iStream.Position = (long)fib.oqr();
		_complexDataPositionInfo = new PlcTable(iStream, fib.oqt());
		iStream.Position = (long)fib.oqu();
		_bookmarkInfo = new PlcTable(iStream, fib.oqw());
		ReadFontsAndSummary(iStream);
		// The section table is read only when its length is positive; otherwise _fontTable stays
		// null, and ReadExtendedProps receives null.
		if (fib.oqq() > 0)
		{
			iStream.Position = (long)fib.oqo();
			_fontTable = new Int32Buffer(iStream, fib.oqq());
		}
		ReadDocumentProps(fib, iStream);
		// Fields must be read before ReadExtendedProps, which takes values from GetFields().
		ReadFields(fib, iStream);
		// Read97Complex fills _pcd, which Init needs to build the per-piece file positions and
		// encodings; moving Init earlier would fail on a null piece table.
		Read97Complex(iStream);
		Init();
		ReadTextBoxBreaks(fib, iStream);
		ReadOfficeArtContent(fib, iStream);
		ReadHeaderTextBoxBreaks(fib, iStream);
		ReadDrawingGroup(fib, iStream);
		// Always reads, so _docVarData is non-null after Read2 even when its length is zero.
		ReadShapeBytes(fib, iStream);
		ReadExtendedProps(fib, iStream);
		ReadExtendedBytes(fib, iStream);
		ReadTextBoxBytes(fib, iStream);
	}
	/// <summary>
	/// Writes the table stream of the document
	/// </summary>
	/// <param name="iStream">The stream to write</param>
	/// <param name="writeAll">Whether sections and notes are written too</param>
	internal void Write(Stream iStream, bool writeAll)
	{
		CacheHeader fib = _fib;
		// Rebuilds _chpx, both position tables and a one-piece _pcd from the collected Add* values
		// before anything is written, so the output reflects those values rather than what Read2
		// loaded.
		BuildTables(writeAll);
		// Each part records its start before writing and its length after, so the header describes
		// this output stream; reordering the writes changes the stored values.
		fib.ora((int)iStream.Position);
		WriteStyles(iStream);
		fib.orb((int)(iStream.Position - fib.ora()));
		WriteStyleDefinitions(iStream);
		// Measured from fib.onb() to the current position and stored through both fib.ond and
		// fib.ona.
		int styleLength = (int)(iStream.Position - fib.onb());
		fib.ond(styleLength);
		fib.ona(styleLength);
		fib.opz((int)iStream.Position);
		fib.one(_chpx.__n4b227777d4dd1fc61c6f884f(iStream));
		fib.oqs((int)iStream.Position);
		_complexDataPositionInfo.__n4b227777d4dd1fc61c6f884f(iStream);
		fib.onk(_complexDataPositionInfo.__n7902699be42c8a8e46fbbb45());
		// The stream moves to fib.oqr() + fib.oqt() instead of staying at the end of the table
		// just written, and the next table starts there.
		iStream.Position = (long)(fib.oqr() + fib.oqt());
		fib.oqv((int)iStream.Position);
		_bookmarkInfo.__n4b227777d4dd1fc61c6f884f(iStream);
		fib.oqx(_bookmarkInfo.__n7902699be42c8a8e46fbbb45());
		// With writeAll false, the section table and the three text box break parts are skipped
		// and fib.onu keeps its previous value.
		if (writeAll)
		{
			fib.oqp((int)iStream.Position);
			// Zero is stored first so the header holds a length even when there is no section data
			// to write.
			fib.onu(0);
			if (_fontTable != null && _fontTable.unf() != null)
			{
				fib.onu(_fontTable.__n4b227777d4dd1fc61c6f884f(iStream));
			}
		}
		fib.opc((int)iStream.Position);
		_pcd.__n4b227777d4dd1fc61c6f884f(iStream);
		fib.opi(_pcd.__n7902699be42c8a8e46fbbb45());
		WriteDocumentProps(iStream);
		WriteShapeData(iStream, fib);
		WriteLists(iStream, fib);
		WriteFields(iStream, fib);
		if (writeAll)
		{
			WriteTextBoxBreaks(fib, iStream);
			WriteOfficeArtContent(fib, iStream);
			WriteHeaderTextBoxBreaks(fib, iStream);
		}
		WriteDrawings(iStream, fib);
		WriteShapeBytes(fib, iStream);
		WriteExtendedProps(fib, iStream);
		WriteExtendedBytes(fib, iStream);
		WriteTextBoxBytes(fib, iStream);
	}
	/// <summary>
	/// Maps a character position to a file position: it finds the piece whose half-open range holds
	/// cp, adds the offset from the piece start, and doubles that offset for two-byte pieces. E.g.
	/// cp 5 in a Unicode piece starting at cp 0 and file 2048 gives 2048 + 5 * 2 = 2058. As a side
	/// effect it stores the chosen piece's encoding through fib.omr.
	/// </summary>
	internal uint ConvertFcToCp(uint cp)
	{
		// uint.MaxValue marks that no piece matched and triggers the fallback below.
		uint fc = uint.MaxValue;
		PieceTable2 pieces = _pcd;
		int count = pieces.__n5feceb66ffc86f38d952786c();
		for (int i = 0; i < count; i++)
		{
			if (cp < pieces.__nd4735e3a265e16eee03f5971()[i] || cp >= pieces.__nd4735e3a265e16eee03f5971()[i + 1])
			{
				continue;
			}
			bool isUnicode;
			fc = GetFilePathConvertToPtg(pieces.ldh()[i].paz(), out isUnicode);
			if (isUnicode)
			{
				fc += (cp - pieces.__nd4735e3a265e16eee03f5971()[i]) * 2u;
				_fib.omr(Encoding.Unicode);
			}
			else
			{
				fc += cp - pieces.__nd4735e3a265e16eee03f5971()[i];
				_fib.omr(Encoding.ASCII);
			}
			break;
		}
		// No piece holds cp, as when cp equals the final boundary; the last piece is extended past
		// its end, which is how Init obtains the file end of the text.
		if (fc == uint.MaxValue)
		{
			int last = pieces.__n5feceb66ffc86f38d952786c() - 1;
			bool lastIsUnicode;
			fc = GetFilePathConvertToPtg(pieces.ldh()[last].paz(), out lastIsUnicode);
			if (lastIsUnicode)
			{
				fc += (cp - pieces.__nd4735e3a265e16eee03f5971()[last]) * 2u;
				_fib.omr(Encoding.Unicode);
			}
			else
			{
				fc += cp - pieces.__nd4735e3a265e16eee03f5971()[last];
				_fib.omr(Encoding.ASCII);
			}
		}
		return fc;
	}
	internal ListFormatEntry[] BuildListFormats()
	{
		// Returns null rather than an empty array when there is no list table or it holds no
		// lists.
		if (_stshf == null || _stshf.eif() == 0)
		{
			return null;
		}
		int count = _stshf.eif();
		ListFormatEntry[] entries = new ListFormatEntry[count];
		for (int i = 0; i < count; i++)
		{
			// Each entry combines the list at index i with the level values at the same index of
			// _plfLfo, which must exist whenever the list count is nonzero.
			entries[i] = new ListFormatEntry(_stshf.eif(i), _plfLfo.mlr(i), _plfLfo.mlp(i), _plfLfo.mlu(i), _plfLfo.mlo(i), _plfLfo.mls(i));
			entries[i].hrm(i);
		}
		return entries;
	}
	internal void AddParagraphBin(int position, int page)
	{
		// Entries are appended in call order and never sorted, and BuildTables copies them as
		// given, so they must be added in the order they should appear.
		_chpxIndex.Add(position);
		_chpxOffset.Add(page);
	}
	internal void AddRun(uint position, int length)
	{
		_complexDataCp.Add(position);
		_complexDataLcb.Add(length);
	}
	internal void AddParagraph(uint position, int length)
	{
		_complexBookmarkCp.Add(position);
		_complexBookmarkLcb.Add(length);
	}
	internal void LoadStyleSheet(StyleSheet2 styleSheet)
	{
		// Converts a StyleSheet2 into style records and string tables for writing. It makes one
		// record per style, or null where the style is the ListOverrideHandle.dr instance, then
		// records the title, author, subject and keywords indexes, then replaces _papx with the
		// style names.
		int count = styleSheet.GetStyleCount();
		GetFonts().siw((ushort)count);
		WordStyleRecord[] records = new WordStyleRecord[count];
		// Used as the record index whenever ef() is negative.
		ushort defaultIndex = 4094;
		for (int i = 0; i < count; i++)
		{
			ListOverrideHandle style = styleSheet.GetStyle(i);
			WordStyleRecord record = null;
			if (!ReferenceEquals(style, ListOverrideHandle.dr))
			{
				ushort index = (ushort)(style.ef() > -1 ? style.ef() : defaultIndex);
				record = new WordStyleRecord(style.ei(), index, GetFonts());
				// Indexes 1 through 9 get both the extended and the key flag; any other index gets
				// the extended flag only when eo() is true.
				if (index > 0 && index < 10)
				{
					record.SetExtendedFlag(true);
					record.SetKeyFlag(true);
				}
				else if (style.eo())
				{
					record.SetExtendedFlag(true);
				}
				record.SetBaseStyleIndex((ushort)style.ee());
				record.SetUserIndex((ushort)style.ec());
				record.SetTertiaryFlag(style.el());
				record.SetEmphasisFlag(style.em());
				record.SetKeyFlag(style.ep());
				record.SetStyleType(style.ed());
				// The flags word is copied only when en() lies between 0 and count - 1.
				if (style.en() >= 0 && style.en() < count)
				{
					record.SetFlagsWord((ushort)style.en());
				}
				// Three cases: eg() true makes a character style with no paragraph format; a table
				// style with eb() data gets linked index 3 and a copy of those bytes; anything
				// else becomes a paragraph style that carries both formats.
				if (style.eg())
				{
					record.SetStyleType(WordStyleType.CharacterStyle);
					record.SetCharacterFormat(style.ej().efa());
					record.SetParagraphFormat((ParagraphRecord)null);
				}
				else if (record.GetStyleType() == WordStyleType.TableStyle && style.eb() != null)
				{
					record.SetLinkedIndex((ushort)3);
					record.SetExtraData(new byte[style.eb().Length]);
					Buffer.BlockCopy(style.eb(), 0, record.GetExtraData(), 0, style.eb().Length);
				}
				else
				{
					record.SetStyleType(WordStyleType.ParagraphStyle);
					record.SetParagraphFormat(style.ek().ToRecord());
					record.SetCharacterFormat(style.ej().efa());
				}
			}
			records[i] = record;
		}
		SetStyleDefinitions(records);
		// Slots stay 0 when the matching property is null; these are the slots ReadFontsAndSummary
		// reads back.
		ushort[] nameIndexes = new ushort[3];
		if (_title != null)
		{
			nameIndexes[0] = (ushort)styleSheet.GetNameIndex(_title);
		}
		if (_author != null)
		{
			nameIndexes[1] = (ushort)styleSheet.GetNameIndex(_author);
		}
		if (_subject != null)
		{
			nameIndexes[2] = (ushort)styleSheet.GetNameIndex(_subject);
		}
		if (_keywords != null)
		{
			GetFonts().sjc((ushort)styleSheet.GetNameIndex(_keywords));
		}
		GetFonts().siw(nameIndexes);
		// Replaces _papx with a string table of the style sheet's names, which is the table
		// WriteStyles writes.
		BuildStyleNames(styleSheet);
	}
	internal void Clear()
	{
		// After Clear the object cannot be reused: the Add* methods throw on their null lists, and
		// Read2 and Write fail on the null header.
		_fib = null;
		_chpx = null;
		_pcd = null;
		_papx = null;
		_stshf = null;
		_complexDataPositionInfo = null;
		_bookmarkInfo = null;
		_sttbBookmarkNames = null;
		_fontTable = null;
		_bookmarkNames = null;
		_textFileCP = null;
		_encodings = null;
		_revisionInfo = null;
		Drawings = null;
		_dggData = null;
		_officeArtContent = null;
		_textBoxBreakDesc = null;
		_textBoxHeadFooterBreakDesc = null;
		_dataStreamHelper = null;
		_docVarData = null;
		_textBoxMainDataByteArray = null;
		_fibRgLw97 = null;
		_chpxIndex = null;
		_chpxOffset = null;
		_complexDataCp = null;
		_complexDataLcb = null;
		_complexBookmarkCp = null;
		_complexBookmarkLcb = null;
		_sttbfBkmkFactoid = null;
	}
	private void ReadStyles(Stream iStream, CacheHeader fib)
	{
		_papx = new StyleSheet3();
		iStream.Position = (long)fib.ora();
		_papx.dvw(iStream, fib.oqv());
	}
	internal Encoding GetEncoding(long textPosition)
	{
		// Returns the encoding of the piece whose file range, from _textFileCP[i] to _textFileCP[i
		// + 1] inclusive, holds the position, so a position on a shared boundary matches the
		// earlier piece. It falls back to fib.omq() when nothing matches and needs Init to have
		// run.
		for (int i = 0; i < _pcd.__n5feceb66ffc86f38d952786c(); i++)
		{
			if ((long)_textFileCP[i] > textPosition || textPosition > (long)_textFileCP[i + 1])
			{
				continue;
			}
			return _encodings[i];
		}
		return _fib.omq();
	}
	/// <summary>
	/// Maps a file position back to a character position. It scans for the piece whose inclusive
	/// file range holds the position, divides the byte offset by the bytes per character, and adds
	/// the piece's starting character position. E.g. a Unicode piece at file 2048–2068 starting at
	/// cp 0 maps 2058 to (2058 - 2048) / 2 = 5. It returns 0 when no range matches.
	/// </summary>
	internal uint ConvertCpToFc(uint textPosition)
	{
		uint num = 0u;
		int num2 = 0;
		int last = _textFileCP.Count - 1;
		while (num2 < last)
		{
			if (textPosition < _textFileCP[num2] || textPosition > _textFileCP[num2 + 1])
			{
				num2++;
				continue;
			}
			uint bytesPerChar = _encodings[num2] == Encoding.Unicode ? 2u : 1u;
			// A position equal to the next boundary is given to the next piece, so it maps to that
			// piece's starting character position with offset 0.
			if (textPosition == _textFileCP[num2 + 1])
			{
				num2++;
			}
			uint num4 = (textPosition - _textFileCP[num2]) / bytesPerChar;
			num = _pcd.__nd4735e3a265e16eee03f5971()[num2] + num4;
			break;
		}
		return num;
	}
	internal long ConvertFcToCpOffset(uint cp)
	{
		// Picks a piece by testing the argument against the file ranges in _textFileCP, then
		// returns the piece's file start plus the distance from its starting character position,
		// times the bytes per character. It returns 0 when no range holds the argument.
		uint num = 0u;
		int num2 = 0;
		int last = _textFileCP.Count - 1;
		while (num2 < last)
		{
			if (cp < _textFileCP[num2] || cp > _textFileCP[num2 + 1])
			{
				num2++;
				continue;
			}
			uint bytesPerChar = _encodings[num2] == Encoding.Unicode ? 2u : 1u;
			if (cp == _textFileCP[num2 + 1])
			{
				num2++;
			}
			uint num4 = cp - _pcd.__nd4735e3a265e16eee03f5971()[num2];
			num = num4 * bytesPerChar + _textFileCP[num2];
			break;
		}
		return num;
	}
	/// <summary>Determine whether the file contains subdocument or not</summary>
	/// <param name="subdoc">Sub document type</param>
	/// <returns>True if this file contains sub document described by <paramref name="subdoc"/></returns>
	internal bool HasSubdocument(WordSubdocument subdoc)
	{
		// Footnote tests _textBoxBreakDesc, Endnote tests _textBoxHeadFooterBreakDesc, Annotation
		// tests _officeArtContent, and both text box kinds test the main or header pages of
		// _dggData; each needs the part to exist and be non-empty.
		switch (subdoc)
		{
			case WordSubdocument.Footnote:
				return _textBoxBreakDesc != null && _textBoxBreakDesc.MaxPages > 0;
			case WordSubdocument.HeaderFooter:
				// HeaderFooter, like any value without a case, always reports true.
				return true;
			case WordSubdocument.Endnote:
				return _textBoxHeadFooterBreakDesc != null && _textBoxHeadFooterBreakDesc.MaxPages > 0;
			case WordSubdocument.Annotation:
				return _officeArtContent != null && _officeArtContent.MaxPages > 0;
			case WordSubdocument.TextBox:
				return _dggData != null && _dggData.MainPages != null && _dggData.MainPages.Count > 0;
			case WordSubdocument.HeaderTextBox:
				return _dggData != null && _dggData.HeaderPages != null && _dggData.HeaderPages.Count > 0;
		}
		return true;
	}
	internal bool HasDocumentProps()
	{
		return _sttbBookmarkNames != null;
	}
	private void BuildStyleNames(StyleSheet2 styleSheet)
	{
		// Builds one ShortStringRecord per style sheet name. Where the properties hold that name,
		// the record also gets the property value as secondary text. Mode, scale and offset are
		// the same for every record.
		StyleSheet3 names = new StyleSheet3();
		names.pbi(styleSheet.GetNames().Count);
		int count = names.pbj().Length;
		for (int i = 0; i < count; i++)
		{
			ShortStringRecord record = new ShortStringRecord();
			if (styleSheet.GetProperties().ContainsKey(styleSheet.GetNames()[i]))
			{
				record.SecondaryText = styleSheet.GetProperties()[styleSheet.GetNames()[i]];
			}
			record.Text = styleSheet.GetNames()[i];
			record.Mode = 2;
			record.ExtendedFlag = true;
			record.Scale = 1;
			record.Offset = 400;
			names.pbj()[i] = record;
		}
		SetStyles(names);
	}
	private void WriteStyles(Stream iStream)
	{
		_papx.__n4b227777d4dd1fc61c6f884f(iStream);
	}
	private void WriteStyleDefinitions(Stream iStream)
	{
		// The start of the style block is stored through both fib.oms and fib.omy.
		int position = (int)iStream.Position;
		_fib.oms(position);
		_fib.omy(position);
		ushort count = (ushort)_listFormatOverride.Length;
		ushort headerLength = (ushort)_bookmarkNames.__n7902699be42c8a8e46fbbb45();
		// The size prefix is taken from the header before siw(count) refreshes its count from
		// _listFormatOverride.
		WriteBytes(iStream, headerLength);
		_bookmarkNames.siw(count);
		_bookmarkNames.__n4b227777d4dd1fc61c6f884f(iStream);
		for (int i = 0; i < _listFormatOverride.Length; i++)
		{
			WordStyleRecord current = _listFormatOverride[i];
			// A missing or unnamed record is written as a size of 0 with no body, which keeps
			// every later style at its own index.
			if (current == null || current.GetStyleName() == null)
			{
				byte[] empty = new byte[2];
				iStream.Write(empty, 0, 2);
				continue;
			}
			// This changes the record itself, so the base index 4095 stays set on it after
			// writing.
			if (current.GetStyleIndex() == 0 || current.GetStyleIndex() == 65)
			{
				current.SetBaseStyleIndex((ushort)4095);
			}
			WriteBytes(iStream, (ushort)current.ComputeSize());
			current.WriteTo(iStream);
		}
	}
	/// <summary>
	/// Write bits
	/// </summary>
	/// <param name="iStream">The stream to write </param>
	/// <param name="value">The value to convert to bytes</param>
	/// <returns>The length of value</returns>
	private int WriteBytes(Stream iStream, ushort value)
	{
		// BitConverter uses the machine's byte order, and GetChpxOffset reads the value back the
		// same way; the return is always 2.
		byte[] bytes = BitConverter.GetBytes(value);
		iStream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}
	private void ReadFontsAndSummary(Stream iStream)
	{
		// Indexes past the end of the string table leave a value null, and null or empty values
		// become WordDocument.Str2.
		long end = ReadFonts(iStream);
		ReadStyleDefinitions(iStream, end);
		if (GetFonts().sjd()[0] < _papx.pbj().Length)
		{
			_title = _papx.pbj()[(int)GetFonts().sjd()[0]].Text;
		}
		if (GetFonts().sjd()[1] < _papx.pbj().Length)
		{
			_author = _papx.pbj()[(int)GetFonts().sjd()[1]].Text;
		}
		if (GetFonts().sjd()[2] < _papx.pbj().Length)
		{
			_subject = _papx.pbj()[(int)GetFonts().sjd()[2]].Text;
		}
		if (GetFonts().siy() < _papx.pbj().Length)
		{
			_keywords = _papx.pbj()[(int)GetFonts().siy()].Text;
		}
		if (string.IsNullOrEmpty(_title))
		{
			_title = WordDocument.Str2;
		}
		if (string.IsNullOrEmpty(_author))
		{
			_author = WordDocument.Str2;
		}
		if (string.IsNullOrEmpty(_subject))
		{
			_subject = WordDocument.Str2;
		}
		if (string.IsNullOrEmpty(_keywords))
		{
			_keywords = WordDocument.Str2;
		}
	}
	private long ReadFonts(Stream iStream)
	{
		// Reads the two-byte header size and the header from fib.onb(), and returns the end of the
		// whole block, position plus fib.onc(). A length of zero or less throws.
		int position = _fib.onb();
		int length = _fib.onc();
		if (length <= 0)
			throw new Exception(WordDocument.Str1);
		iStream.Position = (long)position;
		ushort size = BinaryHelper.dvy(iStream);
		_bookmarkNames = new StyleSheetInfo(iStream, (int)size);
		return position + length;
	}
	private void ReadStyleDefinitions(Stream iStream, long end)
	{
		// Continues from where ReadFonts stopped, reading as many records as the header counts,
		// each preceded by a two-byte size.
		int count = _bookmarkNames.siw();
		WordStyleRecord[] records = new WordStyleRecord[count];
		for (int i = 0; i < count; i++)
		{
			ushort size = BinaryHelper.dvy(iStream);
			WordStyleRecord record = new WordStyleRecord(iStream, (int)size, _bookmarkNames);
			records[i] = record;
		}
		_listFormatOverride = records;
	}
	private void BuildTables(bool writeAll)
	{
		// Each rebuilt table holds one more boundary than entries. The last character boundary is
		// the sum of seven header lengths, and both position tables end at fib.ono().
		_chpx = new CharacterPropertyTable();
		_chpx.__n5feceb66ffc86f38d952786c(_chpxIndex.Count);
		for (int i = 0; i < _chpxIndex.Count; i++)
		{
			_chpx.flf()[i] = _chpxIndex[i];
			_chpx.flg()[i].iqo(-1);
			// Page number times 512, e.g. page 3 gives 1536.
			_chpx.flg()[i].iqo((uint)(512 * _chpxOffset[i]));
		}
		int textLength = _fib.oog() + _fib.ooi() + _fib.ook() + _fib.ooo() + _fib.ooq() + _fib.onn() + _fib.oot();
		_chpx.flf()[_chpxIndex.Count] = textLength;
		_complexDataPositionInfo = new PlcTable();
		// Filled from AddParagraph data; this is the table GetTextRunIndex returns and Write
		// places at fib.oqs.
		_complexDataPositionInfo.__n5feceb66ffc86f38d952786c(_complexBookmarkCp.Count);
		for (int i = 0; i < _complexBookmarkCp.Count; i++)
		{
			_complexDataPositionInfo.rpf()[i] = _complexBookmarkCp[i];
			LengthPrefix length = new LengthPrefix();
			length.Length = _complexBookmarkLcb[i];
			_complexDataPositionInfo.rpg()[i] = length;
		}
		_complexDataPositionInfo.rpf()[_complexDataPositionInfo.__n5feceb66ffc86f38d952786c()] = (uint)_fib.ono();
		_bookmarkInfo = new PlcTable();
		// Filled from AddRun data; GetParagraphIndex returns this table.
		_bookmarkInfo.__n5feceb66ffc86f38d952786c(_complexDataCp.Count);
		for (int i = 0; i < _complexDataCp.Count; i++)
		{
			_bookmarkInfo.rpf()[i] = _complexDataCp[i];
			LengthPrefix length = new LengthPrefix();
			length.Length = _complexDataLcb[i];
			_bookmarkInfo.rpg()[i] = length;
		}
		_bookmarkInfo.rpf()[_bookmarkInfo.__n5feceb66ffc86f38d952786c()] = (uint)_fib.ono();
		// A single piece spans all the text, from 0 to textLength.
		_pcd = new PieceTable2();
		_pcd.__n5feceb66ffc86f38d952786c(1);
		_pcd.__nd4735e3a265e16eee03f5971()[0] = 0u;
		_pcd.__nd4735e3a265e16eee03f5971()[1] = (uint)textLength;
		PieceDescriptor descriptor = _pcd.ldh()[0];
		// Both values put the text at file position 2048 once GetFilePathConvertToPtg reads them.
		// 2048 lacks bit 1073741824, so it stays 2048 at two bytes per character. 1073745920 minus
		// that bit is 4096, which halves to 2048 at one byte per character.
		int fcInfo = _fib.omq() == Encoding.Unicode ? 2048 : 1073745920;
		descriptor.paz((uint)fcInfo);
		_pcd.ldh()[0].pay(true);
		// Section data is built only for a full write; otherwise _fontTable keeps what Read2
		// loaded.
		if (!writeAll)
		{
			return;
		}
		_fontTable = new Int32Buffer();
		_fontTable.unf(_lengthOfFontsTable);
	}
	/// <summary>
	/// When bit 1073741824 is set, it is cleared, the rest is halved, and the flag is false;
	/// otherwise the value is returned as is and the flag is true. Callers treat true as two bytes
	/// per character, e.g. 1073745920 gives 2048 and false.
	/// </summary>
	private uint GetFilePathConvertToPtg(uint value, out bool hasFilePath)
	{
		uint num = value;
		hasFilePath = true;
		if ((num & 1073741824u) != 0u)
		{
			num &= 3221225471u;
			num /= 2u;
			hasFilePath = false;
		}
		return num;
	}
	/// <summary>
	/// Reads the complex part: property modifiers and the piece table.
	/// </summary>
	/// <param name="iStream">The stream object to read</param>
	private void Read97Complex(Stream iStream)
	{
		// Reads typed blocks, each starting with one type byte, until the range from fib.oos()
		// with length fib.osv() is used up; an unknown type throws.
		int start = _fib.oos();
		int length = _fib.osv();
		long end = start + length;
		iStream.Position = (long)start;
		while (iStream.Position < end)
		{
			WordComplexBlockType blockType = (WordComplexBlockType)iStream.ReadByte();
			switch (blockType)
			{
				case WordComplexBlockType.Sprms:
					{
						// Reads a two-byte size and then that many bytes, and a short read throws;
						// a later block of this type replaces the earlier collection.
						int size = GetChpxOffset(iStream);
						byte[] buffer = new byte[size];
						int read = iStream.Read(buffer, 0, size);
						if (read != size)
							throw new Exception(WordDocument.Str1);
						_fibRgLw97 = new SprmCollection();
						_fibRgLw97.dvw(buffer, 0, size);
						break;
					}
				case WordComplexBlockType.PieceTable:
					{
						byte[] buffer = new byte[4];
						int size = iStream.Read(buffer, 0, 4);
						if (size != 4)
							throw new Exception(WordDocument.Str1);
						size = BitConverter.ToInt32(buffer, 0);
						// The size must be non-negative and fit within both the block range and
						// the stream before the buffer is allocated.
						if (size < 0 || size > end - iStream.Position || size > iStream.Length - iStream.Position)
							throw new Exception(WordDocument.Str1);
						buffer = new byte[size];
						if (size != iStream.Read(buffer, 0, size))
							throw new Exception(WordDocument.Str1);
						// The last piece table block read becomes _pcd.
						_pcd = new PieceTable2(buffer);
						break;
					}
				default:
					throw new ArgumentOutOfRangeException(WordDocument.Str1);
			}
		}
	}
	private ushort GetChpxOffset(Stream iStream)
	{
		// Reads a two-byte unsigned value in machine byte order, and a short read throws instead
		// of returning partial data.
		if (iStream == null)
			throw new ArgumentNullException(WordDocument.Str1);
		byte[] array = new byte[2];
		int num = iStream.Read(array, 0, 2);
		if (num != 2)
			throw new Exception(WordDocument.Str1);
		return BitConverter.ToUInt16(array, 0);
	}
	/// <summary>
	/// Reads an unsigned 32-bit value from the specified stream.
	/// </summary>
	/// <param name="iStream">The stream to read from.</param>
	/// <returns>The value read.</returns>
	private uint GetCharacterPosition(Stream iStream)
	{
		// Same as GetChpxOffset, but for four bytes.
		if (iStream == null)
			throw new ArgumentNullException(WordDocument.Str1);
		byte[] array = new byte[4];
		int num2 = iStream.Read(array, 0, 4);
		if (num2 != 4)
			throw new Exception(WordDocument.Str1);
		return BitConverter.ToUInt32(array, 0);
	}
	private void WriteDocumentProps(Stream iStream)
	{
		// Nothing is written when there are no document properties. Otherwise the header, index
		// and data are written in that order, each part's start and size go to the header, and
		// fib.oot receives fib.ouj() plus 2 plus the data length.
		if (_sttbBookmarkNames == null)
		{
			return;
		}
		_fib.ooa((int)iStream.Position);
		_fib.ose(_sttbBookmarkNames.WriteHeader(iStream));
		_fib.oqo((int)iStream.Position);
		_fib.omp(_sttbBookmarkNames.WriteIndex(iStream));
		_fib.opt((int)iStream.Position);
		CacheHeader fib = _fib;
		fib.oot(fib.ouj() + (2 + _sttbBookmarkNames.WriteData(iStream)));
	}
	private void ReadDocumentProps(CacheHeader fib, Stream iStream)
	{
		// Both header values must be nonzero; otherwise the field stays null and HasDocumentProps
		// reports false.
		if (fib.oqb() == 0 || fib.opx() == 0)
		{
			return;
		}
		_sttbBookmarkNames = new ListIdProvider(fib, iStream);
	}
	private void WriteFields(Stream iStream, CacheHeader fib)
	{
		// Always written, even for the default DocumentSettings, with its start in fib.osr and the
		// size returned by rck in fib.oss.
		fib.osr((int)iStream.Position);
		fib.oss(_revisionInfo.rck(iStream));
	}
	private void ReadFields(CacheHeader fib, Stream iStream)
	{
		// Always replaces the default DocumentSettings from the field initializer, reading from
		// fib.osq() with fib.oqx() as length.
		iStream.Position = (long)fib.osq();
		int length = fib.oqx();
		_revisionInfo = new DocumentSettings(iStream, fib.osq(), length, fib.ona());
	}
	private void WriteShapeData(Stream iStream, CacheHeader fib)
	{
		// ReadShapeData always creates this, so after a read it is always written.
		if (_dataStreamHelper == null)
		{
			return;
		}
		int count = _pcd.__n5feceb66ffc86f38d952786c();
		int lastPosition = (byte)(_pcd.__nd4735e3a265e16eee03f5971()[count] + 1u);
		_dataStreamHelper.hrb(iStream, fib, lastPosition);
	}
	private void ReadShapeData(CacheHeader fib, Stream iStream)
	{
		// The reader starts at fib.orx(), where Read2 positioned the stream.
		_dataStreamHelper = new ShapeDataTable(fib, new BinaryReader(iStream));
	}
	private void WriteLists(Stream iStream, CacheHeader fib)
	{
		// Writes nothing unless a list table with a nonzero eig() exists. It then writes the
		// lists, then the levels with the last character boundary plus 2, so _plfLfo must exist
		// through ReadLists or GetListLevels.
		if (_stshf == null)
		{
			return;
		}
		if (_stshf.eig() == 0)
		{
			return;
		}
		_stshf.eig(iStream, fib);
		int count = _pcd.__n5feceb66ffc86f38d952786c();
		int lastPosition = (int)_pcd.__nd4735e3a265e16eee03f5971()[count] + 2;
		_plfLfo.mls(iStream, fib, lastPosition);
	}
	private void ReadLists(CacheHeader fib, Stream iStream)
	{
		iStream.Position = (long)fib.opp();
		int listSize = fib.opr();
		int levelSize = fib.opt();
		int overrideSize = fib.onl();
		int overrideOffset = fib.opj();
		int extraSize = fib.oon();
		// All three sizes must be positive; otherwise both list fields stay null and
		// BuildListFormats returns null.
		if (listSize <= 0 || overrideSize <= 0 || extraSize <= 0)
		{
			return;
		}
		_stshf = new ListTable2(iStream, listSize);
		// Levels are read straight after the lists, using the list count just read.
		_plfLfo = new BookmarkRange(iStream, _stshf.eif(), levelSize, overrideSize, overrideOffset, extraSize);
	}
	/// <summary>
	/// Builds the file positions and encodings of the text pieces.
	/// </summary>
	private void Init()
	{
		// Clears first so a repeated call does not append to old entries.
		_textFileCP.Clear();
		_encodings.Clear();
		int count = _pcd.__n5feceb66ffc86f38d952786c();
		for (int i = 0; i < count; i++)
		{
			bool isUnicode;
			uint funcData = GetFilePathConvertToPtg(_pcd.ldh()[i].paz(), out isUnicode);
			_textFileCP.Add(funcData);
			// Pieces read with the flag false use code page 1252.
			_encodings.Add(isUnicode ? Encoding.Unicode : Encoding.GetEncoding(1252));
		}
		// The end entry comes from ConvertFcToCp's fallback past the last piece, and that call
		// also leaves the header encoding set to the last piece's.
		_textFileCP.Add(ConvertFcToCp(_pcd.__nd4735e3a265e16eee03f5971()[_pcd.__n5feceb66ffc86f38d952786c()]));
	}
	private void ReadDrawingGroup(CacheHeader fib, Stream iStream)
	{
		// Created only when any of six header values is positive; otherwise _dggData stays null
		// until GetFootnotes creates it.
		if (HasDrawingData(fib))
		{
			_dggData = new DocumentWriter2(fib, iStream);
		}
	}
	private void ReadOfficeArtContent(CacheHeader fib, Stream iStream)
	{
		// Read when either header value is positive; HasSubdocument checks the result for
		// annotations.
		if (fib.oof() > 0 || fib.ooj() > 0)
		{
			_officeArtContent = new PageCache(iStream, fib);
		}
	}
	private void ReadTextBoxBreaks(CacheHeader fib, Stream iStream)
	{
		// Read when either header value is positive; otherwise the field stays null and
		// WriteTextBoxBreaks skips it.
		if (fib.onk() > 0 || fib.ong() > 0)
		{
			_textBoxBreakDesc = new RecordSerializer(iStream, fib);
		}
	}
	private void ReadHeaderTextBoxBreaks(CacheHeader fib, Stream iStream)
	{
		// Read when either header value is positive; otherwise the field stays null and
		// WriteHeaderTextBoxBreaks skips it.
		if (fib.otp() > 0 || fib.ory() > 0)
		{
			_textBoxHeadFooterBreakDesc = new ExtendedRecordSerializer(iStream, fib);
		}
	}
	private void WriteDrawings(Stream iStream, CacheHeader fib)
	{
		DrawingTextContainer mainText = Drawings.mey(ShapeDocType.Main);
		DrawingTextContainer headerText = Drawings.mey(ShapeDocType.HeaderFooter);
		// With neither a main nor a header-footer container, nothing is written and fib.orv and
		// fib.ott keep their values.
		if (mainText == null && headerText == null)
		{
			return;
		}
		if (_dggData != null)
		{
			if (_dggData.MainCharacters != null)
			{
				var mainShapes = mainText.pvn().Shapes;
			}
			if (_dggData.HeaderCharacters != null)
			{
				var headerShapes = headerText.pvn().Shapes;
			}
			int count = _pcd.__n5feceb66ffc86f38d952786c();
			// The drawing group receives the last character boundary as text end, and fib.ook()
			// plus 2.
			int headerLength = fib.ook() + 2;
			int textEnd = (int)_pcd.__nd4735e3a265e16eee03f5971()[count];
			_dggData.WriteDocument(iStream, fib, textEnd, headerLength);
		}
		// The drawings are written after the group, with their start in fib.orv and the returned
		// length in fib.ott.
		fib.orv((int)iStream.Position);
		fib.ott((int)Drawings.mfb(iStream));
	}
	private void WriteOfficeArtContent(CacheHeader fib, Stream iStream)
	{
		if (_officeArtContent == null)
		{
			return;
		}
		_officeArtContent.__n5feceb66ffc86f38d952786c(iStream, fib);
	}
	private void WriteTextBoxBreaks(CacheHeader fib, Stream iStream)
	{
		if (_textBoxBreakDesc == null)
		{
			return;
		}
		// The marker comes from the field settings (rcl here, rcg for the header part), which
		// Write writes just before these parts.
		_textBoxBreakDesc.Marker = GetFields().rcl();
		_textBoxBreakDesc.__n5feceb66ffc86f38d952786c(iStream, fib);
	}
	private void WriteHeaderTextBoxBreaks(CacheHeader fib, Stream iStream)
	{
		if (_textBoxHeadFooterBreakDesc == null)
		{
			return;
		}
		_textBoxHeadFooterBreakDesc.Marker = GetFields().rcg();
		_textBoxHeadFooterBreakDesc.__n5feceb66ffc86f38d952786c(iStream, fib);
	}
	private static void ApplyShapeProperties(ChunkList chunks, IDictionaryEnumerator properties)
	{
		// Pairs picture-frame shape containers with enumerator entries in order: each picture
		// frame advances the enumerator once and passes its shape record's uln() value to that
		// entry. The enumerator needs one entry per picture frame.
		foreach (DrawingGroupRecord2 group in chunks)
		{
			ShapeContainer container = (object)group as ShapeContainer;
			if (container != null && container.GetShapeRecord().uma() == EscherShapeType.msosptPictureFrame)
			{
				properties.MoveNext();
				(properties.Value as ShapeProperties2).hok(container.GetShapeRecord().uln());
			}
		}
	}
	private void ReadShapeBytes(CacheHeader fib, Stream iStream)
	{
		// Reads fib.oqz() bytes from fib.onj(); a zero length gives an empty array, which
		// WriteShapeBytes still writes with length 0.
		iStream.Position = (long)fib.onj();
		_docVarData = new byte[fib.oqz()];
		iStream.Read(_docVarData, 0, _docVarData.Length);
	}
	private void WriteShapeBytes(CacheHeader fib, Stream iStream)
	{
		if (_docVarData != null)
		{
			// The start goes through fib.oqr and the length through fib.osb.
			fib.oqr((int)iStream.Position);
			iStream.Write(_docVarData, 0, _docVarData.Length);
			fib.osb(_docVarData.Length);
		}
	}
	private void ReadExtendedProps(CacheHeader fib, Stream iStream)
	{
		// Needs _fontTable and the field settings from earlier Read2 steps, and _fontTable is null
		// when the header gave no section length.
		_sttbfBkmkFactoid = new DocumentContent(fib, iStream, _fontTable);
		_sttbfBkmkFactoid.nje(GetFields().rbv().ret());
		_sttbfBkmkFactoid.__n6b86b273ff34fce19d6b804e(GetFields().rcj());
	}
	private void WriteExtendedProps(CacheHeader fib, Stream iStream)
	{
		if (_sttbfBkmkFactoid != null)
		{
			_sttbfBkmkFactoid.nje(fib, iStream);
		}
	}
	private bool HasDrawingData(CacheHeader fib)
	{
		return fib.otg() > 0 || fib.oqg() > 0 || fib.ool() > 0 || fib.osu() > 0 || fib.opu() > 0 || fib.otb() > 0;
	}
	private void ReadExtendedBytes(CacheHeader fib, Stream iStream)
	{
		// Read only when the length is positive; otherwise the array stays null and
		// WriteExtendedBytes writes nothing, so an absent part stays absent.
		if (fib.ott() > 0)
		{
			iStream.Position = (long)fib.ouq();
			_textBoxMainDataByteArray = new byte[fib.ott()];
			iStream.Read(_textBoxMainDataByteArray, 0, _textBoxMainDataByteArray.Length);
		}
	}
	private void WriteExtendedBytes(CacheHeader fib, Stream iStream)
	{
		if (_textBoxMainDataByteArray != null)
		{
			fib.opr((int)iStream.Position);
			iStream.Write(_textBoxMainDataByteArray, 0, _textBoxMainDataByteArray.Length);
			fib.otn(_textBoxMainDataByteArray.Length);
		}
	}
	private void ReadTextBoxBytes(CacheHeader fib, Stream iStream)
	{
		// Same pattern, with fib.opf() as length and fib.oqs() as start; a null array is skipped
		// by WriteTextBoxBytes.
		if (fib.opf() > 0)
		{
			iStream.Position = (long)fib.oqs();
			_textBoxHeadFooterByteArray = new byte[fib.opf()];
			iStream.Read(_textBoxHeadFooterByteArray, 0, _textBoxHeadFooterByteArray.Length);
		}
	}
	private void WriteTextBoxBytes(CacheHeader fib, Stream iStream)
	{
		if (_textBoxHeadFooterByteArray != null)
		{
			// The start goes through fib.ost and the length through fib.osu.
			fib.ost((int)iStream.Position);
			iStream.Write(_textBoxHeadFooterByteArray, 0, _textBoxHeadFooterByteArray.Length);
			fib.osu(_textBoxHeadFooterByteArray.Length);
		}
	}
}
