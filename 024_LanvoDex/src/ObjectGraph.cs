/*
 * Serializes a header list, then a fixed order of members in which only the list and map are
 * always present and the rest are optional. ReadFields checks the header from CreateTrailer, then
 * reads each optional member only when its ObjectBuilder.tqj test on the reader, or for the
 * dictionary the map's state, allows it. WriteFields writes every non-null member in the same
 * order, then seeks back to rewrite the header with the measured size, so the writer's stream must
 * support seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ObjectGraph : BinaryRecord
{
	private ObjectList2 list;
	private StreamObject stream;
	private ObjectMap map;
	private DictionaryObject dictionary;
	private NumberObject number;
	private StringObject text;
	private NameObject name;
	private ReferenceObject reference;
	private BooleanObject boolean;
	private RealObject real;
	private NullObject nullValue;
	private StringObject secondText;
	private NameObject secondName;

	/// <summary>
	/// Only list and map are created here because read and write use them without a null check;
	/// optional members stay null until a read finds them or a setter assigns them, and null
	/// members are skipped on write.
	/// </summary>
	public ObjectGraph()
	{
		this.list = new ObjectList2();
		this.map = new ObjectMap();
	}

	public ObjectList2 GetList()
	{
		return this.list;
	}

	public void SetList(ObjectList2 value)
	{
		this.list = value;
	}

	public StreamObject GetStream()
	{
		return this.stream;
	}

	public void SetStream(StreamObject value)
	{
		this.stream = value;
	}

	public ObjectMap GetMap()
	{
		return this.map;
	}

	public void SetMap(ObjectMap value)
	{
		this.map = value;
	}

	public DictionaryObject GetDictionary()
	{
		return this.dictionary;
	}

	public void SetDictionary(DictionaryObject value)
	{
		this.dictionary = value;
	}

	public NumberObject GetNumber()
	{
		return this.number;
	}

	public void SetNumber(NumberObject value)
	{
		this.number = value;
	}

	public StringObject GetText()
	{
		return this.text;
	}

	public void SetText(StringObject value)
	{
		this.text = value;
	}

	public NameObject GetName()
	{
		return this.name;
	}

	public void SetName(NameObject value)
	{
		this.name = value;
	}

	public ReferenceObject GetReference()
	{
		return this.reference;
	}

	public void SetReference(ReferenceObject value)
	{
		this.reference = value;
	}

	public BooleanObject GetBoolean()
	{
		return this.boolean;
	}

	public void SetBoolean(BooleanObject value)
	{
		this.boolean = value;
	}

	public RealObject GetReal()
	{
		return this.real;
	}

	public void SetReal(RealObject value)
	{
		this.real = value;
	}

	public NullObject GetNullValue()
	{
		return this.nullValue;
	}

	public void SetNullValue(NullObject value)
	{
		this.nullValue = value;
	}

	public StringObject GetSecondText()
	{
		return this.secondText;
	}

	public void SetSecondText(StringObject value)
	{
		this.secondText = value;
	}

	public NameObject GetSecondName()
	{
		return this.secondName;
	}

	public void SetSecondName(NameObject value)
	{
		this.secondName = value;
	}

	/// <summary>
	/// Returns a new ObjectBuilder on each call, configured by tqm(15) then tqk with 0 and 61444;
	/// ReadFields matches the reader against it and WriteFields uses its tqk() result as the header
	/// list.
	/// </summary>
	public static ObjectBuilder CreateTrailer()
	{
		ObjectBuilder builder = new ObjectBuilder();
		builder.tqm(15);
		builder.tqk((short)0);
		builder.tqk(61444);
		return builder;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		int key = 5;
		// The header must match before anything else is read; a mismatch throws and nothing below
		// runs.
		if (!ObjectBuilder.tqj(CreateTrailer(), reader))
		{
			throw new Exception(PdfNamedAction.b("伩䌫倭愯䜱ਲ਼쬵쬷씹总伽鼿⁁", key));
		}
		this.GetList().__n5feceb66ffc86f38d952786c(reader);
		// The order of these tests must stay identical to the order WriteFields writes the
		// members, or later members are misread.
		if (ObjectBuilder.tqj(StreamObject.abhi(), reader))
		{
			this.SetStream(new StreamObject());
			this.GetStream().__n5feceb66ffc86f38d952786c(reader);
		}
		this.GetMap().__n5feceb66ffc86f38d952786c(reader);
		// The dictionary has no type test of its own: it is read only when the map just read
		// reports aeqs true and aeqp false.
		if (this.GetMap().aeqs() && !this.GetMap().aeqp())
		{
			this.SetDictionary(new DictionaryObject());
			this.GetDictionary().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(NumberObject.aerf(), reader))
		{
			this.SetNumber(new NumberObject());
			this.GetNumber().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(StringObject.pfs(), reader))
		{
			this.SetText(new StringObject());
			this.GetText().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(NameObject.hop(), reader))
		{
			this.SetName(new NameObject());
			this.GetName().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(ReferenceObject.trg(), reader))
		{
			this.SetReference(new ReferenceObject());
			this.GetReference().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(BooleanObject.abht(), reader))
		{
			this.SetBoolean(new BooleanObject());
			this.GetBoolean().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(RealObject.acyf(), reader))
		{
			this.SetReal(new RealObject());
			this.GetReal().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(NullObject.acyc(), reader))
		{
			this.SetNullValue(new NullObject());
			this.GetNullValue().__n5feceb66ffc86f38d952786c(reader);
		}
		// The StringObject.pfs test used for text is applied again here, after the reference,
		// boolean, real and null checks, and decides secondText; the next check repeats
		// NameObject.hop for secondName.
		if (ObjectBuilder.tqj(StringObject.pfs(), reader))
		{
			this.SetSecondText(new StringObject());
			this.GetSecondText().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ObjectBuilder.tqj(NameObject.hop(), reader))
		{
			this.SetSecondName(new NameObject());
			this.GetSecondName().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// The list is replaced with a fresh header on every write, so a list set earlier or read
		// before is not what gets written.
		this.SetList(CreateTrailer().tqk());
		long start = writer.BaseStream.Position;
		this.GetList().__n353767b239099863e13ca954(writer);
		if (this.GetStream() != null)
		{
			this.GetStream().__n353767b239099863e13ca954(writer);
		}
		this.GetMap().__n353767b239099863e13ca954(writer);
		if (this.GetDictionary() != null)
		{
			this.GetDictionary().__n353767b239099863e13ca954(writer);
		}
		if (this.GetNumber() != null)
		{
			this.GetNumber().__n353767b239099863e13ca954(writer);
		}
		if (this.GetText() != null)
		{
			this.GetText().__n353767b239099863e13ca954(writer);
		}
		if (this.GetName() != null)
		{
			this.GetName().__n353767b239099863e13ca954(writer);
		}
		if (this.GetReference() != null)
		{
			this.GetReference().__n353767b239099863e13ca954(writer);
		}
		if (this.GetBoolean() != null)
		{
			this.GetBoolean().__n353767b239099863e13ca954(writer);
		}
		if (this.GetReal() != null)
		{
			this.GetReal().__n353767b239099863e13ca954(writer);
		}
		if (this.GetNullValue() != null)
		{
			this.GetNullValue().__n353767b239099863e13ca954(writer);
		}
		if (this.GetSecondText() != null)
		{
			this.GetSecondText().__n353767b239099863e13ca954(writer);
		}
		if (this.GetSecondName() != null)
		{
			this.GetSecondName().__n353767b239099863e13ca954(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		// vti receives the span written minus 8; for example, start 100 and end 160 give 52. The
		// rewritten header must take as many bytes as the first write, or it would overwrite the
		// members after it.
		this.GetList().vti(end - start - 8L);
		this.GetList().__n353767b239099863e13ca954(writer);
		// Restoring the position leaves the writer after the last member, ready for what comes
		// next.
		writer.BaseStream.Position = end;
	}
}
