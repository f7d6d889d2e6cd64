/*
 * Wraps one RenderWriter created with each instance: Render passes options and state to its arze
 * method, while GetRenderActions and Renderer both expose that same writer, so all three reach one
 * shared object.
 */
using LanvoDex.Actions;
using System.Collections;

internal class TableRenderer : ElementBase
{
    private RenderWriter renderWriter = new RenderWriter();

    public ChildElement[] GetChildElements()
    {
        return new ChildElement[0];
    }

    public NamedElement[] GetRenderActions()
    {
        ArrayList list = new ArrayList();
        list.Add(new NamedElement(PdfNamedAction.b("", 3), this.renderWriter));
        return (NamedElement[]) list.ToArray(typeof(NamedElement));
    }

    public void Render(RenderOptions3 options, RenderState state)
    {
        this.renderWriter.arze(options, state);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RenderWriter Renderer()
    {
        return this.renderWriter;
    }
}
