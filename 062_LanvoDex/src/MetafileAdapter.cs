/// <summary>
/// Presents text content as a labeled item whose label is the content's attributes and whose data
/// is a color scheme resolver built once.
/// </summary>
internal class MetafileAdapter : ILabeledItem
{
	private readonly ColorSchemeResolver colorScheme;

	private readonly TextContent content;

	IPageResources IDataSource.Data()
	{
		return colorScheme;
	}

	string ILabeledItem.Label()
	{
		return content.Attributes();
	}

	public MetafileAdapter(TextContent content, ShapeContext layoutFactory)
	{
		this.content = content;
		colorScheme = new ColorSchemeResolver(content.Store(), layoutFactory);
	}
}
