/// <summary>
/// Answers IContextSource queries for one shape. The two ColorValue2 queries and the FontMetrics
/// query pass the shape to sub-objects of contextProvider. The cache handle is built once at
/// construction, and Create renders text through a new ShapeRenderer.
/// </summary>
internal class ExportContext : IContextSource
{
	private readonly sprᤢ shape;

	private readonly ContextProvider contextProvider;

	private readonly CacheHandle cacheHandle;

	internal sprᤢ Context()
	{
		return shape;
	}

	CacheHandle IContextSource.ᜀ()
	{
		return cacheHandle;
	}

	ColorValue2 IContextSource.ᜁ()
	{
		return contextProvider.ᜂ().ᜀ(shape);
	}

	ColorValue2 IContextSource.ᜂ()
	{
		return contextProvider.ᜂ().ᜁ(shape);
	}

	FontMetrics IContextSource.ᜃ()
	{
		return contextProvider.ᜁ().ᜀ(shape);
	}

	public ContentElement Create(TextElement2 element)
	{
		return new ShapeRenderer(shape.rbf(), shape.rbe(), shape.ᜆ(), contextProvider).Render(element);
	}

	public ExportContext(sprᤢ shape, ContextProvider contextProvider)
	{
		this.shape = shape;
		this.contextProvider = contextProvider;
		cacheHandle = new CacheRegistry(shape.rbc().ᜂ());
	}
}
