/*
 * Loads and saves per-subdocument tables of positioned records: character records, page records
 * and section records, each kept in a sorted list keyed by an integer position. WriteTables reads
 * all six tables from a stream at offsets and lengths taken from a CacheHeader. WriteDocument
 * writes them back in the order characters, pages, sections, storing each new offset and length
 * into the header. The shared stream field points at whichever stream the last of these two calls
 * received, so the private read and write helpers depend on it being set first.
 */
using WelriTec.Collections;
using WelriTec.Core;
using System;
using System.IO;

[CLSCompliant(false)]
internal class DocumentWriter2 : BinaryHelper
{
	private Stream stream;

	/// <summary>
	/// Each outer key is a subdocument; each inner list maps a position to the record read or added
	/// there, so enumeration follows position order.
	/// </summary>
	private SortedItemList<WordSubdocument, SortedItemList<int, ShapeProperties2>> characterRecords;

	private SortedItemList<WordSubdocument, SortedItemList<int, PageRecord>> pageRecords;

	private SortedItemList<WordSubdocument, SortedItemList<int, RunPropertyWriter>> sectionRecords;

	/// <summary>
	/// Set only by AddPageAndSectionRecords to the last added main position plus 3, and written as
	/// the closing position of the main section table; it stays 0 when records were only read.
	/// </summary>
	private int mainSectionsEnd;

	private int headerSectionsEnd;

	internal SortedItemList<int, ShapeProperties2> MainCharacters
	{
		get
		{
			if (characterRecords.ContainsKey(WordSubdocument.Main))
			{
				return characterRecords[WordSubdocument.Main];
			}
			return null;
		}
	}

	internal SortedItemList<int, PageRecord> MainPages
	{
		get
		{
			if (pageRecords.ContainsKey(WordSubdocument.Main))
			{
				return pageRecords[WordSubdocument.Main];
			}
			return null;
		}
	}

	internal SortedItemList<int, RunPropertyWriter> MainSections
	{
		get
		{
			if (sectionRecords.ContainsKey(WordSubdocument.Main))
			{
				return sectionRecords[WordSubdocument.Main];
			}
			return null;
		}
	}

	internal SortedItemList<int, ShapeProperties2> HeaderCharacters
	{
		get
		{
			if (characterRecords.ContainsKey(WordSubdocument.HeaderFooter))
			{
				return characterRecords[WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}

	internal SortedItemList<int, PageRecord> HeaderPages
	{
		get
		{
			if (pageRecords.ContainsKey(WordSubdocument.HeaderFooter))
			{
				return pageRecords[WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}

	internal SortedItemList<int, RunPropertyWriter> HeaderSections
	{
		get
		{
			if (sectionRecords.ContainsKey(WordSubdocument.HeaderFooter))
			{
				return sectionRecords[WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}

	/// <summary>
	/// Sums character and page records of the main and header subdocuments; section records are not
	/// counted.
	/// </summary>
	internal int TotalRecordCount
	{
		get
		{
			int count = 0;
			if (MainCharacters != null)
			{
				count += MainCharacters.Count;
			}
			if (HeaderCharacters != null)
			{
				count += HeaderCharacters.Count;
			}
			if (HeaderPages != null)
			{
				count += HeaderPages.Count;
			}
			if (MainPages != null)
			{
				count += MainPages.Count;
			}
			return count;
		}
	}

	/// <summary>
	/// Loads every table from the source stream at once, using the header's offsets and lengths.
	/// </summary>
	internal DocumentWriter2(CacheHeader header, Stream source)
		: this()
	{
		WriteTables(source, header);
	}

	internal DocumentWriter2()
	{
		characterRecords = new SortedItemList<WordSubdocument, SortedItemList<int, ShapeProperties2>>();
		sectionRecords = new SortedItemList<WordSubdocument, SortedItemList<int, RunPropertyWriter>>();
		pageRecords = new SortedItemList<WordSubdocument, SortedItemList<int, PageRecord>>();
	}

	/// <summary>
	/// Creates the inner list for a subdocument on first use, then files the record under its
	/// position.
	/// </summary>
	internal void AddCharacterRecord(ShapeProperties2 record, WordSubdocument subdocument, int position)
	{
		if (!characterRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, ShapeProperties2> records = new SortedItemList<int, ShapeProperties2>();
			characterRecords.Add(subdocument, records);
		}
		characterRecords[subdocument].Add(position, record);
	}

	/// <summary>
	/// Files the page and the section under the same position; for Main and HeaderFooter the
	/// matching end field becomes position + 3, so the last call decides it, e.g. position 120
	/// gives 123.
	/// </summary>
	internal void AddPageAndSectionRecords(WordSubdocument subdocument, PageRecord page, RunPropertyWriter section, int position)
	{
		if (!pageRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, PageRecord> pages = new SortedItemList<int, PageRecord>();
			pageRecords.Add(subdocument, pages);
		}
		pageRecords[subdocument].Add(position, page);
		if (!sectionRecords.ContainsKey(subdocument))
		{
			SortedItemList<int, RunPropertyWriter> sections = new SortedItemList<int, RunPropertyWriter>();
			sectionRecords.Add(subdocument, sections);
		}
		sectionRecords[subdocument].Add(position, section);
		if (subdocument == WordSubdocument.Main)
		{
			mainSectionsEnd = position + 3;
		}
		if (subdocument == WordSubdocument.HeaderFooter)
		{
			headerSectionsEnd = position + 3;
		}
	}

	/// <summary>
	/// Despite the name this reads: each helper seeks to its table offset, so the calls can run in
	/// any order on the shared stream.
	/// </summary>
	internal void WriteTables(Stream source, CacheHeader header)
	{
		stream = source;
		ReadCharacterTable(WordSubdocument.Main, header.onw(), header.otg());
		ReadCharacterTable(WordSubdocument.HeaderFooter, header.otd(), header.oqg());
		ReadPageTable(WordSubdocument.Main, header.orx(), header.ool());
		ReadPageTable(WordSubdocument.HeaderFooter, header.otf(), header.osu());
		ReadSectionTable(WordSubdocument.Main, header.oue(), header.opu());
		ReadSectionTable(WordSubdocument.HeaderFooter, header.ost(), header.otb());
	}

	/// <summary>
	/// Tables are appended at the target's current position, one after another, and each write
	/// updates the header as it goes.
	/// </summary>
	internal void WriteDocument(Stream target, CacheHeader header, int mainEnd, int headerEnd)
	{
		stream = target;
		WriteCharacterTables(header, mainEnd, headerEnd);
		WritePageTables(header, mainEnd, headerEnd);
		WriteSectionTables(header);
	}

	/// <summary>
	/// Returns the position key at index, falling back to the main pages when header pages are
	/// absent; an index one past the end yields the last key + 3, e.g. keys 0, 50, 100 with index 3
	/// give 103. With an empty list and index 0 this gives -1 + 3 = 2; any other out-of-range index
	/// gives -1.
	/// </summary>
	internal int ComputeRecordIndex(bool header, int index)
	{
		if (header && HeaderPages != null)
		{
			if (index != HeaderPages.Count)
			{
				return GetPageKey(HeaderPages, index);
			}
			return GetPageKey(HeaderPages, index - 1) + 3;
		}
		if (MainPages != null)
		{
			if (index != MainPages.Count)
			{
				return GetPageKey(MainPages, index);
			}
			return GetPageKey(MainPages, index - 1) + 3;
		}
		return 0;
	}

	internal int GetPageValue(WordSubdocument subdocument, int index)
	{
		PageRecord page;
		// TextBox reads from the main pages; every other subdocument reads from the header pages.
		if (subdocument == WordSubdocument.TextBox)
		{
			page = GetPageAt(MainPages, index);
		}
		else
		{
			page = GetPageAt(HeaderPages, index);
		}
		if (page == null)
		{
			return 0;
		}
		return page.pwh();
	}

	internal ShapeProperties2 FindCharacterRecord(WordSubdocument subdocument, int position)
	{
		SortedItemList<int, ShapeProperties2> records = characterRecords[subdocument];
		if (records != null)
		{
			return records[position];
		}
		return null;
	}

	/// <summary>
	/// Unlike the page and section readers, this always installs a list, even for a zero length, so
	/// character tables are later written even when empty.
	/// </summary>
	private void ReadCharacterTable(WordSubdocument subdocument, int offset, int length)
	{
		stream.Position = offset;
		SortedItemList<int, ShapeProperties2> records = new SortedItemList<int, ShapeProperties2>();
		characterRecords[subdocument] = records;
		if (length != 0)
		{
			// A table holds n + 1 positions followed by n records of 26 bytes each; the final
			// position only closes the range and gets no record.
			int[] positions = ReadPositions(26, length);
			int index = 0;
			int count = positions.Length - 1;
			while (index < count)
			{
				ShapeProperties2 record = new ShapeProperties2(stream);
				records.Add(positions[index], record);
				index++;
			}
		}
	}

	private void ReadPageTable(WordSubdocument subdocument, int offset, int length)
	{
		if (length > 0)
		{
			SortedItemList<int, PageRecord> pages = new SortedItemList<int, PageRecord>();
			pageRecords[subdocument] = pages;
			stream.Position = offset;
			int[] positions = ReadPositions(PageRecord.pvy, length);
			int index = 0;
			// The loop stops one short of the position count because the last position has no
			// record.
			while (index < positions.Length - 1)
			{
				PageRecord page = new PageRecord(stream);
				pages.Add(positions[index], page);
				index++;
			}
		}
	}

	private void ReadSectionTable(WordSubdocument subdocument, int offset, int length)
	{
		if (length > 0)
		{
			SortedItemList<int, RunPropertyWriter> sections = new SortedItemList<int, RunPropertyWriter>();
			sectionRecords[subdocument] = sections;
			stream.Position = offset;
			int[] positions = ReadPositions(6, length);
			int index = 0;
			while (index < positions.Length - 1)
			{
				RunPropertyWriter section = new RunPropertyWriter(stream);
				sections.Add(positions[index], section);
				index++;
			}
		}
	}

	/// <summary>
	/// Solves length = 4 * (n + 1) + recordSize * n for the position count n + 1; e.g. recordSize 6
	/// and length 24 give (24 - 4) / 10 + 1 = 3 positions.
	/// </summary>
	private int[] ReadPositions(int recordSize, int length)
	{
		int count = (length - 4) / (recordSize + 4) + 1;
		int[] positions = new int[count];
		int index = 0;
		while (index < count)
		{
			positions[index] = (int)BinaryHelper.dvz(stream);
			index++;
		}
		return positions;
	}

	private void WriteCharacterTables(CacheHeader header, int mainEnd, int headerEnd)
	{
		if (MainCharacters != null)
		{
			// The start offset is stored before writing, and the length is taken afterwards as the
			// stream position minus the value read back from the header.
			header.orx((int)stream.Position);
			WriteCharacters(MainCharacters, mainEnd);
			header.oox((int)(stream.Position - header.onw()));
		}
		if (HeaderCharacters != null)
		{
			header.oqt((int)stream.Position);
			WriteCharacters(HeaderCharacters, headerEnd);
			header.osw((int)(stream.Position - header.otd()));
		}
	}

	private void WritePageTables(CacheHeader header, int end, int headerEnd)
	{
		if (MainPages != null)
		{
			header.ony((int)stream.Position);
			WritePages(MainPages, end);
			header.ote((int)(stream.Position - header.orx()));
		}
		if (HeaderPages != null)
		{
			header.osq((int)stream.Position);
			WritePages(HeaderPages, headerEnd);
			header.omt((int)(stream.Position - header.otf()));
		}
	}

	private void WriteSectionTables(CacheHeader header)
	{
		// Section tables close with the end positions stored by AddPageAndSectionRecords instead
		// of values passed by the caller.
		if (MainSections != null)
		{
			header.ouf((int)stream.Position);
			WriteSections(MainSections, mainSectionsEnd);
			header.oug((int)(stream.Position - header.oue()));
		}
		if (HeaderSections != null)
		{
			header.omw((int)stream.Position);
			WriteSections(HeaderSections, headerSectionsEnd);
			header.otp((int)(stream.Position - header.ost()));
		}
	}

	/// <summary>
	/// Writes the same layout the readers expect: every position in sorted order, then the closing
	/// end position, then each record in matching order.
	/// </summary>
	private void WriteSections(SortedItemList<int, RunPropertyWriter> sections, int end)
	{
		foreach (int position in sections.Keys)
		{
			BinaryHelper.dvx(stream, position);
		}
		BinaryHelper.dvx(stream, end);
		foreach (RunPropertyWriter section in sections.Values)
		{
			section.pio(stream);
		}
	}

	/// <summary>
	/// Same layout as the section table, with page records after the positions.
	/// </summary>
	private void WritePages(SortedItemList<int, PageRecord> pages, int end)
	{
		foreach (int position in pages.Keys)
		{
			BinaryHelper.dvx(stream, position);
		}
		BinaryHelper.dvx(stream, end);
		foreach (PageRecord page in pages.Values)
		{
			page.pwf(stream);
		}
	}

	/// <summary>
	/// Same layout again, so n character records always follow n + 1 positions.
	/// </summary>
	private void WriteCharacters(SortedItemList<int, ShapeProperties2> records, int end)
	{
		foreach (int position in records.Keys)
		{
			BinaryHelper.dvx(stream, position);
		}
		BinaryHelper.dvx(stream, end);
		foreach (ShapeProperties2 record in records.Values)
		{
			record.hov(stream);
		}
	}

	/// <summary>
	/// A negative index, a null list or an index past the end gives null, which GetPageValue turns
	/// into 0.
	/// </summary>
	private PageRecord GetPageAt(SortedItemList<int, PageRecord> pages, int index)
	{
		if (index < 0 || pages == null)
		{
			return null;
		}
		if (index <= pages.Count - 1)
		{
			return pages.Values[index];
		}
		return null;
	}

	/// <summary>
	/// Returns -1 for any index outside the list, which ComputeRecordIndex passes on unchanged
	/// except in the one-past-end case.
	/// </summary>
	private int GetPageKey(SortedItemList<int, PageRecord> pages, int index)
	{
		if (index < 0)
		{
			return -1;
		}
		if (index <= pages.Count - 1)
		{
			return pages.Keys[index];
		}
		return -1;
	}
}
