/// <summary>
/// Gives shape code access to the reader's conversion data and to resolvers built once in the
/// constructor. The font cache comes from context.Data and the pen resolver from the scaler's
/// shape, and List and CreateLine return these same instances. CreateSpan and both explicit
/// interface members return a new LineLayoutBuilder on each call.
/// </summary>
internal class ShapeContext : IListProvider, IResourceSource2
{
    private readonly ShapeScaler scaler;

    private readonly ReaderContext context;

    private readonly IPenResolver penResolver;

    private readonly ResourceCacheBase colorResolver;

    public ShapeContext(ReaderContext context, ShapeScaler scaler)
    {
        this.context = context;
        this.scaler = scaler;
        colorResolver = new CachedFontResolver(context.Data);
        penResolver = new PenResolver(scaler.Shape());
    }

    public IListTransform CreateSpan()
    {
        return new LineLayoutBuilder();
    }

    IListTransformer IResourceSource2.CreateTransformer()
    {
        return new LineLayoutBuilder();
    }

    IListTransform IListProvider.List()
    {
        return CreateSpan();
    }

    public ConversionOptions GetSource()
    {
        return context.Data;
    }

    public ResourceCacheBase List()
    {
        return colorResolver;
    }

    public IPenResolver CreateLine()
    {
        return penResolver;
    }
}
