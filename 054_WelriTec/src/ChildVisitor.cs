internal class ChildVisitor: NodeVisitor
{
	protected override void Visit(DocumentContext5 context, int index)
	{
		BookmarkStore store = context.tgj();
		context.xmj().__n5feceb66ffc86f38d952786c(store.adsk(index));
	}
}
