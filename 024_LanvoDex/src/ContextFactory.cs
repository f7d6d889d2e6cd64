/// <summary>
/// Produces a Pen2 by chaining calls on the given StyleContext, or returns a new ContextFactory.
/// </summary>
internal class ContextFactory : IChainable
{
	public Pen2 __n5feceb66ffc86f38d952786c(StyleContext context)
	{
		return context.alah().atcw(context).__n5feceb66ffc86f38d952786c(context);
	}

	public IChainable __n5feceb66ffc86f38d952786c()
	{
		return new ContextFactory();
	}
}
