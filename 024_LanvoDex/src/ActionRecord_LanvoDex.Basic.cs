using System;
using System.IO;

internal class ActionRecord : RecordBase {

	private FieldBlock block;
	private ObjectRecord record;
	private ValueBlock value;
	private ListEntry list;
	private TypeTag tag;
	private NumberBlock number;
	private TextBlock text;
	private GroupBlock group;
	private LinkBlock link;
	private DictBlock dict;
	private RefBlock reference;
	private NumberBlock number2;
	private TextBlock text2;

	public FieldBlock Block()
	{
		return block;
	}

	public void SetBlock(FieldBlock item)
	{
		block = item;
	}

	public ObjectRecord Record()
	{
		return record;
	}

	public void SetRecord(ObjectRecord item)
	{
		record = item;
	}

	public ValueBlock Value()
	{
		return value;
	}

	public void SetValue(ValueBlock item)
	{
		value = item;
	}

	public ListEntry List()
	{
		return list;
	}

	public void SetList(ListEntry item)
	{
		list = item;
	}

	public TypeTag Tag()
	{
		return tag;
	}

	public void SetTag(TypeTag item)
	{
		tag = item;
	}

	public NumberBlock Number()
	{
		return number;
	}

	public void SetNumber(NumberBlock item)
	{
		number = item;
	}

	public TextBlock Text()
	{
		return text;
	}

	public void SetText(TextBlock item)
	{
		text = item;
	}

	public GroupBlock Group()
	{
		return group;
	}

	public void SetGroup(GroupBlock item)
	{
		group = item;
	}

	public LinkBlock Link()
	{
		return link;
	}

	public void SetLink(LinkBlock item)
	{
		link = item;
	}

	public DictBlock Dict()
	{
		return dict;
	}

	public void SetDict(DictBlock item)
	{
		dict = item;
	}

	public RefBlock Reference()
	{
		return reference;
	}

	public void SetReference(RefBlock item)
	{
		reference = item;
	}

	public NumberBlock Number2()
	{
		return number2;
	}

	public void SetNumber2(NumberBlock item)
	{
		number2 = item;
	}

	public TextBlock Text2()
	{
		return text2;
	}

	public void SetText2(TextBlock item)
	{
		text2 = item;
	}

	public static ProfileRecord CreateHeader()
	{
		ProfileRecord header = new ProfileRecord();
		header.SetVersion(15);
		header.SetInstance((short)0);
		header.SetType(61444);
		return header;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		if (!ProfileRecord.IsNext(CreateHeader(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		Block().Read(reader);
		if (ProfileRecord.IsNext(ObjectRecord.CreateHeader(), reader))
		{
			this.SetRecord(new ObjectRecord());
			Record().Read(reader);
		}
		Value().Read(reader);
		if (Value().HasList() && !Value().IsChild())
		{
			this.SetList(new ListEntry());
			List().Read(reader);
		}
		if (ProfileRecord.IsNext(TypeTag.CreateHeader(), reader))
		{
			this.SetTag(new TypeTag());
			Tag().Read(reader);
		}
		if (ProfileRecord.IsNext(NumberBlock.CreateHeader(), reader))
		{
			this.SetNumber(new NumberBlock());
			Number().Read(reader);
		}
		if (ProfileRecord.IsNext(TextBlock.CreateHeader(), reader))
		{
			SetText(new TextBlock());
			Text().Read(reader);
		}
		if (ProfileRecord.IsNext(GroupBlock.CreateHeader(), reader))
		{
			this.SetGroup(new GroupBlock());
			Group().Read(reader);
		}
		if (ProfileRecord.IsNext(LinkBlock.CreateHeader(), reader))
		{
			this.SetLink(new LinkBlock());
			Link().Read(reader);
		}
		if (ProfileRecord.IsNext(DictBlock.CreateHeader(), reader))
		{
			this.SetDict(new DictBlock());
			Dict().Read(reader);
		}
		if (ProfileRecord.IsNext(RefBlock.CreateHeader(), reader))
		{
			this.SetReference(new RefBlock());
			Reference().Read(reader);
		}
		if (ProfileRecord.IsNext(NumberBlock.CreateHeader(), reader))
		{
			SetNumber2(new NumberBlock());
			Number2().Read(reader);
		}
		if (ProfileRecord.IsNext(TextBlock.CreateHeader(), reader))
		{
			this.SetText2(new TextBlock());
			Text2().Read(reader);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		this.SetBlock(CreateHeader().CreateBlock());
		long start = writer.BaseStream.Position;
		Block().Write(writer);
		if (Record() != null)
		{
			Record().Write(writer);
		}
		Value().Write(writer);
		if (List() != null)
		{
			List().Write(writer);
		}
		if (Tag() != null)
		{
			Tag().Write(writer);
		}
		if (Number() != null)
		{
			Number().Write(writer);
		}
		if (Text() != null)
		{
			Text().Write(writer);
		}
		if (Group() != null)
		{
			Group().Write(writer);
		}
		if (Link() != null)
		{
			Link().Write(writer);
		}
		if (Dict() != null)
		{
			Dict().Write(writer);
		}
		if (Reference() != null)
		{
			Reference().Write(writer);
		}
		if (Number2() != null)
		{
			Number2().Write(writer);
		}
		if (Text2() != null)
		{
			Text2().Write(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Block().SetLength(end - start - 8L);
		Block().Write(writer);
		writer.BaseStream.Position = end;
	}

	public ActionRecord()
	{
		block = new FieldBlock();
		value = new ValueBlock();
	}
}

// B's 015 StreamHeader (LanvoDex.WPF.decompiled.cs: CreateTemplate, built by SignedRecord) is the one the build uses;
// this 024 record of the same name has no user (CS0101).
#if LANVODEX_024_STREAMHEADER_COPY
internal class StreamHeader : RecordBase {

	private long offset;
	private CursorState stamp;
	private Flags options;
	private long size;
	private short kind;
	private short count;

	public long Offset()
	{
		return offset;
	}

	public void SetOffset(long item)
	{
		offset = item;
	}

	internal CursorState Stamp()
	{
		return stamp;
	}

	internal Flags Options()
	{
		return options;
	}

	public long Size()
	{
		return size;
	}

	public void SetSize(long item)
	{
		size = item;
	}

	public short Kind()
	{
		return kind;
	}

	public void SetKind(short item)
	{
		kind = item;
	}

	public short Count()
	{
		return count;
	}

	public void SetCount(short item)
	{
		count = item;
	}

	public StreamHeader()
	{
		stamp = new CursorState();
		options = new Flags();
	}

	protected override void ReadFields(BinaryReader reader)
	{
		SetOffset(BinaryIo.ReadInt64(reader));
		Stamp().Read(reader);
		Options().Read(reader);
		SetSize(BinaryIo.ReadInt64(reader));
		SetKind(BinaryIo.ReadInt16(reader));
		SetCount(BinaryIo.ReadInt16(reader));
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		BinaryIo.Write(writer, Offset());
		Stamp().Write(writer);
		Options().Write(writer);
		BinaryIo.Write(writer, Size());
		BinaryIo.Write(writer, Kind());
		BinaryIo.Write(writer, Count());
	}
}
#endif

internal class IndexEntry : RecordBase {

	private ushort id;
	private Tail trailer;

	internal Tail Trailer()
	{
		return trailer;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		id = reader.ReadUInt16();
		trailer.Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(id);
		trailer.Write(writer);
	}

	public IndexEntry()
	{
		trailer = new Tail();
	}
}
