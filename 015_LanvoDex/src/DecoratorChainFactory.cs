/// <summary>
/// Wires a cyclic handler chain: ElementProcessor gets ContainerHandler, TableBuilder2 gets
/// ElementProcessor, and ContainerHandler's next is set back to the returned TableBuilder2.
/// </summary>
internal class DecoratorChainFactory
{
	internal static ElementHandler BuildChain(LayoutContext2 context)
	{
		ContainerHandler containerHandler = new ContainerHandler(context);
		ElementProcessor linkTarget = new ElementProcessor(containerHandler, context);
		TableBuilder2 tableBuilder = new TableBuilder2(linkTarget, context);
		containerHandler.SetNext(tableBuilder);
		return tableBuilder;
	}
}
