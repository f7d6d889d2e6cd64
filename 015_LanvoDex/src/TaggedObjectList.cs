/*
 * Reads and writes a container that starts with a header record, then a required ShapeData part,
 * then up to eleven optional parts. On reading, an optional part is created only when
 * ValueStore.ReadAndMatch recognises that part's header, checked in a fixed order. The outlines
 * part is chosen instead by flags on the ShapeData. On writing, the non-null parts go out in the
 * same order. The header is written twice, once as a placeholder and again after seeking back with
 * its Offset filled in, so the stream must allow seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

class TaggedObjectList
	:SerializableBase
{
	#region Statics
	#endregion

	#region Fields

	private DrawingRecordHeader origin;
	private ConfigPacketFactory annotations;
	private ShapeData links;
	private HeaderedRecord outlines;
	private TextBlock2 fields;
	private ActionRecord actions;
	private CompositeRecord pages;
	private MetaRecord destinations;
	private TableHeader styles;
	private DataBlock2 forms;
	private SignatureBlock signature;
	private ActionRecord resources;
	private CompositeRecord catalog;

	#endregion

	#region Properties

	public DrawingRecordHeader Origin()
	{
		return this.origin;
	}

	public void Origin(DrawingRecordHeader value)
	{
		this.origin = value;
	}

	public ConfigPacketFactory Annotations()
	{
		return this.annotations;
	}

	public void Annotations(ConfigPacketFactory value)
	{
		this.annotations = value;
	}

	public ShapeData Links()
	{
		return this.links;
	}

	public void Links(ShapeData value)
	{
		this.links = value;
	}

	public HeaderedRecord Outlines()
	{
		return this.outlines;
	}

	public void Outlines(HeaderedRecord value)
	{
		this.outlines = value;
	}

	public TextBlock2 Fields()
	{
		return this.fields;
	}

	public void Fields(TextBlock2 value)
	{
		this.fields = value;
	}

	public ActionRecord Actions()
	{
		return this.actions;
	}

	public void Actions(ActionRecord value)
	{
		this.actions = value;
	}

	public CompositeRecord Pages()
	{
		return this.pages;
	}

	public void Pages(CompositeRecord value)
	{
		this.pages = value;
	}

	public MetaRecord Destinations()
	{
		return this.destinations;
	}

	public void Destinations(MetaRecord value)
	{
		this.destinations = value;
	}

	public TableHeader Styles()
	{
		return this.styles;
	}

	public void Styles(TableHeader value)
	{
		this.styles = value;
	}

	public DataBlock2 Forms()
	{
		return this.forms;
	}

	public void Forms(DataBlock2 value)
	{
		this.forms = value;
	}

	public SignatureBlock Signature()
	{
		return this.signature;
	}

	public void Signature(SignatureBlock value)
	{
		this.signature = value;
	}

	public ActionRecord Resources()
	{
		return this.resources;
	}

	public void Resources(ActionRecord value)
	{
		this.resources = value;
	}

	public CompositeRecord Catalog()
	{
		return this.catalog;
	}

	public void Catalog(CompositeRecord value)
	{
		this.catalog = value;
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Only the header and the ShapeData exist from the start. Every optional part stays null until
	/// reading finds it or a setter assigns it, and null parts are skipped on write.
	/// </summary>
	public TaggedObjectList()
	{
		origin = new DrawingRecordHeader();
		links = new ShapeData();
	}

	#endregion

	#region Methods

	/// <summary>
	/// The same three values serve as the expected leading header when reading and as the source of
	/// the header record built on each write.
	/// </summary>
	public static ValueStore CreateDefault()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(0xf);
		store.ReplaceShort(0);
		store.ReplaceInt(0xf004);
		return store;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		// A stream that does not begin with the values from CreateDefault throws before anything
		// else is read.
		if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\u0aefe\u0e1aa\u1cfd4\u1489d\u2dc1d\u387fc\x3c782u500f4Щ0Ъ[Ы⣟ᨯᆫс沏婚癎ɇЩí×ĭx捼噾B 㦎", 0x13));
		}
		this.Origin().Read(reader);
		if (ValueStore.ReadAndMatch(ConfigPacketFactory.CreateHeader2(), reader))
		{
			this.Annotations(new ConfigPacketFactory());
			this.Annotations().Read(reader);
		}
		this.Links().Read(reader);
		// No header decides this part: it is read only when Links reports HasText and not
		// FlipVertical. A round trip therefore keeps Outlines only in that case, though writing
		// emits any non-null Outlines.
		if (this.Links().HasText && !this.Links().FlipVertical)
		{
			this.Outlines(new HeaderedRecord());
			this.Outlines().Read(reader);
		}
		if (ValueStore.ReadAndMatch(TextBlock2.CreateHeader(), reader))
		{
			this.Fields(new TextBlock2());
			this.Fields().Read(reader);
		}
		// The ActionRecord and CompositeRecord headers are each tested twice. The first match
		// fills Actions or Pages and a later one fills Resources or Catalog, so a stream with a
		// single ActionRecord part puts it in Actions.
		if (ValueStore.ReadAndMatch(ActionRecord.CreateDefault(), reader))
		{
			this.Actions(new ActionRecord());
			this.Actions().Read(reader);
		}
		if (ValueStore.ReadAndMatch(CompositeRecord.CreateTag(), reader))
		{
			this.Pages(new CompositeRecord());
			this.Pages().Read(reader);
		}
		if (ValueStore.ReadAndMatch(MetaRecord.CreateDefault(), reader))
		{
			this.Destinations(new MetaRecord());
			this.Destinations().Read(reader);
		}
		if (ValueStore.ReadAndMatch(TableHeader.CreateDefault(), reader))
		{
			this.Styles(new TableHeader());
			this.Styles().Read(reader);
		}
		if (ValueStore.ReadAndMatch(DataBlock2.CreateDataHeader(), reader))
		{
			this.Forms(new DataBlock2());
			this.Forms().Read(reader);
		}
		if (ValueStore.ReadAndMatch(SignatureBlock.CreateHeader(), reader))
		{
			this.Signature(new SignatureBlock());
			this.Signature().Read(reader);
		}
		if (ValueStore.ReadAndMatch(ActionRecord.CreateDefault(), reader))
		{
			this.Resources(new ActionRecord());
			this.Resources().Read(reader);
		}
		if (ValueStore.ReadAndMatch(CompositeRecord.CreateTag(), reader))
		{
			this.Catalog(new CompositeRecord());
			this.Catalog().Read(reader);
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		// Any Origin set earlier or read in is replaced here with a fresh record from
		// CreateDefault. Its Offset is filled in at the end, and start marks the header's own
		// position.
		this.Origin(CreateDefault().BuildValueRecord());
		long start = writer.BaseStream.Position;
		this.Origin().Write(writer);
		if (this.Annotations() != null)
		{
			this.Annotations().Write(writer);
		}
		this.Links().Write(writer);
		if (this.Outlines() != null)
		{
			this.Outlines().Write(writer);
		}
		if (this.Fields() != null)
		{
			this.Fields().Write(writer);
		}
		if (this.Actions() != null)
		{
			this.Actions().Write(writer);
		}
		if (this.Pages() != null)
		{
			this.Pages().Write(writer);
		}
		if (this.Destinations() != null)
		{
			this.Destinations().Write(writer);
		}
		if (this.Styles() != null)
		{
			this.Styles().Write(writer);
		}
		if (this.Forms() != null)
		{
			this.Forms().Write(writer);
		}
		if (this.Signature() != null)
		{
			this.Signature().Write(writer);
		}
		if (this.Resources() != null)
		{
			this.Resources().Write(writer);
		}
		if (this.Catalog() != null)
		{
			this.Catalog().Write(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		// Offset is the span from the header's start to the current end, minus 8; for example, 120
		// bytes written from start give an Offset of 112. The second write must take as many bytes
		// as the first, or it would run over the start of Links.
		this.Origin().Offset = end - start - 8L;
		this.Origin().Write(writer);
		// Restoring the end position lets later writes continue after this container rather than
		// over it.
		writer.BaseStream.Position = end;
	}

	#endregion
}
