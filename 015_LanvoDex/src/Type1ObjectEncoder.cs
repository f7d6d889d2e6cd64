/*
 * Sets up the parser nodes for Type 1 font objects. As each recognized object is visited, it
 * records the object's value and a type tag in an ObjectWriter and pushes numbers onto a shared
 * Stack. The constructor fixes the child order, and the initialization override creates a fresh
 * writer and stack. VisitObject dispatches on the object's runtime type before handing it to the
 * base handler.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System.Collections;
using System.Text;

internal class Type1ObjectEncoder : ContentBase, IStackHolder, INodeProcessor
{
	private ObjectWriter writer;

	private Stack stack;

	public Type1ObjectEncoder(DecodeState state, ContentBase parent, bool includeDictionary, bool dictionaryOption)
		: base(state, parent)
	{
		ArrayList arrayList;
		int num = 12;
		altNameBytes = new byte[1][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num))
		};
		nameBytes = new byte[9][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num))
		};
		// These eight nodes always come first, in this order, with NameObject at index 0; the
		// initialization override casts that entry and opens it.
		arrayList = new ArrayList(new ContentNode2[8]
		{
			new NameObject(this, state.xgq()),
			new PsProgramObject(state, this),
			new InlineArrayObject(this, state.xgq()),
			new ReferenceObject(this, state.xgq()),
			new StringObject(this, state.xgq()),
			new ArrayObject(state, this),
			new LiteralStringObject(this, state.xgq()),
			new NumberObject(this, state.xgq())
		});
		// The dictionary node is optional, so HexStringObject sits at index 8 or 9 depending on
		// includeDictionary.
		if (includeDictionary)
		{
			arrayList.Add(new DictionaryObject(state, this, dictionaryOption));
		}
		arrayList.Add(new HexStringObject(this, state.xgq()));
		SetChildNodes((ContentNode2[])arrayList.ToArray(typeof(ContentNode2)));
	}

	public ObjectWriter Writer
	{
		get
		{
			return writer;
		}
		set
		{
			writer = value;
		}
	}

	public Stack Stack
	{
		get
		{
			return stack;
		}
		set
		{
			stack = value;
		}
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		// Writer and Stack start null and are replaced on each initialization, so values from an
		// earlier run are dropped.
		writer = new ObjectWriter();
		stack = new Stack();
		((NameObject)ChildNodes()[0]).SetOpen(true);
		base.Initialize();
	}

	protected override void ProcessLevel(int level)
	{
		base.IncrementCounter(level);
	}

	/// <summary>
	/// Each branch writes the value and then a type tag, except names, which get no tag.
	/// ReferenceObject shares the InlineArray tag with InlineArrayObject.
	/// </summary>
	public override void VisitObject(object value)
	{
		if (value is NameObject)
		{
			writer.lgt(((NameObject)value).zan());
		}
		else if (value is LiteralStringObject)
		{
			writer.lgt(((LiteralStringObject)value).vuq());
			writer.lgt(ObjectTypeEnum.String);
		}
		else if (value is StringObject)
		{
			writer.lgt(((StringObject)value).lkg());
			writer.lgt(ObjectTypeEnum.String);
		}
		else if (value is HexStringObject)
		{
			writer.lgt(((HexStringObject)value).aadc());
			writer.lgt(ObjectTypeEnum.String);
		}
		else if (value is InlineArrayObject)
		{
			writer.lgt(((InlineArrayObject)value).htv());
			writer.lgt(ObjectTypeEnum.InlineArray);
		}
		else if (value is ReferenceObject)
		{
			writer.lgt(((ReferenceObject)value).umi());
			writer.lgt(ObjectTypeEnum.InlineArray);
		}
		else if (value is NumberObject)
		{
			NumberObject number = (NumberObject)value;
			writer.lgt(number.uml());
			writer.lgt(ObjectTypeEnum.Number);
			// Numbers are the only values pushed onto Stack. When writer.lgs() equals the
			// looked-up string, the number, after an int cast, is also passed to eou().xgq.
			Stack.Push(number.uml());
			if (writer.lgs() == PdfNamedAction.b(string.Empty, 3))
			{
				eou().xgq((int)number.uml());
			}
		}
		else if (value is ArrayObject)
		{
			writer.lgt(((ArrayObject)value).xgu());
			writer.lgt(ObjectTypeEnum.Array);
		}
		else if (value is DictionaryObject)
		{
			writer.lgt(((DictionaryObject)value).hqd());
			writer.lgt(ObjectTypeEnum.Dictionary);
		}
		else if (value is PsProgramObject)
		{
			writer.lgt(((PsProgramObject)value).rpf());
			writer.lgt(ObjectTypeEnum.PSProgramBytes);
		}
		// Every value reaches the base handler, including values that match none of the branches
		// above.
		base.__n5feceb66ffc86f38d952786c(value);
	}
}
