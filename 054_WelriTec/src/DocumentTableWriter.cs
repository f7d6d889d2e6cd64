/*
 * Holds three tables of positioned records (FloatingShapeLayout, CharacterPropertyList,
 * TileRecord). Each table is split by WordSubdocument and sorted by an int character position, for
 * the main and header/footer subdocuments. WriteDocumentTables reads the tables from a stream,
 * using offsets and lengths taken from a FileInformationBlock, and records can also be added one
 * at a time. WriteDocumentTablesAt writes each list back as its sorted positions, one closing
 * limit and then the records, and stores start and length values on the FileInformationBlock. Both
 * paths share the stream field, so each private reader or writer works only after one of those two
 * methods has set it.
 */
using System;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class DocumentTableWriter : BinaryIoHelper
{
	/// <summary>
	/// Set by WriteDocumentTables or WriteDocumentTablesAt and used by every private reader and
	/// writer. Each of those calls replaces it and does not restore the earlier stream.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// The outer key is the subdocument and the inner key is the character position.
	/// ReadTextRecords always installs an inner list, even an empty one, so after a read the text
	/// accessors return an empty list rather than null.
	/// </summary>
	private SortedItemList<WordSubdocument, SortedItemList<int, FloatingShapeLayout>> textRecords;

	private SortedItemList<WordSubdocument, SortedItemList<int, CharacterPropertyList>> paragraphRecords;

	private SortedItemList<WordSubdocument, SortedItemList<int, TileRecord>> characterRecords;

	/// <summary>
	/// This is the closing limit written after the main character positions: the position from the
	/// latest Main call to AddParagraphAndCharacterRecords, plus 3. Reading alone never sets it, so
	/// it keeps its default of 0 until such a call.
	/// </summary>
	private int mainCharacterLimit;

	private int headerCharacterLimit;

	/// <summary>
	/// Returns null when no Main list exists. The other five accessors follow the same pattern for
	/// their own table and subdocument.
	/// </summary>
	internal SortedItemList<int, FloatingShapeLayout> MainTextRecords()
	{
		if (textRecords.ContainsKey(WordSubdocument.Main))
		{
			return textRecords[WordSubdocument.Main];
		}
		return null;
	}

	internal SortedItemList<int, CharacterPropertyList> MainParagraphRecords()
	{
		if (paragraphRecords.ContainsKey(WordSubdocument.Main))
		{
			return paragraphRecords[WordSubdocument.Main];
		}
		return null;
	}

	internal SortedItemList<int, TileRecord> MainCharacterRecords()
	{
		if (characterRecords.ContainsKey(WordSubdocument.Main))
		{
			return characterRecords[WordSubdocument.Main];
		}
		return null;
	}

	internal SortedItemList<int, FloatingShapeLayout> HeaderTextRecords()
	{
		if (textRecords.ContainsKey(WordSubdocument.HeaderFooter))
		{
			return textRecords[WordSubdocument.HeaderFooter];
		}
		return null;
	}

	internal SortedItemList<int, CharacterPropertyList> HeaderParagraphRecords()
	{
		if (paragraphRecords.ContainsKey(WordSubdocument.HeaderFooter))
		{
			return paragraphRecords[WordSubdocument.HeaderFooter];
		}
		return null;
	}

	internal SortedItemList<int, TileRecord> HeaderCharacterRecords()
	{
		if (characterRecords.ContainsKey(WordSubdocument.HeaderFooter))
		{
			return characterRecords[WordSubdocument.HeaderFooter];
		}
		return null;
	}

	/// <summary>
	/// Sums the text and paragraph records of both subdocuments, adding 0 for a missing list.
	/// Character records are not counted.
	/// </summary>
	internal int CountAllRecords()
	{
		int num = (MainTextRecords() != null) ? MainTextRecords().Count : 0;
		num += ((HeaderTextRecords() != null) ? HeaderTextRecords().Count : 0);
		num += ((HeaderParagraphRecords() != null) ? HeaderParagraphRecords().Count : 0);
		num += ((MainParagraphRecords() != null) ? MainParagraphRecords().Count : 0);
		return num;
	}

	/// <summary>
	/// Builds the empty tables through the other constructor first, then fills them by reading from
	/// source.
	/// </summary>
	internal DocumentTableWriter(FileInformationBlock fib, Stream source)
		: this()
	{
		WriteDocumentTables(source, fib);
	}

	internal DocumentTableWriter()
	{
		textRecords = new SortedItemList<WordSubdocument, SortedItemList<int, FloatingShapeLayout>>();
		characterRecords = new SortedItemList<WordSubdocument, SortedItemList<int, TileRecord>>();
		paragraphRecords = new SortedItemList<WordSubdocument, SortedItemList<int, CharacterPropertyList>>();
	}

	/// <summary>
	/// Creates the subdocument's inner list on first use. Because position is the sort key, records
	/// come out in position order however they were added.
	/// </summary>
	internal void AddTextRecord(FloatingShapeLayout record, WordSubdocument subdocument, int position)
	{
		if (!textRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, FloatingShapeLayout> sortedItemList = new SortedItemList<int, FloatingShapeLayout>();
			textRecords.Add(subdocument, sortedItemList);
		}
		textRecords[subdocument].Add(position, record);
	}

	/// <summary>
	/// Stores both records under the same position, so the paragraph and character tables keep
	/// matching keys. For example, a latest Main call at position 40 makes the Main character limit
	/// 43. The limit follows the latest call, not the largest position.
	/// </summary>
	internal void AddParagraphAndCharacterRecords(WordSubdocument subdocument, CharacterPropertyList paragraphRecord, TileRecord characterRecord, int position)
	{
		if (!paragraphRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, CharacterPropertyList> sortedItemList = new SortedItemList<int, CharacterPropertyList>();
			paragraphRecords.Add(subdocument, sortedItemList);
		}
		paragraphRecords[subdocument].Add(position, paragraphRecord);
		if (!characterRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, TileRecord> sortedItemList2 = new SortedItemList<int, TileRecord>();
			characterRecords.Add(subdocument, sortedItemList2);
		}
		characterRecords[subdocument].Add(position, characterRecord);
		if (subdocument == WordSubdocument.Main)
		{
			mainCharacterLimit = position + 3;
		}
		if (subdocument == WordSubdocument.HeaderFooter)
		{
			headerCharacterLimit = position + 3;
		}
	}

	/// <summary>
	/// Reads all six lists from source, in the order text, paragraph, then character. Each pair of
	/// fib values supplies one table's offset and byte length.
	/// </summary>
	internal void WriteDocumentTables(Stream source, FileInformationBlock fib)
	{
		stream = source;
		ReadTextRecords(WordSubdocument.Main, fib.onh(), fib.osr());
		ReadTextRecords(WordSubdocument.HeaderFooter, fib.oso(), fib.opr());
		ReadParagraphRecords(WordSubdocument.Main, fib.ori(), fib.onw());
		ReadParagraphRecords(WordSubdocument.HeaderFooter, fib.osq(), fib.osf());
		ReadCharacterRecords(WordSubdocument.Main, fib.otp(), fib.opf());
		ReadCharacterRecords(WordSubdocument.HeaderFooter, fib.ose(), fib.osm());
	}

	/// <summary>
	/// Writes the text, paragraph and character tables one after another from target's current
	/// position, so each table begins where the previous one ended. The character tables use the
	/// stored limits instead of mainLimit and headerLimit.
	/// </summary>
	internal void WriteDocumentTablesAt(Stream target, FileInformationBlock fib, int mainLimit, int headerLimit)
	{
		stream = target;
		WriteTextRecords(fib, mainLimit, headerLimit);
		WriteParagraphRecords(fib, mainLimit, headerLimit);
		WriteCharacterRecords(fib);
	}

	/// <summary>
	/// Maps a paragraph index to its starting position, and an index equal to Count gives the end,
	/// which is the last position plus 3. For example, keys 0, 10, 20 give 23 for index 3 and 10
	/// for index 1. A header request with no header list falls through to the main list.
	/// </summary>
	internal int ResolveCharacterOffset(bool isHeader, int index)
	{
		if (isHeader && HeaderParagraphRecords() != null)
		{
			if (index == HeaderParagraphRecords().Count)
			{
				return GetPositionAt(HeaderParagraphRecords(), index - 1) + 3;
			}
			return GetPositionAt(HeaderParagraphRecords(), index);
		}
		if (MainParagraphRecords() == null)
		{
			return 0;
		}
		if (index == MainParagraphRecords().Count)
		{
			return GetPositionAt(MainParagraphRecords(), index - 1) + 3;
		}
		return GetPositionAt(MainParagraphRecords(), index);
	}

	internal int GetParagraphStyleIndex(WordSubdocument subdocument, int index)
	{
		CharacterPropertyList record;
		// A TextBox subdocument reads from the main paragraph records and every other value reads
		// from the header records. GetRecordAt returns null for an index out of range or a missing
		// list, and 0 is then returned.
		if (subdocument == WordSubdocument.TextBox)
		{
			record = GetRecordAt(MainParagraphRecords(), index);
		}
		else
		{
			record = GetRecordAt(HeaderParagraphRecords(), index);
		}
		if (record == null)
		{
			return 0;
		}
		return record.pvs();
	}

	/// <summary>
	/// index goes through the list's key indexer, so it acts as a position key rather than an
	/// ordinal.
	/// </summary>
	internal FloatingShapeLayout GetTextRecord(WordSubdocument subdocument, int index)
	{
		SortedItemList<int, FloatingShapeLayout> sortedItemList = textRecords[subdocument];
		if (sortedItemList != null)
		{
			return sortedItemList[index];
		}
		return null;
	}

	/// <summary>
	/// Seeks before checking length and replaces any list already stored for the subdocument. On
	/// disk each text record takes 26 bytes.
	/// </summary>
	private void ReadTextRecords(WordSubdocument subdocument, int offset, int length)
	{
		stream.Position = offset;
		SortedItemList<int, FloatingShapeLayout> sortedItemList = new SortedItemList<int, FloatingShapeLayout>();
		textRecords[subdocument] = sortedItemList;
		if (length <= 0)
		{
			return;
		}
		int[] array = ReadPositions(26, length);
		int last = array.Length - 1;
		for (int i = 0; i < last; i++)
		{
			FloatingShapeLayout value = new FloatingShapeLayout(stream);
			sortedItemList.Add(array[i], value);
		}
	}

	/// <summary>
	/// A zero or negative length returns before seeking, leaving any list already stored for the
	/// subdocument untouched.
	/// </summary>
	private void ReadParagraphRecords(WordSubdocument subdocument, int offset, int length)
	{
		if (length <= 0)
		{
			return;
		}
		SortedItemList<int, CharacterPropertyList> sortedItemList = new SortedItemList<int, CharacterPropertyList>();
		paragraphRecords[subdocument] = sortedItemList;
		stream.Position = offset;
		// n records come with n+1 positions. The last position is the table's end limit, which is
		// read but not kept.
		int[] array = ReadPositions(CharacterPropertyList.pvj, length);
		for (int i = 0; i < array.Length - 1; i++)
		{
			CharacterPropertyList record = new CharacterPropertyList(stream);
			sortedItemList.Add(array[i], record);
		}
	}

	private void ReadCharacterRecords(WordSubdocument subdocument, int offset, int length)
	{
		if (length <= 0)
		{
			return;
		}
		SortedItemList<int, TileRecord> sortedItemList = new SortedItemList<int, TileRecord>();
		characterRecords[subdocument] = sortedItemList;
		stream.Position = offset;
		// Each TileRecord takes 6 bytes in this table.
		int[] array = ReadPositions(6, length);
		for (int i = 0; i < array.Length - 1; i++)
		{
			TileRecord record = new TileRecord(stream);
			sortedItemList.Add(array[i], record);
		}
	}

	/// <summary>
	/// A table holds n+1 four-byte positions followed by n records of recordSize bytes, so length =
	/// 4 + n*(recordSize+4). For example, recordSize 6 and length 34 give 30/10 + 1 = 4 positions
	/// for 3 records. Only the positions are read here, which leaves the stream at the first
	/// record.
	/// </summary>
	private int[] ReadPositions(int recordSize, int length)
	{
		// Rejects a table that would run past the end of the stream before any array is allocated.
		if (length < 0 || stream.Position < 0 || length > stream.Length - stream.Position)
		{
			throw new InvalidDataException("Table length exceeds the stream.");
		}
		int count = (length - 4) / (recordSize + 4) + 1;
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = (int)ReadUInt32(stream);
		}
		return array;
	}

	/// <summary>
	/// For each subdocument, a start position is stored on fib before its list is written, and a
	/// length measured against a fib value is stored afterwards.
	/// </summary>
	private void WriteTextRecords(FileInformationBlock fib, int mainLimit, int headerLimit)
	{
		if (MainTextRecords() != null)
		{
			fib.ori((int)stream.Position);
			WriteTextList(MainTextRecords(), mainLimit);
			fib.ooi((int)(stream.Position - fib.onh()));
		}
		if (HeaderTextRecords() != null)
		{
			fib.oqe((int)stream.Position);
			WriteTextList(HeaderTextRecords(), headerLimit);
			fib.osh((int)(stream.Position - fib.oso()));
		}
	}

	private void WriteParagraphRecords(FileInformationBlock fib, int limit, int headerLimit)
	{
		if (MainParagraphRecords() != null)
		{
			fib.onj((int)stream.Position);
			WriteParagraphList(MainParagraphRecords(), limit);
			fib.osp((int)(stream.Position - fib.ori()));
		}
		if (HeaderParagraphRecords() != null)
		{
			fib.osb((int)stream.Position);
			WriteParagraphList(HeaderParagraphRecords(), headerLimit);
			fib.ome((int)(stream.Position - fib.osq()));
		}
	}

	/// <summary>
	/// Same pattern as the text and paragraph writers, but the limits come from the fields set by
	/// AddParagraphAndCharacterRecords.
	/// </summary>
	private void WriteCharacterRecords(FileInformationBlock fib)
	{
		if (MainCharacterRecords() != null)
		{
			fib.otq((int)stream.Position);
			WriteCharacterList(MainCharacterRecords(), mainCharacterLimit);
			fib.otr((int)(stream.Position - fib.otp()));
		}
		if (HeaderCharacterRecords() != null)
		{
			fib.omh((int)stream.Position);
			WriteCharacterList(HeaderCharacterRecords(), headerCharacterLimit);
			fib.ota((int)(stream.Position - fib.ose()));
		}
	}

	/// <summary>
	/// The layout mirrors ReadPositions: every key, one limit, then every record, so the reader's
	/// count formula recovers the record count.
	/// </summary>
	private void WriteCharacterList(SortedItemList<int, TileRecord> list, int limit)
	{
		foreach (int key in list.Keys)
		{
			WriteInt32(stream, key);
		}
		WriteInt32(stream, limit);
		foreach (TileRecord record in list.Values)
		{
			record.Write(stream);
		}
	}

	private void WriteParagraphList(SortedItemList<int, CharacterPropertyList> list, int limit)
	{
		foreach (int key in list.Keys)
		{
			WriteInt32(stream, key);
		}
		WriteInt32(stream, limit);
		foreach (CharacterPropertyList record in list.Values)
		{
			record.pvq(stream);
		}
	}

	private void WriteTextList(SortedItemList<int, FloatingShapeLayout> list, int limit)
	{
		foreach (int key in list.Keys)
		{
			WriteInt32(stream, key);
		}
		WriteInt32(stream, limit);
		foreach (FloatingShapeLayout record in list.Values)
		{
			record.WriteTo(stream);
		}
	}

	private CharacterPropertyList GetRecordAt(SortedItemList<int, CharacterPropertyList> list, int index)
	{
		// Returns null instead of throwing for a missing list or an index outside 0..Count-1.
		if (list != null && index <= list.Count - 1 && index >= 0)
		{
			return list.Values[index];
		}
		return null;
	}

	/// <summary>
	/// Returns -1 for an index outside 0..Count-1. Unlike GetRecordAt, it does not accept a null
	/// list.
	/// </summary>
	private int GetPositionAt(SortedItemList<int, CharacterPropertyList> list, int index)
	{
		if (index <= list.Count - 1 && index >= 0)
		{
			return list.Keys[index];
		}
		return -1;
	}
}
