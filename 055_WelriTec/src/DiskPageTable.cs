/*
 * Reads and rebuilds the formatting pages of a document stream. Load reads the 512-byte character
 * and paragraph pages that the directory's bin tables point to, plus the section records that its
 * section table points to. Save packs the entries, records and sections queued through AddEntry,
 * AddRecord and AddSection into blocks. Each block starts on a page boundary, and its starting
 * offset and page are registered back in the directory. Character and paragraph blocks are built
 * from their loaded pages only when first requested.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class DiskPageTable
{
	private const int Reserved = 1;

	private WordDocumentStream docFile;
	private FileDirectory directory;
	private ParagraphBlock[] paragraphBlocks;
	private CharacterBlock[] characterBlocks;
	private DocumentModel[] sections;
	private long streamEnd;
	/// <summary>
	/// Parallel to records: recordOffsets[i] is the offset written after records[i] in a paragraph
	/// block, so each record covers the span ending at its own offset.
	/// </summary>
	private List<uint> recordOffsets = new List<uint>();
	private List<Record> records = new List<Record>();
	/// <summary>
	/// Parallel to entries in the same way that recordOffsets is parallel to records.
	/// </summary>
	private List<uint> entryOffsets = new List<uint>();
	private List<TableEntry> entries = new List<TableEntry>();
	/// <summary>
	/// Parallel to pendingSections; each position is handed to the directory with the page where
	/// that section is saved.
	/// </summary>
	private List<int> sectionPositions = new List<int>();
	private List<DocumentModel> pendingSections = new List<DocumentModel>();
	private DiskPage[] characterPages = new DiskPage[0];
	private DiskPage[] paragraphPages = new DiskPage[0];

	internal DiskPageTable(WordDocumentStream docFile, FileDirectory directory)
	{
		this.docFile = docFile;
		this.directory = directory;
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal WordDocumentStream DocFile()
	{
		return docFile;
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal long StreamEnd()
	{
		return streamEnd;
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal int SectionCount()
	{
		return pendingSections.Count;
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal FileDirectory TableDirectory()
	{
		return directory;
	}

	internal DocumentModel GetSection(int index)
	{
		return sections[index];
	}

	internal void AddEntry(uint offset, TableEntry entry)
	{
		if (entry == null)
		{
			entry = new TableEntry();
		}
		entryOffsets.Add(offset);
		entries.Add(entry);
	}

	internal void AddRecord(uint offset, Record record, MemoryStream dataStream)
	{
		if (record == null)
		{
			record = new Record();
		}
		recordOffsets.Add(offset);
		// Records shorter than 485 bytes are kept as they are. Longer ones are written to
		// dataStream as a 16-bit properties size followed by the record. In the list they are
		// replaced by a new record whose property 26182 holds the dataStream position where that
		// write began.
		if (record.Length() < 485)
		{
			records.Add(record);
			return;
		}
		int position = (int)dataStream.Position;
		short size = (short)record.Properties().Length();
		byte[] sizeBytes = BitConverter.GetBytes(size);
		dataStream.Write(sizeBytes, 0, sizeBytes.Length);
		record.Save((Stream)dataStream);
		record = new Record();
		record.Properties().SetValue(26182, position);
		records.Add(record);
	}

	internal void AddSection(int position, DocumentModel section)
	{
		sectionPositions.Add(position);
		pendingSections.Add(section);
	}

	internal void Load(MemoryStream stream)
	{
		characterPages = ReadFkpPages(stream, directory.CharacterBinTable());
		characterBlocks = new CharacterBlock[characterPages.Length];
		paragraphPages = ReadFkpPages(stream, directory.ParagraphBinTable());
		paragraphBlocks = new ParagraphBlock[paragraphPages.Length];
		SectionDescriptor[] descriptors = directory.SectionTable().Descriptors();
		sections = new DocumentModel[descriptors.Length];
		for (int i = 0; i < descriptors.Length; i++)
		{
			uint offset = descriptors[i].Offset();
			// A descriptor offset of uint.MaxValue means the section is not read from the stream,
			// and it is built with the true constructor instead.
			if (offset == uint.MaxValue)
			{
				sections[i] = new DocumentModel(true);
			}
			else
			{
				stream.Position = offset;
				sections[i] = new DocumentModel((Stream)stream);
			}
		}
		// The position after the last read, which is the last page or section read from the
		// stream.
		streamEnd = stream.Position;
	}

	internal void Save(Stream stream)
	{
		// Character blocks, then paragraph blocks, then sections are written. Each one is padded
		// to a 512-byte page first, so page numbers recorded in the directory match where the
		// block actually lands.
		SaveCharacterBlocks(stream);
		SaveParagraphBlocks(stream);
		SaveSections(stream);
	}

	internal ParagraphBlock GetParagraphBlock(int index)
	{
		// Cached after first use; Load must have run, or the block arrays are still null.
		if (paragraphBlocks[index] == null)
		{
			paragraphBlocks[index] = new ParagraphBlock(paragraphPages[index]);
		}
		return paragraphBlocks[index];
	}

	internal CharacterBlock GetCharacterBlock(int index)
	{
		if (characterBlocks[index] == null)
		{
			characterBlocks[index] = new CharacterBlock(characterPages[index]);
		}
		return characterBlocks[index];
	}

	internal void RemoveRecord(uint offset)
	{
		int index = recordOffsets.IndexOf(offset);
		if (index < 0)
		{
			return;
		}
		Record record = records[index];
		records[records.Count - 1] = record;
	}

	internal void RemoveEntry(uint offset)
	{
		int index = entryOffsets.IndexOf(offset);
		if (index < 0)
		{
			return;
		}
		TableEntry entry = entries[index];
		entries[entries.Count - 1] = entry;
	}

	internal DiskPage[] ReadFkpPages(MemoryStream stream, BinTable table)
	{
		int count = table.Items().Length;
		DiskPage[] pages = new DiskPage[count];
		for (int i = 0; i < count; i++)
		{
			int pageNumber = table.Items()[i].PageNumber();
			// Page numbers count 512-byte pages, so page 3 begins at byte 1536.
			stream.Position = (long)(pageNumber * 512);
			pages[i] = new DiskPage((Stream)stream);
		}
		return pages;
	}

	private void SaveParagraphBlocks(Stream stream)
	{
		int count = recordOffsets.Count;
		int index = 0;
		uint firstOffset = (uint)docFile.TextStart();
		BinaryWriter writer = new BinaryWriter(stream);
		while (index < count)
		{
			ParagraphBlock block = new ParagraphBlock();
			index = FillParagraphBlock(block, firstOffset, index);
			int page = AlignToPage(stream);
			directory.AddParagraphBin(firstOffset, page);
			block.Write(writer, stream);
			// The next block begins at the last offset just written, so consecutive blocks cover
			// adjacent ranges.
			firstOffset = recordOffsets[index - 1];
		}
	}

	private int FillParagraphBlock(ParagraphBlock block, uint firstOffset, int index)
	{
		block.Allocate(CountRecordsThatFit(index));
		// If not even the first remaining record fits, index would not advance and the save loop
		// could never finish.
		if (block.Count() == 0)
		{
			throw new Exception(string.Empty);
		}
		// Offsets holds one more slot than Records: the block's starting offset, then each
		// record's own offset.
		block.Offsets()[0] = firstOffset;
		int count = block.Count();
		for (int i = 0; i < count; i++)
		{
			block.Records()[i] = records[index];
			block.Offsets()[i + 1] = recordOffsets[index];
			index++;
		}
		return index;
	}

	private int CountRecordsThatFit(int start)
	{
		int size = 0;
		int count = recordOffsets.Count;
		int i = start;
		while (i < count)
		{
			Record record = records[i];
			// Each record costs its length plus 17, and it must still fit with 21 bytes of slack
			// inside 511. With 100-byte records the running size goes 117, 234, 351, 468; the
			// fifth record needs 100+21+468=589, so four records fit.
			if (record.Length() + 13 + 8 + size > 511)
			{
				break;
			}
			size += record.Length() + 13 + 4;
			i++;
		}
		return i - start;
	}

	private void SaveCharacterBlocks(Stream stream)
	{
		int count = entryOffsets.Count;
		int index = 0;
		uint firstOffset = (uint)docFile.TextStart();
		BinaryWriter writer = new BinaryWriter(stream);
		while (index < count)
		{
			CharacterBlock block = new CharacterBlock();
			index = FillCharacterBlock(block, firstOffset, index);
			int page = AlignToPage(stream);
			directory.AddCharacterBin(firstOffset, page);
			block.Write(writer, stream);
			firstOffset = entryOffsets[index - 1];
		}
	}

	private int FillCharacterBlock(CharacterBlock block, uint firstOffset, int index)
	{
		block.Allocate(CountEntriesThatFit(index));
		block.Offsets()[0] = firstOffset;
		int count = block.Count();
		for (int i = 0; i < count; i++)
		{
			block.Entries()[i] = entries[index];
			block.Offsets()[i + 1] = entryOffsets[index];
			index++;
		}
		return index;
	}

	private int CountEntriesThatFit(int start)
	{
		int size = 0;
		int count = entries.Count;
		int i = start;
		while (i < count)
		{
			TableEntry entry = entries[i];
			// Odd lengths are rounded up to even, so a 3-byte entry counts as 4.
			int length = entry.Length() % 2 != 0 ? entry.Length() + 1 : entry.Length();
			// An entry equal to an earlier one in the same block costs only 5 bytes. A new entry
			// costs its rounded length plus 5. Either kind stops the block once the total would
			// reach 511.
			if (IsSameEntry(start, i))
			{
				if (size + 8 + 1 >= 511)
				{
					break;
				}
				size += 5;
			}
			else
			{
				if (size + length + 8 + 1 >= 511)
				{
					break;
				}
				size += length + 4 + 1;
			}
			i++;
		}
		return i - start;
	}

	internal bool IsSameEntry(int start, int index)
	{
		TableEntry entry = entries[index];
		bool same = false;
		// Only entries from start up to index-1 are compared, so duplicates are detected within
		// the current block only. Length and identifier are checked before the fuller EqualsEntry
		// comparison.
		for (int i = start; i < index; i++)
		{
			TableEntry other = entries[i];
			if (entry.Length() == other.Length() && entry.Identifier() == other.Identifier() && entry.EqualsEntry(other))
			{
				same = true;
				break;
			}
		}
		return same;
	}

	private void SaveSections(Stream stream)
	{
		// After saving, sections holds the queued sections, so GetSection returns those rather
		// than the loaded ones.
		sections = new DocumentModel[sectionPositions.Count];
		int count = sectionPositions.Count;
		for (int i = 0; i < count; i++)
		{
			int position = sectionPositions[i];
			DocumentModel section = pendingSections[i];
			int page = AlignToPage(stream);
			directory.AddSectionOffset(position, page);
			sections[i] = section;
			section.Save(stream);
		}
	}

	private int AlignToPage(Stream stream)
	{
		int position = (int)stream.Position;
		// Rounds up to the next 512-byte boundary and pads with zero bytes. At position 1000 it
		// returns page 2 and writes 24 zeros; at 1024 it returns page 2 and writes nothing.
		int page = position / 512;
		if (position % 512 != 0)
		{
			page++;
		}
		position = 512 * page;
		if (stream.Position < position)
		{
			byte[] padding = new byte[position - stream.Position];
			stream.Write(padding, 0, (int)(position - stream.Position));
		}
		return page;
	}
}
