/*
 * Builds a fixed list of child handlers (plus a dictionary handler when requested) and, as each
 * child reports a finished item, copies that child's result into one shared Type1ParsedObject
 * tagged with its kind. The item is then passed to the base container. Init must run before any
 * item arrives, because it creates the output and the number history and activates the root
 * handler. Numeric results are also pushed onto the history stack and, while no name has been set,
 * passed to the document context.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Dispatches the entries of a font dictionary to its child handlers and
/// records the value each handler produced.
/// </summary>
internal class ObjectParser2 : ContainerBase, IHistoryHolder, IObjectVisitor
{
	#region variables **************************************************
	/// <summary>
	/// A single instance reused for every item, so each handler overwrites the previous value and
	/// type.
	/// </summary>
	private Type1ParsedObject output;
	/// <summary>
	/// Can be replaced through SetHistory, letting several parsers share one stack.
	/// </summary>
	private Stack history;
	#endregion

	#region constructors **************************************************
	public ObjectParser2(
			DocumentContext context,
			ContainerBase parent,
			bool parseDictionaries,
			bool ignoreInvalidStuffInType1Fonts) : base(context, parent)
	{
		ArrayList handlers;

		suffixes = new byte[][] { Encoding.ASCII.GetBytes("") };
		prefixes = new byte[][] {
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes(""),
			Encoding.ASCII.GetBytes("") };

		// RootHandler must stay at index 0, because Init casts the first child to RootHandler.
		handlers = new ArrayList(new PatternNode[] {
			new RootHandler(this, context.GetNewByteBuffer()),
			new ProgramHandler(context, this),
			new InlineObjectHandler(this, context.GetNewByteBuffer()),
			new InlineArrayHandler(this, context.GetNewByteBuffer()),
			new StringValueHandler(this, context.GetNewByteBuffer()),
			new ArrayHandler(context, this),
			new AsciiTextCollector(this, context.GetNewByteBuffer()),
			new NumberHandler(this, context.GetNewByteBuffer()) });

		// The dictionary handler is optional and is always placed before NameValueHandler, which
		// is always the last child.
		if (parseDictionaries)
		{
			handlers.Add(new DictionaryHandler(context, this, ignoreInvalidStuffInType1Fonts));
		}
		handlers.Add(new NameValueHandler(this, context.GetNewByteBuffer()));

		SetChildren((PatternNode[])handlers.ToArray(typeof(PatternNode)));
	}
	#endregion

	#region properties ****************************************************
	/// <summary>
	/// The value produced by the last handler.
	/// </summary>
	public Type1ParsedObject Output
	{
		get
		{
			return this.output;
		}
		set
		{
			this.output = value;
		}
	}

	/// <summary>
	/// The numbers encountered so far.
	/// </summary>
	public Stack History
	{
		get
		{
			return this.history;
		}
	}
	#endregion

	#region methods *******************************************************
	/// <summary>
	/// Init creates a fresh stack, so a shared stack must be set after Init or it is discarded.
	/// </summary>
	public void SetHistory(Stack value)
	{
		this.history = value;
	}

	public override void Init()
	{
		this.output = new Type1ParsedObject();
		this.history = new Stack();
		((RootHandler)GetChildren()[0]).SetIsActive(true);
		base.ResetState();
	}

	protected override void SetDepth(int value)
	{
		base.AdvanceCursor(value);
	}

	/// <summary>
	/// Dispatches on the runtime type of the item, and the first matching branch wins. An item
	/// matching no handler type leaves output unchanged but is still passed to the base class.
	/// </summary>
	public override void ProcessItem(object item)
	{
		RootHandler rootHandler;
		AsciiTextCollector textCollector;
		StringValueHandler stringHandler;
		NameValueHandler nameHandler;
		InlineObjectHandler inlineObjectHandler;
		InlineArrayHandler inlineArrayHandler;
		NumberHandler numberHandler;
		ArrayHandler arrayHandler;
		DictionaryHandler dictionaryHandler;
		ProgramHandler programHandler;

		if ((rootHandler = item as RootHandler) != null)
		{
			// The root handler sets only the name and leaves ObjectValue and ObjectType as they
			// were.
			output.StringValue = rootHandler.Name;
		}
		else if ((textCollector = item as AsciiTextCollector) != null)
		{
			output.ObjectValue = textCollector.Text;
			output.ObjectType = ObjectTypeEnum.String;
		}
		else if ((stringHandler = item as StringValueHandler) != null)
		{
			output.ObjectValue = stringHandler.Value;
			output.ObjectType = ObjectTypeEnum.String;
		}
		else if ((nameHandler = item as NameValueHandler) != null)
		{
			output.ObjectValue = nameHandler.Value;
			output.ObjectType = ObjectTypeEnum.String;
		}
		else if ((inlineObjectHandler = item as InlineObjectHandler) != null)
		{
			// Inline objects and inline arrays both produce the InlineArray tag, so consumers
			// cannot tell them apart by type.
			output.ObjectValue = inlineObjectHandler.Items;
			output.ObjectType = ObjectTypeEnum.InlineArray;
		}
		else if ((inlineArrayHandler = item as InlineArrayHandler) != null)
		{
			output.ObjectValue = inlineArrayHandler.Items;
			output.ObjectType = ObjectTypeEnum.InlineArray;
		}
		else if ((numberHandler = item as NumberHandler) != null)
		{
			output.ObjectValue = numberHandler.Value;
			output.ObjectType = ObjectTypeEnum.Number;
			// Every number is recorded, including those that belong to a named entry.
			History.Push(numberHandler.Value);
			// This fires only when the name is exactly the empty string; a null name does not
			// match. The value is cast to int before it is handed to the context.
			if (output.StringValue == "")
			{
				GetContext().SetNumberValue((int)numberHandler.Value);
			}
		}
		else if ((arrayHandler = item as ArrayHandler) != null)
		{
			output.ObjectValue = arrayHandler.Items;
			output.ObjectType = ObjectTypeEnum.Array;
		}
		else if ((dictionaryHandler = item as DictionaryHandler) != null)
		{
			output.ObjectValue = dictionaryHandler.Dictionary;
			output.ObjectType = ObjectTypeEnum.Dictionary;
		}
		else if ((programHandler = item as ProgramHandler) != null)
		{
			output.ObjectValue = programHandler.Program;
			output.ObjectType = ObjectTypeEnum.PSProgramBytes;
		}

		base.ProcessItem(item);
	}
	#endregion
}
