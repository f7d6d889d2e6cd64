/*
 * An abstract renderer that resolves a destination for a document and passes it to a subclass to
 * draw. Each public overload fills in default options where none are given and ends in
 * RenderElement. That method copies the caller's option values into a new options object and has
 * the document's renderer adjust it. It then looks up a destination for the resource and calls the
 * abstract RenderDestination only when one is found, together with the context given at
 * construction.
 */
using LanvoDex.Collections;

internal abstract class ContentRenderer : Renderable
{
    #region Fields

    /// <summary>
    /// Supplied once by the constructor and passed unchanged to every RenderDestination call.
    /// </summary>
    private RenderContext renderContext;

    #endregion

    #region Constructors

    public ContentRenderer(RenderContext context) :
        base()
    {
        renderContext = context;
    }

    #endregion

    #region Methods

    public void Render(Document2 document, int pageIndex)
    {
        Render(document, pageIndex, new RenderOptions2());
    }

    public void Render(Document2 document, int pageIndex, RenderOptions2 options)
    {
        RenderElement(document, new PageIndex(pageIndex), options);
    }

    public void Render(Document2 document, FontResource resource)
    {
        RenderElement(document, resource, new RenderOptions2());
    }

    public void RenderElement(Document2 document, FontResource resource, RenderOptions2 options)
    {
        Destination destination = default;
        // The caller's options are only read here and never passed on, so later adjustment of
        // renderOptions leaves the caller's instance untouched.
        RenderOptions2 renderOptions = new RenderOptions2();
        renderOptions.tpb(options.tpa());
        renderOptions.tpa(options.tpc());
        renderOptions.tpe(options.tpd());
        renderOptions.tpg(options.tpf());
        renderOptions.tpd(options.tpb());
        renderOptions.tpc(options.tpe());
        // Picks which renderer adjusts the options: a resource-specific one when the two values
        // match, otherwise a general one.
        if (document.__n8527a891e224136950ff32ca().__n4fc82b26aecb47d2868c4efb() == Defaults.noj().__n4fc82b26aecb47d2868c4efb())
        {
            // The cast throws InvalidCastException if the document's renderer is not a Renderer.
            renderOptions = ((Renderer)document.__n785f3ec7eb32f30b90cd0fcf()).__n3d914f9348c9cc0ff8a79716(resource).tpb(renderOptions);
        }
        else
        {
            renderOptions = document.__n785f3ec7eb32f30b90cd0fcf().__n6b51d431df5d7f141cbececc().tpb(renderOptions);
        }
        destination = ResolveDestination(document, resource, renderOptions);
        // A null destination means nothing is rendered and no error is raised.
        if (destination != null)
        {
            RenderDestination(renderOptions, destination, renderContext);
        }
    }

    private Destination ResolveDestination(Document2 document, FontResource resource, RenderOptions2 options)
    {
        return document.__n6b51d431df5d7f141cbececc(resource);
    }

    protected abstract void RenderDestination(RenderOptions2 options, Destination destination, RenderContext context);
    #endregion
}
