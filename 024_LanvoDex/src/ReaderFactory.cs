/// <summary>
/// Chains a GroupFilter, a CachedDocumentReader and a TableBuilder over one context, links the
/// TableBuilder back into the GroupFilter, and returns the TableBuilder.
/// </summary>
internal class ReaderFactory
{
	internal static ElementFilter CreateReaderChain(PageContext context)
	{
		GroupFilter groupFilter = new GroupFilter(context);
		CachedDocumentReader cachedReader = new CachedDocumentReader(groupFilter, context);
		TableBuilder tableBuilder = new TableBuilder(cachedReader, context);
		groupFilter.__n5feceb66ffc86f38d952786c(tableBuilder);
		return tableBuilder;
	}
}
