/// <summary>
/// Resource provider built from an action context and an element scaler. The constructor creates
/// one font cache over the context's data and one style resolver over the scaler's context.
/// GetLoader and GetCache return those same instances on every call. CreateTransformer returns a
/// new LineLayoutBuilder on each call.
/// </summary>
internal class SessionAdapter : IResourceProvider, IResourceSource2
{
    public SessionAdapter(ActionContext actionContext, ElementScaler elementScaler)
    {
        this.context = actionContext;
        this.scaler = elementScaler;
        this.cache = new FontCache2(actionContext.Data);
        this.converter = new StyleResolver3(elementScaler.Context);
    }

    public IListTransformer CreateTransformer()
    {
        return new LineLayoutBuilder();
    }

    public IDocumentLoader GetDocumentLoader()
    {
        return this.context.Data;
    }

    public ResourceCacheBase GetLoader()
    {
        return this.cache;
    }

    public IConjalleTroair GetCache()
    {
        return this.converter;
    }

    private readonly ElementScaler scaler;

    private readonly ActionContext context;

    private readonly IConjalleTroair converter;

    private readonly ResourceCacheBase cache;
}
