/// <summary>
/// Node built from an InvokeExpression. The private constructor passes kind mn.const_3, the type,
/// and two values read from the source (vmethod_4, vmethod_1) to the mh base. It then stores the
/// source together with either a fallback node or a head with items. Each public constructor leaves
/// the other slots null, and none of them sets both fallback and head.
/// </summary>
internal sealed class BranchNode : mh
{
	/// <summary>
	/// Starts false and is the only mutable state, settable after construction.
	/// </summary>
	private bool enabled;

	private readonly InvokeExpression source;

	private readonly mh fallback;

	private readonly mf head;

	private readonly mf[] items;

	internal bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public BranchNode(ne context, spr〲 type, InvokeExpression source)
		: this(context, type, source, null, null, null)
	{
	}

	public BranchNode(ne context, spr〲 type, InvokeExpression source, mh fallback)
		: this(context, type, source, fallback, null, null)
	{
	}

	public BranchNode(ne context, spr〲 type, InvokeExpression source, mf head, mf[] items)
		: this(context, type, source, null, head, items)
	{
	}

	/// <summary>
	/// source must not be null, because it is dereferenced in the base call before any field is
	/// assigned.
	/// </summary>
	private BranchNode(ne context, spr〲 type, InvokeExpression source, mh fallback, mf head, mf[] items)
		: base(context, mn.const_3, type, source.vmethod_4(), source.vmethod_1())
	{
		this.source = source;
		this.fallback = fallback;
		this.head = head;
		this.items = items;
	}

	public InvokeExpression Source
	{
		get
		{
			return source;
		}
	}

	public mh Fallback
	{
		get
		{
			return fallback;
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
}
