/// <summary>
/// Links a table builder to a walker and the walker to a container handler, whose Child points back
/// to the builder, and returns the builder as the entry.
/// </summary>
internal class FilterChainFactory
{
    internal static ElementHandler Build(LayoutContext context)
    {
        ContainerHandler containerHandler = new ContainerHandler(context);
        DocumentWalker walker = new DocumentWalker(containerHandler, context);
        TableFlowBuilder tableBuilder = new TableFlowBuilder(walker, context);
        containerHandler.Child = tableBuilder;
        return tableBuilder;
    }
}
