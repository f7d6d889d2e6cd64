/// <summary>
/// Creates one ContentSource at construction from the defaults' run properties and the resource
/// provider, and returns that same instance from every Data call.
/// </summary>
internal class ContentAdapter : LineBreakToken, IDataSource
{
	public ContentAdapter(MetafileHandlerDefaults defaults, IResourceProvider resourceProvider)
	{
		this.contentSource = new ContentSource(defaults.GetRunProperties(), resourceProvider);
	}

	IPageResources IDataSource.Data()
	{
		return this.contentSource;
	}

	private readonly ContentSource contentSource;
}
