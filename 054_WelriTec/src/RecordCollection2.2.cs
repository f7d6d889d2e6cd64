/*
 * Holds Record objects plus an EntryList3 of data records, parsed from byte-tagged blocks at an
 * offset taken from the context. A tag 1 block adds a DataRecord, and a tag 2 block hands the rest
 * to TableReader.ReadSection, which calls back through the IEntryTableReader method to build each
 * Record against the entries read so far.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;

internal class RecordCollection2 : IEntryTableReader
{
	private readonly BinaryReader reader;

	internal static bool IsInitialized;

	private readonly ArrayList records = new ArrayList();

	private readonly EntryList3 entries = new EntryList3();

	internal RecordCollection2()
	{
	}

	internal RecordCollection2(DocumentContext4 context, BinaryReader reader)
	{
		int key = 19;
		// If the context's count is not positive, the stream is never read and one Record built
		// from context values makes up the whole list.
		if (context.rbp.odi.afdg <= 0)
		{
			this.records.Add(new Record(0, context.rav, context.raj, false));
			return;
		}
		this.reader = reader;
		reader.BaseStream.Seek((long)context.rbp.odi.afdf, SeekOrigin.Begin);
		while (true)
		{
			switch (reader.ReadByte())
			{
			case 1:
				break;
			case 2:
				this.ReadEntries();
				return;
			default:
				// Any tag other than 1 or 2 throws, so a run of data records must end with a tag 2
				// block.
				throw new InvalidOperationException(BookmarkStart.b("", key));
			}
			int length = (int)reader.ReadInt16();
			this.entries.Add(new DataRecord(reader, length));
		}
	}

	internal void WriteRecords(BinaryWriter writer)
	{
		RecordBase2 table = new RecordBase2(Record.oiy);
		foreach (Record record in this.records)
		{
			table.dlv(record.__n5feceb66ffc86f38d952786c().Start, record.__n5feceb66ffc86f38d952786c().End, record);
		}
		// Only the tag 2 form is written, and no tag 1 data records are emitted here.
		writer.Write((byte)2);
		writer.Write((uint)table.dme());
		table.dmg(writer);
	}

	/// <summary>
	/// Linear search that returns the first record whose range contains position, or -1; with
	/// overlapping ranges, the lower index wins.
	/// </summary>
	internal int FindRecordIndex(int position)
	{
		for (int num = 0; num < this.records.Count; num++)
		{
			if (this[num].__n5feceb66ffc86f38d952786c().Contains(position))
			{
				return num;
			}
		}
		return -1;
	}

	private void ReadEntries()
	{
		int key = 3;
		int length = this.reader.ReadInt32();
		TableReader.ReadSection(this.reader, length, Record.oiy, this, BookmarkStart.b("", key));
	}

	void IEntryTableReader.__n5feceb66ffc86f38d952786c(BinaryReader reader, int position, int size)
	{
		Record value = new Record(reader, position, size, this.entries);
		this.records.Add(value);
	}

	internal int AddRecord(Record record)
	{
		return this.records.Add(record);
	}

	internal Record this[int index]
	{
		get
		{
			return (Record)this.records[index];
		}
	}

	internal int Count
	{
		get
		{
			return this.records.Count;
		}
	}

	static RecordCollection2()
	{
	}
}
