/*
 * Holds a document's list definitions and list overrides, loads both from a table stream, and
 * writes them back as two tables. The constructor that takes a header reads the abstract lists
 * first, then the overrides, and leaves the stream at the header's table position. Each list added
 * here gets one override, and the override count after adding is returned as that list's index.
 * FindListByOverride turns such an index back into its definition.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class NumberingTableWriter:RecordBase3
{
	private const int InitialListId = 1720085641;
	private const string BulletSymbol = "\uF0B7";
	private const string BulletCircle = "o";
	private const string BulletSquare = "\uF0A7";
	private const int TwipsPerInch = 1440;
	private AbstractListCollection abstractLists;
	private OverrideListCollection overrides;
	/// <summary>
	/// Starts at InitialListId and grows by one for each list made by AddSimpleList or
	/// AddNumberedList; AddListWithFormat leaves it unchanged.
	/// </summary>
	private int nextListId=1720085641;
	internal NumberingTableWriter()
	{
		abstractLists = new AbstractListCollection();
		overrides = new OverrideListCollection();
	}
	internal NumberingTableWriter(ChunkHeader header,Stream data):this()
	{
		WriteAbstractLists(header, data);
		WriteOverrides(header, data);
		SeekToTable(header, data);
	}
	internal void WriteAbstractLists(ChunkHeader header, Stream stream)
	{
		// A zero from the header means there is no table, so the stream position is not touched.
		if(header.abtl() == 0)
			return;
		stream.Position=header.abss();
		int num = cjj(stream);
		// The count is checked against the bytes left after it, so a negative or impossibly large
		// count is rejected before any record is built.
		if(num < 0 || num > stream.Length - stream.Position)
			throw new InvalidDataException("List definition count exceeds the table data.");
		// All records are constructed first; a second pass then reads further data for each one,
		// in the same order.
		for(int i=0;i<num;i++)
		{
			abstractLists.Add(new AbstractListRecord(stream));
		}
		foreach(AbstractListRecord ent in abstractLists)
		{
			ent.qct(stream);
		}
	}
	internal void WriteOverrides(ChunkHeader header, Stream stream)
	{
		if(header.abtm() == 0)
			return;
		stream.Position=header.abqz();
		int num = cjg(stream);
		if(num < 0 || num > stream.Length - stream.Position)
			throw new InvalidDataException("List override count exceeds the table data.");
		for(int i=0;i<num;++i)
		{
			overrides.Add(new EntryListRecord(stream));
		}
		foreach(EntryListRecord ent in overrides)
		{
			ent.ReadEntries(stream);
		}
	}
	internal void SeekToTable(ChunkHeader header, Stream stream)
	{
		stream.Position=header.abmd();
	}
	internal int WriteOverrideTable(Stream stream)
	{
		if(overrides.Count == 0)
			return 0;
		// The byte count is found by comparing the stream position before and after writing; zero
		// means nothing was written.
		int position = (int)stream.Position;
		cjg(stream, overrides.Count);
		foreach(EntryListRecord ent in overrides)
		{
			ent.WriteHeader(stream);
		}
		foreach(EntryListRecord ent in overrides)
		{
			ent.WriteEntries(stream);
		}
		return (int)stream.Position - position;
	}
	internal int WriteAbstractTable(Stream stream)
	{
		if(abstractLists.Count == 0)
			return 0;
		int position = (int)stream.Position;
		cjf(stream, (short)abstractLists.Count);
		foreach(AbstractListRecord ent in abstractLists)
		{
			ent.qcs(stream);
		}
		foreach(AbstractListRecord ent in abstractLists)
		{
			ent.qcp(stream);
		}
		return (int)stream.Position - position;
	}
	internal int WriteHeaderPadding(Stream stream)
	{
		// Eight fixed bytes, written in full; the return value is their length.
		byte[] padding = new byte[8]{(byte)0xFF,(byte)0xFF,1,0,0,0,0,0};
		stream.Write(padding, 0, padding.Length);
		return padding.Length;
	}
	internal short AddSimpleList()
	{
		AbstractListRecord list = new AbstractListRecord(nextListId);
		++nextListId;
		abstractLists.Add(list);
		int num = 0;
		// The loop runs for indents of 0.5, 2.0 and 3.5 inches and adds three levels each time,
		// nine in all; at 0.5 they sit at 720, 1440 and 2160 twips.
		for(float indent = 0.5f;indent < 4.5f;indent += 1.5f)
		{
			list.qco().Add(CreateLevel(((int)(1440f * indent)), num++,
				ListPatternType.Arabic, ListNumberAlignment.Left));
			list.qco().Add(CreateLevel((int)(1440.0 * ((double)indent + 0.5)), num++,
				ListPatternType.LowLetter, ListNumberAlignment.Right));
			list.qco().Add(CreateLevel(((int)(1440f * (indent + 1.0f ))), num++,
				ListPatternType.LowRoman, ListNumberAlignment.Left));
		}
		EntryListRecord entry = new EntryListRecord();
		entry.Kind(list.qct());
		overrides.Add(entry);
		// The index is the override count after the add, so the first list gets 1; Convert.ToInt16
		// throws OverflowException past 32767.
		return Convert.ToInt16(overrides.Count);
	}
	internal AbstractListRecord FindListByOverride(int index)
	{
		// The index is 1-based, matching the values the Add methods return.
		EntryListRecord entry = overrides.uic(index - 1);
		return abstractLists.qcc(entry.Kind());
	}
	internal NumberingTableWriter DuplicateTable()
	{
		// MemberwiseClone is shallow, so the copy shares the same abstractLists and overrides
		// collections.
		return MemberwiseClone() as NumberingTableWriter;
	}
	internal short AddNumberedList()
	{
		AbstractListRecord list = new AbstractListRecord(nextListId);
		++nextListId;
		abstractLists.Add(list);
		for(float indent = 0.5f;indent < 4.5f;indent += 1.5f)
		{
			list.qco().Add(CreateLevel((int)(1440f * indent), ""));
			list.qco().Add(CreateLevel((int)(1440.0 * ((double)indent + 0.5)), ""));
			list.qco().Add(CreateLevel((int)(1440f * (indent + 1f)), ""));
		}
		EntryListRecord entry = new EntryListRecord();
		entry.Kind(list.qct());
		overrides.Add(entry);
		return Convert.ToInt16(overrides.Count);
	}
	internal short AddListWithFormat(AbstractListRecord list, ListFormat format, StyleSheet map)
	{
		abstractLists.Add(list);
		return RegisterListFormat(list, format, map);
	}
	internal short RegisterListFormat(AbstractListRecord list, ListFormat format, StyleSheet map)
	{
		EntryListRecord entry = new EntryListRecord();
		// Style overrides are applied only when a style name is set and the document has an
		// override under that name.
		if(format.LFOStyleName != null)
		{
			string text = format.LFOStyleName;
			ListOverride listOverride = format.Document.ListOverrides.mur(text);
			if(listOverride != null)
			{
				ListOverrideHelper.hlg(listOverride, entry, map);
			}
		}
		entry.Kind(list.qct());
		overrides.Add(entry);
		return Convert.ToInt16(overrides.Count);
	}
	internal OverrideListCollection Overrides()
	{
		return overrides;
	}
	internal AbstractListCollection AbstractLists()
	{
		return abstractLists;
	}
	private ListLevelRecord CreateLevel(int i, string text)
	{
		return new ListLevelRecord();
	}
	private ListLevelRecord CreateLevel(int i, int ind, ListPatternType Listpattern, ListNumberAlignment NumAlign)
	{
		ListLevelRecord level = new ListLevelRecord();
		return level;
	}
}
