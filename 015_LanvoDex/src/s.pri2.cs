/// <summary>
/// Serves render setup from a parser context and render mode: the constructor builds a state stack
/// from A_0.ᜁ() and a resource cache from A_1.ᜇ(), kept for the object's lifetime, while each
/// explicit interface member forwards to its public method. GetPage calls the parser context on
/// every request, and CreateRenderState returns a new DefaultRenderState each time.
/// </summary>
internal class RendererContext : IRenderSource, IRenderFactory
{
    private readonly RenderMode renderMode;

    private readonly ParserContext parserContext;

    private readonly ResourceCache resources;

    private readonly sprᮨ stateStack;

    public RendererContext(ParserContext A_0, RenderMode A_1)
    {
        this.parserContext = A_0;
        this.renderMode = A_1;
        this.stateStack = new StateStackImpl(A_0.ᜁ());
        this.resources = new ResourceCacheImpl(A_1.ᜇ());
    }

    public RenderState CreateRenderState()
    {
        return new DefaultRenderState();
    }

    RenderState IRenderFactory.ᜀ()
    {
        return this.CreateRenderState();
    }

    public PageSource GetPage()
    {
        return this.parserContext.ᜁ();
    }

    PageSource IRenderSource.ᜀ()
    {
        return this.GetPage();
    }

    public sprᮨ GetStateStack()
    {
        return this.stateStack;
    }

    sprᮨ IRenderSource.ᜁ()
    {
        return this.GetStateStack();
    }

    public ResourceCache GetResources()
    {
        return this.resources;
    }
}
