/// <summary>
/// Keeps a ParseContext that attached entries are passed into. The constructor registers one
/// ObjectEntry child and sets ifc and ifb to empty arrays. __n0e17daca5f3e175f448bacac sets Context
/// to a new ParseContext before calling base ifv. Attach hands each ObjectEntry's yci() to
/// Context.tqa before the base call, so Context must be set before Attach gets an ObjectEntry.
/// </summary>
internal class PageContextBuilder : ObjectBuilderBase, IContentWriter
{
	private ParseContext context;

	public PageContextBuilder(ParseOptions a) : base(a, null)
	{
		ifq(new ObjectBuilderBase[] { new ObjectEntry(a, this, true, true) });
		ifc = new byte[0][];
		ifb = new byte[0][];
	}

	public ParseContext Context
	{
		get
		{
			return context;
		}
		set
		{
			context = value;
		}
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		Context = new ParseContext();
		base.ifv();
	}

	public override void Attach(object o)
	{
		ObjectEntry entry = o as ObjectEntry;
		if (entry != null)
		{
			Context.tqa(entry.yci());
		}

		base.__n5feceb66ffc86f38d952786c(o);
	}

	protected override void SetCount(int a)
	{
		base.ifq(a);
	}
}
