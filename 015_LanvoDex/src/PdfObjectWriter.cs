/*
 * Gathers token results from three child handlers into a ContentWriter2 and an operand stack. The
 * constructor only configures the base and registers the handlers. The stack, writer and recorded
 * list stay null until the reset method runs, so it must come before ReadValue, RecordItem and
 * WriteObject. Every token the base reads is tagged by kind before it is returned, and every
 * handler result is written out and then passed on to the base.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

 class PdfObjectWriter : ActionNode, IStackHolder, IObjectParser
 {
	private ContentWriter2 tokenWriter;

	private ArrayList recordedItems;

	private Stack operandStack;

	public Stack Entries()
	{
		return operandStack;
	}

	public void OperandStack(Stack stack)
	{
		operandStack = stack;
	}

	public ContentWriter2 TokenWriter()
	{
		return tokenWriter;
	}

	public void TokenWriter(ContentWriter2 writer)
	{
		tokenWriter = writer;
	}

	public PdfObjectWriter(ActionHost host, ActionNode parent)
		: base(host, parent)
	{
		// Gives the base one PostScript name in hpl and seven in hpk.
		base.hpl = new byte[1][]
		{
			Encoding.ASCII.GetBytes("/roll")
		};
		base.hpk = new byte[7][]
		{
			Encoding.ASCII.GetBytes("/closeboldflex"),
			Encoding.ASCII.GetBytes("/closehintboldflex"),
			Encoding.ASCII.GetBytes("/closenormalflex"),
			Encoding.ASCII.GetBytes("/closehintnormalflex"),
			Encoding.ASCII.GetBytes("/flexanims"),
			Encoding.ASCII.GetBytes("/makereadable"),
			Encoding.ASCII.GetBytes("/setstdflex")
		};
		// Numeric, text and boolean handlers, in that order; their results come back through
		// WriteObject.
		hpz(new ActionBase[3]
		{
			new NumericFilter(this, host.agkt()),
			new TextCollector(this, host.agkt()),
			new BooleanTokenHandler(host, this)
		});
	}

	/// <summary>
	/// Creates fresh state on every call and discards anything gathered before, then runs the
	/// base's hqe.
	/// </summary>
	public override void __n0e17daca5f3e175f448bacac()
	{
		operandStack = new Stack();
		tokenWriter = new ContentWriter2();
		recordedItems = new ArrayList();
		base.hqe();
	}

	/// <summary>
	/// The four tokens readonly, def, [ and ] are tagged PSProcedureItem, and every other non-null
	/// token is tagged EncodingItem; a null read gets no tag. Each comparison builds a new byte
	/// array.
	/// </summary>
	protected override byte[] ReadValue(int offset, out int length)
	{
		byte[] array = base.hpz(offset, out length);
		if (array != null)
		{
			if (ByteUtilities.ArraysEqual(array, Encoding.ASCII.GetBytes("readonly")) || ByteUtilities.ArraysEqual(array, Encoding.ASCII.GetBytes("def")) || ByteUtilities.ArraysEqual(array, Encoding.ASCII.GetBytes("[")) || ByteUtilities.ArraysEqual(array, Encoding.ASCII.GetBytes("]")))
			{
				tokenWriter.phj(ArrayItemTypeEnum.PSProcedureItem);
			}
			else
			{
				tokenWriter.phj(ArrayItemTypeEnum.EncodingItem);
			}
		}
		return array;
	}

	/// <summary>
	/// Keeps the base's hpn entry at this index before the base processes it.
	/// </summary>
	protected override void RecordItem(int index)
	{
		recordedItems.Add(hpn[index]);
		base.hpz(index);
	}

	/// <summary>
	/// Numeric results are written and also pushed onto the operand stack. Boolean results and text
	/// results, the latter as ASCII bytes, are only written. Any other value skips both steps, and
	/// every value then goes to the base.
	/// </summary>
	public override void WriteObject(object value)
	{
		NumericFilter numericFilter;
		if ((numericFilter = (value as NumericFilter)) != null)
		{
			tokenWriter.phj(numericFilter.adfv());
			Entries().Push(numericFilter.adfv());
		}
		else
		{
			BooleanTokenHandler booleanHandler;
			if ((booleanHandler = (value as BooleanTokenHandler)) != null)
			{
				tokenWriter.phj(booleanHandler.aieo());
			}
			else
			{
				TextCollector textCollector;
				if ((textCollector = (value as TextCollector)) != null)
				{
					tokenWriter.phj(Encoding.ASCII.GetBytes(textCollector.Text()));
				}
			}
		}
		base.__n5feceb66ffc86f38d952786c(value);
	}
}
