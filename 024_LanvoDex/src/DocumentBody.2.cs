/*
 * Reads and writes a document body as a fixed sequence of records: the Header, an optional content
 * block, the Trailer, then up to ten optional records. On read, each optional record is created
 * only when its presence test passes and stays null otherwise. On write, null records are skipped.
 * Both directions use the same order, which must be kept for files to round trip. After the
 * records are written, the Header is written again with a length taken from the bytes written.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class DocumentBody : RecordBase
{
	public SectionHeader Header { get; set; }

	public ContentBlock Content { get; set; }

	public TrailerRecord Trailer { get; set; }

	public ObjectRecord Objects { get; set; }

	public StyleRecord Styles { get; set; }

	public ColorRecord Colors { get; set; }

	public LinkRecord Links { get; set; }

	public PositionRecord Positions { get; set; }

	public NoteRecord Notes { get; set; }

	public LayerRecord Layers { get; set; }

	public OutlineRecord Outlines { get; set; }

	public ColorRecord Palette { get; set; }

	public LinkRecord Anchors { get; set; }

	public DocumentBody()
	{
		// Header and Trailer always exist and are read or written unconditionally; every other
		// record property is null until a read finds it or a caller assigns it.
		Header = new SectionHeader();
		Trailer = new TrailerRecord();
	}

	public static RecordBuilder CreateDefault()
	{
		// The same builder is used to check the stream on read and to produce the Header on write.
		RecordBuilder builder = new RecordBuilder();
		builder.tpd(15);
		builder.tpb((short)0);
		builder.tpb(61444);
		return builder;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// The body must start with a match for the CreateDefault builder, or reading fails before
		// anything is filled in.
		if (!RecordBuilder.tpa(CreateDefault(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 3));
		}
		Header.__n5feceb66ffc86f38d952786c(reader);
		if (RecordBuilder.tpa(ContentBlock.abgm(), reader))
		{
			Content = new ContentBlock();
			Content.__n5feceb66ffc86f38d952786c(reader);
		}
		Trailer.__n5feceb66ffc86f38d952786c(reader);
		// Objects has no presence test of its own; it is read only when the Trailer's two flags
		// are in this combination.
		if (Trailer.aepy() && !Trailer.aepv())
		{
			Objects = new ObjectRecord();
			Objects.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(StyleRecord.aeql(), reader))
		{
			Styles = new StyleRecord();
			Styles.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(ColorRecord.pee(), reader))
		{
			Colors = new ColorRecord();
			Colors.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(LinkRecord.hme(), reader))
		{
			Links = new LinkRecord();
			Links.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(PositionRecord.tpw(), reader))
		{
			Positions = new PositionRecord();
			Positions.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(NoteRecord.abgx(), reader))
		{
			Notes = new NoteRecord();
			Notes.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(LayerRecord.acxl(), reader))
		{
			Layers = new LayerRecord();
			Layers.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(OutlineRecord.acxi(), reader))
		{
			Outlines = new OutlineRecord();
			Outlines.__n5feceb66ffc86f38d952786c(reader);
		}
		// Palette and Anchors use the same tests as Colors and Links, so they are told apart only
		// by position: a second match after Outlines fills Palette.
		if (RecordBuilder.tpa(ColorRecord.pee(), reader))
		{
			Palette = new ColorRecord();
			Palette.__n5feceb66ffc86f38d952786c(reader);
		}
		if (RecordBuilder.tpa(LinkRecord.hme(), reader))
		{
			Anchors = new LinkRecord();
			Anchors.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Any Header read earlier is replaced, so the written header always comes from
		// CreateDefault.
		Header = CreateDefault().tpb();
		// The start position is kept so the Header can be rewritten once the total size is known;
		// this needs a seekable stream.
		long start = writer.BaseStream.Position;
		Header.__n353767b239099863e13ca954(writer);
		if (Content != null)
		{
			Content.__n353767b239099863e13ca954(writer);
		}
		Trailer.__n353767b239099863e13ca954(writer);
		if (Objects != null)
		{
			Objects.__n353767b239099863e13ca954(writer);
		}
		if (Styles != null)
		{
			Styles.__n353767b239099863e13ca954(writer);
		}
		if (Colors != null)
		{
			Colors.__n353767b239099863e13ca954(writer);
		}
		if (Links != null)
		{
			Links.__n353767b239099863e13ca954(writer);
		}
		if (Positions != null)
		{
			Positions.__n353767b239099863e13ca954(writer);
		}
		if (Notes != null)
		{
			Notes.__n353767b239099863e13ca954(writer);
		}
		if (Layers != null)
		{
			Layers.__n353767b239099863e13ca954(writer);
		}
		if (Outlines != null)
		{
			Outlines.__n353767b239099863e13ca954(writer);
		}
		if (Palette != null)
		{
			Palette.__n353767b239099863e13ca954(writer);
		}
		if (Anchors != null)
		{
			Anchors.__n353767b239099863e13ca954(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		// The value is the bytes written since start minus 8; for example, 120 bytes gives 112.
		// The rewritten Header must take the same space as the first write, or it would overwrite
		// the Content or Trailer that follows.
		Header.vsh(end - start - 8L);
		Header.__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = end;
	}
}
