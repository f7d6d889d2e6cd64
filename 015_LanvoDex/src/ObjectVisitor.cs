/*
 * Collects parse results from a fixed set of child handlers into one ParsedObject and an operand
 * stack. The constructor builds the handler list, hqe resets the result and stack before a run,
 * and each handler reports back through WriteObject. WriteObject records a value and object type
 * chosen by the handler's runtime type, then forwards to the base class. The stack is reachable
 * both directly and through IStackHolder.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// 字体对象解析器，收集各子处理器解析出的对象
/// </summary>
internal class ObjectVisitor : ActionNode, IStackHolder, IObjectParser
{
	/// <summary>
	/// 表示解析后的结果
	/// </summary>
	private ParsedObject result;

	/// <summary>
	/// 表示处理过程使用的栈
	/// </summary>
	private Stack stack;

	/// <param name="host">宿主对象</param>
	/// <param name="parent">父语法类</param>
	/// <param name="handleDictionaries">是否加入字典处理器</param>
	/// <param name="dictionaryOption">传给字典处理器的选项</param>
	public ObjectVisitor(ActionHost host, ActionNode parent, bool handleDictionaries, bool dictionaryOption) : base(host, parent)
	{
		int length = 16;

		hpl = new byte[1][];
		hpl[0] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 16));

		hpk = new byte[9][];
		hpk[0] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[1] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[2] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[3] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[4] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[5] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[6] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[7] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));
		hpk[8] = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", length));

		// Handler order is fixed here; hqe casts element 0 back to TextExtractor, so that entry
		// must stay first.
		ArrayList list = new ArrayList(new ActionBase[] { new TextExtractor(this, host.agkt()), new ProgramBytesHandler(host, this), new InlineArrayItemHandler(this, host.agkt()), new NestedArrayTextFilter(this, host.agkt()), 
			new LiteralStringHandler(this, host.agkt()), new AnnotationElement(host, this), new TextCollector(this, host.agkt()), new NumericFilter(this, host.agkt())});
		if (handleDictionaries)
		{
			// The optional dictionary handler goes after the eight fixed handlers and before the
			// hex string handler.
			list.Add(new DictionaryHandler(host, this, dictionaryOption));
		}
		// Inserting at Count appends, so the hex string handler is always last.
		list.Insert(list.Count, new HexStringHandler(this, host.agkt()));

		hpz(((ActionBase[])list.ToArray(typeof(ActionBase))));
	}

	/// <summary>
	/// 属性，处理的结果
	/// </summary>
	public ParsedObject Writer
	{
		get
		{
			return this.result;
		}
		set
		{
			this.result = value;
		}
	}

	/// <summary>
	/// 获取栈
	/// </summary>
	public Stack Entries()
	{
		return this.stack;
	}

	/// <summary>
	/// 设置栈
	/// </summary>
	public void OperandStack(Stack value)
	{
		this.stack = value;
	}

	/// <summary>
	/// Explicit IStackHolder members route to the same stack field as Entries and OperandStack.
	/// </summary>
	Stack IStackHolder.UndoStack
	{
		get { return this.Entries(); }
	}

	void IStackHolder.SetUndoStack(Stack stack)
	{
		this.OperandStack(stack);
	}

	/// <summary>
	/// 初始化方法
	/// </summary>
	public override void hqe()
	{
		// Each run starts with a fresh result and an empty stack; the first handler is then
		// reconfigured before the base initialisation runs.
		this.result = new ParsedObject();
		this.stack = new Stack();

		((TextExtractor)this.hpy()[0]).hpz(true);
		base.hqe();
	}

	protected override void SetDepth(int depth)
	{
		base.hpz(depth);
	}

	/// <summary>
	/// 根据子处理器的类型记录其解析出的值和对象类型
	/// </summary>
	/// <param name="value"></param>
	public override void WriteObject(object value)
	{
		// Checks run in order and the first matching type wins; an unlisted handler type records
		// nothing but is still forwarded to the base.
		if (value is TextExtractor)
		{
			result.SetName(((TextExtractor)value).Text);
		}
		else if (value is TextCollector)
		{
			result.SetValue(((TextCollector)value).Text);
			result.SetObjectType(ObjectTypeEnum.String);
		}
		else if (value is LiteralStringHandler)
		{
			result.SetValue(((LiteralStringHandler)value).rzs());
			result.SetObjectType(ObjectTypeEnum.String);
		}
		else if (value is HexStringHandler)
		{
			result.SetValue(((HexStringHandler)value).ajrc());
			result.SetObjectType(ObjectTypeEnum.String);
		}
		else if (value is InlineArrayItemHandler)
		{
			result.SetValue(((InlineArrayItemHandler)value).mtn());
			result.SetObjectType(ObjectTypeEnum.InlineArray);
		}
		else if (value is NestedArrayTextFilter)
		{
			result.SetValue(((NestedArrayTextFilter)value).adfs());
			result.SetObjectType(ObjectTypeEnum.InlineArray);
		}
		else if (value is NumericFilter)
		{
			NumericFilter filter = (NumericFilter)value;
			result.SetValue(filter.adfv());
			result.SetObjectType(ObjectTypeEnum.Number);

			// Numbers are also pushed onto the shared stack, so the stack grows by one for each
			// numeric value reported during a run.
			this.Entries().Push(filter.adfv());
			if (result.GetName() == PdfNamedAction.b("", 7))
			{
				// The cast truncates toward zero, so 3.9 is passed as 3 and -3.9 as -3.
				this.Context.agkt((int)filter.adfv());
			}
		}
		else if (value is AnnotationElement)
		{
			result.SetValue(((AnnotationElement)value).State);
			result.SetObjectType(ObjectTypeEnum.Array);
		}
		else if (value is DictionaryHandler)
		{
			result.SetValue(((DictionaryHandler)value).Resources);
			result.SetObjectType(ObjectTypeEnum.Dictionary);
		}
		else if (value is ProgramBytesHandler)
		{
			result.SetValue(((ProgramBytesHandler)value).zua());
			result.SetObjectType(ObjectTypeEnum.PSProgramBytes);
		}
		// Forwarding happens for every value, after any recording above.
		base.__n5feceb66ffc86f38d952786c(value);
	}
}
