/// <summary>
/// Canvas node carrying an arbitrary context object; visiting it descends into its children only
/// when the visitor's Visit returns true.
/// </summary>
internal class VisitableNode : Canvas3
{
	private object context;

	public object Context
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

	public override void Accept(ContentVisitor visitor)
	{
		if (visitor.Visit(this))
		{
			base.AcceptChildren(visitor);
		}
	}
}
