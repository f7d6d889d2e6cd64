using System;
using System.IO;

/// <summary>
/// Holds one integer between fixed framing values. Read accepts only the exact sequence that Write
/// produces, so a written record reads back unchanged.
/// </summary>
internal class ValueRecord : RecordBase
{
	private int value;

	internal int GetValue()
	{
		return value;
	}

	internal void SetValue(int value)
	{
		this.value = value;
	}

	/// <exception cref="T:System.Exception"/>
	protected override void Read(BinaryReader reader)
	{
		// Read checks the framing values in order: 0, then the payload, then 64, 0 and 10, each
		// taken through BinaryHelper.hqi. If the first check fails, value is left as it was. If a
		// later check fails, value has already been overwritten before the throw.
		if (BinaryHelper.hqi(reader) != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		value = BinaryHelper.hqi(reader);
		if (BinaryHelper.hqi(reader) != 64)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (BinaryHelper.hqi(reader) != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (BinaryHelper.hqi(reader) != 10)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
	}

	protected override void Write(BinaryWriter writer)
	{
		// Emits the same five values in the same order that Read expects. Changing either method
		// alone breaks round-tripping.
		BinaryHelper.hqg(writer, 0);
		BinaryHelper.hqg(writer, value);
		BinaryHelper.hqg(writer, 64);
		BinaryHelper.hqg(writer, 0);
		BinaryHelper.hqg(writer, 10);
	}
}

/// <summary>
/// Fixed layout of nine 16-bit slots, 18 bytes in all. Three of the slots are not kept in fields.
/// </summary>
internal class TableHeaderRecord : RecordBase
{
	private ushort kind;

	/// <summary>
	/// length has no setter, so only Read fills it. A record built in memory writes 0 here.
	/// </summary>
	private ushort length;

	private ushort index;

	private short originX;

	private short originY;

	private short order;

	internal ushort GetKind()
	{
		return kind;
	}

	internal void SetKind(ushort value)
	{
		kind = value;
	}

	internal ushort GetLength()
	{
		return length;
	}

	internal ushort GetIndex()
	{
		return index;
	}

	internal void SetIndex(ushort value)
	{
		index = value;
	}

	internal short GetOriginX()
	{
		return originX;
	}

	internal void SetOriginX(short value)
	{
		originX = value;
	}

	internal short GetOriginY()
	{
		return originY;
	}

	internal void SetOriginY(short value)
	{
		originY = value;
	}

	internal short GetOrder()
	{
		return order;
	}

	internal void SetOrder(short value)
	{
		order = value;
	}

	protected override void Read(BinaryReader reader)
	{
		SetKind(reader.ReadUInt16());
		length = reader.ReadUInt16();
		// This slot and the two after the index are read and thrown away. Write puts 1, 15 and 0
		// in them whatever the stream held.
		reader.ReadUInt16();
		SetIndex(reader.ReadUInt16());
		reader.ReadUInt16();
		reader.ReadUInt16();
		SetOriginX(reader.ReadInt16());
		SetOriginY(reader.ReadInt16());
		SetOrder(reader.ReadInt16());
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(GetKind());
		writer.Write(GetLength());
		// Although this is a short and its neighbours are ushorts, every slot is 2 bytes, so the
		// layout still matches Read.
		writer.Write((short)1);
		writer.Write(GetIndex());
		writer.Write((ushort)15);
		writer.Write((ushort)0);
		writer.Write(GetOriginX());
		writer.Write(GetOriginY());
		writer.Write(GetOrder());
	}
}

/// <summary>
/// Stores four 32-bit edges as 16 bytes.
/// </summary>
internal class BoundsRecord : RecordBase
{
	private int bottom;

	private int left;

	private int right;

	private int top;

	internal int GetBottom()
	{
		return bottom;
	}

	internal void SetBottom(int value)
	{
		bottom = value;
	}

	internal int GetLeft()
	{
		return left;
	}

	internal void SetLeft(int value)
	{
		left = value;
	}

	internal int GetRight()
	{
		return right;
	}

	internal void SetRight(int value)
	{
		right = value;
	}

	internal int GetTop()
	{
		return top;
	}

	internal void SetTop(int value)
	{
		top = value;
	}

	protected override void Read(BinaryReader reader)
	{
		// The stream order is left, top, right, bottom, which differs from the field order. Write
		// keeps the same sequence.
		SetLeft(reader.ReadInt32());
		SetTop(reader.ReadInt32());
		SetRight(reader.ReadInt32());
		SetBottom(reader.ReadInt32());
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(GetLeft());
		writer.Write(GetTop());
		writer.Write(GetRight());
		writer.Write(GetBottom());
	}
}

internal class PageRecord : RecordBase
{
	private PackedHeader header;

	private TextRecord2 text;

	private BlockList blocks;

	private ResourceRecord resources;

	private ColorRecord color;

	private FontRecord font;

	private LayerRecord layer;

	private ShapeRecord2 shape;

	private MatrixRecord matrix;

	private PathRecord path;

	private StyleRecord style;

	private FontRecord fallbackFont;

	private LayerRecord previousLayer;

	/// <summary>
	/// header and blocks are created up front because Read and Write use them without null checks.
	/// Every other part stays null until Read finds it or a setter supplies it.
	/// </summary>
	public PageRecord()
	{
		header = new PackedHeader();
		blocks = new BlockList();
	}

	public PackedHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(PackedHeader value)
	{
		header = value;
	}

	public TextRecord2 GetText()
	{
		return text;
	}

	public void SetText(TextRecord2 value)
	{
		text = value;
	}

	public BlockList GetBlocks()
	{
		return blocks;
	}

	public void SetBlocks(BlockList value)
	{
		blocks = value;
	}

	public ResourceRecord GetResources()
	{
		return resources;
	}

	public void SetResources(ResourceRecord value)
	{
		resources = value;
	}

	public ColorRecord GetColor()
	{
		return color;
	}

	public void SetColor(ColorRecord value)
	{
		color = value;
	}

	public FontRecord GetFont()
	{
		return font;
	}

	public void SetFont(FontRecord value)
	{
		font = value;
	}

	public LayerRecord GetLayer()
	{
		return layer;
	}

	public void SetLayer(LayerRecord value)
	{
		layer = value;
	}

	public ShapeRecord2 GetShape()
	{
		return shape;
	}

	public void SetShape(ShapeRecord2 value)
	{
		shape = value;
	}

	public MatrixRecord GetMatrix()
	{
		return matrix;
	}

	public void SetMatrix(MatrixRecord value)
	{
		matrix = value;
	}

	public PathRecord GetPath()
	{
		return path;
	}

	public void SetPath(PathRecord value)
	{
		path = value;
	}

	public StyleRecord GetStyle()
	{
		return style;
	}

	public void SetStyle(StyleRecord value)
	{
		style = value;
	}

	public FontRecord GetFallbackFont()
	{
		return fallbackFont;
	}

	public void SetFallbackFont(FontRecord value)
	{
		fallbackFont = value;
	}

	public LayerRecord GetPreviousLayer()
	{
		return previousLayer;
	}

	public void SetPreviousLayer(LayerRecord value)
	{
		previousLayer = value;
	}

	/// <summary>
	/// Builds the segment that Read tests first and that Write turns into the header, so both
	/// methods depend on the same three settings.
	/// </summary>
	public static SegmentRecord CreateDefault()
	{
		SegmentRecord header = new SegmentRecord();
		header.txd(15);
		header.txb((short)0);
		header.txb(61444);
		return header;
	}

	/// <exception cref="T:System.Exception"/>
	protected override void Read(BinaryReader reader)
	{
		// The stream must open with a segment matching CreateDefault, or Read throws before
		// anything is stored. The header and the block list are then always read. Every other part
		// is read only when SegmentRecord.txa matches that part's template against the reader.
		if (!SegmentRecord.txa(CreateDefault(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		GetHeader().__n5feceb66ffc86f38d952786c(reader);
		if (SegmentRecord.txa(TextRecord2.abpr(), reader))
		{
			SetText(new TextRecord2());
			GetText().__n5feceb66ffc86f38d952786c(reader);
		}
		GetBlocks().__n5feceb66ffc86f38d952786c(reader);
		// Resources have no template test. They follow only when the block list reports aewp true
		// and aewm false, so both calls must come after the blocks are read.
		if (GetBlocks().aewp() && !GetBlocks().aewm())
		{
			SetResources(new ResourceRecord());
			GetResources().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(ColorRecord.aexc(), reader))
		{
			SetColor(new ColorRecord());
			GetColor().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(FontRecord.phm(), reader))
		{
			SetFont(new FontRecord());
			GetFont().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(LayerRecord.hpd(), reader))
		{
			SetLayer(new LayerRecord());
			GetLayer().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(ShapeRecord2.txw(), reader))
		{
			SetShape(new ShapeRecord2());
			GetShape().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(MatrixRecord.abqc(), reader))
		{
			SetMatrix(new MatrixRecord());
			GetMatrix().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(PathRecord.adhu(), reader))
		{
			SetPath(new PathRecord());
			GetPath().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(StyleRecord.adhr(), reader))
		{
			SetStyle(new StyleRecord());
			GetStyle().__n5feceb66ffc86f38d952786c(reader);
		}
		// The font and layer templates are tested twice. The first match fills font or layer, and
		// a later match fills fallbackFont or previousLayer. Reordering these checks would move
		// data between the fields.
		if (SegmentRecord.txa(FontRecord.phm(), reader))
		{
			SetFallbackFont(new FontRecord());
			GetFallbackFont().__n5feceb66ffc86f38d952786c(reader);
		}
		if (SegmentRecord.txa(LayerRecord.hpd(), reader))
		{
			SetPreviousLayer(new LayerRecord());
			GetPreviousLayer().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void Write(BinaryWriter writer)
	{
		// Any header set or read earlier is replaced with a fresh one from CreateDefault before
		// writing.
		SetHeader(CreateDefault().txb());
		long start = writer.BaseStream.Position;
		GetHeader().__n353767b239099863e13ca954(writer);
		// Null parts are simply skipped. Write uses the same order as Read, so the presence tests
		// in Read line up with what was emitted.
		if (GetText() != null)
		{
			GetText().__n353767b239099863e13ca954(writer);
		}
		GetBlocks().__n353767b239099863e13ca954(writer);
		if (GetResources() != null)
		{
			GetResources().__n353767b239099863e13ca954(writer);
		}
		if (GetColor() != null)
		{
			GetColor().__n353767b239099863e13ca954(writer);
		}
		if (GetFont() != null)
		{
			GetFont().__n353767b239099863e13ca954(writer);
		}
		if (GetLayer() != null)
		{
			GetLayer().__n353767b239099863e13ca954(writer);
		}
		if (GetShape() != null)
		{
			GetShape().__n353767b239099863e13ca954(writer);
		}
		if (GetMatrix() != null)
		{
			GetMatrix().__n353767b239099863e13ca954(writer);
		}
		if (GetPath() != null)
		{
			GetPath().__n353767b239099863e13ca954(writer);
		}
		if (GetStyle() != null)
		{
			GetStyle().__n353767b239099863e13ca954(writer);
		}
		if (GetFallbackFont() != null)
		{
			GetFallbackFont().__n353767b239099863e13ca954(writer);
		}
		if (GetPreviousLayer() != null)
		{
			GetPreviousLayer().__n353767b239099863e13ca954(writer);
		}
		// Once every part is written, the header is patched with the byte count. For example,
		// start 100 and end 180 give a Size of 72, because 8 is subtracted. The second header
		// write must take exactly as many bytes as the first, or it would overwrite the text part
		// or the blocks.
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		GetHeader().Size = end - start - 8L;
		GetHeader().__n353767b239099863e13ca954(writer);
		// Returning to end leaves the writer after the record, so the next record is written after
		// the one just written.
		writer.BaseStream.Position = end;
	}
}
