internal class MetafileAdapter : IContentOwner
{
	private readonly ColorSchemeResolver colorScheme;

	private readonly TextContent content;

	IStyleHost IItemProvider.GetItems()
	{
		return colorScheme;
	}

	string IContentOwner.GetOwner()
	{
		return content.Attributes();
	}

	public MetafileAdapter(TextContent content, LayoutFactory layoutFactory)
	{
		this.content = content;
		colorScheme = new ColorSchemeResolver(content.GetStyles(), layoutFactory);
	}
}
