/// <summary>
/// Resolves a line style by delegating to the resolver that context.akhs().askf(context) returns;
/// the parameterless overload returns a new ElementResolver.
/// </summary>
internal class ElementResolver : ElementResolverBase
{
	public LineStyle __n5feceb66ffc86f38d952786c(ElementContext context)
	{
		ElementResolverBase resolver = context.akhs().askf(context);
		return resolver.__n5feceb66ffc86f38d952786c(context);
	}

	public ElementResolverBase __n5feceb66ffc86f38d952786c()
	{
		return new ElementResolver();
	}
}
