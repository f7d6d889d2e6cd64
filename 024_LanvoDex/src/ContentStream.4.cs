/*
 * Reads and writes one container record built from a header and a summary section that are always
 * present, plus optional sections. ReadPayload first checks the reader against this record's own
 * template (version 15, instance 0, type 61444). It then loads the header, an optional detail
 * section, the summary, a record section gated by summary flags, and further sections in a fixed
 * order, each loaded only when TemplateHeader.Matches accepts that section's template.
 * WritePayload saves the same sequence, skipping null sections. It then seeks back to rewrite the
 * header with the final length, so reads and writes must keep the same section order.
 */
using System;
using System.IO;

internal class ContentStream : RecordBase
{
	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	public HeaderSection Header { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public DetailSection Detail { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public SummarySection Summary { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public RecordSection Record { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public EntrySection Entry { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public BlockSection Block { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public ChunkSection Chunk { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public SegmentSection Segment { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public ItemSection Item { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public TableSection Table { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public GroupSection Group { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public BlockSection Tail { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public ChunkSection Cell { get; set; }

	#endregion

	public ContentStream()
	{
		// Header and Summary are created up front because both read and write use them
		// unconditionally; every other section stays null until a read finds it or a caller
		// assigns it.
		Header = new HeaderSection();
		Summary = new SummarySection();
	}

	#region Methods

	public static TemplateHeader CreateTemplate()
	{
		TemplateHeader template = new TemplateHeader();
		template.SetVersion(15);
		template.SetInstance((short)0);
		template.SetType(61444);

		return template;
	}

	protected override void ReadPayload(BinaryReader br)
	{
		// Any stream that fails the template check aborts the whole read with an exception, before
		// any section is loaded.
		if (!TemplateHeader.Matches(CreateTemplate(), br))
		{
			throw new Exception("");
		}

		Header.Load(br);

		if (TemplateHeader.Matches(DetailSection.CreateTemplate(), br))
		{
			Detail = new DetailSection();
			Detail.Load(br);
		}

		Summary.Load(br);

		// The record section is read only when the summary says it has one and does not omit it;
		// if either flag rules it out, Record stays null.
		if (Summary.HasRecord && !Summary.OmitsRecord)
		{
			Record = new RecordSection();
			Record.Load(br);
		}

		if (TemplateHeader.Matches(EntrySection.CreateTemplate(), br))
		{
			Entry = new EntrySection();
			Entry.Load(br);
		}

		if (TemplateHeader.Matches(BlockSection.CreateTemplate(), br))
		{
			Block = new BlockSection();
			Block.Load(br);
		}

		if (TemplateHeader.Matches(ChunkSection.CreateTemplate(), br))
		{
			Chunk = new ChunkSection();
			Chunk.Load(br);
		}

		if (TemplateHeader.Matches(SegmentSection.CreateTemplate(), br))
		{
			Segment = new SegmentSection();
			Segment.Load(br);
		}

		if (TemplateHeader.Matches(ItemSection.CreateTemplate(), br))
		{
			Item = new ItemSection();
			Item.Load(br);
		}

		if (TemplateHeader.Matches(TableSection.CreateTemplate(), br))
		{
			Table = new TableSection();
			Table.Load(br);
		}

		if (TemplateHeader.Matches(GroupSection.CreateTemplate(), br))
		{
			Group = new GroupSection();
			Group.Load(br);
		}

		// The block template is tested a second time after the group section, so a block-shaped
		// section found at this point fills Tail rather than Block.
		if (TemplateHeader.Matches(BlockSection.CreateTemplate(), br))
		{
			Tail = new BlockSection();
			Tail.Load(br);
		}

		// Likewise, a chunk-shaped section after Tail goes to Cell, not Chunk.
		if (TemplateHeader.Matches(ChunkSection.CreateTemplate(), br))
		{
			Cell = new ChunkSection();
			Cell.Load(br);
		}
	}

	protected override void WritePayload(BinaryWriter bw)
	{
		// The header is rebuilt from the template on every write, so any header values loaded
		// earlier are discarded and only Length is set below.
		Header = CreateTemplate().ToHeader();

		// The start position is kept so the header can be rewritten in place once the payload size
		// is known, which requires a seekable stream.
		long start = bw.BaseStream.Position;
		Header.Save(bw);

		if (Detail != null)
		{
			Detail.Save(bw);
		}

		Summary.Save(bw);

		if (Record != null)
		{
			Record.Save(bw);
		}

		if (Entry != null)
		{
			Entry.Save(bw);
		}

		if (Block != null)
		{
			Block.Save(bw);
		}

		if (Chunk != null)
		{
			Chunk.Save(bw);
		}

		if (Segment != null)
		{
			Segment.Save(bw);
		}

		if (Item != null)
		{
			Item.Save(bw);
		}

		if (Table != null)
		{
			Table.Save(bw);
		}

		if (Group != null)
		{
			Group.Save(bw);
		}

		if (Tail != null)
		{
			Tail.Save(bw);
		}

		if (Cell != null)
		{
			Cell.Save(bw);
		}

		long end = bw.BaseStream.Position;
		bw.BaseStream.Position = start;
		// Length counts everything after the first 8 bytes from start; for example, if 108 bytes
		// were written in total, Length is 100.
		Header.Length = end - start - 8L;
		// The second save overwrites the first header in place, so it must produce the same number
		// of bytes as the first save.
		Header.Save(bw);
		// Restoring the position leaves the writer after the whole record, so later writes do not
		// land inside it.
		bw.BaseStream.Position = end;
	}

	#endregion
}
