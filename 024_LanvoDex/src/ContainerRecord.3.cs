/*
 * Serializes a container whose fixed header is followed by a mix of required and optional child
 * records. Reading checks the expected container header, then for each optional child tests
 * whether the next header matches that child's default before creating and reading it. Writing
 * emits every non-null child in the same order and then patches the header length. The constructor
 * creates only the header and List, so those two are present from the start while the rest stay
 * null until read or assigned.
 */
using System.IO;


internal class ContainerRecord : RecordBase
{
	private ActionStreamCodec header;

	private StyleRecord style;

	private ListRecord list;

	private AlignmentRecord alignment;

	private ExtentRecord extent;

	private RangeRecord range;

	private SpanRecord span;

	private OffsetRecord offset;

	private BoundsRecord bounds;

	private PointRecord point;

	private ActionDataSerializer flag;

	private RangeRecord secondRange;

	private SpanRecord secondSpan;

	public ActionStreamCodec Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	public StyleRecord Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public ListRecord List
	{
		get
		{
			return list;
		}
		set
		{
			list = value;
		}
	}

	public AlignmentRecord Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	public ExtentRecord Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	public RangeRecord Range
	{
		get
		{
			return range;
		}
		set
		{
			range = value;
		}
	}

	public SpanRecord Span
	{
		get
		{
			return span;
		}
		set
		{
			span = value;
		}
	}

	public OffsetRecord Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public BoundsRecord Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public PointRecord Point
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
		}
	}

	public ActionDataSerializer Flag
	{
		get
		{
			return flag;
		}
		set
		{
			flag = value;
		}
	}

	public RangeRecord SecondRange
	{
		get
		{
			return secondRange;
		}
		set
		{
			secondRange = value;
		}
	}

	public SpanRecord SecondSpan
	{
		get
		{
			return secondSpan;
		}
		set
		{
			secondSpan = value;
		}
	}

	/// <summary>
	/// Builds the header pattern the container must match on read: version 15, instance 0, type
	/// 61444.
	/// </summary>
	public static ActionHeader CreateDefault()
	{
		ActionHeader actionHeader = new ActionHeader();
		actionHeader.SetVersion(15);
		actionHeader.SetInstance((short)0);
		actionHeader.SetType(61444);
		return actionHeader;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		int num = 7;
		if (!ActionHeader.Matches(CreateDefault(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		Header.Read(reader);
		if (ActionHeader.Matches(StyleRecord.CreateDefaultHeader(), reader))
		{
			Style = new StyleRecord();
			Style.Read(reader);
		}
		// List is read unconditionally, and its two flags decide whether an Alignment follows:
		// only when the first flag is set and the second is not.
		List.Read(reader);
		if (List.HasFirstFlag() && !List.HasSecondFlag())
		{
			Alignment = new AlignmentRecord();
			Alignment.Read(reader);
		}
		if (ActionHeader.Matches(ExtentRecord.CreateDefaultHeader(), reader))
		{
			Extent = new ExtentRecord();
			Extent.Read(reader);
		}
		if (ActionHeader.Matches(RangeRecord.CreateDefaultHeader(), reader))
		{
			Range = new RangeRecord();
			Range.Read(reader);
		}
		if (ActionHeader.Matches(SpanRecord.CreateDefaultHeader(), reader))
		{
			Span = new SpanRecord();
			Span.Read(reader);
		}
		if (ActionHeader.Matches(OffsetRecord.CreateDefaultHeader(), reader))
		{
			Offset = new OffsetRecord();
			Offset.Read(reader);
		}
		if (ActionHeader.Matches(BoundsRecord.CreateDefaultHeader(), reader))
		{
			Bounds = new BoundsRecord();
			Bounds.Read(reader);
		}
		if (ActionHeader.Matches(PointRecord.CreateDefaultHeader(), reader))
		{
			Point = new PointRecord();
			Point.Read(reader);
		}
		if (ActionHeader.Matches(ActionDataSerializer.CreateDefaultHeader(), reader))
		{
			Flag = new ActionDataSerializer();
			Flag.Read(reader);
		}
		// Range and SecondRange share one default header, as do Span and SecondSpan, so the first
		// matching record of that kind goes to Range or Span and a later match fills the second
		// slot.
		if (ActionHeader.Matches(RangeRecord.CreateDefaultHeader(), reader))
		{
			SecondRange = new RangeRecord();
			SecondRange.Read(reader);
		}
		if (ActionHeader.Matches(SpanRecord.CreateDefaultHeader(), reader))
		{
			SecondSpan = new SpanRecord();
			SecondSpan.Read(reader);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// Header is rebuilt from CreateDefault on every write, replacing whatever was read, and is
		// first written before its length is known.
		Header = CreateDefault().CreateHeader();
		long start = writer.BaseStream.Position;
		Header.Write(writer);
		if (Style != null)
		{
			Style.Write(writer);
		}
		List.Write(writer);
		if (Alignment != null)
		{
			Alignment.Write(writer);
		}
		if (Extent != null)
		{
			Extent.Write(writer);
		}
		if (Range != null)
		{
			Range.Write(writer);
		}
		if (Span != null)
		{
			Span.Write(writer);
		}
		if (Offset != null)
		{
			Offset.Write(writer);
		}
		if (Bounds != null)
		{
			Bounds.Write(writer);
		}
		if (Point != null)
		{
			Point.Write(writer);
		}
		if (Flag != null)
		{
			Flag.Write(writer);
		}
		if (SecondRange != null)
		{
			SecondRange.Write(writer);
		}
		if (SecondSpan != null)
		{
			SecondSpan.Write(writer);
		}
		// After the children are written, the stream is rewound to the header, the length is
		// rewritten as the bytes written minus 8, and the position is restored to the end; for
		// example, a header at 100 and an end at 160 give a length of 52.
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Header.SetLength(end - start - 8L);
		Header.Write(writer);
		writer.BaseStream.Position = end;
	}

	public ContainerRecord()
	{
		header = new ActionStreamCodec();
		list = new ListRecord();
	}
}
