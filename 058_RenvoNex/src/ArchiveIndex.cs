/*
 * Holds an index record: section entries, a payload, a kind, a width and a revision, tied to a
 * storage location given through Source. Size reports the record's length from the entry count.
 * WriteEntries uses that location to shrink the owning item in a DataStore by the payload length,
 * then loads and releases the node each entry refers to.
 */
using System;
using System.Collections.Generic;

internal partial class ArchiveIndex : IStorageRecord
{
	private byte kind;

	private ushort width;

	private uint offset;

	private byte[] payload;

	private EntryLocation location;

	private byte revision;

	private readonly IList<SectionEntry> entries = new List<SectionEntry>();

	public ArchiveIndex()
	{
	}

	public byte Revision
	{
		get
		{
			return this.revision;
		}
		set
		{
			this.revision = value;
		}
	}

	public byte Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	public ushort Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public uint Offset
	{
		get
		{
			return this.offset;
		}
	}

	public IList<SectionEntry> Entries
	{
		get
		{
			return this.entries;
		}
	}

	public int Size
	{
		get
		{
			// The length is eight fixed bytes plus 24 per entry, so three entries give 24 * 3 + 8
			// = 80.
			return 24 * this.Entries.Count + 8;
		}
	}

	public BorderStyle Header
	{
		get
		{
			return BorderStyle.Index;
		}
	}

	public EntryLocation Metadata
	{
		get
		{
			return this.location;
		}
	}

	public EntryLocation Source
	{
		set
		{
			this.location = value;
		}
	}

	public byte[] Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			this.payload = value;
		}
	}

	public void WriteEntries(DataStore store)
	{
		BlockLocator locator = store.GetItem(this.location.Owner());
		// Payload must be set before this call. If the shrink fails, the method returns at once
		// and no child is released.
		if (!store.TryShrinkItem(locator, this.location.FirstIndex(), this.Payload.Length))
		{
			return;
		}
		foreach (SectionEntry entry in this.Entries)
		{
			BlockLocator child = store.GetItem(entry.Reference);
			IStorageRecord record = store.LoadPageNode(child);
			record.Release(store);
		}
	}
}
