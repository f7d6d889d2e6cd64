/*
 * Reads and writes a fixed-layout block holding a list of offsets, a list of EntryRecord items and
 * an entry count stored at offset 511. There is one more offset than entries, and WriteContent
 * checks both that and that EntryCount matches the entry list before writing anything.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class EntryListRecord : RecordBase
{
	private ArrayList entries;

	private ArrayList offsets;

	private short entryCount;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Entries()
	{
		return this.entries;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Offsets()
	{
		return this.offsets;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal short EntryCount()
	{
		return this.entryCount;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void EntryCount(short value)
	{
		this.entryCount = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// The count sits at the block's end, so the stream jumps 511 bytes ahead to read it, then
		// steps back 512 bytes before the lists are read.
		reader.BaseStream.Position += 511L;
		this.EntryCount(BinaryHelper.hxp(reader));
		reader.BaseStream.Position -= 512L;
		short offsetIndex = 0;
		// Uses <= so a count of 3 reads 4 offsets, matching the 3 entries read next.
		while ((int)offsetIndex <= (int)this.EntryCount())
		{
			this.Offsets().Add(BinaryHelper.hxq(reader));
			offsetIndex += 1;
		}
		short entryIndex = 0;
		while ((int)entryIndex < (int)this.EntryCount())
		{
			EntryRecord entry = new EntryRecord();
			entry.__n5feceb66ffc86f38d952786c(reader);
			this.Entries().Add(entry);
			entryIndex += 1;
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		if (this.Offsets().Count - 1 != this.Entries().Count)
		{
			throw new Exception(PdfNamedAction.b("", 9));
		}
		if (this.Entries().Count != (int)this.EntryCount())
		{
			throw new Exception(PdfNamedAction.b("", 9));
		}
		long position = writer.BaseStream.Position;
		foreach (long v in this.Offsets())
		{
			BinaryHelper.hxp(writer, v);
		}
		foreach (EntryRecord entry in this.Entries())
		{
			entry.__n06de973bb45531d52cdbd483(writer);
		}
		// Offsets and entries together must take fewer than 511 bytes; zero padding then fills up
		// to 511 so the count lands where ReadContent looks for it.
		short written = (short)(writer.BaseStream.Position - position);
		if ((int)written >= 511)
		{
			throw new Exception(PdfNamedAction.b("", 9));
		}
		writer.Write(new byte[511 - (int)written]);
		BinaryHelper.hxp(writer, this.EntryCount());
	}

	public EntryListRecord()
	{
		this.entries = new ArrayList();
		this.offsets = new ArrayList();
	}
}
