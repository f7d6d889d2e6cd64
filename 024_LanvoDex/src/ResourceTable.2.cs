/*
 * Serialises a composite record from parts in a fixed order: an Entries block and a TableIndex
 * that are always present, plus up to eleven optional parts. Reading tests most optional parts
 * with ValueContainer.upv against that part type's pattern before creating and reading it. Writing
 * emits only the non-null parts, in the same order. Afterwards the Entries block is rewritten in
 * place with a length derived from the bytes written.
 */
using System;
using System.IO;

internal class ResourceTable : RecordBase
{
	private EntryList entries;

	private ParentRef parent;

	private TableIndex table;

	private LayoutInfo layout;

	private ResourceRef resources;

	private TargetRef target;

	private FilterSet filter;

	private MarkerRecord marker;

	private OutlineNode outline;

	private BoundsRecord bounds;

	private FontTable fonts;

	private TargetRef source;

	private FilterSet options;

	/// <summary>
	/// Entries and Table are created here because ReadFrom and WriteTo use them without null
	/// checks. The optional parts stay null until they are read or assigned.
	/// </summary>
	public ResourceTable()
	{
		this.entries = new EntryList();
		this.table = new TableIndex();
	}

	public EntryList Entries
	{
		get
		{
			return this.entries;
		}
		set
		{
			this.entries = value;
		}
	}

	public ParentRef Parent
	{
		get
		{
			return this.parent;
		}
		set
		{
			this.parent = value;
		}
	}

	public TableIndex Table
	{
		get
		{
			return this.table;
		}
		set
		{
			this.table = value;
		}
	}

	public LayoutInfo Layout
	{
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
		}
	}

	public ResourceRef Resources
	{
		get
		{
			return this.resources;
		}
		set
		{
			this.resources = value;
		}
	}

	public TargetRef Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	public FilterSet Filter
	{
		get
		{
			return this.filter;
		}
		set
		{
			this.filter = value;
		}
	}

	public MarkerRecord Marker
	{
		get
		{
			return this.marker;
		}
		set
		{
			this.marker = value;
		}
	}

	public OutlineNode Outline
	{
		get
		{
			return this.outline;
		}
		set
		{
			this.outline = value;
		}
	}

	public BoundsRecord Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	public FontTable Fonts
	{
		get
		{
			return this.fonts;
		}
		set
		{
			this.fonts = value;
		}
	}

	public TargetRef Source
	{
		get
		{
			return this.source;
		}
		set
		{
			this.source = value;
		}
	}

	public FilterSet Options
	{
		get
		{
			return this.options;
		}
		set
		{
			this.options = value;
		}
	}

	/// <summary>
	/// Builds a new ValueContainer from 15, 0 and 61444. ReadFrom matches the stream against it,
	/// and WriteTo derives the Entries block from it.
	/// </summary>
	public static ValueContainer CreateDefault()
	{
		ValueContainer container = new ValueContainer();
		container.upy(15);
		container.upw((short)0);
		container.upw(61444);
		return container;
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		// A stream that fails the CreateDefault match throws before anything is read into this
		// record.
		if (!ValueContainer.upv(CreateDefault(), reader))
		{
			throw new Exception("");
		}
		this.Entries.__n5feceb66ffc86f38d952786c(reader);
		if (ValueContainer.upv(ParentRef.aczb(), reader))
		{
			this.Parent = new ParentRef();
			this.Parent.__n5feceb66ffc86f38d952786c(reader);
		}
		this.Table.__n5feceb66ffc86f38d952786c(reader);
		// Layout has no pattern of its own. It is read only when the table just read gives agme
		// true and agmb false, so Table must be read first.
		if (this.Table.agme() && !this.Table.agmb())
		{
			this.Layout = new LayoutInfo();
			this.Layout.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(ResourceRef.agmr(), reader))
		{
			this.Resources = new ResourceRef();
			this.Resources.__n5feceb66ffc86f38d952786c(reader);
		}
		// TargetRef.pts is tested twice: the first match fills Target and the later one fills
		// Source, so only stream order tells them apart. FilterSet likewise fills Filter before
		// Options.
		if (ValueContainer.upv(TargetRef.pts(), reader))
		{
			this.Target = new TargetRef();
			this.Target.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(FilterSet.hvd(), reader))
		{
			this.Filter = new FilterSet();
			this.Filter.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(MarkerRecord.uqr(), reader))
		{
			this.Marker = new MarkerRecord();
			this.Marker.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(OutlineNode.aczm(), reader))
		{
			this.Outline = new OutlineNode();
			this.Outline.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(BoundsRecord.aewc(), reader))
		{
			this.Bounds = new BoundsRecord();
			this.Bounds.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(FontTable.aevz(), reader))
		{
			this.Fonts = new FontTable();
			this.Fonts.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(TargetRef.pts(), reader))
		{
			this.Source = new TargetRef();
			this.Source.__n5feceb66ffc86f38d952786c(reader);
		}
		if (ValueContainer.upv(FilterSet.hvd(), reader))
		{
			this.Options = new FilterSet();
			this.Options.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		// Entries is replaced on every write, so any earlier value is discarded. position marks
		// where its first copy starts.
		this.Entries = CreateDefault().upw();
		long position = writer.BaseStream.Position;
		this.Entries.__n06de973bb45531d52cdbd483(writer);
		if (this.Parent != null)
		{
			this.Parent.__n06de973bb45531d52cdbd483(writer);
		}
		this.Table.__n06de973bb45531d52cdbd483(writer);
		if (this.Layout != null)
		{
			this.Layout.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Resources != null)
		{
			this.Resources.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Target != null)
		{
			this.Target.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Filter != null)
		{
			this.Filter.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Marker != null)
		{
			this.Marker.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Outline != null)
		{
			this.Outline.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Bounds != null)
		{
			this.Bounds.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Fonts != null)
		{
			this.Fonts.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Source != null)
		{
			this.Source.__n06de973bb45531d52cdbd483(writer);
		}
		if (this.Options != null)
		{
			this.Options.__n06de973bb45531d52cdbd483(writer);
		}
		// Jumps back, passes the written length minus 8 to wxi and rewrites Entries over its first
		// copy, then returns to the end. For example, a start of 100 and an end of 340 give wxi
		// 232. The rewrite must occupy the same bytes as the first copy, and the stream must
		// support seeking.
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		this.Entries.wxi(position2 - position - 8L);
		this.Entries.__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = position2;
	}
}
