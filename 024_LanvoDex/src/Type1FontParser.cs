/*
 * Parses Type1 font data as a ContainerBase node, matching one suffix pattern and seven prefix
 * patterns and passing the input on to three child handlers for numbers, ASCII text and
 * procedures. The reset method must run before parsing, because the constructor leaves output,
 * history and items null. ReadItem sets output's item type from the prefix it finds, HandleToken
 * then fills output's Index or Value from each child's token, and every token is also handed on to
 * the base class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

class Type1FontParser : ContainerBase, IHistoryHolder, IObjectVisitor
{
	/// <summary>
	/// The item being built: ReadItem sets its type, HandleToken sets its Index and Value, and a
	/// reset replaces it.
	/// </summary>
	private ArrayItem output;

	/// <summary>
	/// Collects the data entries passed to RecordItem, in the order they are recorded.
	/// </summary>
	private ArrayList items;

	/// <summary>
	/// Stack of the numbers seen by HandleToken; SetHistory can swap in a stack held elsewhere.
	/// </summary>
	private Stack history;

	public Stack History()
	{
		return history;
	}

	public void SetHistory(Stack value)
	{
		history = value;
	}

	public Type1FontParser(DocumentContext context, ContainerBase parent)
		: base(context, parent)
	{
		// The same num goes to PdfNamedAction.b with each pattern string, and every result is
		// turned into ASCII bytes.
		int num = 11;
		base.suffixes = new byte[1][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a1\u03af\u03ad\u03b1\u03a5\u03ab\u03a1\u03a7\u03bd\u03b8\u03b3\u03a2\u03b8\u03b2\u03a8\u03b3\u03b2\u03b4\u03b6\u03af\u03bb\u03ac\u03b7\u03ac\u03af\u03a5\u03ad\u03a6\u03b1\u03ab\u03bb\u03ab\u03a5\u03ad\u03b9\u03b5\u03bf", num))
		};
		base.prefixes = new byte[7][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a6\u03bf\u03ad\u03ba\u03ab\u03b1\u03af\u03be\u03ab\u03b1\u03ae\u03ac\u03af\u03a5\u03ad\u03a6\u03b1\u03b3\u03b0\u03bb", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a3\u03bf\u03ae\u03ba\u03ad\u03a1\u03af\u03ad\u03b0\u03b1\u03b9\u03ac\u03b1\u03ba\u03a4\u03b3\u03bd\u03b8\u03b0", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a5\u03bf\u03ad\u03ba\u03bd\u03ac\u03af\u03bb\u03ba\u03ad\u03a1\u03b0\u03b0\u03a5\u03ae\u03ba", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a7\u03a1\u03bd\u03bb\u03ad\u03ad\u03a3\u03a1\u03ad\u03bb\u03ad\u03a1\u03af\u03ae\u03b1\u03ac\u03ac\u03ac", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03b5\u03bf\u03ad\u03ba\u03ad\u03ad\u03af\u03ad\u03a5\u03a3\u03af\u03af\u03a5\u03ae", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a6\u03a4\u03bd\u03b8\u03b0\u03b4\u03a7\u03b8\u03b2", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a6\u03a4\u03b0\u03af\u03ac\u03ac\u03a5\u03af\u03b5\u03af\u03ac\u03ae", num))
		};
		// HandleToken recognises exactly these three child types; any other token is only
		// forwarded to the base.
		SetChildren(new PatternNode[3]
		{
			new NumberHandler(this, context.akrb()),
			new AsciiTextCollector(this, context.akrb()),
			new ProcedureToken(context, this)
		});
	}

	public ArrayItem Output()
	{
		return output;
	}

	public void Output(ArrayItem value)
	{
		output = value;
	}

	/// <summary>
	/// Resets for a new parse: fresh history, output and items first, then the base state.
	/// </summary>
	public override void __n0e17daca5f3e175f448bacac()
	{
		history = new Stack();
		output = new ArrayItem();
		items = new ArrayList();
		base.ResetState();
	}

	protected override byte[] ReadItem(int index, out int length)
	{
		int num = 17;
		// A null result means no prefix was found and output's type is left as it was.
		byte[] array = base.FindPrefix(index, out length);
		if (array == null)
		{
			return array;
		}
		// If amxb holds for the found prefix against any of these four patterns, the item is
		// marked as a procedure, otherwise as encoding.
		if (ByteArrayUtil.amxb(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a3\u03bf\u03ae\u03ba\u03ad\u03a1\u03af\u03ad\u03b0\u03b1\u03b9\u03ac\u03b1", num)))
			|| ByteArrayUtil.amxb(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a1\u03af\u03ae\u03bd\u03a5\u03b4\u03bb\u03ad\u03ab\u03a2", num)))
			|| ByteArrayUtil.amxb(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a8\u03b4\u03ac\u03ad", num)))
			|| ByteArrayUtil.amxb(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("\u03a6\u03bf\u03ad\u03bb\u03ac\u03b1\u03a1\u03af\u03ad\u03a0\u03b4", num))))
		{
			output.ItemType(ArrayItemTypeEnum.PSProcedureItem);
		}
		else
		{
			output.ItemType(ArrayItemTypeEnum.EncodingItem);
		}
		return array;
	}

	protected override void RecordItem(int index)
	{
		// The entry at index is stored before the cursor moves past it.
		items.Add(data[index]);
		base.AdvanceCursor(index);
	}

	public override void HandleToken(object token)
	{
		NumberHandler number;
		ProcedureToken procedure;
		AsciiTextCollector text;
		if ((number = token as NumberHandler) != null)
		{
			// The same ahcq value becomes output's Index, cast to int, and is pushed onto the
			// history stack.
			output.Index((int)number.ahcq());
			History().Push(number.ahcq());
		}
		else if ((procedure = token as ProcedureToken) != null)
		{
			output.Value(procedure.amsu());
		}
		else if ((text = token as AsciiTextCollector) != null)
		{
			// Encoding.ASCII replaces any character outside ASCII with '?'.
			output.Value(Encoding.ASCII.GetBytes(text.Text()));
		}
		// Runs for every token, including those of none of the three types above.
		base.__n5feceb66ffc86f38d952786c(token);
	}
}
