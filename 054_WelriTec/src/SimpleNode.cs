/// <summary>
/// Node built from a DefaultExpression. The base receives kind mn.const_2 plus two values read from
/// the source, and the node keeps a head, an item array and a tail. The shorter constructor
/// substitutes mf.avu for head and null for items.
/// </summary>
internal sealed class SimpleNode : mh
{
	private readonly DefaultExpression source;

	private readonly mf head;

	private readonly mf[] items;

	private readonly mf tail;

	public SimpleNode(ne context, spr〲 type, DefaultExpression source, mf tail)
		: this(context, type, source, null, mf.avu, tail)
	{
	}

	public SimpleNode(ne context, spr〲 type, DefaultExpression source, mf head, mf[] items, mf tail)
		: base(context, mn.const_2, type, source.vmethod_4(), source.vmethod_1())
	{
		this.source = source;
		this.head = head;
		this.items = items;
		this.tail = tail;
	}

	public DefaultExpression Source
	{
		get
		{
			return source;
		}
	}

	public mf Head
	{
		get
		{
			return head;
		}
	}

	public mf[] Items
	{
		get
		{
			return items;
		}
	}

	public mf Tail
	{
		get
		{
			return tail;
		}
	}
}
