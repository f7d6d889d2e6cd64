using System;
using System.IO;
using LanvoDex.Actions;

internal class DocumentSection : RecordBase
{
	private ExtraData header;
	private NameTable names;
	private DataBlock data;
	private TableBlock table;
	private GlyphBlock glyphs;
	private StateBlock state;
	private ListBlock lists;
	private MapBlock map;
	private OffsetBlock offsets;
	private ExtendedDataBlock indexTable;
	private LinkBlock links;
	private StateBlock backup;
	private ListBlock extra;

	public DocumentSection()
	{
		this.header = new ExtraData();
		this.data = new DataBlock();
	}

	public ExtraData Header() => this.header;

	public void Header(ExtraData value)
	{
		this.header = value;
	}

	public NameTable Names() => this.names;

	public void Names(NameTable value)
	{
		this.names = value;
	}

	public DataBlock Data() => this.data;

	public void Data(DataBlock value)
	{
		this.data = value;
	}

	public TableBlock Table() => this.table;

	public void Table(TableBlock value)
	{
		this.table = value;
	}

	public GlyphBlock Glyphs() => this.glyphs;

	public void Glyphs(GlyphBlock value)
	{
		this.glyphs = value;
	}

	public StateBlock State() => this.state;

	public void State(StateBlock value)
	{
		this.state = value;
	}

	public ListBlock Lists() => this.lists;

	public void Lists(ListBlock value)
	{
		this.lists = value;
	}

	public MapBlock Map() => this.map;

	public void Map(MapBlock value)
	{
		this.map = value;
	}

	public OffsetBlock Offsets() => this.offsets;

	public void Offsets(OffsetBlock value)
	{
		this.offsets = value;
	}

	public ExtendedDataBlock IndexTable() => this.indexTable;

	public void IndexTable(ExtendedDataBlock value)
	{
		this.indexTable = value;
	}

	public LinkBlock Links() => this.links;

	public void Links(LinkBlock value)
	{
		this.links = value;
	}

	public StateBlock Backup() => this.backup;

	public void Backup(StateBlock value)
	{
		this.backup = value;
	}

	public ListBlock Extra() => this.extra;

	public void Extra(ListBlock value)
	{
		this.extra = value;
	}

	public static RecordHeader CreateDefault()
	{
		RecordHeader spr = new RecordHeader();
		spr.uax(15);
		spr.uav((short)0);
		spr.uav(61444);
		return spr;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (!RecordHeader.uau(CreateDefault(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 10));
		}
		this.Header().__n5feceb66ffc86f38d952786c(reader);

		if (RecordHeader.uau(NameTable.abxt(), reader))
		{
			this.Names(new NameTable());
			this.Names().__n5feceb66ffc86f38d952786c(reader);
		}

		this.Data().__n5feceb66ffc86f38d952786c(reader);

		if (this.Data().afgq() && !this.Data().afgn())
		{
			this.Table(new TableBlock());
			this.Table().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(GlyphBlock.afhd(), reader))
		{
			this.Glyphs(new GlyphBlock());
			this.Glyphs().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(StateBlock.plu(), reader))
		{
			this.State(new StateBlock());
			this.State().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(ListBlock.hsc(), reader))
		{
			this.Lists(new ListBlock());
			this.Lists().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(MapBlock.ubr(), reader))
		{
			this.Map(new MapBlock());
			this.Map().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(OffsetBlock.abye(), reader))
		{
			this.Offsets(new OffsetBlock());
			this.Offsets().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(ExtendedDataBlock.CreateDefault(), reader))
		{
			this.IndexTable(new ExtendedDataBlock());
			this.IndexTable().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(LinkBlock.adsb(), reader))
		{
			this.Links(new LinkBlock());
			this.Links().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(StateBlock.plu(), reader))
		{
			this.Backup(new StateBlock());
			this.Backup().__n5feceb66ffc86f38d952786c(reader);
		}

		if (RecordHeader.uau(ListBlock.hsc(), reader))
		{
			this.Extra(new ListBlock());
			this.Extra().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		this.Header(CreateDefault().uav());
		long start = writer.BaseStream.Position;
		this.Header().__n06de973bb45531d52cdbd483(writer);

		if (this.Names() != null)
		{
			this.Names().__n06de973bb45531d52cdbd483(writer);
		}

		this.Data().__n06de973bb45531d52cdbd483(writer);

		if (this.Table() != null)
		{
			this.Table().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Glyphs() != null)
		{
			this.Glyphs().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.State() != null)
		{
			this.State().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Lists() != null)
		{
			this.Lists().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Map() != null)
		{
			this.Map().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Offsets() != null)
		{
			this.Offsets().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.IndexTable() != null)
		{
			this.IndexTable().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Links() != null)
		{
			this.Links().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Backup() != null)
		{
			this.Backup().__n06de973bb45531d52cdbd483(writer);
		}

		if (this.Extra() != null)
		{
			this.Extra().__n06de973bb45531d52cdbd483(writer);
		}

		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		this.Header().wew(end - start - 8L);
		this.Header().__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = end;
	}
}
