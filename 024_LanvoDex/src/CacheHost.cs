/// <summary>
/// Holds a page source and an entry source. The constructor builds a PageStore from the source's
/// page handle and a BindingResolver from the shape's info, once each. Public getters return these,
/// and the explicit ContextProvider members forward to them.
/// </summary>
internal class CacheHost : ContextProvider
{
	private readonly sprὺ shape;

	private readonly sprᴅ source;

	private readonly IResolver2 resolver;

	private readonly IPageFactory pageFactory;

	public CacheHost(sprᴅ source, sprὺ shape)
	{
		this.source = source;
		this.shape = shape;
		pageFactory = new PageStore(source.ᜁ());
		resolver = new BindingResolver(shape.ShapeInfo());
	}

	public sprᴅ GetPageSource()
	{
		return source;
	}

	sprᴅ ContextProvider.ᜃ()
	{
		return this.GetPageSource();
	}

	public sprὺ GetEntrySource()
	{
		return shape;
	}

	public PageHandle GetPageHandle()
	{
		return source.ᜁ();
	}

	PageHandle ContextProvider.ᜀ()
	{
		return this.GetPageHandle();
	}

	public IPageFactory GetPageFactory()
	{
		return pageFactory;
	}

	IPageFactory ContextProvider.ᜁ()
	{
		return this.GetPageFactory();
	}

	public IResolver2 GetPageIndex()
	{
		return resolver;
	}

	IResolver2 ContextProvider.ᜂ()
	{
		return this.GetPageIndex();
	}
}
