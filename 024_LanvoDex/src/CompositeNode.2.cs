/*
 * Groups child nodes in an ArrayList that the constructor creates and AddChild fills. Flattening
 * converts each child in insertion order and adds each result to a new DefaultSeriesLayout. The
 * SharedInstance is created on first request and reused afterwards.
 */
using System.Collections;

internal partial class CompositeNode : Node2
{
	public override PathElement __n2c624232cdd221771294dfbb(FlattenContext context)
	{
		DefaultSeriesLayout layout = new DefaultSeriesLayout();
		foreach (Node2 child in this.llq)
		{
			layout.__nd6d824abba4afde81129c71d(child.__n2c624232cdd221771294dfbb(context));
		}
		context.ouo().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c();
		context.ouo().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c();
		return layout;
	}

	public override SharedInstance __n19581e27de7ced00ff1ce50b()
	{
		if (this.llr == null)
		{
			this.llr = new SharedInstance();
		}
		return this.llr;
	}

	internal void AddChild(Node2 child)
	{
		this.llq.Add(child);
	}

	public CompositeNode()
	{
		llq = new ArrayList();
	}
}
